using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game ("Game", or "Develop" for the level editor) on the engine stand-in, then reads
/// one command a line from standard input until it ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "Game";
        string bannerUrl = null;
        for (int i = 0; args.Length > i; i++)
        {
            if ("--banner" == args[i] && args.Length > i + 1)
            {
                bannerUrl = args[++i];
            }
            else
            {
                scene = args[i];
            }
        }

        Application.dataPath = FindData(Environment.CurrentDirectory) ?? FindData(AppContext.BaseDirectory) ?? Application.dataPath;
        Host.Start(scene, bannerUrl);

        string line;
        while (!Engine.quit && null != (line = Console.ReadLine()))
        {
            Host.Run(line);
        }
    }

    /// <summary>The checkout's src/, which holds Resources/Data.</summary>
    private static string FindData(string folder)
    {
        for (DirectoryInfo dir = new DirectoryInfo(folder); null != dir; dir = dir.Parent)
        {
            string src = Path.Combine(dir.FullName, "src");
            if (File.Exists(Path.Combine(src, "Resources", "Data", "level.txt")))
            {
                return src;
            }
        }
        return null;
    }
}
