using System;
using UnityEngine;

/// <summary>Starts the game on the splash scene and runs the commands read from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Host.Execute(line);
            if (output == null) break;
            Console.Write(output);
        }
        // Unity writes the preferences when the application quits.
        PlayerPrefs.Save();
    }
}
