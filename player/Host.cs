/*
 * Drives the game's scripts from text commands. Start brings up a local GameServer once, points
 * the process's HTTP proxy at it, resets the scripts' statics on each later start and loads
 * Splash. Command parses a line and then either steps frames through Run or reaches into the live
 * scene by reflection: Find locates components by type name, Click finds buttons by object name
 * and TypeInto sets input fields through a component field. Active walks the hierarchy depth first
 * and feeds both Click and ScreenLines, so button numbering and the screen dump share one order.
 * Output, engine logs and errors all go through Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part of the Unity player: the server stand-in, the scenes, frames and the commands of DESIGN.md.
public static class Host
{
    public static Action<string> Out = Console.WriteLine;
    public static global::GameServer.GameServer Server;
    /// <summary>
    /// Set by the engine's quit callback or by the quit command; Run stops stepping as soon as it
    /// is true, and Start clears it.
    /// </summary>
    public static bool Quitting;
    /// <summary>
    /// The server's data directory as it first started; Start falls back to it whenever no dataDir
    /// is given.
    /// </summary>
    static string defaultDir;

    public static void Start(string dataDir = null)
    {
        if (dataDir != null)
        {
            dataDir = Path.GetFullPath(dataDir);
        }
        if (Server == null)
        {
            // A server is created only when none exists, that is on the first start or the first
            // one after Stop; later starts keep it and only swap its DataDir.
            Server = global::GameServer.GameServer.Start(0);
            defaultDir = Server.DataDir;
            // Both spellings of the proxy variable are set because clients differ in which one
            // they read; requests that honour it go to the local server's port.
            string proxy = "http://127.0.0.1:" + Server.Port;
            Environment.SetEnvironmentVariable("http_proxy", proxy);
            Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
        }
        else
        {
            SFServerHelper sfs = SFServerHelper.GetInstance();
            if (sfs != null)
            {
                // A NullReferenceException from EndConnection is swallowed so that the restart
                // goes on.
                try
                {
                    sfs.EndConnection();
                }
                catch (NullReferenceException)
                {
                }
            }
            Engine.Reset();
            // a new start is a new process on a new device: the scripts' statics, the Facebook session, the prefs
            foreach (Type t in typeof(LogInController).Assembly.GetTypes())
            {
                // Only static fields holding reference objects are cleared; constants, readonly
                // fields, value types, strings and arrays keep their values, so a singleton
                // instance field, for example, is back to null.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !f.FieldType.IsArray)
                    {
                        f.SetValue(null, null);
                    }
                }
            }
            Facebook.Unity.FB.LogOut();
        }
        // Each start gets a fresh temp directory, so prefs saved in an earlier run are not seen.
        Engine.PlayerPrefsPath = Path.Combine(Directory.CreateTempSubdirectory("3patti-").FullName, "PlayerPrefs.json");
        Server.DataDir = dataDir ?? defaultDir;
        // These lambdas read Out at the time of each message, so a later change of Out still takes
        // effect.
        global::GameServer.GameServer.Log = s => Out(s);
        Engine.OnLog = s => Out("log: " + s);
        Engine.OnException = e => Out("exception: " + e);
        Engine.OnOpenURL = u => Out("open: " + u);
        Engine.OnSceneLoaded = n => Out("scene: " + n);
        Engine.OnQuit = () => Quitting = true;
        Quitting = false;
        Scenes.Register();
        SceneManager.LoadScene("Splash");
    }

    public static void Stop()
    {
        Server?.Stop();
        Server = null;
    }

    // frames in real time, 50 a second
    public static void Run(float seconds)
    {
        // The frame count is seconds * 50, rounded: 0.02 gives 1 frame and 1.5 gives 75, while
        // 0.005 rounds to 0 and steps nothing. The 20 ms sleep after each step keeps frames near
        // real time.
        for (int i = (int)Math.Round(seconds * 50); i > 0 && !Quitting; i--)
        {
            Engine.Step();
            Thread.Sleep(20);
        }
    }

    public static void Command(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        // A name needs a dot after its first character, as in Type.Member; a leading dot alone
        // does not count.
        bool named = w.Length > 1 && w[1].LastIndexOf('.') > 0;
        float seconds = 0;
        // && binds tighter than ||: tap and type need a dotted name, click needs a name, and wait
        // needs a number parsed in the invariant culture, so "1.5" works in any locale. The parsed
        // value stays in seconds for the wait case.
        if ((w[0] == "tap" || w[0] == "type") && !named || w[0] == "click" && w.Length < 2
            || w[0] == "wait" && (w.Length < 2 || !float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)))
        {
            Out("error: bad command: " + line);
            return;
        }
        try
        {
            switch (w[0])
            {
                case "tap":
                    Run(0.02f);
                    Tap(w);
                    break;
                case "click":
                    Run(0.02f);
                    int n;
                    // A missing or non-numeric count means the first button of that name.
                    Click(w[1], w.Length > 2 && int.TryParse(w[2], out n) ? n : 1);
                    break;
                case "type":
                    Run(0.02f);
                    // This second split makes at most three parts, so the typed text keeps its
                    // inner spaces: "type G.NameInput Big Bob" types "Big Bob". A missing text
                    // types an empty string.
                    string[] t = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    TypeInto(t[1], t.Length > 2 ? t[2] : string.Empty);
                    break;
                case "key":
                    if (w.Length > 1 && w[1] == "escape")
                    {
                        Engine.PressKey(KeyCode.Escape);
                        Run(0.02f);
                    }
                    else Out("error: unknown key");
                    break;
                case "wait":
                    Run(seconds);
                    break;
                case "screen":
                    Screen();
                    break;
                case "quit":
                    Quitting = true;
                    break;
                default:
                    Out("error: unknown command " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Methods called through reflection wrap their exceptions in
            // TargetInvocationException; the inner one is printed so the script's own error shows.
            Out("exception: " + (e is TargetInvocationException ? e.InnerException : e));
        }
    }

    static void Tap(string[] w)
    {
        int dot = w[1].LastIndexOf('.');
        // Everything before the last dot is the type name; Find already reports a missing
        // component, so no second error is printed.
        Component target = Find(w[1].Substring(0, dot));
        if (target == null)
        {
            return;
        }
        string name = w[1].Substring(dot + 1);
        // The first method found whose name and parameter count match is invoked, public or not,
        // and overloads with the same count are not told apart. For example "tap
        // IngameController.OnPlayerIconClicked 3" calls the one-parameter method with 3.
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (m.Name != name || ps.Length != w.Length - 2)
            {
                continue;
            }
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                // Enums parse by member name and everything else converts in the invariant
                // culture; a word that does not convert throws and is reported by Command.
                args[i] = t.IsEnum ? Enum.Parse(t, w[i + 2]) : Convert.ChangeType(w[i + 2], t, System.Globalization.CultureInfo.InvariantCulture);
            }
            m.Invoke(target, args);
            return;
        }
        Out("error: no method " + w[1] + " with " + (w.Length - 2) + " args");
    }

    // the nth button of that name in screen order
    static void Click(string name, int n)
    {
        // n counts down only on buttons with the right name. With n = 2 the first match drops it
        // to 1 and is skipped, and the second drops it to 0 and is used; an n of 0 or less takes
        // the first match.
        foreach (GameObject g in Active())
        {
            Button b = g.GetComponent<Button>();
            if (g.name != name || b == null || --n > 0)
            {
                continue;
            }
            // A disabled or non-interactable match is not clicked, but it still ends the search,
            // so a later button of the same name is not tried.
            if (b.enabled && b.interactable)
            {
                b.onClick.Invoke();
            }
            else
            {
                Out("error: button " + name + " is off");
            }
            return;
        }
        Out("error: no active button " + name);
    }

    static void TypeInto(string field, string text)
    {
        int dot = field.LastIndexOf('.');
        Component target = Find(field.Substring(0, dot));
        FieldInfo f = target?.GetType().GetField(field.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f?.GetValue(target) is InputField input)
        {
            input.text = text;
        }
        else if (target != null)
        {
            Out("error: no InputField " + field);
        }
    }

    // the first active instance of a script type, found by its name
    public static Component Find(string typeName)
    {
        foreach (GameObject root in Engine.Roots())
        {
            foreach (Component c in root.GetComponentsInChildren<Component>())
            {
                // Only the simple type name is compared. A Behaviour must be enabled, while other
                // components such as Transform match whatever their state.
                if (c.GetType().Name == typeName && (!(c is Behaviour b) || b.enabled))
                {
                    return c;
                }
            }
        }
        Out("error: no active " + typeName);
        return null;
    }

    // every active object, roots in order, depth first
    public static IEnumerable<GameObject> Active()
    {
        // Roots and children are pushed last to first, so pops come out in hierarchy order with
        // each parent before its children. An inactive object is skipped together with its whole
        // subtree, because its children are never pushed.
        var stack = new Stack<Transform>();
        List<GameObject> roots = Engine.Roots();
        for (int i = roots.Count - 1; i >= 0; i--)
        {
            stack.Push(roots[i].transform);
        }
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            if (t == null || !t.gameObject.activeSelf)
            {
                continue;
            }
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                stack.Push(t.GetChild(i));
            }
        }
    }

    public static List<string> ScreenLines()
    {
        var lines = new List<string>();
        foreach (GameObject g in Active())
        {
            Text text = g.GetComponent<Text>();
            InputField input = g.GetComponent<InputField>();
            Button button = g.GetComponent<Button>();
            if (text == null && input == null && button == null)
            {
                continue;
            }
            // For example, an enabled button OK under Root/Panel that also has a Text reading "Go"
            // prints: Root/Panel/OK [button] "Go".
            string line = PathOf(g.transform);
            if (button != null)
            {
                line += button.enabled && button.interactable ? " [button]" : " [button off]";
            }
            if (input != null)
            {
                line += " [input] " + Quote(input.text);
            }
            if (text != null)
            {
                line += " " + Quote(text.text);
            }
            lines.Add(line);
        }
        return lines;
    }

    public static void Screen()
    {
        ScreenLines().ForEach(l => Out(l));
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static string Quote(string s)
    {
        // Null counts as empty, and newlines become the two characters \n, so each screen entry
        // stays on one line.
        return "\"" + (s ?? string.Empty).Replace("\n", "\\n") + "\"";
    }
}
