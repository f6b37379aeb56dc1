using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene as the host builds it, on a temp copy of the game's data with PlayerPrefs in a temp
/// folder; commands are typed as in the host.
/// </summary>
public sealed class TestScene : IDisposable
{
    private readonly string m_Root = Path.Combine(Path.GetTempPath(), "linegame-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter m_Output = new StringWriter();

    public TestScene(string scene = "Game", string bannerUrl = null)
    {
        CopyFolder(Path.Combine(FindSrc(), "Resources"), Path.Combine(m_Root, "Data", "Resources"));
        Application.dataPath = Path.Combine(m_Root, "Data");
        Application.persistentDataPath = Path.Combine(m_Root, "Prefs");
        Engine.Out = m_Output;
        Host.Start(scene, bannerUrl);
    }

    /// <summary>Application.dataPath/Resources/Data of this scene.</summary>
    public string Data
    {
        get { return Path.Combine(Application.dataPath, "Resources", "Data"); }
    }

    /// <summary>Runs the commands and gives what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = m_Output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Host.Run(command);
        }
        string printed = m_Output.ToString().Substring(start);
        Assert.DoesNotContain("Exception", printed);
        return printed;
    }

    /// <summary>Touches each line's tiles in order ("0 3 6|7 8"), lifting the finger after each line.</summary>
    public static string[] Draw(string lines)
    {
        List<string> commands = new List<string>();
        foreach (string line in lines.Split('|'))
        {
            foreach (string tile in line.Split(' '))
            {
                commands.Add("touch " + tile);
            }
            commands.Add("release");
        }
        return commands.ToArray();
    }

    public string Show()
    {
        return Host.Show();
    }

    /// <summary>What show prints after a tile's name but its last clip ("line 1 #2F9BFFFF count 0"), or "" when empty.</summary>
    public string Tile(string name)
    {
        return Regex.Match(Show(), @"(?m)^  " + name + @"( line.*?)?( played.*)?$").Groups[1].Value.Trim();
    }

    public void Dispose()
    {
        Engine.Out = Console.Out;
        Directory.Delete(m_Root, true);
    }

    private static string FindSrc()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "src");
    }

    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string folder in Directory.GetDirectories(from))
        {
            CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }
}
