// The host example: loads the scene named on the command line and plays it with typed lines.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "game-data"));
        Engine.LoadScene(args.Length > 0 ? args[0] : "Updater");
        Engine.RunFrame(Host.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line))
        {
        }
    }
}
