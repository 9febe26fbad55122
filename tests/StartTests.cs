/*
 * Drives the game through Play.FromMenu, which boots it to the main menu on a save folder, runs
 * shell commands (frames, clicks, keys, touches, scene and text dumps) and returns everything
 * printed, so each test asserts on that text. The tests cover the first-run default save and its
 * reuse, menu moves and the back key, the kill counts that unlock modes, swipes between screens
 * and leaving the game. ScoresTests instead calls Scores in this process. Its static constructor
 * sets the host paths before Scores first reads them, and InProcessGame reuses its Folder because
 * Scores keeps the first save path it sees.
 */
using System;
using System.IO;
using System.Linq;
using UnityStub;
using Xunit;

/// <summary>The start: boot to the main menu, move between its screens, leave the game.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartMakesTheDefaultSaveAndASecondStartKeepsIt()
    {
        // A fresh folder has no save file, so the first run writes the default one and the second
        // run on the same folder must read it back.
        var save = Play.NewSave();
        // The Derbi and Career clicks come before any dump, so the later scene line still
        // reporting MAIN_MENU proves both locked buttons did nothing.
        var first = Play.FromMenu(save, "frames 120", "click Derbi:Button.onClick", "click Career:Button.onClick", "frames 30", "scene", "texts");
        Assert.Contains("Load from default", first);
        Assert.Contains("scene MenuScene, state MAIN_MENU", first);
        Assert.Equal("1000", Play.Text(first, "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("30", Play.Text(first, "Canvas/UpPanel/_currentACs"));
        // The modes are locked until enough cars are destroyed; the main menu shows no store screen.
        Assert.Contains("Canvas/Menu/Screens/MAIN_MENU/Derbi is not interactable", first);
        Assert.Contains("Canvas/Menu/Screens/MAIN_MENU/Career is not interactable", first);
        Assert.Contains("70", Play.Text(first, "Canvas/Menu/Screens/MAIN_MENU/Derbi/Need Kill"));
        Assert.Contains("100", Play.Text(first, "Canvas/Menu/Screens/MAIN_MENU/Career/Need Kill"));
        Assert.DoesNotContain("$0.01", first);

        // The save is stored encrypted. After decrypting, newlines are flattened because '.' does
        // not match them, and the tempered lookahead keeps the match inside one Car element, so
        // Buyed must belong to that car.
        var saved = Scores.Decrypt(File.ReadAllText(Path.Combine(save, "MyGameScores.xml")));
        Assert.Matches("<TargetName>Camaro</TargetName>(?:(?!</Car>).)*<Buyed>true</Buyed>", saved.Replace("\n", " "));

        var second = Play.FromMenu(save, "frames 120", "texts");
        // No default-load message on the second run shows the file written by the first run was
        // read.
        Assert.DoesNotContain("Load from default", second);
        Assert.Equal("1000", Play.Text(second, "Canvas/UpPanel/_currentMoney"));
    }

    [Fact]
    public void MenuScreensAndBackFollowTheState()
    {
        var output = Play.FromMenu(Play.NewSave(),
            "click MainMenuManager.ToProfile", "frames 60", "scene",
            "click UpPanelManager.ToGold", "frames 60", "scene",
            "key Escape", "frames 60", "scene",
            "click UpPanelManager.ToLastState", "frames 60", "scene");
        // Back from the gold screen leads to the main menu, and back there ends the program.
        var scenes = output.Split("scene MenuScene, state ");
        // Splitting leaves the text before the first dump at index 0, so the three dumps sit at 1
        // to 3 in command order. There are only four pieces because Escape on the main menu ends
        // the run before the last scene command.
        Assert.StartsWith("PROFILE_MENU", scenes[1]);
        Assert.Contains("Animator Back Box Money", scenes[1]);
        Assert.StartsWith("GOLD_MENU", scenes[2]);
        // The two leading spaces match the indented line of the gold_100 Buy object inside the
        // dump, and the next checks keep other screens' children out of the gold screen's dump.
        Assert.Contains("  Canvas/Menu/Screens/GOLD_MENU/gold_100/Buy [", scenes[2]);
        Assert.DoesNotContain("CREDITS_MENU/", scenes[2]);
        Assert.DoesNotContain("SHOP_MENU/", scenes[2]);
        Assert.StartsWith("MAIN_MENU", scenes[3]);
        Assert.Contains("Animator User Box Money", scenes[3]);
        Assert.Equal(4, scenes.Length);
    }

    [Fact]
    public void DerbyOpensAtSeventyKillsCareerAtAHundred()
    {
        // 85 destroyed cars lies between 70 and 100, so the Derbi click must open its screen while
        // Career stays locked.
        var output = Play.FromMenu(Play.EditedSave(scores => scores.Element("EnemyDestroyed").Value = "85"),
            "click Career:Button.onClick", "click Derbi:Button.onClick", "frames 30", "scene");
        Assert.Contains("Canvas/Menu/Screens/MAIN_MENU/Career is not interactable", output);
        Assert.Contains("scene MenuScene, state DERBI_MENU", output);
    }

    [Fact]
    public void ASwipeOfAFifthOfTheScreenMovesTheMainMenuToTheShopOrTheGarage()
    {
        // Three swipes are made: 300 pixels left reaches the shop, 200 right stays on the main
        // menu, and 300 right reaches the garage. The switch point therefore lies between 200 and
        // 300 pixels of movement.
        var output = Play.FromMenu(Play.NewSave(), "touch Began 800,300 0,0", "touch Moved 500,300 -300,0", "frames 30", "scene",
            "click MainMenuManager.ToMainMenu", "frames 30", "touch Began 400,300 0,0", "touch Moved 600,300 200,0", "frames 30", "scene",
            "touch Began 400,300 0,0", "touch Moved 700,300 300,0", "frames 30", "scene");
        // Each dump's first line is the state name, and Skip(1) drops the text printed before the
        // first dump.
        var states = output.Split("scene MenuScene, state ").Skip(1).Select(s => s.Substring(0, s.IndexOf('\n')).Trim());
        Assert.Equal(new[] { "SHOP_MENU", "MAIN_MENU", "GARAGE_MENU" }, states);
    }

    [Fact]
    public void BackOnTheMainMenuEndsTheProgramAndUrlsArePrinted()
    {
        // The URL click is only printed. Escape on the main menu ends the run, so the scene
        // command after it prints nothing.
        var output = Play.FromMenu(Play.NewSave(), "click MainMenuManager.OpenUrl https://example.org/game", "key Escape", "scene");
        Assert.Contains("OpenURL: https://example.org/game", output);
        Assert.DoesNotContain("scene MenuScene", output);
        // A plain run does print the scene line, which gives meaning to the two absence checks
        // around it.
        Assert.Contains("scene MenuScene", Play.FromMenu(Play.NewSave(), "scene"));
        Assert.DoesNotContain("scene MenuScene", Play.FromMenu(Play.NewSave(), "click MainMenuManager.Quit", "scene"));
    }
}

/// <summary>The rules the start rests on: the default save and the save throttle.</summary>
public class ScoresTests
{
    /// <summary>The persistent data path of the tests that run the game in this process: Scores keeps the first it sees.</summary>
    internal static readonly string Folder = Play.NewSave();

    /// <summary>
    /// The static constructor runs before the class is first used, so Scores sees these paths on
    /// its first read.
    /// </summary>
    static ScoresTests()
    {
        Host.ResourcesPath = Path.Combine(Program.ProjectRoot(), "Resources");
        Host.PersistentDataPath = Folder;
    }

    [Fact]
    public void NoSaveFileLoadsTheDefaultSaveAndSavingIsThrottled()
    {
        // Scores fixes its file's path once, from the persistent data path it first sees.
        var file = (string)typeof(Scores).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        // Deleting the file sends Load down the default branch.
        File.Delete(file);
        var scores = Scores.Load(string.Empty);
        Assert.True(scores.LoadFromDefault);
        Assert.Equal(6000, scores.Money);
        Assert.Equal(30, scores.Gold);

        scores.SaveScore();
        Assert.Equal(6000, Scores.Load(string.Empty).Money);
        // The save right after loading and this one after changing Money are both held back, so
        // the file still loads 6000.
        scores.Money = 10;
        scores.SaveScore();
        Assert.Equal(6000, Scores.Load(string.Empty).Money);
        // Moving LastSaveDate five seconds back lets the next save through, so the throttle window
        // is at most five seconds.
        scores.LastSaveDate = DateTime.Now.AddSeconds(-5);
        scores.SaveScore();
        var loaded = Scores.Load(string.Empty);
        Assert.False(loaded.LoadFromDefault);
        Assert.Equal(10, loaded.Money);
    }
}
