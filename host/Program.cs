using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays Unity's player for the game: runs the start, steps frames in real time, and turns the commands
/// it reads (one a line, from standard input or the file named on the command line) into input.
/// </summary>
public static class Program
{
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double nextFrame;

    public static int Main(string[] args)
    {
        // a player keeps its preferences on disk: the saved login survives a restart
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")))
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Application.persistentDataPath, "playerprefs.txt"));
        }

        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        new GameObject("GameStart").AddComponent<GameStart>();
        Step();

        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            nextFrame = clock.Elapsed.TotalSeconds;
            if (!Run(line))
            {
                break;
            }
        }

        // the app closes: as Unity's player does, every object hears of it
        SendToAll("OnApplicationQuit", null);
        PlayerPrefs.Save();
        Environment.Exit(0);
        return 0;
    }

    private static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(words[1], words.Length > 2 ? rest.Substring(words[1].Length).Trim() : string.Empty);
                    break;
                case "drag":
                    Drag(new Vector3(Number(words[1]), Number(words[2])), new Vector3(Number(words[3]), Number(words[4])));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Step();
                    break;
                case "pause":
                    // the app goes to the background ("on") and comes back ("off"): as Unity's player does, every object hears of it
                    SendToAll("OnApplicationPause", words[1] == "on");
                    Step();
                    break;
                case "ui":
                    PrintUi();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command (wait S, click NAME, type NAME TEXT, drag X1 Y1 X2 Y2, key KEYCODE, pause on|off, ui, quit)");
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + e.Message);
        }
        return true;
    }

    private static void SendToAll(string message, object value)
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>One frame, paced to real time as the player runs.</summary>
    private static void Step()
    {
        Engine.Frame();
        BotMode.Hook();
        nextFrame += Engine.FrameTime;
        double ahead = nextFrame - clock.Elapsed.TotalSeconds;
        if (ahead > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    private static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds && !Application.QuitRequested; t += Engine.FrameTime)
        {
            Step();
        }
    }

    private static void Click(string name)
    {
        Button button = Find<Button>(name);
        if (button != null)
        {
            Console.WriteLine(button.Press() ? "pressed " + PathOf(button.transform) : "not interactable: " + PathOf(button.transform));
            Step();
        }
    }

    private static void Type(string name, string text)
    {
        InputField field = Find<InputField>(name);
        if (field != null)
        {
            field.Type(text);
            Step();
        }
    }

    private static void Drag(Vector3 from, Vector3 to)
    {
        const int moves = 10;
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        Step();
        for (int i = 1; i <= moves; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, (float)i / moves);
            Step();
        }
        Input.SetMouseButton(0, false);
        Step();
    }

    /// <summary>The active component whose object has that name, or whose path ends with it; the last made wins.</summary>
    private static T Find<T>(string name) where T : Component
    {
        // NAME#N: the N-th of several that match (in the order they were made)
        int pick = 0;
        int mark = name.LastIndexOf('#');
        if (mark > 0 && int.TryParse(name.Substring(mark + 1), out pick))
        {
            name = name.Substring(0, mark);
        }
        T[] found = Object.FindObjectsOfType<T>().Where(c => c.name == name || ("/" + PathOf(c.transform)).EndsWith("/" + name)).ToArray();
        if (found.Length == 0)
        {
            Console.WriteLine("no active " + typeof(T).Name + " named " + name);
            return null;
        }
        if (pick > 0)
        {
            return pick <= found.Length ? found[pick - 1] : null;
        }
        if (found.Length > 1)
        {
            Console.WriteLine("several match, using the last (NAME#N picks the N-th): " + string.Join(", ", found.Select(c => PathOf(c.transform))));
        }
        return found[found.Length - 1];
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>What the screen shows: under each canvas, the active pages and popups and the objects with a text, button, input field or image.</summary>
    private static void PrintUi()
    {
        IEnumerable<Canvas> roots = Object.FindObjectsOfType<Canvas>()
            .Where(c => c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas>() == null)
            .OrderBy(c => c.sortingOrder);
        List<string> lines = new List<string>();
        foreach (Canvas canvas in roots)
        {
            Print(canvas.transform, 0, lines);
        }
        Console.WriteLine(lines.Count == 0 ? "(no UI)" : string.Join(Environment.NewLine, lines));

        // in a match, the course as the main camera shows it: where each ball on the screen is (a drag aims from it)
        Camera view = Camera.main;
        if (view != null && GameManager.Instance != null && !GameManager.Instance.IsOffgame)
        {
            foreach (GolfPlayer player in Object.FindObjectsOfType<GolfPlayer>())
            {
                Vector3 p = view.WorldToScreenPoint(player.BallRigidbody.position);
                if (player.BallRigidbody.gameObject.activeInHierarchy && p.z > 0f)
                {
                    Console.WriteLine("ball of " + player.PlayerDisplayName + " at (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")");
                }
            }
        }
    }

    private static bool Print(Transform t, int depth, List<string> lines)
    {
        int at = lines.Count;
        lines.Add(null);
        bool shown = false;
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                shown |= Print(child, depth + 1, lines);
            }
        }
        string own = Describe(t.gameObject);
        if (own == null && !shown)
        {
            lines.RemoveAt(at);
            return false;
        }
        lines[at] = new string(' ', depth * 2) + t.name + own;
        return true;
    }

    private static string Describe(GameObject go)
    {
        string text = go.GetComponent<UIObject>() != null ? string.Empty : null;
        Text label = go.GetComponent<Text>();
        if (label != null)
        {
            text += string.IsNullOrEmpty(label.text) ? string.Empty : " \"" + label.text + "\"";
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            text += button.interactable ? " [button]" : " [button, off]";
        }
        InputField field = go.GetComponent<InputField>();
        if (field != null)
        {
            text += " [input \"" + field.text + "\"]";
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            // a bar (stats, xp) shows how full it is
            text += image.fillAmount < 1f ? " [image, fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]" : " [image]";
            // a picture that came in (an avatar, a tier's logo) shows its size
            text += image.sprite != null && image.sprite.texture != null && image.sprite.texture.width > 8 ? " " + image.sprite.texture.width + "x" + image.sprite.texture.height : string.Empty;
        }
        return text;
    }
}
