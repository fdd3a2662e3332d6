/*
 * Reads text commands and turns each into engine input, frame steps or printed state. Run feeds
 * lines to Execute until a quit or end of input. Execute splits a line into tokens and dispatches
 * on the first one. The argument parsers throw FormatException, which Execute catches and prints,
 * so a bad line is reported and the loop carries on. Pointer and key input set here is only read
 * when frames run, so the compound commands set input first and then call Frames.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The typed commands, one per line: they set the input the engine reads, run frames and print the state.
/// </summary>
public static class Commands
{
    public const string Help =
        "scene N                   load build index N now and run its first frame\n" +
        "wait SECONDS              run frames for that long (60 frames a second)\n" +
        "frames N                  run N frames\n" +
        "move X Y                  put the pointer at screen point X Y (read by the next frame)\n" +
        "down | up                 press or release the pointer button (read by the next frame)\n" +
        "click X Y                 move, down, one frame, up, one frame\n" +
        "drag X1 Y1 X2 Y2 [STEPS]  press at X1 Y1, move to X2 Y2 over STEPS frames (10), release\n" +
        "key NAME                  press a key (KeyCode name) for one frame\n" +
        "button NAME               click the UI button with that object name\n" +
        "state                     print what a player sees\n" +
        "quit                      stop";

    /// <summary>Runs commands until quit, end of input or Application.Quit.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        // QuitRequested is checked before ReadLine, so no further line is consumed once
        // Application.Quit has been called.
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (!Execute(line, output)) break;
        }
    }

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of it, so a
        // blank or all-space line gives no tokens and is skipped.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        try
        {
            switch (a[0].ToLowerInvariant())
            {
                case "scene": LoadScene(Int(a, 1)); break;
                // Seconds become a rounded frame count; at the 60 frames a second the help states,
                // "wait 0.5" is 0.5 × 60 = 30 frames, and a negative result runs none.
                case "wait": Frames((int)Math.Round(Num(a, 1) / EngineHost.FrameTime)); break;
                case "frames": Frames(Int(a, 1)); break;
                case "move": Move(Num(a, 1), Num(a, 2)); break;
                case "down": EngineHost.MouseButton = true; break;
                case "up": EngineHost.MouseButton = false; break;
                case "click": Click(Num(a, 1), Num(a, 2)); break;
                case "drag": Drag(Num(a, 1), Num(a, 2), Num(a, 3), Num(a, 4), a.Length > 5 ? Int(a, 5) : 10); break;
                case "key": Key(Arg(a, 1)); break;
                case "button": ClickButton(Arg(a, 1), output); break;
                case "state": State.Print(output); break;
                case "help": output.WriteLine(Help); break;
                case "quit": return false;
                default: output.WriteLine("error: unknown command '" + a[0] + "' (help lists them)"); break;
            }
        }
        catch (FormatException e)
        {
            output.WriteLine("error: " + e.Message);
        }
        return true;
    }

    static string Arg(string[] a, int i)
    {
        // The reported number is the token position, so "move 5" gives "move: missing argument 2".
        if (i >= a.Length) throw new FormatException(a[0] + ": missing argument " + i);
        return a[i];
    }

    static float Num(string[] a, int i)
    {
        // The invariant culture makes "1.5" parse the same whatever the machine's locale.
        if (!float.TryParse(Arg(a, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
            throw new FormatException(a[0] + ": not a number '" + a[i] + "'");
        return v;
    }

    static int Int(string[] a, int i)
    {
        if (!int.TryParse(Arg(a, i), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
            throw new FormatException(a[0] + ": not a whole number '" + a[i] + "'");
        return v;
    }

    public static void LoadScene(int index)
    {
        // An out-of-range index becomes a FormatException, so it prints as an error line like any
        // bad argument.
        if (index < 0 || index >= SceneManager.sceneCountInBuildSettings)
            throw new FormatException("scene: no build index " + index + " (0.." + (SceneManager.sceneCountInBuildSettings - 1) + ")");
        EngineHost.LoadScene(index);
        // Unity runs a scene's first frame (Start, DontDestroyOnLoad calls there) before any input.
        Frames(1);
    }

    /// <summary>Runs n frames, stopping early once Application.Quit was called.</summary>
    public static void Frames(int n)
    {
        // A zero or negative n runs no frames.
        for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Step();
    }

    public static void Move(float x, float y) => EngineHost.MousePosition = new Vector3(x, y, 0f);

    public static void Click(float x, float y)
    {
        Move(x, y);
        EngineHost.MouseButton = true;
        // The button stays down for one whole frame so that frame sees the press, and the next
        // frame sees the release.
        Frames(1);
        EngineHost.MouseButton = false;
        Frames(1);
    }

    public static void Drag(float x1, float y1, float x2, float y2, int steps)
    {
        Move(x1, y1);
        EngineHost.MouseButton = true;
        Frames(1);
        // With 10 steps, t goes 0.1, 0.2 … 1.0, so the last move lands exactly on X2 Y2. A steps
        // value of zero or less skips the loop and never divides.
        for (int i = 1; i <= steps; i++)
        {
            float t = (float)i / steps;
            Move(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
            Frames(1);
        }
        EngineHost.MouseButton = false;
        Frames(3);
    }

    public static void Key(string name)
    {
        // Enum.TryParse also accepts numeric strings such as "97", so the int check rejects those
        // and only names, in any case, are accepted.
        if (!Enum.TryParse(name, true, out KeyCode key) || int.TryParse(name, out _))
            throw new FormatException("key: no KeyCode '" + name + "'");
        EngineHost.PressKey(key);
        Frames(1);
    }

    /// <summary>Clicks a UI button by its object name; the Button passes it on only while interactable.</summary>
    public static void ClickButton(string name, TextWriter output)
    {
        // The first active button with a matching name is clicked, and any later duplicates are
        // ignored.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.gameObject.name == name)
            {
                // The click is still sent, because the Button itself ignores it while not
                // interactable.
                if (!b.interactable) output.WriteLine("button " + name + " is not interactable: the click does nothing");
                b.OnPointerClick(new PointerEventData(EventSystem.current));
                return;
            }
        }
        throw new FormatException("button: no active button '" + name + "'");
    }
}
