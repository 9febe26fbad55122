/*
 * Scripted menu sessions check boxes, level and kill awards, achievements and reminders, and a few
 * tests also set Scores properties directly. Most tests build a save with SaveWith and pass a
 * command list to Play.FromMenu. The list mixes clicks, frame counts, "scene" dumps and "texts"
 * dumps, and the test then asserts on the printed output. That output is split on "scene
 * MenuScene", so part 0 holds everything before the first scene dump and each later part starts at
 * one dump. Play.Text and Lines read values from "path: value" lines. Some tests reload the
 * written MyGameScores.xml to check what was actually saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityStub;
using Xunit;

/// <summary>Boxes, level and kill awards, achievements and reminders.</summary>
public class BoxesTests
{
    /// <summary>
    /// Path prefixes under which the boxes screen and the profile screen appear in the dumps.
    /// </summary>
    private const string Screen = "Canvas/Menu/Screens/BOXES/";
    private const string Profile = "Canvas/Menu/Screens/PROFILE_MENU/";

    /// <summary>
    /// Runs once before any test in the class, so Play and the Languages.xml lookup below both read
    /// the project's Resources folder.
    /// </summary>
    static BoxesTests()
    {
        Host.ResourcesPath = Path.Combine(Program.ProjectRoot(), "Resources");
    }

    [Fact]
    public void ABoxOpensFromStockWhenUnlockedOrForGoldAndItsPrizeIsSaved()
    {
        var save = SaveWith(scores => scores.AvailablesSimpleBoxes = 1);
        // Four "scene" commands give four parts: parts[1] is the box screen before anything opens,
        // parts[2] is the first box's Show Box window, parts[3] comes after a second simple box
        // was opened and closed, and parts[4] follows the two platinum attempts.
        var parts = Play.FromMenu(save, "click UpPanelManager.ToBoxes", "frames 60", "scene", "texts",
            "click Simple/BoxPanel:Button.onClick", "scene", "texts", "click ShowBox.Close",
            "click Simple/BoxPanel:Button.onClick", "click ShowBox.Close", "frames 2", "scene", "texts",
            "click Platinum/BoxPanel:Button.onClick", "click DialogueWindow.Yes", "click ShowBox.Close",
            "click Platinum/BoxPanel:Button.onClick", "frames 100", "scene", "texts").Split("scene MenuScene");
        // "X1" is the stock counter for the one simple box put in the save.
        Assert.Equal("X1", Play.Text(parts[1], Screen + "Simple/CurrentXText"));
        // The stock is spent first; the first boxes give an item of a bought car (the Camaro).
        Assert.Null(Play.Text(parts[2], Screen + "Simple/CurrentXText"));
        // Lines keeps every line under this path, so this counts the ten item entries the opening
        // window lists.
        Assert.Equal(10, Lines(parts[2], "Canvas/Show Box(Clone)/_itemTexts").Length);
        var prize = Play.Text(parts[2], "Canvas/Show Box(Clone)/_itemText");
        Assert.StartsWith("Camaro: ", prize);
        // With none in stock the unlocked box opens and then waits six hours.
        Assert.StartsWith("05:5", Play.Text(parts[3], Screen + "Simple/TimeGameObject/CurrentTimeText"));
        // A platinum box costs 25 gold after a Yes; with 5 left it is not enough.
        Assert.Equal("Not enough money", Play.Text(parts[4], Screen + "Dialog Window(Clone)/_baseText"));
        // 30 gold minus the 25 paid for the first platinum box.
        Assert.Equal("5", Play.Text(parts[4], "Canvas/UpPanel/_currentACs"));

        // Reads the file the game wrote, not the scores built above, to prove the spent stock was
        // saved.
        var saved = Scores.Load(File.ReadAllText(Path.Combine(save, "MyGameScores.xml")));
        Assert.Equal(0, saved.AvailablesSimpleBoxes);
        var camaro = saved.GetCurrentCarScore("Camaro");
        var words = XDocument.Load(Path.Combine(Host.ResourcesPath, "Languages.xml")).Root.Elements("Word");
        // The prize must read "Camaro: " followed by the English word of one saved Camaro skin,
        // detail or wheel key, or the key itself when Languages.xml has no such word, and then "
        // (". This proves the prize was stored on the car.
        Assert.Contains(camaro.Skins.Concat(camaro.Details).Concat(camaro.Wheels), item => prize.StartsWith("Camaro: "
            + (words.Where(word => (string)word.Attribute("Key") == item).Select(word => (string)word.Attribute("English")).FirstOrDefault() ?? item) + " ("));
    }

    [Fact]
    public void WaitingBoxesShowTheirTimeUnlockWhenDueAndHaveReminders()
    {
        var save = SaveWith(scores =>
        {
            // The simple box unlocks an hour from now, while the gold box became due a minute ago.
            BoxTime(scores, "Simple", DateTime.Now.AddHours(1));
            BoxTime(scores, "Gold", DateTime.Now.AddMinutes(-1));
        });
        var output = Play.FromMenu(save, "click UpPanelManager.ToBoxes", "frames 60", "scene", "texts",
            "click Gold/BoxPanel:Button.onClick", "click ShowBox.Close", "click Simple/BoxPanel:Button.onClick", "frames 2", "scene", "texts");
        // Each waiting box gets a reminder whose printed delay is its remaining time: about 59
        // minutes, and just under zero for the box already due.
        Assert.Contains("Notification 0 scheduled in 00:5", output);
        Assert.Contains("Notification 1 scheduled in -00:0", output);
        var parts = output.Split("scene MenuScene");
        Assert.StartsWith("00:5", Play.Text(parts[1], Screen + "Simple/TimeGameObject/CurrentTimeText"));
        // A due box shows no countdown, and the top bar lists the _unlockedBox object. The
        // trailing space matches a scene-dump entry rather than a text line.
        Assert.Null(Play.Text(parts[1], Screen + "Gold/TimeGameObject/CurrentTimeText"));
        Assert.Contains("Canvas/UpPanel/_unlockedBox ", parts[1]);
        // Once the gold box is taken no box is unlocked: the top bar shows the nearest time; a waiting box does not open.
        Assert.StartsWith("05:5", Play.Text(parts[2], Screen + "Gold/TimeGameObject/CurrentTimeText"));
        // With no box unlocked, the top bar shows the simple box's remaining 59 minutes.
        Assert.StartsWith("00:5", Play.Text(parts[2], "Canvas/UpPanel/_waitForUnlockTimeText"));
        Assert.DoesNotContain("Canvas/UpPanel/_unlockedBox ", parts[2]);
        Assert.DoesNotContain("Show Box", parts[2]);
    }

    [Fact]
    public void TheProfileListsTheLevelAndKillAwards()
    {
        // 1000 points is level 7, as the level test below shows, and 150 kills falls short of the
        // second kill award.
        var save = SaveWith(scores => { scores.Points = 1000; scores.EnemyDestroyed = 150; });
        var parts = Play.FromMenu(save, "click MainMenuManager.ToProfile", "frames 60", "click ProfileManager.ChangeSettingsMode 3", "scene", "texts",
            "click ProfileManager.ChangeSettingsMode 4", "texts").Split("scene MenuScene");
        // The profile lists one award row per level, 30 in all.
        var levels = Lines(parts[1], Profile + "Levels/List/Level Award(Clone)/_awardNumberText");
        Assert.Equal(30, levels.Length);
        Assert.Equal("2", levels[4]);
        // Splitting on the path and subtracting one counts its occurrences: seven level rows list
        // a _completeText object.
        Assert.Equal(7, parts[1].Split(Profile + "Levels/List/Level Award(Clone)/_completeText ").Length - 1);
        // The first kill award is done; the second shows progress 150 of 200.
        Assert.Equal(new[] { "Completed", "150/200" }, Lines(parts[1], Profile + "Awards/List/Award(Clone)/_completeText"));
    }

    [Fact]
    public void AnAchievementIsUnlockedOnceAndReportedAndTheBestScoreGoesToTheLeaderboard()
    {
        // Two days of a subscription raise the gold from 470 to 530, past RICH's 500; a platinum box then leaves 505, still past it.
        var save = SaveWith(scores =>
        {
            scores.Gold = 470;
            scores.Points = 500;
            // The last award was 2.5 days ago, so two daily awards are due on start.
            scores.Subscriptions[0] = new Subscription { Name = "subs_30day", Buyed = true, EndDate = DateTime.Now.AddDays(27), LastAwardDate = DateTime.Now.AddDays(-2.5) };
        });
        var output = Play.FromMenu(save, "texts", "click UpPanelManager.ToBoxes", "frames 60",
            "click Platinum/BoxPanel:Button.onClick", "click DialogueWindow.Yes", "frames 100", "texts");
        // 530 after the awards, minus the 25 gold of the platinum box.
        Assert.Equal("505", Play.Text(output, "Canvas/UpPanel/_currentACs"));
        // The new value unlocks it, before the box is bought (the old value, 470, would not); once.
        Assert.Single(output.Split('\n'), line => line.StartsWith("Event: UnlockAchievement"));
        // The unlock event comes before the first texts dump, which already shows 530.
        Assert.True(output.IndexOf("Event: UnlockAchievement = RICH") < output.IndexOf("Canvas/UpPanel/_currentACs: 530"));
        Assert.Single(output.Split('\n'), line => line.StartsWith("Play Games: achievement achievement_rich at 100%"));
        // The save's 500 points are posted as the best score.
        Assert.Contains("Play Games: score 500 on YOUR_LEADERBOARD_ID", output);
    }

    [Fact]
    public void RemindersAreRenewedOnStartAndCancelledByAnEndedSubscriptionOrAnOpenedBox()
    {
        // The subscription ended a day ago and had paid its last award three days ago.
        var save = SaveWith(scores => scores.Subscriptions[0] = new Subscription
        {
            Name = "subs_30day", Buyed = true, StartDate = DateTime.Now.AddDays(-31), EndDate = DateTime.Now.AddDays(-1),
            LastAwardDate = DateTime.Now.AddDays(-3),
        });
        var output = Play.FromMenu(save, "click UpPanelManager.ToBoxes", "frames 60", "click Simple/BoxPanel:Button.onClick");
        // Reminder 5 is cancelled and scheduled again for 7 days less a few seconds, printed in
        // TimeSpan's d.hh:mm:ss form.
        Assert.Contains("Notification 5 cancelled", output);
        Assert.Contains("Notification 5 scheduled in 6.23:59:5", output);
        Assert.Contains("Notification 2 cancelled", output);
        // Carriage returns are stripped so the "\n" can pin the end of the line for reminder 0.
        Assert.Contains("Notification 0 cancelled\n", output.Replace("\r", string.Empty));
    }

    [Fact]
    public void EachNewLevelAddsTheBoxesOfItsProfileRowAndTheLastLevelDoesNotFail()
    {
        // A fresh Scores, never saved; each setting of Points below recomputes Level and adds
        // boxes.
        var scores = new Scores();
        // 611 points gives level 5 and two simple boxes.
        scores.Points = 611;
        Assert.Equal(5, scores.Level);
        Assert.Equal(2, scores.AvailablesSimpleBoxes);
        // Levels 6 and 7 at once: only the level reached (7, one box) adds its boxes.
        scores.Points = 1000;
        Assert.Equal(7, scores.Level);
        Assert.Equal(3, scores.AvailablesSimpleBoxes);
        // 20000 points reaches the last level, 30, and gives three platinum boxes.
        scores.Points = 20000;
        Assert.Equal(30, scores.Level);
        Assert.Equal(3, scores.AvailablesPlatinumBoxes);
        // The menu and the profile show the last level's progress.
        var output = Play.FromMenu(SaveWith(save => save.Points = 20000), "click MainMenuManager.ToProfile", "frames 60", "texts");
        Assert.Equal("30", Play.Text(output, "Canvas/UpPanel/_currentLevel"));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void AFirstBoxWithNoBoughtCarGivesAnItemOfAnyCar()
    {
        // With the Camaro not bought, the save owns no car at all.
        var save = SaveWith(scores => { scores.AvailablesSimpleBoxes = 1; scores.GetCurrentCarScore("Camaro").Buyed = false; });
        var output = Play.FromMenu(save, "click UpPanelManager.ToBoxes", "frames 60", "click Simple/BoxPanel:Button.onClick", "frames 5", "texts");
        Assert.Equal(10, Lines(output, "Canvas/Show Box(Clone)/_itemTexts").Length);
        Assert.NotNull(Play.Text(output, "Canvas/Show Box(Clone)/_itemText"));
    }

    [Fact]
    public void KillsGiveTheSurpriseAndTheHambryAndTenKillsMoveTheRank()
    {
        var scores = Default();
        scores.LastSaveDate = DateTime.Now;
        // Kills are added one at a time, so each step goes through the EnemyDestroyed setter; ten
        // kills give rank 1.
        for (var i = 0; i < 10; i++)
        {
            scores.EnemyDestroyed++;
        }
        Assert.Equal(1, scores.Rank);
        // Setting 100 kills grants the Surprise subscription, but only 200 buys the Hambry.
        scores.EnemyDestroyed = 100;
        Assert.Contains(scores.Subscriptions, subscription => subscription.Name == "Surprise" && subscription.Buyed);
        Assert.False(scores.GetCurrentCarScore("Hambry").Buyed);
        scores.EnemyDestroyed = 200;
        Assert.True(scores.GetCurrentCarScore("Hambry").Buyed);
    }

    [Fact]
    public void LoadingASaveRestoresTheKillsWithoutCountingOne()
    {
        var scores = Default();
        for (var i = 0; i < 7; i++)
        {
            scores.EnemyDestroyed++;
        }
        scores.SelfDestroyed++;
        scores.SelfDestroyed++;
        // The scores go through a written save and are loaded back from MyGameScores.xml.
        var loaded = Scores.Load(File.ReadAllText(Path.Combine(Play.NewSave(scores), "MyGameScores.xml")));
        // The values are kills, self-destructions, their two block counts, the block total and the
        // overall total. The loaded values equal the counts made before saving, 7 + 2 = 9 for the
        // totals, with no extra kill added by the load.
        Assert.Equal(new[] { 7, 2, 7, 2, 9, 9 }, new[] { loaded.EnemyDestroyed, loaded.SelfDestroyed, loaded.EnemyDestroyedInBlock,
            loaded.SelfDestroyedInBlock, loaded.TotalDestroyedInBlock, loaded.TotalDestroyed });
    }

    /// <summary>The save after the first start: the default save with the Camaro bought (1000 money, 30 gold left).</summary>
    private static Scores Default()
    {
        return Play.FirstStartScores(1000, 30);
    }

    /// <summary>A new save folder holding that save as the test changes it, last saved long ago.</summary>
    private static string SaveWith(Action<Scores> change)
    {
        var scores = Default();
        change(scores);
        // Set after the change runs, so the test's lambda cannot override it.
        scores.LastSaveDate = DateTime.MinValue;
        return Play.NewSave(scores);
    }

    /// <summary>
    /// Stores the time in DateTime.ToBinary form, as a string, in the named box's score and writes
    /// it back with SetBoxScore.
    /// </summary>
    private static void BoxTime(Scores scores, string name, DateTime time)
    {
        var box = scores.GetBoxScore(name);
        box.Time = time.ToBinary().ToString();
        scores.SetBoxScore(box);
    }

    private static string[] Lines(string output, string path)
    {
        // Returns the text after the first ": " of each line under the path, without a trailing
        // '\r'. For example, "Canvas/Show Box(Clone)/_itemText: Camaro: X (...)" gives "Camaro: X
        // (...)".
        return output.Split('\n').Where(line => line.StartsWith(path)).Select(line => line.Substring(line.IndexOf(": ") + 2).TrimEnd('\r')).ToArray();
    }
}
