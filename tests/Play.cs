using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using UnityStub;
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

    /// <summary>From the main menu: a mode's screen, the N-th card's start button, the loading, then the commands.</summary>
    public static string Race(string save, string screen, int card, params string[] commands)
    {
        return FromMenu(save, new[] { "click MainMenuManager.To" + screen, "frames 30", "click \"Start Game Button#" + card + "\":Button.onClick", "frames 90" }
            .Concat(commands).ToArray());
    }

    /// <summary>The save file (encrypted XML) of the save folder.</summary>
    public static XElement Saved(string save)
    {
        return XElement.Parse(Scores.Decrypt(File.ReadAllText(Path.Combine(save, "MyGameScores.xml"))));
    }

    /// <summary>Changes the save (local and cloud) and dates its last save back, as when the player comes back later.</summary>
    public static void EditSave(string save, Action<XElement> edit)
    {
        var file = Path.Combine(save, "MyGameScores.xml");
        var scores = Saved(save);
        edit(scores);
        scores.Element("LastSaveDateTime").Value = XmlConvert.ToString(DateTime.Now.AddHours(-1), XmlDateTimeSerializationMode.Local);
        File.WriteAllText(file, Scores.Encrypt(scores.ToString()));
        File.Copy(file, Path.Combine(save, "PlayGamesSaves", "MyGameScores"), true);
    }

    /// <summary>A new save folder after a first start, its save changed by EditSave.</summary>
    public static string EditedSave(Action<XElement> edit)
    {
        var save = NewSave();
        FromMenu(save, "quit");
        EditSave(save, edit);
        return save;
    }

    /// <summary>The default save as the first start leaves it (Camaro bought, the tutorial passed), with this money and gold.</summary>
    public static Scores FirstStartScores(int money, int gold)
    {
        Host.ResourcesPath = Path.Combine(Program.ProjectRoot(), "Resources");
        var scores = Scores.Load(File.ReadAllText(Path.Combine(Host.ResourcesPath, "MyGameScoresDefault.txt")));
        scores.ResetAllCars();
        scores.ResetAllLevels();
        scores.TutorialPassed = true;
        scores.Money = money;
        scores.Gold = gold;
        scores.GetCurrentCarScore("Camaro").Buyed = true;
        return scores;
    }

    /// <summary>A new save folder holding these scores.</summary>
    public static string NewSave(Scores scores)
    {
        var save = NewSave();
        using (var writer = new StringWriter())
        {
            new XmlSerializer(typeof(Scores)).Serialize(writer, scores);
            File.WriteAllText(Path.Combine(save, "MyGameScores.xml"), Scores.Encrypt(writer.ToString()));
        }
        return save;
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
