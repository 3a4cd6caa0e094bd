/*
 * Starts the host, then alternates between passing every queued line of standard input to
 * Host.Command and calling Host.Run with a 0.02 step, until the host quits or input has ended and
 * the queue has been drained.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

// The player: frames in real time, commands from standard input between frames.
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);
        var queue = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                queue.Add(line);
            }
            queue.CompleteAdding();
        });
        // Background, so the process can end while the reader still waits in ReadLine.
        reader.IsBackground = true;
        reader.Start();
        while (!Host.Quitting && !queue.IsCompleted)
        {
            while (!Host.Quitting && queue.TryTake(out string line))
            {
                Host.Command(line);
            }
            Host.Run(0.02f);
        }
        Host.Stop();
        Environment.Exit(0);
    }
}
