// The start: it does the host's part of Unity and no more. It builds the scenes, runs frames at 30
// a second, turns the commands typed on standard input into touches and keys, and prints what the
// screen shows after each command.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Player holds no static state of its own, only a constant. Everything it drives lives in Host and
/// in the scene objects, so after Start the commands and ScreenText can be used in any order.
/// </summary>
public static class Player
{
    /// <summary>
    /// One frame of game time. Frames passes it to Host.Frame and every touch carries it as
    /// deltaTime, so "wait 1" runs 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static void Start(string saveFolder)
    {
        // CreateDirectory does nothing when the folder already exists, so restarting with the same
        // folder keeps its content.
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        // Both hooks are set before Host.Start is called, so they are in place when it runs.
        // Scenes.Build builds the menu for level 1 and the mission layout for any other level.
        Host.SceneBuilder = Scenes.Build;
        // The loading picture shows while the next level loads.
        Host.LevelLoading = level => Host.Print("Loading level " + level + Overlay());
        Host.Start(1, Scenes.LevelCount);
    }

    public static void Main(string[] args)
    {
        // Both the default for new threads and the current thread use the invariant culture.
        // Parsing "2.5" in "wait" and the one-decimal time in the header then do not depend on the
        // machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Without an argument the folder "save" is used, relative to the working directory.
        Start(args.Length > 0 ? args[0] : "save");
        Console.WriteLine(ScreenText());
        string line;
        // QuitRequested is tested before reading, so no further line is consumed once a command
        // has asked to quit.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Run reads words[0] and needs at least one word, which this skip guarantees. A blank
            // line produces no echo and no screen.
            if (line.Trim().Length == 0)
            {
                continue;
            }
            // The echo pairs each command with the screen printed after it, so the output reads as
            // a transcript.
            Console.WriteLine("> " + line);
            Run(line);
            Console.WriteLine(Host.QuitRequested ? "Quit" : ScreenText());
        }
    }

    /// <summary>
    /// One command: tap X Y, drag X Y DX DY, pinch X Y D, key escape|menu, type NAME, wait SECONDS.
    /// </summary>
    public static void Run(string command)
    {
        // RemoveEmptyEntries makes repeated spaces harmless. numbers[0] stays 0 for the command
        // word, and a word that does not parse becomes 0, because TryParse writes 0 on failure:
        // "tap 10 abc" taps at (10, 0).
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[words.Length];
        for (int i = 1; i < words.Length; i++)
        {
            float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
        }
        switch (words[0])
        {
            case "tap":
                // A tap takes two frames: Began, then Ended at the same point, both with zero
                // delta.
                Vector2 at = new Vector2(numbers[1], numbers[2]);
                Frames(1, Finger(0, at, Vector2.zero, TouchPhase.Began));
                Frames(1, Finger(0, at, Vector2.zero, TouchPhase.Ended));
                break;
            case "drag":
                Drag(new Vector2(numbers[1], numbers[2]), new Vector2(numbers[3], numbers[4]));
                break;
            case "pinch":
                Pinch(new Vector2(numbers[1], numbers[2]), numbers[3]);
                break;
            case "key":
                // Anything other than "menu", including a missing argument, sends Escape.
                Host.PressKey(words.Length > 1 && words[1] == "menu" ? KeyCode.Menu : KeyCode.Escape);
                Frames(1);
                break;
            case "type":
                // No frame runs when no keyboard is open, so typing then leaves the game
                // untouched.
                if (Host.Keyboard == null || Host.Keyboard.done)
                {
                    Console.WriteLine("no keyboard is open");
                    break;
                }
                // The text is taken from the trimmed command rather than from words, so inner
                // spaces survive: "type  Red Team" types "Red Team".
                Host.TypeOnKeyboard(command.Trim().Substring(4).Trim());
                Frames(1);
                break;
            case "wait":
                // Seconds become frames at 30 a second, rounded, with at least one. "wait 0.5"
                // runs 15 frames, and "wait 0" or a negative value runs 1.
                Frames(Mathf.Max(1, Mathf.RoundToInt(numbers[1] * 30)));
                break;
            default:
                Console.WriteLine("commands: tap X Y | drag X Y DX DY | pinch X Y D | key escape | key menu | type NAME | wait SECONDS");
                break;
        }
    }

    static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.fingerId = id;
        touch.position = position;
        touch.deltaPosition = delta;
        touch.deltaTime = FrameTime;
        touch.phase = phase;
        return touch;
    }

    /// <summary>
    /// The same touches are set before every frame. "wait" passes none, so no finger is down while
    /// it runs. The loop stops early once a quit is requested.
    /// </summary>
    static void Frames(int count, params Touch[] touches)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++)
        {
            Host.SetTouches(touches);
            Host.Frame(FrameTime);
        }
    }

    // The finger moves at most 30 pixels a frame, then is lifted.
    static void Drag(Vector2 from, Vector2 by)
    {
        // The step count comes from the larger axis. For by = (100, 20): ceil(100 / 30) = 4 steps
        // of (25, 5), plus a Began and an Ended frame, 6 frames in all. A zero drag still takes
        // one Moved step of zero.
        int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(by.x), Mathf.Abs(by.y)) / 30f));
        Vector2 step = by / steps;
        Frames(1, Finger(0, from, Vector2.zero, TouchPhase.Began));
        for (int i = 1; i <= steps; i++)
        {
            // Each Moved touch lies on the straight line from the start and reports that step as
            // its delta.
            Frames(1, Finger(0, from + step * i, step, TouchPhase.Moved));
        }
        Frames(1, Finger(0, from + by, Vector2.zero, TouchPhase.Ended));
    }

    // Two fingers at least 100 pixels apart, each moving 5 pixels a frame outward (or inward for a
    // negative distance), then lifted.
    static void Pinch(Vector2 centre, float distance)
    {
        // The fingers together cover the full distance, each moving half of it. For distance 30: 3
        // steps, step.x = 5, each finger moves 15 outward and the gap grows from 100 to 130.
        int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(distance) / 10f));
        Vector2 step = new Vector2(distance / steps / 2, 0);
        // A negative distance starts the fingers further apart so they still end 100 apart. For
        // -40: each starts 70 from the centre, moves 4 steps of 5 inward, and ends 50 from the
        // centre.
        Vector2 left = centre - new Vector2(50 + Mathf.Max(0, -distance / 2), 0);
        Vector2 right = centre + new Vector2(50 + Mathf.Max(0, -distance / 2), 0);
        Frames(1, Finger(0, left, Vector2.zero, TouchPhase.Began), Finger(1, right, Vector2.zero, TouchPhase.Began));
        for (int i = 1; i <= steps; i++)
        {
            Frames(1, Finger(0, left - step * i, -step, TouchPhase.Moved), Finger(1, right + step * i, step, TouchPhase.Moved));
        }
        Frames(1, Finger(0, left - step * steps, Vector2.zero, TouchPhase.Ended), Finger(1, right + step * steps, Vector2.zero, TouchPhase.Ended));
    }

    // The loading, won or game-over picture in front of everything, on a line of its own.
    static string Overlay()
    {
        // Returns the first enabled GUITexture with a texture, in the order FindObjectsOfType
        // gives. It returns an empty string when there is none, so callers can append it as it is.
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
        {
            GUITexture overlay = (GUITexture)found;
            if (overlay.enabled && overlay.texture != null)
            {
                return "\nOverlay: " + overlay.texture.name;
            }
        }
        return "";
    }

    /// <summary>
    /// What the screen shows: every enabled renderer in view, top to bottom, with its text and its
    /// colour when not white, emitting particles, the loading screen and the open keyboard.
    /// </summary>
    public static string ScreenText()
    {
        StringBuilder screen = new StringBuilder();
        // The header carries the loaded level index and the game time to one decimal.
        screen.AppendFormat(CultureInfo.InvariantCulture, "== level {0}, {1:0.0} s ==", Application.loadedLevel, Time.time);
        Camera camera = Camera.main;
        List<KeyValuePair<Vector3, string>> shown = new List<KeyValuePair<Vector3, string>>();
        // Every component is scanned. Only enabled renderers and particle emitters with emit set
        // are kept, and without a main camera nothing is listed.
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(Component)))
        {
            Component component = (Component)found;
            Renderer renderer = component as Renderer;
            ParticleEmitter emitter = component as ParticleEmitter;
            if (camera == null || !(renderer != null && renderer.enabled || emitter != null && emitter.emit))
            {
                continue;
            }
            Vector3 point = camera.WorldToScreenPoint(component.transform.position);
            // z is the distance in front of the camera and must lie between the clip planes. x and
            // y may reach 5% past each edge: with a width of 800, x runs from -40 to 840.
            if (point.z < camera.nearClipPlane || point.z > camera.farClipPlane || point.x < -0.05f * Screen.width || point.x > 1.05f * Screen.width || point.y < -0.05f * Screen.height || point.y > 1.05f * Screen.height)
            {
                continue;
            }
            // Positions are shown rounded to whole screen pixels.
            string line = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0}, {2:0})", component.name, point.x, point.y);
            if (emitter != null)
            {
                line += " emitting";
            }
            else
            {
                TextMesh text = component.GetComponent<TextMesh>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    // Trailing line breaks are dropped and inner ones shown as " | ", so each
                    // object stays on one output line.
                    line += " \"" + text.text.TrimEnd('\n').Replace("\n", " | ") + "\"";
                }
                // Drawing clamps each channel to 0..1.
                Color colour = renderer.material.color;
                colour = new Color(Mathf.Clamp(colour.r, 0, 1), Mathf.Clamp(colour.g, 0, 1), Mathf.Clamp(colour.b, 0, 1), Mathf.Clamp(colour.a, 0, 1));
                // White is left out, so an untinted object shows only its name, position and text.
                if (colour != Color.white)
                {
                    line += string.Format(CultureInfo.InvariantCulture, " colour ({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", colour.r, colour.g, colour.b, colour.a);
                }
            }
            shown.Add(new KeyValuePair<Vector3, string>(point, line));
        }
        // Screen y grows upward, so higher points come first, then smaller x, then the ordinal
        // text. The output then does not depend on the order in which objects were found.
        shown.Sort((a, b) => a.Key.y != b.Key.y ? b.Key.y.CompareTo(a.Key.y) : a.Key.x != b.Key.x ? a.Key.x.CompareTo(b.Key.x) : string.CompareOrdinal(a.Value, b.Value));
        foreach (KeyValuePair<Vector3, string> entry in shown)
        {
            screen.Append('\n').Append(entry.Value);
        }
        screen.Append(Overlay());
        // The keyboard line shows the typed text and the placeholder only while the keyboard is
        // open and not done.
        if (Host.Keyboard != null && !Host.Keyboard.done)
        {
            screen.Append("\nKeyboard: ").Append(Host.Keyboard.text).Append(" | ").Append(Host.Keyboard.textPlaceholder);
        }
        return screen.ToString();
    }
}
