using System;
using System.IO;
using System.Linq;
using System.Reflection;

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
        UnityStub.Host.Quit();
    }

    /// <summary>The checkout that holds Resources/, as the build recorded it.</summary>
    public static string ProjectRoot()
    {
        return typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectRoot").Value;
    }
}
