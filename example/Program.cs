using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the built scene from text commands, one a line, acting as the engine: it runs frames of
/// 1/60 s and feeds the pointer, the back key and the application's pause state.
/// </summary>
public static class Runner
{
    public const float FrameTime = 1f / 60f;
    public const float PointerY = 300f;

    public static Scene Scene;

    private static Vector3 pointer = new Vector3(0f, PointerY, 0f);
    private static bool held;

    /// <summary>
    /// Drives the given scene from now on, with the pointer released.
    /// </summary>
    public static void Use(Scene scene)
    {
        Scene = scene;
        pointer = new Vector3(0f, PointerY, 0f);
        held = false;
    }

    /// <summary>
    /// Runs every line of the input, echoing each, until the input ends or the application quits;
    /// the end of the input quits the application.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.HasQuit && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            Execute(line);
        }
        if (!Engine.HasQuit)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Runs one command. Returns false for an unknown or malformed command.
    /// </summary>
    public static bool Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        var command = parts[0];
        var argument = parts.Length > 1 ? parts[1] : null;
        switch (command)
        {
            case "wait":
                if (!TryNumber(argument, out float seconds))
                {
                    return Fail(line);
                }
                Wait(seconds);
                return true;
            case "press":
                if (!TryNumber(argument, out float pressX))
                {
                    return Fail(line);
                }
                Press(pressX);
                return true;
            case "move":
                if (!TryNumber(argument, out float moveX))
                {
                    return Fail(line);
                }
                Move(moveX);
                return true;
            case "release":
                Release();
                return true;
            case "click":
                if (argument == null)
                {
                    return Fail(line);
                }
                return Click(parts.Length > 2 ? argument + " " + parts[2] : argument);
            case "type":
                if (argument == null)
                {
                    return Fail(line);
                }
                return Type(argument, parts.Length > 2 ? parts[2] : "");
            case "back":
                Engine.PressKey(KeyCode.Escape);
                Step();
                return true;
            case "pause":
                Engine.SendApplicationPause(true);
                Step();
                return true;
            case "resume":
                Engine.SendApplicationPause(false);
                Step();
                return true;
            case "show":
                Console.Write(Show());
                return true;
            case "quit":
                Application.Quit();
                return true;
            default:
                return Fail(line);
        }
    }

    public static void Step()
    {
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Runs frames for the given unscaled time, so a paused game still advances frames.
    /// </summary>
    public static void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < frames && !Engine.HasQuit; i++)
        {
            Step();
        }
    }

    public static void Press(float x)
    {
        pointer = new Vector3(x, PointerY, 0f);
        held = true;
        Engine.SetPointer(pointer, true);
        Step();
    }

    public static void Move(float x)
    {
        pointer = new Vector3(x, PointerY, 0f);
        Engine.SetPointer(pointer, held);
        Step();
    }

    public static void Release()
    {
        held = false;
        Engine.SetPointer(pointer, false);
        Step();
    }

    /// <summary>
    /// Invokes onClick of the active button of that name, then runs one frame.
    /// </summary>
    public static bool Click(string name)
    {
        var button = FindActive<Button>(name);
        if (button == null)
        {
            Console.WriteLine("Error: no active button named " + name);
            return false;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Step();
        return true;
    }

    public static bool Type(string name, string text)
    {
        var field = FindActive<InputField>(name);
        if (field == null)
        {
            Console.WriteLine("Error: no active input field named " + name);
            return false;
        }
        field.text = text;
        return true;
    }

    /// <summary>
    /// The first component of that type on an object of that name that is active in the hierarchy.
    /// </summary>
    public static T FindActive<T>(string name) where T : Component
    {
        foreach (var root in Scene.Roots())
        {
            if (!root.activeInHierarchy)
            {
                continue;
            }
            var found = root.GetComponentsInChildren<T>().FirstOrDefault(c => c.name == name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Each active screen with the text or value of every active Text, TextMeshProUGUI, Slider and
    /// InputField in it, one a line.
    /// </summary>
    public static string Show()
    {
        var lines = new List<string>();
        foreach (var screen in Scene.Screens().Where(s => s.activeInHierarchy))
        {
            lines.Add("[" + ScreenName(screen) + "]");
            Describe(screen.transform, "", lines);
        }
        if (lines.Count == 0)
        {
            lines.Add("(no screen)");
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    public static string ScreenName(GameObject screen)
    {
        return screen.name.Replace("(Clone)", "");
    }

    private static void Describe(Transform node, string path, List<string> lines)
    {
        foreach (Transform child in node)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            var childPath = path.Length == 0 ? child.name : path + "/" + child.name;
            foreach (var value in Values(child.gameObject))
            {
                lines.Add("  " + childPath + ": " + value);
            }
            Describe(child, childPath, lines);
        }
    }

    private static IEnumerable<string> Values(GameObject target)
    {
        foreach (var text in target.GetComponents<Text>().Where(c => c.enabled))
        {
            yield return Flat(text.text);
        }
        foreach (var text in target.GetComponents<TextMeshProUGUI>().Where(c => c.enabled))
        {
            yield return Flat(text.text);
        }
        foreach (var slider in target.GetComponents<Slider>().Where(c => c.enabled))
        {
            yield return slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        }
        foreach (var field in target.GetComponents<InputField>().Where(c => c.enabled))
        {
            yield return Flat(field.text);
        }
    }

    private static string Flat(string text)
    {
        return (text ?? "").Replace("\r", "").Replace("\n", " | ");
    }

    private static bool TryNumber(string text, out float value)
    {
        value = 0f;
        return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    private static bool Fail(string line)
    {
        Console.WriteLine("Error: unknown command: " + line.Trim());
        return false;
    }
}

public static class Program
{
    /// <summary>
    /// args[0]: the PlayerPrefs file (optional); args[1]: a random seed (optional).
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0)
        {
            PlayerPrefs.FilePath = args[0];
        }
        if (args.Length > 1 && int.TryParse(args[1], out int seed))
        {
            UnityEngine.Random.InitState(seed);
        }
        Runner.Use(ExampleScene.Build());
        Runner.Run(Console.In);
        return 0;
    }
}
