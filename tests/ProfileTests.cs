/*
 * Tests of the profile screen's tabs, nickname, country, emblems, cloud save and restored
 * purchases, most run as a separate player over a save changed by Play.EditedSave, some in this
 * process through InProcessGame. ToProfile puts the navigation to the profile screen in front of
 * each command list, and ChangeSettingsMode with an index switches tabs. Assertions split the
 * output on the profile scene's header line, so each piece holds one tab's dump in command order,
 * and Play.Text reads the last printed value of a path. ProfileRulesTests covers the offline case
 * and the user tab's time and medal display.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityStub;
using Xunit;

/// <summary>The profile: its tabs, nickname, country, emblem, cloud save and restored purchases.</summary>
public class ProfileTests
{
    private const string Profile = "Canvas/Menu/Screens/PROFILE_MENU/";

    /// <summary>A save a while into the game: level 1 (half of it done), cups, kills, earnings, two cars and the medals given.</summary>
    private static string PlayedSave(params int[] medals)
    {
        // Each value is written into the save's XML, so the start loads it as the player's
        // progress.
        return Play.EditedSave(scores =>
        {
            scores.Element("Points").Value = "155";
            scores.Element("UserLevel").Value = "1";
            scores.Element("Cups").Value = "7";
            scores.Element("EnemyDestroyed").Value = "42";
            scores.Element("TotalMoneyEarned").Value = "12345";
            scores.Element("Medals").Add(medals.Select(medal => new XElement("Medal", medal)));
            // Take(1) marks only the first car element bought; with the car a first start buys,
            // the user tab counts 2 of 14.
            foreach (var car in scores.Element("Cars").Elements().Take(1))
            {
                car.Element("Buyed").Value = "true";
            }
        });
    }

    private static string[] ToProfile(params string[] commands)
    {
        return new[] { "click MainMenuManager.ToProfile", "frames 30" }.Concat(commands).ToArray();
    }

    [Fact]
    public void TheTabsShowTheUserTheEditorTheEmblemsTheLevelsAndTheAwards()
    {
        // tabs[1] is the tab that opens first; tabs[2] to tabs[5] follow modes 1 to 4 in order.
        var output = Play.FromMenu(PlayedSave(0, 1), ToProfile("texts", "scene", "click ProfileManager.ChangeSettingsMode 1", "scene",
            "click ProfileManager.ChangeSettingsMode 2", "scene", "click ProfileManager.ChangeSettingsMode 3", "scene",
            "click ProfileManager.ChangeSettingsMode 4", "scene", "texts"));
        Assert.Matches(@"^ID: \d+$", Play.Text(output, Profile + "UserIdText"));
        var user = new[] { "Cups", "Level", "RankText", "UserName", "BeforeNewLevel", "BestScoreText", "TimeInGameText", "CurrentAutoText", "TotalMoneyText" };
        // Level 1 with these points shows 50% toward the next level, and the 42 kills show as the
        // best score.
        Assert.Equal(new[] { "7", "1", "Rank 1", "Player", "50%", "42", "0h0min", "2/14", "12345" }, user.Select(text => Play.Text(output, Profile + text)));
        var tabs = output.Split("scene MenuScene, state PROFILE_MENU");
        foreach (var image in new[] { "UserAvatar [Transform, Image emblema_1]", "UserFlag [Transform, Image USA]", "RankImage [Transform, Image rank (0)]",
            "Medals/MedalPrefab(Clone) [Transform, Image medal (1)]", "Medals/MedalPrefab(Clone) [Transform, Image medal (0)]", "Buttons/User/Image [" })
        {
            Assert.Contains(Profile + image, tabs[1]);
        }
        Assert.Contains(Profile + "Advanced [", tabs[2]);
        Assert.Contains(Profile + "NowFreeWarningText [", tabs[2]);
        Assert.DoesNotContain(Profile + "User [", tabs[2]);
        // Splitting on a line prefix gives one more piece than there are lines, hence the minus
        // one: six emblems, 30 level awards, two awards.
        Assert.Equal(6, tabs[3].Split(Profile + "Emblemes/List/Emblem(Clone) [").Length - 1);
        Assert.Equal(30, tabs[4].Split(Profile + "Levels/List/Level Award(Clone) [").Length - 1);
        Assert.Equal(2, tabs[5].Split(Profile + "Awards/List/Award(Clone) [").Length - 1);
        Assert.DoesNotContain(Profile + "Levels/", tabs[5]);
        Assert.Contains(Profile + "Awards/List/Award(Clone)/_awardText: Destroy 100 cars\n" + Profile + "Awards/List/Award(Clone)/_completeText: 42/100", output);
    }

    [Fact]
    public void TheFirstNicknameIsFreeTheNextCostsThirtyGoldAfterYesAndWithoutGoldTheNameStays()
    {
        // Speedy is set for free, Racer asks for 30 gold and is confirmed with Yes, and Third
        // meets too little gold.
        var output = Play.FromMenu(Play.NewSave(), ToProfile("click ProfileManager.ChangeSettingsMode 1",
            "click CurrentNicknameText:Text.set_text Speedy", "click ProfileManager.SetNickname", "texts",
            "click CurrentNicknameText:Text.set_text Racer", "click ProfileManager.SetNickname", "texts", "click DialogueWindow.Yes", "frames 100", "texts",
            "click CurrentNicknameText:Text.set_text Third", "click ProfileManager.SetNickname", "texts"));
        // Each piece begins with the name printed by one texts dump, so steps[1] to steps[4]
        // follow the dumps in order.
        var steps = output.Split(Profile + "UserName: ");
        Assert.StartsWith("Speedy", steps[1]);
        Assert.DoesNotContain("Dialog Window", steps[1]);
        Assert.Contains("Canvas/UpPanel/_currentNickname: Speedy", steps[1]);
        Assert.Contains("Dialog Window(Clone)/_baseText: Change your nickname?", steps[2]);
        Assert.Contains("Dialog Window(Clone)/_costText: 30", steps[2]);
        Assert.StartsWith("Racer", steps[3]);
        Assert.Contains("Canvas/UpPanel/_currentNickname: Racer", steps[3]);
        Assert.Contains("Canvas/UpPanel/_currentACs: 0", steps[3]);
        Assert.Contains("Dialog Window(Clone)/_baseText: Not enough money", steps[4]);
        Assert.Contains("Canvas/UpPanel/_currentNickname: Racer", steps[4]);
    }

    [Fact]
    public void TheCountryAndItsFlagsFollowTheChoiceAndAnIndexOutOfRangeChangesNothing()
    {
        // Index 2 picks Canada; index 7 is out of range, and the flags must still show Canada
        // after it.
        var output = Play.FromMenu(Play.NewSave(), ToProfile("click ProfileManager.OnCountryChanged 2", "scene",
            "click ProfileManager.OnCountryChanged 7", "click ProfileManager.ChangeSettingsMode 0", "scene",
            "click ProfileManager.ChangeSettingsMode 1", "show DropdownCountry"));
        var scenes = output.Split("scene MenuScene, state PROFILE_MENU");
        foreach (var flag in new[] { Profile + "UserFlag", Profile + "CurrentRegionImage", "Canvas/UpPanel/_currentFlag" })
        {
            Assert.Contains(flag + " [Transform, Image Canada]", scenes[1]);
            Assert.Contains(flag + " [Transform, Image Canada]", scenes[2]);
        }
        // The advanced tab's country list shows it: Canada is its third entry.
        Assert.Contains("Dropdown value=2 ", output);
    }

    [Fact]
    public void AnUnlockedEmblemIsChosenAndShownALockedOneDoesNothing()
    {
        // Emblem 2 is unlocked and chosen; emblem 3 is locked, and clicking it must change
        // nothing.
        var output = Play.FromMenu(PlayedSave(), ToProfile("click ProfileManager.ChangeSettingsMode 2", "texts",
            "click Emblem(Clone)#2:Button.onClick", "click Emblem(Clone)#3:Button.onClick", "scene"));
        // Level 1 unlocks the first two emblems.
        Assert.Equal("2/6", Play.Text(output, Profile + "_currentAvailable"));
        // Only the last scene dump, after both clicks, is checked.
        var scene = output.Substring(output.LastIndexOf("scene MenuScene"));
        Assert.Contains("Canvas/UpPanel/_currentEmbleme [Transform, Image emblema_2]", scene);
        Assert.Contains(Profile + "UserAvatar [Transform, Image emblema_2]", scene);
        Assert.Contains("Image emblema_2, Button]\n  " + Profile + "Emblemes/List/Emblem(Clone)/Selected [", scene);
        // Exactly one emblem is marked as selected.
        Assert.Single(scene.Split('\n'), line => line.Contains("/Selected ["));
    }

    [Fact]
    public void AStartLoadsTheCloudSaveAndCloudSaveWritesItAndTheFile()
    {
        // The empty edit still writes the cloud copy; with the local file deleted, the start must
        // load from that copy, not from the default.
        var save = Play.EditedSave(scores => { });
        File.Delete(Path.Combine(save, "MyGameScores.xml"));
        var output = Play.FromMenu(save, ToProfile("click ProfileManager.ChangeSettingsMode 1", "click CurrentNicknameText:Text.set_text Cloudy",
            "click ProfileManager.SetNickname", "click ProfileManager.CloudSave", "frames 100", "texts"));
        Assert.Contains("Load from string", output);
        Assert.DoesNotContain("Load from default", output);
        Assert.Contains("Cloud save: Success", output);
        Assert.Equal("Saved to the cloud", Play.Text(output, Profile + "Dialog Window(Clone)/_baseText"));
        Assert.Contains("<Nickname>Cloudy</Nickname>", Scores.Decrypt(File.ReadAllText(Path.Combine(save, "PlayGamesSaves", "MyGameScores"))));
        Assert.Contains("<Nickname>Cloudy</Nickname>", Scores.Decrypt(File.ReadAllText(Path.Combine(save, "MyGameScores.xml"))));
    }

    [Fact]
    public void RestorePurchasesChecksTheSubscriptionsAndTellsSo()
    {
        // Runs in this process so the store can be given a receipt before the profile opens.
        using (var game = new InProcessGame())
        {
            // The store holds a receipt of the 30-day subscription that no key can verify: the check leaves the subscription unbought.
            IAPButton.IAPButtonStoreManager.Instance.SimulatePurchaseComplete("subs_30day");
            game.Run(ToProfile("click ProfileManager.RestorePurchases", "frames 100", "texts"));
            Assert.Contains("Not valid", game.Output);
            Assert.DoesNotContain(Scores.Instance.Subscriptions, subscription => subscription.Buyed);
            Assert.Equal("Purchases restored", Play.Text(game.Output, Profile + "Dialog Window(Clone)/_baseText"));
        }
    }
}

/// <summary>The rules the profile rests on: offline, the time in game, the medals of the user tab.</summary>
public class ProfileRulesTests
{
    private const string Profile = "Canvas/Menu/Screens/PROFILE_MENU/";

    [Fact]
    public void OfflineCloudSaveAndRestorePurchasesDoNothing()
    {
        using (var game = new InProcessGame())
        {
            // The cloud copy is read before the offline actions so it can be compared afterwards.
            var cloud = Path.Combine(Host.PersistentDataPath, "PlayGamesSaves", "MyGameScores");
            var saved = File.ReadAllText(cloud);
            // Reachability is restored in finally, so a failure here leaves later tests online.
            Host.Reachability = NetworkReachability.NotReachable;
            try
            {
                game.Run("click MainMenuManager.ToProfile", "frames 30");
                Scores.Instance.Nickname = "Offline";
                Scores.Instance.LastSaveDate = DateTime.MinValue;
                game.Run("click ProfileManager.CloudSave", "click ProfileManager.RestorePurchases", "frames 150", "texts");
            }
            finally
            {
                Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // Offline, the cloud copy is unchanged and no dialog opens, but the nickname set in
            // memory still shows.
            Assert.Equal(saved, File.ReadAllText(cloud));
            Assert.DoesNotContain("Dialog Window", game.Output);
            Assert.Contains(Profile + "UserName: Offline", game.Output);
        }
    }

    [Fact]
    public void TheUserTabCountsTheTimeInSecondsAndShowsEachMedalOnce()
    {
        // The save gets 90060 seconds of play time, and medals 0 and 1 are added to it.
        var save = Play.EditedSave(scores =>
        {
            scores.Element("Time").Value = "90060";
            scores.Element("Medals").Add(new XElement("Medal", 0), new XElement("Medal", 1));
        });
        var output = Play.FromMenu(save, "click MainMenuManager.ToProfile", "frames 30", "click ProfileManager.ChangeSettingsMode 1",
            "click ProfileManager.ChangeSettingsMode 0", "scene", "texts");
        // 90060 s are 25 h 1 min.
        Assert.Equal("25h1min", Play.Text(output, Profile + "TimeInGameText"));
        // The user tab, reopened through mode 1 and back to 0, lists exactly two medals.
        Assert.Equal(2, output.Split(Profile + "Medals/MedalPrefab(Clone) [").Length - 1);
    }
}
