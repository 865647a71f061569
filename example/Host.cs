/*
 * Runs the game without a real engine front end. Start resets the engine loop, registers the
 * scenes and loads the splash scene; Wait advances time in fixed frames. Click stands in for a
 * button press: it finds a component by type name through reflection and invokes a method with
 * string arguments converted to its parameter types. Hit stands in for a physics contact. Execute
 * turns one text command into these calls and steps one frame after a click or hit. It reports any
 * exception as an error line instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine host's part: starts the game on the splash scene, runs frames and does what a tap on an NGUI
/// button or a physics contact would do. The console program and the tests both drive the game through it.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame is 1/30 s, about 0.0333 s. Wait and the step after each click or hit both use it.
    /// </summary>
    public const float Frame = 1f / 30f;

    /// <summary>
    /// Component types are looked up only in these two assemblies: the game's own and the one
    /// holding UILabel.
    /// </summary>
    static readonly Assembly[] assemblies = { typeof(GameplayController).Assembly, typeof(UILabel).Assembly };

    public static void Start()
    {
        // The loop is reset and scenes are registered before the splash scene is loaded by name.
        EngineLoop.Reset();
        Scenes.Register();
        EngineLoop.LoadSceneNow("splash");
    }

    public static void Wait(float seconds)
    {
        EngineLoop.Run(seconds, Frame);
    }

    /// <summary>
    /// Calls Type.Method on the active component of that type, as a button bound to it would; "object/Type.Method"
    /// picks the component on that object.
    /// </summary>
    public static object Click(string target, params string[] args)
    {
        // Everything before the last slash is an object path for GameObject.Find, so
        // "A/B/Type.Method" searches object A/B. With no slash, slash is -1 and Substring(0) keeps
        // the whole target.
        int slash = target.LastIndexOf('/');
        GameObject owner = slash < 0 ? null : Find(target.Substring(0, slash));
        target = target.Substring(slash + 1);
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("expected <Type>.<Method>: " + target);
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // Takes the first type in those assemblies whose simple name matches and that derives from
        // Component. Namespaces are ignored, so two types with the same name resolve to whichever
        // is enumerated first.
        Type type = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type == null) throw new ArgumentException("no such component type: " + typeName);
        // Without an owner, the search covers every active component and takes the first instance
        // of the type, in whatever order FindObjectsOfType returns.
        Component[] candidates = owner == null ? UnityEngine.Object.FindObjectsOfType<Component>() : owner.GetComponents<Component>();
        Component component = candidates.FirstOrDefault(c => type.IsInstanceOfType(c));
        if (component == null) throw new InvalidOperationException("no active " + typeName);
        // Accepts the first method whose required parameter count is at most the argument count
        // and whose total count is at least it. For example, args ["3"] match M(int n, bool on =
        // true), since 1 ≤ 1 ≤ 2, and M is invoked with 3 and true. Non-public methods count too.
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null) throw new ArgumentException("no method " + methodName + " taking " + args.Length + " argument(s) on " + typeName);
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            // Trailing parameters with no argument take their declared default value.
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        return method.Invoke(component, values);
    }

    static object Convert(string arg, Type type)
    {
        // Enum names match ignoring case. Object and component parameters name an active object: a
        // Transform parameter gets that object's transform, and another component type gets its
        // first matching component, or null. Everything else goes through ChangeType with the
        // invariant culture, so "0.5" parses with a dot in every locale.
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(string)) return arg;
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Find(arg);
            if (type == typeof(GameObject)) return go;
            return type == typeof(Transform) ? go.transform : go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no active object named " + name);
        return go;
    }

    /// <summary>The physics engine reports that the two objects touched.</summary>
    public static void Hit(string a, string b)
    {
        // Both names are resolved first, so a missing object throws and no collision is reported.
        EngineLoop.ReportCollision(Find(a), Find(b));
    }

    /// <summary>Every active label's object name and text, and the coins.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // The first line holds the current scene and the coin count; labels with empty text are
        // skipped.
        sb.AppendLine("[" + EngineLoop.CurrentScene + "] coins " + GameData.instance.Coin);
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (!string.IsNullOrEmpty(label.text)) sb.AppendLine(label.name + ": " + label.text);
        }
        return sb.ToString();
    }

    /// <summary>Runs one command line; returns what it prints, or null for quit.</summary>
    public static string Execute(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so repeated spaces don't matter.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds are parsed with the invariant culture, so "wait 0.5" reads the same
                    // in every locale.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return string.Empty;
                case "click":
                    object result = Click(words[1], words.Skip(2).ToArray());
                    // One frame is stepped so the click's effects have run before the next command
                    // or screen dump. A non-null result is printed through its ToString.
                    EngineLoop.Step(Frame);
                    return result == null ? string.Empty : result + Environment.NewLine;
                case "hit":
                    Hit(words[1], words[2]);
                    EngineLoop.Step(Frame);
                    return string.Empty;
                case "screen":
                    return Screen();
                case "quit":
                    return null;
                default:
                    return "unknown command: " + words[0] + Environment.NewLine;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions thrown inside the invoked method in
            // TargetInvocationException; unwrapping reports the method's own message. A missing
            // word, as in "click" alone, throws IndexOutOfRangeException and also ends up as an
            // error line.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return "error: " + e.Message + Environment.NewLine;
        }
    }
}
