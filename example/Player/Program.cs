using System;
using System.IO;
using StandIn;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: registers the scenes, loads scene 0, runs frames until the start-up scene
/// has handed over (or a popup waits), then runs typed commands from the file given as argument or
/// from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        EngineHost.Reset();
        SceneManager.LoadScene(0);
        EngineHost.RunUntil(() => PopupHost.Current != null
            || !string.IsNullOrEmpty(EngineHost.CurrentScene) && EngineHost.CurrentScene != Scenes.Start, 600);
        EngineHost.Frames(30);
        Console.WriteLine("scene: " + EngineHost.CurrentScene);
        using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (args.Length > 0)
                    Console.WriteLine("> " + line);
                if (!Commands.Run(line))
                    break;
            }
        }
        return 0;
    }
}
