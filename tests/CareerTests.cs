/*
 * Race scenes are played from edited saves to check career targets, free ride, challenges and the
 * tutorial. Save edits the first-start save's XML: it sets the cup count and can mark targets of
 * one map as already done. Play.Race then opens the "Cariere" or "Challenges" scene at a level
 * number and runs the commands, which include collisions with a force, key holds, clicks and frame
 * counts. Tests assert on HUD texts and scene dumps, and on the order of completed targets, which
 * Done pulls from "CompleteChallenge = name" events.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

/// <summary>The career targets, free ride, the challenges and the tutorial, played in the race scenes.</summary>
public class CareerTests
{
    private const string Hud = "HUD/GAMEPLAY/";
    /// <summary>
    /// The dialog text shown over the targets panel, such as the free-ride offer or a challenge
    /// intro.
    /// </summary>
    private const string Dialog = Hud + "Targets/Dialog Window(Clone)/_baseText";

    /// <summary>A save after a first start with these cups and, on the map, these targets done.</summary>
    private static string Save(int cups, string map = null, params string[] done)
    {
        return Play.EditedSave(scores =>
        {
            scores.Element("Cups").Value = cups.ToString();
            // XElement.Value is never null, so a null map matches no level: FirstOrDefault returns
            // null and ?. adds nothing.
            scores.Element("Levels").Elements().FirstOrDefault(level => level.Element("TargetName").Value == map)?.Element("AchievementsSuccess")
                .Add(done.Select(name => new XElement("Achievement", name)));
        });
    }

    /// <summary>The targets and challenges completed, in order.</summary>
    private static string[] Done(string output)
    {
        // Captures the word after "CompleteChallenge = " in each event line, in output order.
        return Regex.Matches(output, @"CompleteChallenge = (\w+)").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void ACareerRaceListsTheTargetsAndOneMetShowsItsPopupPaysOnceAndShowsDoneAtTheNextStart()
    {
        var output = Play.Race(Save(0), "Cariere", 1, "texts", "frames 60", "collide Player Wall 20", "frames 20", "texts", "frames 200",
            "collide Player Wall 20", "frames 20", "click GameManager.LoadMainMenu", "frames 60", "click MainMenuManager.ToCariere", "frames 30", "texts",
            "click \"Start Game Button\":Button.onClick", "frames 90", "texts", "show \"Place 1/Place Text\"", "show \"Place 2/Place Text\"");
        // runs[1] is the first race with the menu visit after it, and runs[2] is the second start
        // of the same map.
        var runs = output.Split("Event: SelectLevel = Attraction");
        // Before any target is met, the fifth row shows its text, a cup and 500 money, and the
        // count is 0 of 5.
        Assert.Contains(Hud + "Targets/Places/Place 5/Place Text: Go over 100 km/h\n" + Hud + "Targets/Places/Place 5/Award Text Cup: 1\n"
            + Hud + "Targets/Places/Place 5/Award Text: 500\n" + Hud + "Targets/Count: 0/5", runs[1]);
        Assert.Contains(Hud + "Targets/Count: 1/5\n" + Hud + "Challenge Complete/Text: Challenge 1", runs[1]);
        // Paid once (the second hit comes after five seconds), into the scores that the menu shows.
        Assert.Equal(new[] { "CollideWithObject" }, Done(output));
        // 1000 starting money plus the 500 award, and 0 cups plus 1.
        Assert.Contains("Canvas/UpPanel/_currentMoney: 1500\n", runs[1]);
        Assert.Contains("Canvas/UpPanel/_currentCups: 1\n", runs[1]);
        // The next start shows it done, in grey.
        Assert.Contains(Hud + "Targets/Count: 1/5", runs[2]);
        // Splits at each "show" line, so rows[1] describes Place 1 (the done target, greyed) and
        // rows[2] describes Place 2 (still white).
        var rows = runs[2].Split("Place Text at");
        Assert.Contains("color=RGBA(0.500, 0.500, 0.500, 1.000)", rows[1]);
        Assert.Contains("color=RGBA(1.000, 1.000, 1.000, 1.000)", rows[2]);
    }

    [Fact]
    public void AllTargetsDoneOfferFreeRideWhichShowsTheTargetsAsCirclesThatFillWithProgress()
    {
        // Four of Attraction's five targets are already done; the wall hit completes the last one,
        // which brings up the offer; Yes then restarts the scene.
        var attraction = Play.Race(Save(0, "Attraction", "Flying5Sec", "DestroyOneCar", "Ride1500M", "MoveOver100Kmh"), "Cariere", 1, "frames 90",
            "collide Player Wall 20", "frames 3", "texts", "click DialogueWindow.Yes", "click GameManager.RestartScene true", "frames 60", "scene");
        Assert.Equal("Go on in free ride?", Play.Text(attraction, Dialog));
        // Free ride shows one circle per target, five here.
        Assert.Equal(5, Regex.Matches(attraction, @"  HUD/GAMEPLAY/ChallengesTop/Circle\(Clone\)/For Ok \[").Count);

        // Deadly Rocks after its challenges and one target: as many done as it has targets, so it starts in free ride.
        var save = Save(30, "Deadly Rocks", "FastDeadlyRocks1", "FastDeadlyRocks2", "FastDeadlyRocks3", "DestroyCarByMeteor", "CollideWithEarth");
        // Map 7 needs 30 cups. The nitro tap and 300 frames of throttle drive part of the distance
        // target.
        var output = Play.Race(save, "Cariere", 7, "frames 60", "scene", "click Nitro:NitroButton.OnPointerDown tap", "hold UpArrow 300", "show \"Fill Circle\"");
        Assert.Equal(2, Regex.Matches(output, @"  HUD/GAMEPLAY/ChallengesTop/Circle\(Clone\)/For Ok \[").Count);
        Assert.Equal(2, Regex.Matches(output, @"  HUD/GAMEPLAY/ChallengesTop/Circle\(Clone\)/Background Circle/Fill Circle \[").Count);
        // The first circle not done is Ride1500M's: 0.49 of its 1.5 km driven.
        Assert.Contains("fillAmount=0.32 ", output);
    }

    [Fact]
    public void AChallengeHoldsTimeUntilItsIntroIsClosedReportsItsLeaderboardAndPausesWithTheLeaderboardButton()
    {
        // Challenge 1's intro holds the clock at 0:00 until Yes. The ground hit completes all
        // three of its stages, and the 3000 hit ends the run before the leaderboard button.
        var rocks = Play.Race(Save(0), "Challenges", 1, "frames 60", "texts", "click DialogueWindow.Yes", "frames 150", "collide Player Ground 20", "frames 3",
            "texts", "collide Player Wall 3000", "frames 100", "scene", "click GameManager.ShowLeaderBoard");
        Assert.Contains(Dialog + ": Reach the ground as fast as you can, without being destroyed\n", rocks);
        Assert.Contains(Hud + "Challenge Panel/Time: 0:00", rocks);
        Assert.Equal(new[] { "FastDeadlyRocks1", "FastDeadlyRocks2", "FastDeadlyRocks3" }, Done(rocks));
        Assert.Contains("Play Games: score 5 on DeadlyRocks", rocks);
        // The leaderboard button opens it from the pause panel.
        Assert.Contains("  HUD/PAUSE/Leaderboard [", rocks);
        Assert.Contains("Play Games leaderboard DeadlyRocks: 5, 5", rocks);

        // Challenge 2: after 300 frames its progress circle is at 0.17, and the destroying hit
        // shows a video ad with the challenge-death placement.
        var christmas = Play.Race(Save(0), "Challenges", 2, "click DialogueWindow.Yes", "frames 300", "show \"Fill Circle\"", "collide Player Wall 3000",
            "frames 100", "click GameManager.ShowLeaderBoard");
        Assert.Contains("fillAmount=0.17 ", christmas);
        Assert.Contains("Heyzap: showing video ad (career-challenge-death)", christmas);
        Assert.Contains("Play Games leaderboard Christmas: 10", christmas);
    }

    [Fact]
    public void TheTutorialRemovesItselfAndTheCallsToItDoNothing()
    {
        // The hit of 1800 must pass without the tutorial, which is gone from both scene dumps.
        var output = Play.Race(Save(0), "Cariere", 1, "scene", "collide Player Wall 1800", "scene", "texts");
        Assert.DoesNotContain("HUD/Tutorial", output);
        // GameManager's call to TutorialManager.StaticNextState changes nothing: the map keeps its five targets.
        Assert.Equal("0/5", Play.Text(output, Hud + "Targets/Count"));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void HitsCountPerTagAndAnObjectHitTwiceWithinFiveSecondsCountsOnce()
    {
        // Time Loop's three pillars: the first again at once, then after five seconds, and the second again.
        var output = Play.Race(Save(30), "Cariere", 6, "collide Player \"Pillar 1\" 20", "collide Player \"Pillar 1\" 20", "collide Player \"Pillar 2\" 20",
            "collide Player \"Pillar 3\" 20", "frames 155", "collide Player \"Pillar 1\" 20", "frames 3", "texts", "collide Player \"Pillar 2\" 20",
            "frames 3", "texts");
        // Takes the count value after each texts dump: the first dump has the repeated Pillar 1
        // uncounted, and the second comes after Pillar 2 completes the target.
        var counts = output.Split(Hud + "Targets/Count: ").Skip(1).Select(line => line.Split('\n')[0]).ToArray();
        Assert.Equal(new[] { "0/4", "1/4" }, counts);
        Assert.Equal(new[] { "CollideWith5Pillars" }, Done(output));
    }

    [Fact]
    public void FlyingSlowMotionInAFallAHitInFlightAndFlipsCount()
    {
        // Seventeen placements turn the car by 45° each, from 0° to 720°, two full turns while
        // held 60 units up.
        var flips = Enumerable.Range(0, 17).Select(i => "place Player 0 60 0 0 0 " + 45 * i);
        // The car is lifted 60 units, T is pressed before and after one frame, and it hits a wall
        // while in the air. The flips and the 90 frames then follow.
        var output = Play.Race(Save(30), "Cariere", 2, new[] { "frames 90", "place Player 0 60 0", "key T", "frames 1", "key T", "collide Player Wall 20" }
            .Concat(flips).Concat(new[] { "frames 90" }).ToArray());
        Assert.Equal(new[] { "UseSlowMotionInFall", "CollideInFly", "Make1Takeover", "Flying5Sec" }, Done(output));
    }

    [Fact]
    public void TopSpeedCountsAtOnceAndSpeedHeldForTenSeconds()
    {
        // Map 3. The first texts dump cuts the output, so runs[0] holds only the top-speed
        // completion and runs[1] the one that follows the longer hold.
        var output = Play.Race(Save(30), "Cariere", 3, "click Nitro:NitroButton.OnPointerDown tap", "hold UpArrow 150", "texts", "hold UpArrow 240", "texts");
        var runs = output.Split(Hud + "Targets/Count: ");
        Assert.Equal(new[] { "MoveOver200Kmh" }, Done(runs[0]));
        Assert.Equal(new[] { "Falling10Sec" }, Done(runs[1]));
    }

    [Fact]
    public void DrivingOneAndAHalfKilometresCounts()
    {
        var output = Play.Race(Save(30), "Cariere", 1, "click Nitro:NitroButton.OnPointerDown tap", "hold UpArrow 600", "show Statistics", "hold UpArrow 300",
            "show Statistics");
        Assert.Equal(new[] { "MoveOver100Kmh", "Ride1500M" }, Done(output));
        // The first Statistics line reads 1.00 to 1.49 km, and the line right after it is the
        // Ride1500M completion.
        Assert.Matches(@"CurrentDistance=1\.[0-4]\d .*\n[^\n]*CompleteChallenge = Ride1500M", output);
    }

    [Fact]
    public void OnlyACarDestroyedByAMeteorCountsForTheMeteorTarget()
    {
        var wall = Play.Race(Save(30), "Cariere", 7, "frames 90", "collide Player Wall 3000", "frames 10");
        // The same 3000 hit on map 7 counts for the meteor target only when the other object is a
        // meteor.
        var meteor = Play.Race(Save(30), "Cariere", 7, "frames 90", "collide Player Meteor(Clone) 3000", "frames 10");
        Assert.Empty(Done(wall));
        Assert.Equal(new[] { "DestroyCarByMeteor" }, Done(meteor));
    }

    [Fact]
    public void ALostWheelCountsAndAWreckHasLostThemAll()
    {
        // A hit of 1700 throws one wheel. The following 3000 hit wrecks the car and completes the
        // all-wheels target and DestroyCarBy1Minute.
        var output = Play.Race(Save(30), "Cariere", 5, "frames 90", "collide Player Wall 1700", "frames 3", "texts", "collide Player Wall 3000", "frames 3");
        var runs = output.Split(Hud + "Targets/Count: ");
        Assert.Equal(new[] { "ThrowOneWheel" }, Done(runs[0]));
        Assert.Equal(new[] { "ThrowAllWheels", "DestroyCarBy1Minute" }, Done(runs[1]));
    }

    [Fact]
    public void StandingStillUnharmedAndAliveCountAfterTheirTimes()
    {
        // Map 6 with no input: nothing after 180 frames, two targets after 60 more, and
        // Alive1Minute after 1500 more.
        var output = Play.Race(Save(30), "Cariere", 6, "frames 180", "texts", "frames 60", "texts", "frames 1500");
        var runs = output.Split(Hud + "Targets/Count: ");
        Assert.Empty(Done(runs[0]));
        Assert.Equal(new[] { "NotDamage10Sec", "Stay10SecInplace" }, Done(runs[1]));
        Assert.Equal(new[] { "Alive1Minute" }, Done(runs[2]));
    }

    [Fact]
    public void CompleteAllCountsTheOthersAndAllDoneOffersFreeRideOrPause()
    {
        // Metro (map 8) with two targets done. The wheel thrown by the 1700 hit completes a third,
        // and that also completes CompleteAllChallenges.
        var output = Play.Race(Save(30, "Metro", "MoveOver100Kmh", "Falling10Sec"), "Cariere", 8, "frames 90", "collide Player Wall 1700", "frames 3",
            "texts", "click DialogueWindow.No", "frames 20", "scene");
        Assert.Equal(new[] { "ThrowOneWheel", "CompleteAllChallenges" }, Done(output));
        Assert.Equal("Go on in free ride?", Play.Text(output, Dialog));
        // No refuses free ride and leaves the scene paused.
        Assert.Contains("scene Metro, state PAUSE", output);
    }
}
