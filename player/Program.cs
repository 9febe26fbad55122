using System;
using System.IO;

/// <summary>
/// The player: does the engine's part for the game's scripts. It builds the scenes and prefabs of
/// its table, runs the frame loop and takes typed commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var root = ProjectRoot();
        var save = Environment.GetEnvironmentVariable("PLAYER_SAVE") ?? Path.Combine(root, "save");
        Shell.Start(root, save);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Shell.Execute(line, Console.Out))
            {
                break;
            }
        }
    }

    /// <summary>The folder that holds Resources/, found upwards from the program.</summary>
    public static string ProjectRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
            {
                return dir.FullName;
            }
        }
        return Directory.GetCurrentDirectory();
    }
}
