using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as a user would: a process fed with typed commands, over a save folder of its own.
/// </summary>
public static class Play
{
    /// <summary>A new, empty save folder: the next run is a first start.</summary>
    public static string NewSave()
    {
        var dir = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the player on the save folder, types the commands and returns what it printed.</summary>
    public static string Run(string save, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "exec \"" + typeof(Shell).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["PLAYER_SAVE"] = save;
        start.Environment["LANG"] = "en_US.UTF-8";
        using (var process = Process.Start(start))
        {
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill(true);
                Assert.Fail("the player did not end");
            }
            return output.Result + error.Result;
        }
    }

    /// <summary>The boot to the main menu, then the commands.</summary>
    public static string FromMenu(string save, params string[] commands)
    {
        var all = new string[commands.Length + 1];
        all[0] = "frames 300";
        commands.CopyTo(all, 1);
        return Run(save, all);
    }

    /// <summary>The text that the screen shows at the object path, from the last `texts` in the output.</summary>
    public static string Text(string output, string path)
    {
        string found = null;
        foreach (var line in output.Split('\n'))
        {
            if (line.StartsWith(path + ": "))
            {
                found = line.Substring(path.Length + 2).TrimEnd('\r');
            }
        }
        return found;
    }
}
