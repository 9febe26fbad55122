/*
 * Tests of the derby, online derby, online race, weapons and in-race messages that drive the game
 * with typed commands such as click, frames, collide, trigger enter, place, hold, texts, scene and
 * show. They then check both the printed output and the live objects. Most run in this process
 * through InGame, which always disconnects Photon and runs one more frame before the game is
 * disposed. The rest start a separate player through Play.FromMenu. Run returns only the text
 * printed by its own commands, Until steps one frame at a time, and Me, Bots and Car turn cars
 * into quoted command arguments and back.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using EVP;
using UnityEngine;
using UnityStub;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Derby, online derby, online race, the weapons and the in-race messages.</summary>
public class OnlineTests
{
    /// <summary>
    /// Object-path prefixes that the texts and scene dumps print before each UI element; tests
    /// append element names to them for Play.Text lookups or Count patterns.
    /// </summary>
    private const string Hud = "HUD/";
    private const string Table = "HUD/Enemy Table/";
    private const string Messages = "HUD/Messages/";
    private const string Panel = "HUD/GAMEPLAY/Derbi Panel/";

    /// <summary>The game in this process (to read the bots' names), offline afterwards.</summary>
    private static void InGame(Action<InProcessGame> play, Action<Scores> prepare = null)
    {
        // The optional prepare callback goes to the game's constructor; the tests pass it to set
        // Gold or Points on the Scores.
        using (var game = new InProcessGame(prepare))
        {
            // The finally block runs even when an assertion inside play throws, so a failing test
            // still disconnects before the game is disposed.
            try
            {
                play(game);
            }
            finally
            {
                PhotonNetwork.Disconnect();
                Host.Frame();
            }
        }
    }

    private static void Derby(InProcessGame game)
    {
        // Opens the derby screen, waits 30 frames, presses the start button and gives the level 90
        // frames to load; the early-kill test below waits only 60.
        game.Run("click MainMenuManager.ToDerbi", "frames 30", "click \"Start Game Button\":Button.onClick", "frames 90");
    }

    private static void OnlineDerby(InProcessGame game)
    {
        // Connects through the first online card, then waits until the player's car exists with a
        // name starting with "User", the name the room's own car gets.
        game.Run("click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes", "click \"Online Card(Clone)\":OnlineCardManager.ConnectToGame");
        Until(game, () => CarDamageManager.Instance && CarDamageManager.Instance.name.StartsWith("User"));
    }

    /// <summary>The player's car, "quoted" (its tag is not "Player" while it waits for a repair).</summary>
    private static string Me()
    {
        // Quoting keeps a name with a space in it as one command argument, as the other quoted
        // object names in the commands do.
        return "\"" + CarDamageManager.Instance.name + "\"";
    }

    private static string[] Bots()
    {
        // Only cars driven by local AI are taken, so the player's car is left out; the order is
        // whatever FindObjectsOfType returns, so bots[0] is just the first found.
        return Object.FindObjectsOfType<CarDamageManager>().Where(car => car.ActiveCarType == ActiveCarType.LOCAL_AI)
            .Select(car => "\"" + car.name + "\"").ToArray();
    }

    private static CarDamageManager Car(string name)
    {
        // Strips the quotes that Me and Bots add, to find the object by its bare name.
        return World.Find(name.Trim('"')).GetComponent<CarDamageManager>();
    }

    /// <summary>Frames until done (at most a minute).</summary>
    private static void Until(InProcessGame game, Func<bool> done)
    {
        // 1800 frames is the minute of the summary at 30 frames a second; done is checked once
        // more afterwards, so a timeout fails the test instead of going on.
        for (var i = 0; i < 1800 && !done(); i++)
        {
            game.Run("frames 1");
        }
        Assert.True(done());
    }

    private static string Run(InProcessGame game, params string[] commands)
    {
        // Remembers how much was printed so far; if the output held 5000 characters, only what
        // follows the 5000th is returned, so asserts see just these commands' text.
        var before = game.Output.Length;
        game.Run(commands);
        return game.Output.Substring(before);
    }

    private static int Count(string output, string pattern)
    {
        // The pattern is a regular expression, which is why callers escape "(Clone)" as \(Clone\).
        return Regex.Matches(output, pattern).Count;
    }

    [Fact]
    public void DerbyBotsDriveAtTheNearestCarRamsScoreAndTheLastCarAliveWinsFiveHundred()
    {
        InGame(game =>
        {
            Derby(game);
            // Only enabled AI inputs are checked; the wait below ends once each has picked a
            // target.
            var ais = Object.FindObjectsOfType<VehicleAI_Input>().Where(ai => ai.enabled).ToArray();
            Until(game, () => ais.All(ai => ai.closest));
            var cars = Object.FindObjectsOfType<CarDamageManager>();
            // Each bot's target must be the closest other car by straight-line distance, never its
            // own car.
            Assert.All(ais, ai => Assert.Equal(cars.Where(car => car.gameObject != ai.gameObject)
                .OrderBy(car => Vector3.Distance(car.transform.position, ai.transform.position)).First().gameObject, ai.closest));
            var bots = Bots();
            var money = Scores.Instance.Money;
            var rammed = Run(game, "collide " + bots[0] + " Player 60", "click EnemyTableController.ShowLeaderboard", "texts");
            // Each car takes the damage of its own speed: the standing car scores 3, the one at speed 1.
            Assert.Equal("3", Play.Text(rammed, Panel + "Score"));
            // The leaderboard rows flatten into three texts each: the player first with 3, the
            // ramming bot second with 1, the two untouched bots with 0.
            Assert.Equal("1 Player 3 2 A8 1 3 A8 0 4 A8 0", string.Join(" ", Regex.Matches(rammed, "Leader\\(Clone\\)/\\w+: (.*)").Select(m => m.Groups[1].Value)));
            // One enemy circle with a place digit for each of the four cars.
            Assert.Equal(4, Count(rammed, Table + @"Circles/Enemy Circle\(Clone\)/Place/Number: \d"));
            // One arrow for each of the three cars besides the player.
            Assert.Equal(3, Count(Run(game, "scene"), @"\n  Car Arrow\(Clone\) \[Transform, ArrowHealthController"));
            // The player rams each bot at 1500 with 5 frames between, then 70 frames let the
            // game-over dialog appear: three kills, first place, and 500 more money than before.
            var won = Run(game, bots.SelectMany(bot => new[] { "collide Player " + bot + " 1500", "frames 5" }).Concat(new[] { "frames 70", "texts" }).ToArray());
            Assert.Equal("3", Play.Text(won, Panel + "Kills"));
            Assert.Equal("1", Play.Text(won, Hud + "Game Over Dialog Window(Clone)/Place"));
            Assert.Equal("3", Play.Text(won, Hud + "Game Over Dialog Window(Clone)/Destroyed"));
            Assert.Equal(money + 500, Scores.Instance.Money);
        });
    }

    [Fact]
    public void OnlineDerbyJoinsARoomTheMasterAddsBotsKillsPayAndDeathOffersARepairUntilTheConnectionIsLost()
    {
        InGame(game =>
        {
            // The first map is clicked three times, 10 frames apart, and the search gets 140
            // frames to reach a room.
            var search = Run(game, "click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes",
                "click ONLINE_MENU/Levels:FlexManager.OnClickMaps 0", "frames 10", "click ONLINE_MENU/Levels:FlexManager.OnClickMaps 0", "frames 10",
                "click ONLINE_MENU/Levels:FlexManager.OnClickMaps 0", "frames 140", "scene");
            Assert.Matches(@"scene Derbi \d, state GAMEPLAY", search);
            Assert.Equal("Camaro", PhotonNetwork.player.CustomProperties["CarName"]);
            Until(game, () => Bots().Length == 2);
            // The room's used nicknames are pipe-separated; Distinct applies only to the expected
            // side, so two bots with the same name would make the lists differ.
            var nicknames = ((string)PhotonNetwork.room.CustomProperties["used_nicknames"]).Split('|').OrderBy(n => n);
            Assert.Equal(new[] { "Player" }.Concat(Bots().Select(bot => Car(bot).CarCustomisationManager.UserName)).Distinct().OrderBy(n => n), nicknames);
            var bot = Bots()[0];
            var killed = Run(game, "frames 30", "collide Player " + bot + " 1500", "texts");
            // The first kill is worth 50 points, besides the 3 of the hit.
            Assert.Equal("53", Play.Text(killed, Panel + "Score"));
            Assert.Equal("1", Play.Text(killed, Panel + "Kills"));
            Assert.Contains("Player destroyed " + Car(bot).CarCustomisationManager.UserName, killed);
            // Destroys the player's own car, which opens the repair dialog.
            var dead = Run(game, "click GameManager.DestroyCar", "frames 2", "texts");
            Assert.Equal("Your car is destroyed. Repair it?", Play.Text(dead, Hud + "Online Refresh Dialog Window(Clone)/Text"));
            Assert.Equal("Destroy 4 more cars before you leave", Play.Text(dead, Hud + "Online Refresh Dialog Window(Clone)/If You Leave"));
            // Gold goes from 30 to 25, so the repair costs 5; the car is shown once right after
            // the repair and again after 90 frames.
            var repaired = Run(game, "click OnlineRefreshDialogueWindow.Yes", "frames 2", "texts", "show " + Me(), "frames 90", "texts");
            Assert.Equal(25, Scores.Instance.Gold);
            Assert.Contains("Player is repaired", repaired);
            // The text before the first car dump is the one printed just after the repair, when
            // the countdown is back at 3.
            Assert.Equal("3", Play.Text(repaired.Split("\nUser ")[0], Messages + "Countdown"));
            Assert.Contains("tag Player", repaired);
            // The master spawns a weapon container every 15 s; one pickup and it is gone.
            Until(game, () => GameObject.Find("Spawn Gun View(Clone)"));
            // Once picked up, the container no longer appears in the scene dump, and the player's
            // car holds a weapon.
            Assert.DoesNotContain("Spawn Gun View(Clone) [", Run(game, "trigger enter " + Me() + " \"Spawn Gun View(Clone)\"", "scene"));
            Assert.True(CarDamageManager.Instance.CarCustomisationManager.HasWeapon);
            // After a lost connection, the dialog's Yes leads back to the main menu within 90
            // frames.
            var lost = Run(game, "disconnect", "frames 2", "texts", "click DialogueWindow.Yes", "frames 90", "scene");
            Assert.Equal("You were disconnected", Play.Text(lost, Table + "Dialog Window(Clone)/_baseText"));
            Assert.Contains("scene MenuScene, state MAIN_MENU", lost);
        }, scores => scores.Gold = 30);
    }

    [Fact]
    public void OnlineRaceSearchShowsTheWaitCancelLeavesAndTheRaceCountsCheckpointsLapsAndTheFinish()
    {
        // The path of the second online card's connection texts.
        var card = "Canvas/UpPanel/Container/Online Card(Clone)/Connection/";
        // One lap enters checkpoints 1, 2 and 0 in that order, then prints the texts; it is run
        // twice for the two laps.
        var lap = new[] { 1, 2, 0 }.Select(i => "trigger enter Player \"Checkpoint " + i + "\"").Append("frames 2").Append("texts");
        var output = Play.FromMenu(Play.NewSave(), new[] { "click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes",
            "click \"Online Card(Clone)#2\":OnlineCardManager.ConnectToGame", "frames 70", "texts", "click \"Container/Online Card(Clone)\":OnlineCardManager.CancelSearch",
            "show PhotonNetwork.inRoom", "click \"Online Card(Clone)#2\":OnlineCardManager.ConnectToGame", "frames 390", "scene", "texts", "show Player",
            "frames 90", "texts", "show Player" }.Concat(lap).Concat(lap).ToArray());
        // Seventy frames into the first search the card shows one second of waiting and one of
        // four players; the cancel then leaves the room.
        Assert.Equal("Waiting: 0:01", Play.Text(output, card + "Waiting Time"));
        Assert.Equal("Players found: 1/4", Play.Text(output, card + "Players Found"));
        Assert.Contains("PhotonNetwork.inRoom = False", output);
        // Ten seconds without players, the master starts: three bots, the 3-2-1 count, then the cars go.
        var race = output.Split("scene Metro, state GAMEPLAY")[1];
        Assert.Equal(3, Count(race.Split("\nUser ")[0], @"\nCar Arrow\(Clone\)/Name: \w"));
        Assert.Contains(Messages + "Countdown: 3", race);
        // At the first car dump, during the count, the player's input is off.
        Assert.Contains("VehicleStandardInput enabled=False", race.Split("\nUser ")[1]);
        // One lap text for each texts dump in the race: 1/2 at the start and after the count, 2/2
        // after the first lap, 3/2 after the second.
        var laps = race.Split(Hud + "GAMEPLAY/Challenge Panel/Lap/Text: ").Skip(1).Select(lap => lap.Split('\n')[0]).ToArray();
        Assert.Equal(new[] { "1/2", "1/2", "2/2", "3/2" }, laps);
        // At the second car dump, after the count, the player's input is on.
        Assert.Contains("VehicleStandardInput enabled=True", race.Split("\nUser ")[2]);
        // Only the last lap ends the race: first of four, 50 points.
        Assert.DoesNotContain("Game Over Dialog Window", race.Split("Lap/Text: 2/2")[0]);
        Assert.Equal("1", Play.Text(output, Hud + "Game Over Dialog Window(Clone)/Place"));
        Assert.Equal("50", Play.Text(output, Hud + "Game Over Dialog Window(Clone)/Points"));
    }

    [Fact]
    public void ANewSearchCountsDownFromFifteenAfterACancelledCountdown()
    {
        var connect = "click \"Online Card(Clone)#2\":OnlineCardManager.ConnectToGame";
        // Every room holds another player from the start.
        Room.OtherPlayers = 1;
        try
        {
            // The first search runs 180 frames before the cancel; 40 frames into the second one,
            // the count reads 14, so it restarted at 15.
            InGame(game => Assert.Equal("Game starts in 14", Play.Text(Run(game, "click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes",
                connect, "frames 180", "click \"Container/Online Card(Clone)\":OnlineCardManager.CancelSearch", connect, "frames 40", "texts"),
                "Canvas/UpPanel/Container/Online Card(Clone)/Connection/Waiting Time")));
        }
        finally
        {
            // Resetting the static count in finally keeps later tests' rooms empty even when this
            // one fails.
            Room.OtherPlayers = 0;
        }
    }

    [Fact]
    public void AWeaponContainerGivesAGunThatFiresFiveSecondsAtTheNearestCarAndReloads()
    {
        InGame(game =>
        {
            Derby(game);
            var bot = Bots()[0];
            // The bot drives off; the player follows it, to keep it in the line of fire.
            game.Run("place " + bot + " 0 0.2 15");
            // The gun replaces the horns in the player's Details, and the Platform renderer turns
            // off while armed.
            var armed = Run(game, "trigger enter Player \"Weapon Container\"", "scene", "show Platform");
            Assert.Matches(@"\n  User \d+/Details/Dust Gun\(Clone\) \[Transform, WeaponController\]", armed);
            Assert.DoesNotMatch(@"\n  User \d+/Details/Horns \[", armed);
            Assert.Contains("MeshRenderer enabled=False", armed);
            var target = Car(bot);
            // The pickup already took 3.33 from the nearest bot (checked to two decimals) and
            // marks the player as its last collider.
            Assert.Equal(target.MaxHp - 3.33f, target.Hp, 2);
            Assert.Equal(CarDamageManager.Instance.gameObject, target.LastColliderObject);
            // The gun is still there after 145 frames and gone after 155, close to five seconds at
            // 30 frames; about 500 damage (495 to 505) is dealt by then.
            var fired = Run(game, "hold UpArrow 145", "scene", "hold UpArrow 10", "scene", "frames 150", "show Platform");
            Assert.Contains("Dust Gun(Clone) [", fired.Split("\nscene")[0]);
            Assert.DoesNotContain("Dust Gun(Clone) [", fired.Split("\nscene")[1]);
            Assert.InRange(target.MaxHp - target.Hp, 495f, 505f);
            // After the reload time the Platform renderer is shown again.
            Assert.Contains("MeshRenderer enabled=True", fired);
            // Armed again, the nearest car gone (as one that leaves an online game), the gun turns to the next at once.
            var bots = Bots();
            // Player at the origin, bots[1] 10 away as the nearest, bots[2] 20 away, bots[0] 200
            // away; destroying bots[1] must turn the gun to bots[2] within 20 frames.
            game.Run("place Player 0 0.2 0", "place " + bots[0] + " 0 0.2 -200", "place " + bots[1] + " 0 0.2 10", "place " + bots[2] + " 20 0.2 0",
                "trigger enter Player \"Weapon Container\"");
            var next = Car(bots[2]);
            var hp = next.Hp;
            PhotonNetwork.Destroy(World.Find(bots[1].Trim('"')));
            game.Run("frames 20");
            Assert.True(next.Hp < hp);
        });
    }

    [Fact]
    public void CarsThatStartBeforeTheTableWakesGetTheirCirclesAndPlaces()
    {
        InGame(game =>
        {
            GameObject table = null;
            // Wraps the level's builder so the enemy table starts inactive; it wakes only after
            // the cars exist.
            var build = Host.Scenes["Derbi 1"];
            Host.Scenes["Derbi 1"] = () =>
            {
                build();
                (table = GameObject.Find("HUD/Enemy Table")).SetActive(false);
            };
            Derby(game);
            table.SetActive(true);
            var rammed = Run(game, "collide " + Bots()[0] + " Player 60", "texts");
            // All four circles with places still appear after the table wakes late.
            Assert.Equal(4, Count(rammed, Table + @"Circles/Enemy Circle\(Clone\)/Place/Number: \d"));
        });
    }

    [Fact]
    public void AnOwnCarMadeOnlineWithoutDataIsThePlayersNotABot()
    {
        InGame(game =>
        {
            OnlineDerby(game);
            // Instantiated over Photon with no data, the player's own car is named after the user
            // ID, not as a bot.
            var car = PhotonNetwork.Instantiate(Scores.Instance.CurrentCar, new Vector3(0f, 0.2f, 40f), Quaternion.identity, 0);
            game.Run("frames 2");
            Assert.Equal("User " + Scores.Instance.UserID, car.name);
        });
    }

    [Fact]
    public void InRaceMessagesTellTheCountJoinsHitsTheLeaderKillsTheLevelFlightsAndDrifts()
    {
        InGame(game =>
        {
            OnlineDerby(game);
            // Three dumps 30 frames apart show the count 3, 2, 1.
            var counted = Run(game, "texts", "frames 30", "texts", "frames 30", "texts");
            Assert.Equal(new[] { "3", "2", "1" }, counted.Split(Messages + "Countdown: ").Skip(1).Select(count => count.Split('\n')[0]));
            Assert.Contains("Text: Player is the leader", counted);
            Until(game, () => Bots().Length == 1);
            var bot = Bots()[0];
            var name = Car(bot).CarCustomisationManager.UserName;
            // After a join message, a bot hit, a kill and 90 frames, the hit, level, kill and
            // first-kill messages must all have been printed.
            var rammed = Run(game, "frames 30", "texts", "collide " + bot + " Player 60", "texts", "collide Player " + bot + " 1500", "texts", "frames 90", "texts");
            Assert.Contains(Messages + "Server/Server Message(Clone)/Text: " + name + " joined the game", rammed);
            Assert.Matches(Messages + @"User/User Message\(Clone\)/Mask Text/Background/Text: (Hit|Damage)", rammed);
            Assert.Equal("1", Play.Text(rammed, Messages + "Middle/Level Message(Clone)/Hex Image/Text"));
            Assert.Contains("Text: Player destroyed " + name, rammed);
            Assert.Contains(Messages + "Middle/Simple Message(Clone)/First Text: First kill!", rammed);
            // Dropped from a height of 30 for 50 frames, the car earns the flight message; driving
            // on and then steering left earns the drift one.
            var flown = Run(game, "frames 60", "place Player 0 30 0", "frames 50", "texts", "hold UpArrow 90", "hold LeftArrow 40", "texts");
            Assert.Contains(Messages + "Middle/Points Message(Clone)/Name: Crazy flight!", flown);
            Assert.Contains(Messages + "Middle/Points Message(Clone)/Name: Crazy drift!", flown);
        }, scores => scores.Points = 100);
    }

    [Fact]
    public void KillsInTheFirstFiveSecondsOfADerbyAreNotCounted()
    {
        InGame(game =>
        {
            // Starts with 60 frames after the button, not Derby's 90, so the first kill falls in
            // the first five seconds.
            game.Run("click MainMenuManager.ToDerbi", "frames 30", "click \"Start Game Button\":Button.onClick", "frames 60");
            var bots = Bots();
            // The early kill destroys the bot and lowers the player count to 3 in the statistics,
            // but adds no kill and no message.
            var early = Run(game, "collide Player " + bots[0] + " 1500", "frames 2", "texts", "show Statistics");
            Assert.True(Car(bots[0]).Destroyed);
            Assert.Equal("0", Play.Text(early, Panel + "Kills"));
            Assert.DoesNotContain("destroyed", early);
            Assert.Contains("PlayersNumber=3 ", early);
            // 120 frames later the second kill counts: one kill, its message, and 2 players left.
            var late = Run(game, "frames 120", "collide Player " + bots[1] + " 1500", "frames 2", "texts", "show Statistics");
            Assert.Equal("1", Play.Text(late, Panel + "Kills"));
            Assert.Contains("Text: Player destroyed " + Car(bots[1]).CarCustomisationManager.UserName, late);
            Assert.Contains("PlayersNumber=2 ", late);
        });
    }

    [Fact]
    public void WithLessThanFiveGoldTheRepairWaitsWhileAnAdRepairsAndLeavingEndsTheGame()
    {
        InGame(game =>
        {
            OnlineDerby(game);
            // With 3 gold the repair takes nothing, the dialog stays, and the car keeps the Finish
            // tag.
            var poor = Run(game, "frames 90", "click GameManager.DestroyCar", "frames 2", "click OnlineRefreshDialogueWindow.Yes", "frames 2", "texts", "show " + Me());
            Assert.Equal(3, Scores.Instance.Gold);
            Assert.Contains("Online Refresh Dialog Window(Clone)/Text: ", poor);
            Assert.Contains("tag Finish", poor);
            // No plays a rewarded ad, which closes the dialog and gives the car back the Player
            // tag.
            var watched = Run(game, "click OnlineRefreshDialogueWindow.No", "frames 2", "texts", "show " + Me());
            Assert.Contains("Heyzap: showing incentivized ad (online-refresh)", watched);
            Assert.DoesNotContain("Online Refresh Dialog Window", watched);
            Assert.Contains("tag Player", watched);
            // Closing the dialog after another death ends the game: the game-over window shows
            // points but no place.
            var left = Run(game, "frames 90", "click GameManager.DestroyCar", "frames 70", "click OnlineRefreshDialogueWindow.Close", "frames 70", "scene", "texts");
            Assert.Contains(Hud + "Game Over Dialog Window(Clone)/Points", left);
            Assert.DoesNotContain(Hud + "Game Over Dialog Window(Clone)/Place [", left);
        }, scores => scores.Gold = 3);
    }

    [Fact]
    public void ACheckpointOutOfOrderPutsTheCarBackAtTheLastOne()
    {
        // The race gets 510 frames to start; checkpoint 1 is entered twice, then checkpoint 0 out
        // of order.
        var output = Play.FromMenu(Play.NewSave(), "click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes",
            "click \"Online Card(Clone)#2\":OnlineCardManager.ConnectToGame", "frames 510", "hold UpArrow 30",
            "trigger enter Player \"Checkpoint 1\"", "hold UpArrow 30", "trigger enter Player \"Checkpoint 1\"", "show Player",
            "trigger enter Player \"Checkpoint 0\"", "show Player");
        // Each part after "\nUser " is one car dump: the first after checkpoint 1, the second
        // after checkpoint 0.
        var cars = output.Split("\nUser ").Skip(1).ToArray();
        // Entering checkpoint 1 a second time moves nothing.
        Assert.DoesNotContain("at (60.00, 0.20, 120.00)", cars[0]);
        Assert.Contains("CurrentPoint=1 ", cars[0]);
        // The wrong checkpoint puts the car back at checkpoint 1's place with no rotation or
        // speed, and its current point stays 1.
        Assert.Contains("at (60.00, 0.20, 120.00) turned (0.00, 0.00, 0.00)", cars[1]);
        Assert.Contains("Rigidbody velocity=(0.00, 0.00, 0.00)", cars[1]);
        Assert.Contains("CurrentPoint=1 ", cars[1]);
    }

    [Fact]
    public void OnlineRaceBotsAimAtTheNextCheckpointAndFromTheLastAtTheFirst()
    {
        InGame(game =>
        {
            game.Run("click MainMenuManager.ToOnline", "frames 30", "click BaseDialogueWindow.Yes", "click \"Online Card(Clone)#2\":OnlineCardManager.ConnectToGame");
            // Waits for any AI to choose a target, then checks the first such bot.
            Until(game, () => Object.FindObjectsOfType<VehicleAI_Input>().Any(ai => ai.closest));
            var bot = Object.FindObjectsOfType<VehicleAI_Input>().First(ai => ai.closest);
            Assert.Equal("Checkpoint 1", bot.closest.name);
            // After checkpoints 1 and 2, the target wraps from the last checkpoint to checkpoint
            // 0.
            game.Run("trigger enter \"" + bot.name + "\" \"Checkpoint 1\"", "trigger enter \"" + bot.name + "\" \"Checkpoint 2\"");
            Assert.Equal("Checkpoint 0", bot.closest.name);
        });
    }
}
