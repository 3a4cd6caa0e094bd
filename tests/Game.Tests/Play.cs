using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the player's host as a person would: the same scenes, commands and server stand-in.
public static class Play
{
    /// <summary>
    /// Lines and mark are static and shared by every test, which is why the assembly turns off test
    /// parallelization.
    /// </summary>
    public static List<string> Lines = new List<string>();
    /// <summary>
    /// This is the index just past the last line Until found. The next Until searches only after
    /// it, so it never matches the same line twice and finds lines in the order asked.
    /// </summary>
    static int mark;

    // a new start of the game (data: another server data folder, files missing there come from the default one)
    public static void Start(string data = null)
    {
        // the game's background work (server, sockets, HTTP) is not the test's to wait for
        SynchronizationContext.SetSynchronizationContext(null);
        // A fresh list and mark at each start keep lines from an earlier test from matching.
        Lines = new List<string>();
        mark = 0;
        // The host may write from background threads, hence the lock. Readers take a copy through
        // Snapshot.
        Host.Out = s => { lock (Lines) Lines.Add(s); };
        Host.Start(data);
    }

    // a new start, logged in (as a guest with that name, or with Facebook) to the lobby and its SmartFox room
    public static void ToMenu(string name = "Dev", string data = null, bool facebook = false)
    {
        Start(data);
        UntilShown("GuestLogin [button]");
        if (facebook)
        {
            Do("click FbLogin");
        }
        else
        {
            Do("click GuestLogin", "type GuestLogInManager.NameInput " + name, "click Avatar2", "click OkButton");
        }
        Until("scene: Menu");
        Until("server: -> joined teenpatti_lobby");
        Frames(20);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            if (c.StartsWith("wait "))
            {
                // A wait is in seconds at 50 frames each: "wait 0.2" steps 10 frames and "wait 1"
                // steps 50. The invariant culture makes "0.2" parse the same on every machine.
                Frames((int)(float.Parse(c.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * 50));
            }
            else
            {
                Host.Command(c);
            }
        }
        NoException();
    }

    // frames without sleeping (no network awaited)
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Step();
        }
    }

    // frames until a line of output after the last one found holds the text (network awaited)
    public static string Until(string text, float seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            List<string> lines = Snapshot();
            // mark is at most hit + 1, and lines only grow until the next Start, so FindIndex's
            // start index stays within the list.
            int hit = lines.FindIndex(mark, l => l.Contains(text));
            if (hit >= 0)
            {
                mark = hit + 1;
                return lines[hit];
            }
            Engine.Step();
            Thread.Sleep(2);
        }
        // Assert.Fail throws, so the return is never reached.
        Assert.Fail("no line with \"" + text + "\" in:\n" + string.Join("\n", Snapshot().TakeLast(60)));
        return null;
    }

    // frames until the screen shows the text
    public static void UntilShown(string text, float seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            if (Screen().Any(l => l.Contains(text)))
            {
                return;
            }
            Frames(5);
            Thread.Sleep(10);
        }
        // On timeout, Shows fails and puts the whole screen in the message.
        Shows(text);
    }

    public static string Find(string text)
    {
        // Unlike Until, this searches all output whatever the mark is, and it leaves the mark
        // where it was.
        return Snapshot().LastOrDefault(l => l.Contains(text));
    }

    public static List<string> Screen()
    {
        return Host.ScreenLines();
    }

    public static void Shows(string text)
    {
        List<string> screen = Screen();
        Assert.True(screen.Any(l => l.Contains(text)), "screen lacks \"" + text + "\":\n" + string.Join("\n", screen));
    }

    public static void NoException()
    {
        // Any exception or error line since Start fails this, so one early error fails every later
        // check in the test.
        string e = Snapshot().FirstOrDefault(l => l.StartsWith("exception:") || l.StartsWith("error:"));
        Assert.True(e == null, e);
    }

    public static List<string> Snapshot()
    {
        lock (Lines) return Lines.ToList();
    }

    // a copy of the server's default data with one file replaced
    public static string Data(string file, string json)
    {
        string dir = Directory.CreateTempSubdirectory("3patti-data-").FullName;
        string path = Path.Combine(dir, file);
        // This is needed when file names a subfolder of the data folder.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
        return dir;
    }
}
