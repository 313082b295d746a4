// Stand-in for the Unity player: builds the boot scene, runs frames, feeds stdin commands to the game and prints the stage.
using System;
using System.Collections.Concurrent;
using System.Threading;
using CommonUI.Display;
using UnityEngine;

public static class Program
{
    static void BootScene()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurBackground>();
        new GameObject("login_bg").AddComponent<SpriteRenderer>();
        new GameObject("Main").AddComponent<GameLauncher>();
    }

    static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        bool ok = true;
        switch (words[0])
        {
            case "tap": ok = words.Length > 1 && UIStage.Instance.Tap(words[1]); break;
            case "type": ok = words.Length > 1 && UIStage.Instance.TypeText(words[1], words.Length > 2 ? words[2] : ""); break;
            case "key":
                ok = Enum.TryParse(words.Length > 1 ? words[1] : "", true, out KeyCode k) && k != KeyCode.None;
                if (ok) Host.PressKey(k);
                break;
            case "pause": Host.Pause(true); break;
            case "resume": Host.Pause(false); break;
            case "show": break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("commands: tap NAME | type NAME TEXT | key Escape | pause | resume | show | quit"); return;
        }
        if (!ok)
        {
            Console.WriteLine("> " + line + ": no such node or key");
        }
    }

    public static void Main()
    {
        Host.OnRestart = BootScene;
        BootScene();
        ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
        }) { IsBackground = true }.Start();
        // The boot runs a second before the first command; each command is followed by a second of frames and the screen.
        int next = 30;
        bool show = false;
        string command;
        while (!Host.QuitRequested)
        {
            if (Time.frameCount >= next && show)
            {
                show = false;
                Console.WriteLine(UIStage.Instance.Render());
            }
            if (Time.frameCount >= next && commands.TryDequeue(out command) && command.Trim().Length > 0)
            {
                Console.WriteLine("> " + command);
                Run(command);
                next = Time.frameCount + 30;
                show = true;
            }
            Host.Frame();
            // Frames are paced by this fixed sleep of about 33 ms plus the frame's own work, so a
            // little under 30 per second, unlike Unity's player, which paces frames by vSync or
            // Application.targetFrameRate.
            Thread.Sleep(33);
        }
        Host.Reset();
        Environment.Exit(0);
    }
}
