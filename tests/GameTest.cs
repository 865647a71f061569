using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as a user does, on a new profile of its own, and drives it through the host's commands.
/// Every test fails when the game logged an exception.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "stickman-game-tests-" + Environment.ProcessId + ".json");

    protected GameTest()
    {
        File.Delete(prefsPath);
        Restart();
    }

    public void Dispose()
    {
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The program starts again over the same PlayerPrefs file, with nothing left from the last run.</summary>
    protected static void Restart()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsPath);
        foreach (Type t in typeof(GameplayController).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                if (f.FieldType == t) f.SetValue(null, null);
                else if (f.FieldType.IsEnum) f.SetValue(null, Activator.CreateInstance(f.FieldType));
                else if (f.GetValue(null) is Queue<Action> queue) queue.Clear();
            }
        }
        Host.Start();
    }

    /// <summary>Runs one command line as typed at the host; a command the game refuses fails the test.</summary>
    protected static string Do(string line)
    {
        string output = Host.Execute(line);
        Assert.False(output != null && output.StartsWith("error:"), line + " -> " + output);
        return output;
    }

    protected static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    protected static string Screen()
    {
        return Host.Screen();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static GameData Data
    {
        get { return GameData.instance; }
    }

    /// <summary>From the splash to the menu.</summary>
    protected static void ToMenu()
    {
        Wait(2);
        Assert.Equal("menu", EngineLoop.CurrentScene);
    }

    /// <summary>From the menu into a game of that mode, past the pregame panel and the 3-2-1 countdown.</summary>
    protected static GameplayController Play(string mode, int world, int level)
    {
        ToMenu();
        Do("click MenuUI.LoadGame " + mode + " " + world + " " + level);
        Wait(1.5f);
        Assert.Equal("gameplay", EngineLoop.CurrentScene);
        Do("click GameplayController.StartGame");
        Wait(3.5f);
        return GameplayController.instance;
    }

    /// <summary>The player punches the first live bot until it dies.</summary>
    protected static void PunchBot()
    {
        Stickman bot = GameObject.Find("Bot").GetComponent<Stickman>();
        Do("click Controller.Attack true");
        for (int i = 0; i < 100 && bot.isAlive; i++)
        {
            Do("hit Player/armR Bot/torso");
        }
        Assert.False(bot.isAlive);
        Do("click Controller.Attack false");
    }
}
