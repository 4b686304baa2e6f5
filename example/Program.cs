// The example host: does for the game's scripts what Unity does. It registers the two scenes, loads
// the menu, then reads one command a line and runs one frame after each (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The fixed frame length is one sixtieth of a second, and game time only moves in steps of
    /// this size.
    /// </summary>
    public const float Step = 1f / 60;

    public static int Main(string[] args)
    {
        Start(args.Contains("--debug"));
        string line;
        // The loop stops at end of input, at a line that reads quit once trimmed, or after a
        // script has called Application.Quit. Every other line is run and its output written.
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Run(line));
        return 0;
    }

    /// <summary>Registers the scenes and loads the menu; with debug, GameManager's debug mode is on.</summary>
    public static void Start(bool debug)
    {
        Scenes.DebugMode = debug;
        EngineHost.RegisterScene(0, Scenes.Menu);
        EngineHost.RegisterScene(1, Scenes.Game);
        SceneManager.LoadScene(0);
        // This first frame lets the engine's end-of-frame step carry out the scene load requested
        // above and start the new objects, before any command is read.
        EngineHost.Frame(Step);
    }

    public static void Frames(float seconds)
    {
        // The length is rounded to whole frames: wait 1 gives 60 frames, wait 0.01 gives one (0.6
        // rounds up), and wait 0.005 gives none. A quit stops the loop early.
        for (int i = 0; i < Math.Round(seconds / Step) && !EngineHost.quitRequested; i++)
            EngineHost.Frame(Step);
    }

    /// <summary>Runs one command and the frames it takes; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces do no harm, but a tab stays inside a word.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        string output = "";
        // Any failure is caught below and reported, and then no frame runs. This covers a missing
        // word, an unparsable number and an unknown key name.
        try
        {
            switch (w[0])
            {
                case "call": output = Call(w[1], w[2], w.Skip(3).ToArray()); break;
                case "slide": Find(w[1]).GetComponent<Slider>().value = Number(w[2]); break;
                case "key": Input.KeyUp(Enum.Parse<KeyCode>(w[1])); break;
                // The touch is held at half the screen height: at a quarter of the width for left,
                // and at three quarters for any other side word.
                case "touch": Input.HoldTouch(new Vector2(w[1] == "left" ? Screen.width / 4 : Screen.width * 3 / 4, Screen.height / 2)); break;
                case "release": Input.ReleaseTouch(); break;
                case "swipe":
                    // A swipe takes two frames: one between press and release here, and the usual
                    // one after the command.
                    Input.MouseDown(new Vector3(Number(w[1]), Number(w[2])));
                    EngineHost.Frame(Step);
                    Input.MouseUp(new Vector3(Number(w[3]), Number(w[4])));
                    break;
                case "background": case "foreground": EngineHost.Broadcast("OnApplicationPause", w[0] == "background"); break;
                // wait runs only its own frames and returns before the extra frame below, so wait
                // 0 runs no frame at all.
                case "wait": Frames(Number(w[1])); return "";
                case "show": output = Show(); break;
                default: return $"unknown command: {w[0]}\n";
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown by a called method in
            // TargetInvocationException, so the inner message is shown when there is one.
            return $"cannot run '{line}': {(e.InnerException ?? e).Message}\n";
        }
        EngineHost.Frame(Step);
        return output;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Transform Find(string path) => GameObject.Find(path)?.transform;

    // What a Unity button does: calls the public method on the component of that object that has it.
    static string Call(string path, string method, string[] args)
    {
        Transform target = Find(path);
        if (target == null) return $"no active object {path}\n";
        foreach (Component c in target.gameObject.GetComponents<Component>())
        {
            // The first component, in component order, that has a public method with this name and
            // argument count is called. Overloads with the same count are not told apart.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            // Enum arguments are parsed by member name and the rest converted with the invariant
            // culture, so 0.5 reads the same whatever the system locale.
            object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum
                ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            object result = m.Invoke(c, values);
            // A void method gives null and prints nothing.
            return result == null ? "" : $"{result}\n";
        }
        return $"no method {method} on {path}\n";
    }

    public static string Show()
    {
        var text = new StringBuilder();
        GameManager gm = GameManager._instance;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene {0} state {1} money {2} timeScale {3}",
            SceneManager.GetActiveScene().buildIndex, gm._gameState, gm._money, Time.timeScale));
        Transform ship = Find("/Ship");
        if (ship != null)
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "ship at {0:F2} {1:F2} scale {2:F2} angle {3:F1}",
                ship.position.x, ship.position.y, ship.localScale.x, ship.eulerAngles.z));
        Transform canvas = Find("/Canvas");
        if (canvas != null) ShowChildren(canvas, "/Canvas", text);
        return text.ToString();
    }

    static void ShowChildren(Transform parent, string path, StringBuilder text)
    {
        foreach (Transform child in parent)
        {
            // Only objects with activeSelf set are listed, and an inactive object hides its whole
            // subtree, so closed dialogs do not appear.
            if (!child.gameObject.activeSelf) continue;
            string childPath = path + "/" + child.name;
            Text label = child.GetComponent<Text>();
            text.AppendLine(label != null ? $"{childPath}: {label.text.Replace("\n", " ")}" : childPath);
            ShowChildren(child, childPath, text);
        }
    }
}
