/*
 * Drives the game with scripted command lists and checks the text it prints. Each race test builds
 * a save through Play.EditedSave and starts a mode from the main menu with Play.Race or
 * Play.FromMenu. It then splits the printed output on marker strings, so each piece is one dump,
 * and checks each piece. Career wraps Race, which wraps Play.Race with the first card; FreeRide
 * and the save lambdas edit the scores XML before the run. Two tests skip the menu and build
 * objects directly inside an InProcessGame. Split indices follow the order in which commands
 * print, so adding or reordering commands shifts them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The races: choose a level, load it, drive, pause, crash, respawn, finish.</summary>
public class RaceTests
{
    /// <summary>
    /// Text dumps print lines as a hierarchy path, a colon and a value, so assertions append a
    /// child path and value to this prefix. Every clone of the card shares this path, so checks
    /// built on it match any card's line, not one particular card's.
    /// </summary>
    private const string Cards = "Canvas/Menu/Screens/CARIERE_MENU/Levels/Level Card(Clone)/";
    /// <summary>
    /// Prefix of the gameplay HUD's text and scene lines, joined with a child path in the asserts.
    /// </summary>
    private const string Hud = "HUD/GAMEPLAY/";

    /// <summary>A save after a first start, changed, with an old save time (the next save is written).</summary>
    private static string Save(Action<XElement> change = null)
    {
        // A null change becomes a do-nothing lambda, so Play.EditedSave always gets a delegate.
        return Play.EditedSave(change ?? (scores => { }));
    }

    private static XElement Level(XElement scores, string name)
    {
        // First throws InvalidOperationException when no level has that TargetName, so a
        // misspelled name fails the test at once instead of yielding null.
        return scores.Element("Levels").Elements().First(level => level.Element("TargetName").Value == name);
    }

    /// <summary>From the main menu: a mode's screen, the first card's start button, the loading, then the commands.</summary>
    private static string Race(string save, string screen, params string[] commands)
    {
        // The 1 picks the first card on the mode's screen.
        return Play.Race(save, screen, 1, commands);
    }

    private static string Career(params string[] commands)
    {
        // An unedited save on the career screen.
        return Race(Save(), "Cariere", commands);
    }

    [Fact]
    public void ACardShowsItsTargetsAndStartsItsMapAndALockedOneIsBoughtForTwentyGold()
    {
        // 30 gold pays for one 20-gold card but not for a second.
        var save = Save(scores => scores.Element("Gold").Value = "30");
        var output = Play.FromMenu(save, "click MainMenuManager.ToCariere", "frames 30", "texts",
            "click Levels:FlexManager.OnClickMaps 1", "texts", "click DialogueWindow.Yes", "frames 5", "texts",
            "click Levels:FlexManager.OnClickMaps 2", "click DialogueWindow.Yes", "frames 5", "texts",
            "click \"Start Game Button\":Button.onClick", "frames 14", "scene", "frames 60", "scene");
        // The first card's title is in every texts dump, so menus[1] is the first card screen,
        // menus[2] the buy dialog, menus[3] the screen after buying and menus[4] after the second
        // card's Yes.
        var menus = output.Split(Cards + "Title: Attraction");
        Assert.Contains("/Content/Level Target(Clone)/Place Text: Hit an object", menus[1]);
        Assert.Contains(Cards + "Not Opening/Need To Unlock: 3", menus[1]);
        Assert.Contains("Canvas/Dialog Window(Clone)/_costText: 20", menus[2]);
        // Bought for 20 of the 30 gold, Tornado Zone opens; with 10 left Highway To Hell stays locked.
        Assert.DoesNotContain(Cards + "Not Opening/Need To Unlock: 3", menus[3]);
        Assert.Contains(Cards + "Not Opening/Need To Unlock: 7", menus[4]);
        // Play.Saved reads the written save back: 30 - 20 = 10.
        Assert.Equal("10", Play.Saved(save).Element("Gold").Value);
        Assert.Contains("Load Screen(Clone) [", output);
        Assert.Contains("scene Attraction, state GAMEPLAY", output);
    }

    [Fact]
    public void AnOpenCardWithoutTheLockedPanelStartsItsMap()
    {
        using (var game = new InProcessGame())
        {
            // The card is built by hand under Canvas, without the menus, so its Not Opening child
            // can be removed before it runs.
            var card = Object.Instantiate(Resources.Load<GameObject>("Level Card"), GameObject.Find("Canvas").transform);
            // DestroyImmediate removes the child at once, before the frame below lets the card
            // start.
            Object.DestroyImmediate(card.transform.Find("Not Opening").gameObject);
            card.GetComponent<CardManager>().LevelName = "Deadly Rocks";
            card.GetComponent<CardManager>().GameMode = GameMode.Challenge;
            // One frame lets the card's start-up code run before the button is pressed.
            game.Run("frames 1");
            card.transform.Find("Button Mask/Start Game Button").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Deadly Rocks", Scores.Instance.CurrentMap);
        }
    }

    [Fact]
    public void TheRaceLoadsTheModesHudAndTheSavedCarAtTheStart()
    {
        // The Camaro's wheel and details are edited so the spawned player car must show them.
        var save = Save(scores =>
        {
            var camaro = scores.Element("Cars").Elements().First(car => car.Element("TargetName").Value == "Camaro");
            camaro.Element("ActiveWheel").Value = "Wheel_03";
            camaro.Element("ActiveDetails").Add(new XElement("Deatail", "Spoiler"));
        });
        var output = Race(save, "Cariere", "scene", "texts", "show Player");
        Assert.Contains("scene Attraction, state GAMEPLAY", output);
        // Play.Text returns the value after the path in a texts dump; the car has not moved, so
        // the gear reads N.
        Assert.Equal("N", Play.Text(output, Hud + "Career Panel/Gear"));
        // A career race must not show the derby panel.
        Assert.DoesNotContain(Hud + "Derbi Panel", output);
        Assert.Contains("/Wheels/Wheel FL/Wheel_03(Clone) [", output);
        Assert.Contains("/Details/Spoiler [", output);
        // The car is expected at the start point.
        Assert.Contains("at (0.00, 0.20, 0.00)", output);
        Assert.Contains("MaxHp=2200 MaxNitroTime=6", output);
        Assert.Contains("maxSpeedForward=56.25", output);
    }

    [Fact]
    public void TheArrowKeysAndTheTouchButtonsDriveTheCarAndTheHudFollows()
    {
        // 30 frames on the arrow key, then 30 on the Gas touch button, then 15 turning left.
        var output = Career("hold UpArrow 30", "texts", "hold Gas 30", "texts", "hold LeftArrow 15", "show Player", "show Statistics");
        // Skip(1) drops the text before the first speed label; each remaining piece starts with
        // one reading, so its first line is parsed. A non-integer reading makes int.Parse throw.
        var speeds = output.Split(Hud + "Career Panel/Speed: ").Skip(1).Select(line => int.Parse(line.Split('\n')[0])).ToArray();
        // Ranges rather than exact speeds; the second reading, after 60 frames of gas, must be
        // higher.
        Assert.InRange(speeds[0], 25, 35);
        Assert.InRange(speeds[1], 54, 64);
        // Everything printed before the first gear-3 line must contain a gear-2 line, so the
        // gearbox passes 2 before 3.
        Assert.Contains(Hud + "Career Panel/Gear: 2", output.Split(Hud + "Career Panel/Gear: 3")[0]);
        // Turning left brings the yaw in the 300s.
        Assert.Matches(@"turned \(0\.00, 3[0-9]{2}\.[0-9]{2}, 0\.00\)", output);
        // The trailing space ends the distance value, so 0.02 cannot match a longer number.
        Assert.Matches(@"CurrentTime=5 CurrentDistance=0\.02 ", output);
    }

    [Fact]
    public void HoldingTheNitroButtonPushesTheCarAndEmptiesThenRefills()
    {
        // Nitro held 30 frames, then 180, then 90 frames with nothing held.
        var output = Career("hold Nitro 30", "texts", "show Nitro/Value", "show Player", "hold Nitro 180", "show Player", "frames 90", "show Player");
        Assert.NotEqual("0", Play.Text(output, Hud + "Career Panel/Speed"));
        Assert.Contains("fillAmount=0.17 ", output);
        // Skip(1) drops the text before the first car dump, leaving the three show Player dumps in
        // order.
        var cars = output.Split("CarDamageManager Hp=").Skip(1).ToArray();
        // Let go after a second: off, 5 of 6 s left; held on, it runs out and refills while still held.
        Assert.Contains("Nitro=False", cars[0]);
        Assert.Contains("CurrentNitroTime=5 ", cars[0]);
        Assert.Contains("Nitro=False", cars[1]);
        Assert.Contains("CurrentNitroTime=0.28 ", cars[1]);
        // The 90 frames between the last two dumps add 1 to the nitro time, 0.28 to 1.28.
        Assert.Contains("CurrentNitroTime=1.28 ", cars[2]);
    }

    [Fact]
    public void SlowMotionRunsTimeAtATenthAndBack()
    {
        // T is pressed twice, one frame apart, with a dump after each press.
        var output = Career("key T", "show Time.timeScale", "scene", "frames 1", "key T", "show Time.timeScale", "scene");
        var states = output.Split("Time.timeScale = ").Skip(1).ToArray();
        // The newline after the value makes the check exact, so 0.1 cannot match a longer number.
        Assert.StartsWith("0.1\n", states[0]);
        Assert.Contains(Hud + "Slow [Transform, Image Slow On]", states[0]);
        Assert.StartsWith("1\n", states[1]);
        Assert.Contains(Hud + "Slow [Transform, Image Slow Off]", states[1]);
    }

    [Fact]
    public void TheCameraButtonChangesTheView()
    {
        // One press of the camera button leaves the rig in MouseOrbit.
        Assert.Contains("mode=MouseOrbit", Career("click GameManager.PressCamera", "show \"Camera Rig\""));
    }

    [Fact]
    public void PauseStopsTimeFreezesAndMutesTheCarAndTheBackKeyGoesFromSettingsToPauseAndResumes()
    {
        // After the pause, Escape is pressed twice: the first leaves settings for the pause
        // screen, the second resumes.
        var output = Career("hold UpArrow 30", "click GameManager.Pause", "frames 30", "scene", "show Time.timeScale", "show Player", "show skidAudio",
            "click GameManager.ToSettings", "frames 20", "scene", "key Escape", "frames 20", "scene",
            "key Escape", "frames 20", "scene", "show Time.timeScale", "show skidAudio");
        // Each scene dump begins with this marker followed by the state name, which the StartsWith
        // checks read.
        var states = output.Split("scene Attraction, state ").Skip(1).ToArray();
        Assert.StartsWith("PAUSE", states[0]);
        // The two leading spaces match a line of the scene dump's object list, not a longer path.
        Assert.Contains("  HUD/PAUSE/Resume [", states[0]);
        Assert.DoesNotContain("  HUD/GAMEPLAY [", states[0]);
        Assert.Contains("Time.timeScale = 0\n", states[0]);
        // The car keeps the speed it had after 30 frames of driving, but is disabled.
        Assert.Matches(@"speed=7\.84 .* enabled=False", states[0]);
        // The text after skidAudio is the skid sound's dump, checked for its enabled flag.
        Assert.Contains("enabled=False", states[0].Split("skidAudio at")[1]);
        Assert.StartsWith("SETTINGS_GAME", states[1]);
        Assert.StartsWith("PAUSE", states[2]);
        Assert.StartsWith("GAMEPLAY", states[3]);
        Assert.Contains("Time.timeScale = 1\n", states[3]);
        Assert.Contains("enabled=True", states[3].Split("skidAudio at")[1]);
    }

    [Fact]
    public void QuitToTheMenuAddsTheRaceToTheScoresAndSavesThem()
    {
        var save = Save();
        // A derby: a career race saves its targets at the start, and saves closer than 5 s (of the wall clock) are skipped.
        var output = Race(save, "Derbi", "hold UpArrow 60", "click GameManager.LoadMainMenu", "frames 60", "scene");
        Assert.Contains("scene MenuScene, state MAIN_MENU", output);
        var scores = Play.Saved(save);
        // The quit raises both the overall and the Derbi 1 level's GamesPlayed to 1.
        Assert.Equal(new[] { "1", "1" }, new[] { scores.Element("GamesPlayed").Value, Level(scores, "Derbi 1").Element("GamesPlayed").Value });
        // Time is checked within a range, not exactly.
        Assert.InRange(int.Parse(scores.Element("Time").Value), 4, 8);
    }

    /// <summary>Attraction with all its targets done: it starts in free ride.</summary>
    private static string FreeRide(params string[] commands)
    {
        // Marks five achievements done on Attraction before the run.
        return Race(Save(scores => Level(scores, "Attraction").Element("AchievementsSuccess").Add(
            new[] { "CollideWithObject", "Flying5Sec", "DestroyOneCar", "Ride1500M", "MoveOver100Kmh" }.Select(name => new XElement("Achievement", name)))),
            "Cariere", commands);
    }

    [Fact]
    public void RestartReloadsTheMapAndRefreshGivesANewCarInPlaceAndCountsARepair()
    {
        // A hit of 100, a refresh with R, RestartScene false, then RestartScene true, which
        // reloads through the load screen.
        var output = FreeRide("hold UpArrow 30", "collide Player Wall 100", "key R", "frames 5", "show Player", "click GameManager.RestartScene false",
            "frames 5", "show Statistics", "click GameManager.RestartScene true", "scene", "frames 60", "show Player");
        var cars = output.Split("CarDamageManager Hp=").Skip(1).ToArray();
        // After R the new car has full health, 2200.
        Assert.StartsWith("2200 ", cars[0]);
        // The text before the first car dump holds its position: z from 1 to 9, where it had
        // driven, not back at the start.
        Assert.Matches(@"at \(0\.00, 0\.20, [1-9]\.\d+\)", output.Split("CarDamageManager Hp=")[0]);
        // RestartScene false counts a repair in the statistics.
        Assert.Contains("CurrentRepaired=1 ", output);
        Assert.Contains("Load Screen(Clone) [", output);
        // After the reload the car is back at the start point.
        Assert.Contains("at (0.00, 0.20, 0.00)", output.Split("Load Screen(Clone) [")[1]);
    }

    [Fact]
    public void ACarStuckOffTheGroundIsPutBackOnItsWheelsAfterACountAndTwoRollsInTheAirAreAFlip()
    {
        // Two rolls in the air, 60 degrees a frame, then five more frames in the air.
        var rolls = Enumerable.Range(1, 12).Select(i => "place Player 0 30 0 0 0 " + i * 60 % 360);
        // The car is turned upside down at ground height, then the texts dumps catch the count.
        var output = Career(new[] { "hold UpArrow 30", "place Player 0 0.2 0 0 0 180", "frames 40", "texts", "frames 30", "texts", "frames 40", "texts",
            "frames 60", "show Player" }.Concat(rolls).Concat(new[] { "frames 5", "show Player" }).ToArray());
        // The three dumps show the count stepping 3, 2, 1.
        Assert.Equal(new[] { "3", "2", "1" }, output.Split(Hud + "Reverse Count: ").Skip(1).Select(line => line.Split('\n')[0]));
        // The player car's dump line starts with User, so cars[0] follows the count and cars[1]
        // follows the rolls.
        var cars = output.Split("\nUser ").Skip(1).ToArray();
        Assert.Contains("turned (0.00, 0.00, 0.00)", cars[0]);
        Assert.Contains("OnGround=True", cars[0]);
        Assert.Contains("FlipCarNumbers=1 ", cars[1]);
        // In a derby the bots, driving, leave the player's count alone.
        var derby = Race(Save(), "Derbi", "frames 150", "place Player 0 0.2 0 0 0 180", "frames 40", "texts");
        // The count is still 3 after 40 frames.
        Assert.Equal("3", Play.Text(derby, Hud + "Reverse Count"));
    }

    [Fact]
    public void ACarRightedFromItsSideFacesItsOldHeadingAndDrives()
    {
        // Placed on its side with yaw 40; after R and 30 frames of driving it must face yaw 40 and
        // move.
        var output = FreeRide("place Player 0 0.2 0 0 40 90", "key R", "frames 5", "hold UpArrow 30", "show Player");
        Assert.Contains("turned (0.00, 40.00, 0.00)", output);
        Assert.Contains("speed=7.68 ", output);
    }

    [Fact]
    public void NextLevelLoadsTheNextMapOnlyWhenTheCupsOpenIt()
    {
        // Cups set to 3 open the next map.
        var open = Race(Save(scores => scores.Element("Cups").Value = "3"), "Cariere", "click GameManager.Pause", "frames 20", "scene",
            "click GameManager.NextLevel", "frames 60", "scene");
        Assert.Contains("  HUD/PAUSE/Next [", open);
        // With the next map open, the pause screen lists Next and not Resume.
        Assert.DoesNotContain("  HUD/PAUSE/Resume [", open);
        Assert.Contains("scene Tornado Zone, state GAMEPLAY", open);
        // With an unedited save, NextLevel leaves the game paused on Attraction.
        var closed = Career("click GameManager.Pause", "frames 20", "click GameManager.NextLevel", "frames 60", "scene");
        Assert.Contains("scene Attraction, state PAUSE", closed);
    }

    [Fact]
    public void CrashesTakeHealthShowSmokeThrowWheelsAndDestroyTheCar()
    {
        // A collide without a speed prints its usage; 9 leaves 2200; 1700 leaves 500 of 2200,
        // about 0.23; 3000 destroys the car.
        var output = Career("collide Player Wall", "collide Player Wall 9", "show Player", "collide Player Wall 1700", "scene", "show Health/Value", "collide Player Wall 3000",
            "frames 20", "show \"Main Camera\"", "frames 60", "scene", "show Time.timeScale");
        Assert.Contains("usage: collide A B SPEED", output);
        // [1] is the first car dump, after the hit of 9.
        Assert.StartsWith("2200 ", output.Split("CarDamageManager Hp=")[1]);
        Assert.Contains("/Smoke [", output);
        Assert.Matches(@"  Wheel [FB][LR]\(Clone\) \[", output);
        Assert.Contains("fillAmount=0.23 color=RGBA(0.729, 0.000, 0.000, 1.000)", output);
        Assert.Contains("_Fade=0.73 enabled=True", output);
        // A destroyed car ends in PAUSE with time stopped.
        Assert.Contains("scene Attraction, state PAUSE", output);
        Assert.Contains("Time.timeScale = 0\n", output);
    }

    [Fact]
    public void TheDestroyButtonShowsBelowTwentyTwoPercentAndDestroysTheCarAtOnce()
    {
        // The hit of 1800 leaves 400 of 2200, about 18%, under the 22% of the test's name;
        // scenes[1] is before the click and scenes[2] after.
        var scenes = Career("collide Player Wall 1800", "scene", "click GameManager.DestroyCar", "scene").Split("scene Attraction, state ");
        Assert.Contains("  HUD/GAMEPLAY/Destroy [", scenes[1]);
        Assert.DoesNotContain("  HUD/GAMEPLAY/Destroy [", scenes[2]);
        Assert.Contains("Explosion(Clone) [", scenes[2]);
    }

    [Fact]
    public void ATestDriveCountsDownAndOffersThirtySecondsForAnAdOrTheShop()
    {
        // From the shop: a test drive, 1800 frames to its end, the video offer accepted, then 900
        // more frames and No.
        var output = Play.FromMenu(Save(), "click MainMenuManager.ToShopScene", "frames 60", "click ShopManager.TestDrive", "click DialogueWindow.Yes",
            "frames 90", "texts", "frames 1800", "texts", "click DialogueWindow.Yes", "click GameManager.Gameplay", "frames 30", "texts",
            "frames 900", "click DialogueWindow.No", "frames 60", "scene");
        // Every Time Left reading, in print order.
        var times = output.Split(Hud + "Time Left: ").Skip(1).Select(line => line.Split('\n')[0]).ToArray();
        Assert.Equal("0:57", times[0]);
        Assert.Contains("HUD/Dialog Window(Clone)/_baseText: The test drive is over. Watch a video for 30 more seconds?", output);
        // The video watched, 30 seconds more; when they are over too, No leads to the shop.
        Assert.Equal("0:28", times[1]);
        // No dialog text is dumped after the last time reading.
        Assert.DoesNotContain("Dialog Window(Clone)/_baseText: ", output.Split(Hud + "Time Left: 0:28")[1]);
        Assert.Contains("scene ShopScene, state SHOP", output);
    }

    [Fact]
    public void ATestDriveDrivesTheTestedCarsOwnSetupNotTheCurrentCars()
    {
        // The Camaro's speed, wheel and details are changed, and none of them may show on the
        // tested car.
        var save = Save(scores =>
        {
            var camaro = scores.Element("Cars").Elements().First(car => car.Element("TargetName").Value == "Camaro");
            camaro.Element("Speed").Value = "200";
            camaro.Element("ActiveWheel").Value = "Wheel_06";
            camaro.Element("ActiveDetails").Add(new XElement("Deatail", "Spoiler"));
        });
        var output = Play.FromMenu(save, "click MainMenuManager.ToShopScene", "frames 60", "click ShopManager.TestDrive", "click DialogueWindow.Yes",
            "frames 90", "scene", "show Player");
        // The shop's first card, Vaz 2106: speed 140 (43.75 units), strength 2000, nitro 5, the first wheels, no details.
        Assert.Contains("CarName=\"Vaz 2106\"", output);
        Assert.Contains("maxSpeedForward=43.75 ", output);
        Assert.Contains("MaxHp=2000 MaxNitroTime=5 ", output);
        Assert.Contains("/Wheels/Wheel FL/Wheel_01(Clone) [", output);
        Assert.DoesNotContain("/Details/Spoiler [", output);
    }

    [Fact]
    public void DerbyShowsItsPanelAndBotsScalesTheDamageAndADestroyedCarCannotResumeButGetsItsPlace()
    {
        // A derby: bots drive 150 frames, a hit of 100, a destroying hit of 9000, then Gameplay is
        // refused and the game-over dialog is answered Yes.
        var output = Race(Save(), "Derbi", "scene", "frames 150", "collide Player Wall 100", "show Player", "collide Player Wall 9000", "frames 120",
            "click GameManager.Gameplay", "frames 10", "scene", "texts", "click GameOverDialogueWindow.Yes", "frames 60", "scene");
        Assert.Contains("  HUD/GAMEPLAY/Derbi Panel/Kills [", output);
        Assert.DoesNotContain("  HUD/GAMEPLAY/Slow [", output);
        // Counts bot lines with CameraAct in the part after the first derby scene dump: three
        // bots. The regex type is written in full, as its namespace is not imported.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(output.Split("scene Derbi 1, state")[1], @"\n  AI \d+ \[[^\n]*CameraAct").Count);
        // CarDamageManager takes the car prefab's CameraAct from the player's car.
        Assert.DoesNotMatch(@"\n  User \d+ \[[^\n]*CameraAct", output);
        // A hit counts double in derby, and a third of that when it is not a car: 100 * 2 * 0.33.
        Assert.Contains("Hp=2134 ", output);
        Assert.Contains("scene Derbi 1, state PAUSE", output);
        // Out first of four cars: fourth; the dialog's Yes leads to the menu.
        Assert.Equal("4", Play.Text(output, "HUD/Game Over Dialog Window(Clone)/Place"));
        Assert.Contains("scene MenuScene, state MAIN_MENU", output);
    }

    [Fact]
    public void AChallengeShowsItsTimeAndTakesTheHitAsItIs()
    {
        // A challenge opens with a dialog; Yes starts it.
        var output = Race(Save(), "Challenges", "click DialogueWindow.Yes", "frames 60", "scene", "texts", "collide Player Wall 100", "show Player");
        Assert.Contains("scene Deadly Rocks, state GAMEPLAY", output);
        Assert.Equal("0:02", Play.Text(output, Hud + "Challenge Panel/Time"));
        // The map's Mustang, strength 2400, less the hit of 100.
        Assert.Contains("Hp=2300 ", output);
    }

    [Fact]
    public void SlowMotionIsRefusedInAnOnlineRace()
    {
        // An online race set up by hand inside an InProcessGame, without the menus.
        using (var game = new InProcessGame())
        {
            // As the online menu leaves it: connected, in a room, the map and mode set.
            PhotonNetwork.ConnectUsingSettings("1");
            PhotonNetwork.CreateRoom("race");
            Scores.Instance.CurrentMap = "Attraction";
            Scores.Instance.GameMode = GameMode.OnlineRace;
            // Starts the loading coroutine on the GameControllers instance, as the menu would.
            GameControllers.Instance.StartCoroutine(GameControllers.Instance.LoadLoadScene());
            game.Run("frames 60", "key T", "show Time.timeScale", "scene");
            // Disconnect runs before the assertions, so it happens whether or not they pass.
            PhotonNetwork.Disconnect();
            // After T the time scale is still 1 and no Slow object is listed.
            Assert.Contains("Time.timeScale = 1\nscene Attraction, state ", game.Output);
            Assert.DoesNotContain(Hud + "Slow [", game.Output);
        }
    }
}
