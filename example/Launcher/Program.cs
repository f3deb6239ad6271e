// The start: does the host's part for GameDriver (device settings, scene, frames, screen, input) and no more.
// Usage: Launcher <config URL> [wifi|mobile|none]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // With no config URL, the launcher exits with code 2 before setting up the host or
        // creating any object.
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Launcher <config URL> [wifi|mobile|none]");
            return 2;
        }
        Host.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        Host.DataPath = Path.Combine(AppContext.BaseDirectory, "apk");
        // The network type defaults to "wifi" when no second argument is given.
        Host.NetworkType = args.Length > 1 ? args[1] : "wifi";
        GameConfig.CONFIG_PATH = args[0];

        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        // Console reads block, so a background thread queues trimmed lines, and the main loop
        // drains them between frames.
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) typed.Enqueue(line.Trim()); }) { IsBackground = true }.Start();

        GameObject driver = new GameObject("GameDriver");
        driver.AddComponent<GameDriver>();
        string screen = null;
        while (!Host.QuitRequested)
        {
            Host.Step();
            // Every label's text goes on its own line, with inner newlines shown as " | ". The
            // block is printed only when it differs from the last one printed.
            string now = string.Join("\n", UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => "  " + l.text.Replace("\n", " | ")));
            if (now != screen)
            {
                screen = now;
                Console.WriteLine("[screen]\n" + screen);
            }
            string input;
            while (typed.TryDequeue(out input))
            {
                // A typed line matches a button by its label text or its object name. The first
                // match found is clicked.
                MyButton button = UnityEngine.Object.FindObjectsOfType<MyButton>().FirstOrDefault(b => b.text == input || b.name == input);
                if (button != null)
                    button.SendMessage("OnClick");
                else
                    Console.WriteLine("[input] no button \"" + input + "\" on the screen");
            }
            // Success is a component whose type name is GameStarter appearing on the driver
            // object. Two more steps run before the exit with code 0.
            if (driver.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == "GameStarter"))
            {
                Host.Steps(2);
                Console.WriteLine("[launcher] the game core is running");
                return 0;
            }
            // This gives about 30 steps a second.
            Thread.Sleep(33);
        }
        // A quit request before the game core starts gives exit code 1.
        Console.WriteLine("[launcher] the game quit");
        return 1;
    }
}
