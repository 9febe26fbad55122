using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStub;
using Xunit;

/// <summary>The maps' hazards and scene effects, played in the race scenes.</summary>
public class HazardsTests
{
    /// <summary>From the main menu with every level open, the N-th card of a mode's screen, then the commands (CAR: the
    /// player's car, named after the user id).</summary>
    private static string Race(string screen, int card, params string[] commands)
    {
        var save = Play.EditedSave(scores => scores.Element("Cups").Value = "100");
        Directory.Delete(Path.Combine(save, "PlayGamesSaves"), true);
        var user = Play.Saved(save).Element("UserID").Value;
        return Play.Race(save, screen, card, commands.Select(command => command.Replace("CAR", "\"User " + user + "\"")).ToArray());
    }

    /// <summary>The first group of each match.</summary>
    private static string[] All(string output, string pattern)
    {
        return Regex.Matches(output, pattern).Select(m => m.Groups[1].Value).ToArray();
    }

    private static float[] Numbers(string output, string pattern)
    {
        return All(output, pattern).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
    }

    private const string Number = "(-?[0-9.]+)";
    private const string CarHeight = @"User \d+ at \(-?[0-9.]+, (-?[0-9.]+),";
    private const string Gravity = @"Physics.gravity = (\(.*\))";

    [Fact]
    public void ABoostPadPushesTheCarTouchingItEachStepUntilItLeaves()
    {
        var speeds = Numbers(Race("Cariere", 1,
            "show CAR", "contact CAR \"Boost Pad\"", "frames 5", "show CAR",
            "separate CAR \"Boost Pad\"", "show CAR", "frames 10", "show CAR"), "VehicleController speed=" + Number);
        Assert.True(speeds[0] < 1f && speeds[1] > 10f && speeds[3] < speeds[2]);
    }

    [Fact]
    public void AGravityZoneSetsTheWorldsGravityAndTheDustStormBlowsForItsTimeAndRepeats()
    {
        var output = Race("Cariere", 2, "scene",
            "trigger enter CAR Updraft", "trigger enter CAR \"Updraft Top\"", "trigger enter CAR Updraft", "show Physics.gravity",
            "frames 30", "trigger enter CAR Updraft", "show Physics.gravity", "frames 30", "show CAR",
            "trigger enter CAR \"Updraft Top\"", "show Physics.gravity", "show Particles",
            "frames 210", "scene", "show Physics.gravity", "frames 190", "scene", "show Physics.gravity", "frames 300", "scene");
        // A zone ignores the car for a second after it changed gravity; then up in the zone, down at its top.
        var gravity = All(output, Gravity);
        Assert.Equal(new[] { "(0.00, -9.81, 0.00)", "(0.00, 9.81, 0.00)", "(0.00, -9.81, 0.00)", "(0.00, -9.81, 0.00)" }, gravity.Where((g, i) => i != 3));
        Assert.True(Numbers(output, CarHeight)[0] > 2f);
        Assert.Contains("ParticleSystem isPlaying=False", output);
        // The storm waits its first 6 s, blows sideways (10 to 19) for 8 s, rests 10 or 11 s and blows again.
        var scenes = output.Split("scene Tornado Zone");
        Assert.Contains("Storm/Propeller [Transform, Animator None", scenes[1]);
        Assert.Contains("Storm/Wind Zone [Transform, WindZone]", scenes[2]);
        Assert.Contains("Storm/Propeller [Transform, Animator Run", scenes[2]);
        Assert.InRange(Numbers(gravity[3], @"\(" + Number)[0], 10f, 19f);
        Assert.Equal(new[] { false, true, false, true }, scenes.Skip(1).Select(s => s.Contains("Storm/Dust Storm")));
        Assert.Contains("[audio] play Propeller", output);
    }

    [Fact]
    public void AHitOilTankExplodesPushesTheCarsNearItAndIsGone()
    {
        var scenes = Race("Cariere", 5, "collide CAR \"Oil Tank\" 5", "scene", "show CAR", "frames 70", "collide Wall \"Far Oil Tank\" 5", "scene")
            .Split("scene Tank Raid");
        Assert.DoesNotContain("  Oil Tank [", scenes[1]);
        Assert.Contains("  Far Oil Tank [", scenes[1]);
        Assert.Contains("  Explosion(Clone) [", scenes[1]);
        // Offline any hit blows a tank up.
        Assert.DoesNotContain("Oil Tank", scenes[2]);
        // Pushed away from the tank ahead, and lifted.
        Assert.Matches(@"Rigidbody velocity=\(-?[0-9.]+, [1-9][0-9.]*, -[1-9][0-9.]*\)", scenes[1]);
        Assert.Single(Regex.Matches(scenes[2], "Explosion"));
    }

    [Fact]
    public void MeteorsFallNearThePlayerAtIntervalsAndOneCanDestroyTheCar()
    {
        var scenes = Race("Cariere", 7,
            "scene", "show CAR", "show Meteor(Clone)", "frames 90", "scene", "frames 450", "scene",
            "click MeteorManager.set_enabled false", "click MeteorManager.set_enabled true", "frames 330", "scene",
            "collide CAR Meteor(Clone) 3000", "show CAR").Split("scene Deadly Rocks");
        // One every 6 to 10 s: none more after 3 s, three or four after 20 s; switched off and on, they are gone and fall again.
        var meteors = scenes.Skip(1).Select(scene => Regex.Matches(scene, @"  Meteor\(Clone\) \[").Count).ToArray();
        Assert.True(meteors[0] == 1 && meteors[1] == 1 && meteors[2] >= 3 && meteors[2] <= 4 && meteors[3] == 1);
        // 20 above the car, from 20 behind to 4 ahead on x and within 10 on z.
        var at = Numbers(Regex.Match(scenes[1], @"Meteor\(Clone\) at \((.*?)\) .* tag Meteor").Groups[1].Value, Number);
        Assert.InRange(at[0], -20f, 4f);
        Assert.InRange(at[1] - Numbers(scenes[1], CarHeight)[0], 19.9f, 20.1f);
        Assert.InRange(at[2], -10.5f, 9.5f);
        // What the "destroyed by a meteor" target reads: the car destroyed, the last thing it hit a meteor.
        Assert.Contains("Destroyed=True LastColliderObject=Meteor(Clone)", scenes[4]);
    }

    [Fact]
    public void TheUfoRoamsChasesLiftsTheCarInItsBeamLetsItGoAndIsShotDownByAHitOnItsWeakPart()
    {
        var output = Race("Cariere", 4,
            "show \"Main Camera\"", "show UFO", "frames 30", "show UFO", "frames 570", "show UFO", "show Beam",
            "trigger enter CAR Beam", "show UFO", "show Physics.gravity", "frames 30", "show CAR", "show \"Main Camera\"",
            "frames 120", "show UFO", "show Physics.gravity", "trigger enter CAR \"Weak Part\"", "show UFO", "scene");
        Assert.Equal(new[] { "Free", "Free", "Follow", "Catched", "AfterCatched", "AfterCatched" }, All(output, @"CurType=(\w+)"));
        var xs = All(output, @"\nUFO at \(" + Number);
        Assert.NotEqual(xs[0], xs[1]);
        Assert.Contains("MeshRenderer enabled=True material=Red Beam{}", output);
        Assert.Equal(new[] { "(0.00, 9.81, 0.00)", "(0.00, -9.81, 0.00)" }, All(output, Gravity));
        Assert.True(Numbers(output, CarHeight)[0] > 2f);
        // The glitch filter, off when the race starts, flickers on in the beam.
        Assert.Equal(new[] { "False", "True" }, All(output, @"CameraFilterPack_FX_Glitch3 enabled=(\w+)"));
        // Shot down: it stops, falls to physics and explodes.
        Assert.Contains("isKinematic=False useGravity=True", output.Split("\nUFO at").Last());
        Assert.Contains("NoEffectBeamTime=5 enabled=False", output);
        Assert.Contains("  Explosion(Clone) [", output);
    }

    [Fact]
    public void SantaChasesThePlayerAndHisSurprisesHitTwiceAsHard()
    {
        var output = Race("Challenges", 2, "click DialogueWindow.Yes",
            "show Santa", "frames 30", "show Santa", "scene", "show CAR", "collide CAR Gift(Clone) 100", "show CAR");
        var santa = Numbers(output, @"\nSanta at \(0.00, 10.00, " + Number);
        Assert.True(santa[1] > santa[0]);
        Assert.Contains("  Gift(Clone) [Transform, Rigidbody, MeshCollider]", output);
        Assert.Contains("  Candy(Clone) [Transform, Rigidbody, MeshCollider]", output);
        Assert.Equal(new[] { 2200f, 2000f }, Numbers(output, "CarDamageManager Hp=" + Number));
    }

    [Fact]
    public void SnowmenRiseInFrontOfAFastCarAndAPropBreaksWhenHit()
    {
        // The snowmen's 1 s clock runs from the closing of the intro (time stands still before).
        var scenes = Race("Challenges", 2, "click DialogueWindow.Yes",
            "frames 72", "scene", "hold UpArrow 45", "frames 10", "scene", "show CAR", "show Snowman(Clone)",
            "collide CAR \"Christmas Tree\" 30", "show \"Christmas Tree\"", "scene", "frames 100", "scene").Split("scene Christmas");
        Assert.DoesNotContain("Snowman(Clone)", scenes[1]);
        Assert.Contains("  Snow Burst(Clone) [", scenes[2]);
        // Still rising out of the ground, well ahead of the car.
        var snowman = Numbers(Regex.Match(scenes[2], @"Snowman\(Clone\) at \((.*?)\)").Groups[1].Value, Number);
        Assert.True(snowman[1] < 0f && snowman[2] > Numbers(scenes[2], @"User \d+ at \(0.00, 0.20, " + Number)[0] + 10f);
        Assert.Matches("Christmas Tree at .* tag Collided", scenes[2]);
        Assert.Contains("isKinematic=False", scenes[2].Split("Christmas Tree at").Last());
        Assert.Contains("  Debris(Clone) [", scenes[3]);
        Assert.DoesNotContain("Debris(Clone)", scenes[4]);
    }

    [Fact]
    public void TheFairgroundsDecorationsAndTheCameraEffectsRun()
    {
        var output = Race("Cariere", 1, new[]
        {
            "touch Began 100,100 0,0", "touch Moved 120,100 20,0", "touch Ended 120,100 0,0", "frames 10",
            "show \"Orbit Rig\"", "touch Moved 100,100 -10,0 Moved 300,100 10,0", "show Pivot/Camera",
            "scene", "hold UpArrow 10", "show \"Ferris Wheel\"",
        }.Concat(Enumerable.Range(0, 7).SelectMany(i => new[] { "frames 1", "show Bulbs" }))
            .Concat(Enumerable.Range(0, 8).SelectMany(i => new[] { "frames 8", "show Fireworks(Clone)", "show Flash" }))
            .Concat(new[]
            {
                "show Banner/Attraction", "click Banner:ColorChange.OnPointerDown tap", "show Banner/Attraction",
                "click Banner:ColorChange.OnPointerUp tap", "show Banner/Attraction", "show Banner", "frames 15", "show Banner",
                "click AutoType.SetText Welcome to the fair", "frames 3", "texts", "frames 30", "texts",
                "collide CAR Wall 150", "show \"Main Camera\"", "show Windshield", "show \"Rear Window\"", "frames 30", "show \"Main Camera\"", "scene",
                "touch Began 100,100 0,0", "touch Moved 120,100 20,0", "touch Moved 140,100 20,0", "touch Ended 140,100 0,0", "frames 90", "show \"Orbit Rig\"",
            }).ToArray());
        // One finger orbits the rig; two fingers moving apart zoom in.
        Assert.Matches(@"Orbit Rig at \(-30.00, 10.00, 50.00\) turned \(0.00, [1-9]", output);
        // 2.5 degrees a frame that the finger moves, eased all the way after it lifts: three such frames in all.
        Assert.Contains("Orbit Rig at (-30.00, 10.00, 50.00) turned (0.00, 7.50, 0.00)", output.Split("\nscene").Last());
        Assert.True(Numbers(output, @"Pivot/Camera at \(.*?, .*?, " + Number)[0] > 44.01f);
        // The cube turns its panels; the wheel spins up with the gas.
        var last = output.Split("scene Attraction").Last();
        Assert.True(last.Contains("  Ad Cube/Panels/Panel 3 [") && !last.Contains("  Ad Cube/Panels/Panel 1 ["));
        Assert.True(Numbers(output, @"angularVelocity=\(" + Number)[0] < -1f);
        // The lights blink; a firework flashes, fades and is gone before the next.
        Assert.InRange(Regex.Matches(output, "Fairground Lights/Bulbs at").Count, 1, 6);
        var flashes = Numbers(output, "Light intensity=" + Number);
        Assert.True(flashes.Length > 0 && flashes.All(i => i > 0f && i < 2f));
        Assert.Contains("Fireworks(Clone) = ?", output);
        // The title's gradient, flat while pressed; the banner's colour floats.
        var title = All(output, @"Text text=""Attraction"" color=\S+ \S+ \S+ \S+ vertices=\[RGBA\((.*?)\) RGBA\((.*?)\)");
        Assert.Equal(new[] { "0.000, 0.000, 0.000, 1.000", "0.043, 0.043, 0.043, 1.000", "0.000, 0.000, 0.000, 1.000" }, title);
        Assert.Equal(new[] { "1.000, 1.000, 1.000, 1.000", "0.043, 0.043, 0.043, 1.000" }, All(output, @"vertices=\[RGBA\(.*?\) RGBA\((.*?)\)").Take(2));
        var banner = All(output, @"FloatingGradient .* topColor=(\S+ \S+ \S+ \S+)");
        Assert.NotEqual(banner[0], banner[1]);
        // The announcer types letter by letter.
        var texts = All(output, "HUD/GAMEPLAY/Announcer: ([^\r\n]*)");
        Assert.True(texts[0].StartsWith("We") && texts[0] != texts[1]);
        Assert.Equal("Welcome to the fair", texts[1]);
        // A hard hit cracks the windows and shakes the camera, which then settles.
        Assert.Equal(new[] { false, true }, All(output, @"Main Camera at \(.*?\) turned \((.*?)\)").Select(r => r == "0.00, 0.00, 0.00"));
        Assert.Contains("material=Glass{(15.00, 15.00)}", output);
        Assert.Contains("material=Glass{(10.00, 10.00)}", output);

        // On the highway the ship hit by the car plays its state, which hides its hull, and the traffic drives on.
        var highway = Race("Cariere", 3, "scene", "trigger enter CAR Deck", "scene", "frames 400", "show Truck").Split("scene Highway To Hell");
        Assert.True(highway[1].Contains("  Ship/Hull [Transform, Animator]") && !highway[2].Contains("Ship/Hull"));
        Assert.Contains("  Ship/Smoke [", highway[2]);
        Assert.True(Numbers(highway[2], @"Traffic/Truck at \(10.00, 0.00, " + Number)[0] > -50f);
    }

    [Fact]
    public void TheRobotMovesTurnsChangesWeaponsJumpsAndFreezesOnIceAsItsControlsSay()
    {
        var output = Race("Cariere", 1,
            "show Robot", "hold \"Robot Controls/Forward\" 30", "show Robot", "hold \"Robot Controls/Right\" 15", "show Robot",
            "hold \"Robot Controls/Rifle\" 2", "scene", "hold \"Robot Controls/Knife\" 2", "scene",
            "click \"Robot Controls/FIRE\":ButtonHandler.OnPointerDown tap", "frames 2", "show Robot", "click \"Robot Controls/FIRE\":ButtonHandler.OnPointerUp tap",
            "click PlayerMove.SET_MODE", "scene", "click PlayerMove.SET_MODE", "scene",
            "hold \"Robot Controls/Jump\" 2", "show Robot", "frames 30", "show Robot",
            "trigger enter Robot Ice", "frames 3", "show Robot", "frames 70", "show Robot", "trigger leave Robot Ice", "frames 70", "show Robot");
        // Forward at 8 a second for a second, turning right at 110 degrees a second for half of one, a jump and back down.
        var places = All(output, @"\nRobot at \((.*?) scale");
        Assert.Equal("-10.00, 0.00, 10.00) turned (0.00, 0.00, 0.00)", places[0]);
        Assert.Equal("-10.00, 0.00, 18.00) turned (0.00, 0.00, 0.00)", places[1]);
        Assert.Equal("-10.00, 0.00, 18.00) turned (0.00, 55.00, 0.00)", places[2]);
        Assert.True(Numbers(places[4], ", " + Number)[0] > 0f && places[5] == places[2]);
        Assert.Contains("[audio] play Robot Jump", output);
        // The rifle shows the guns, the knife the sword, and fighting with it slows the robot; SET_MODE swaps the weapon panels.
        var shown = output.Split("scene Attraction").Skip(1).Select(scene => string.Join(" ", new[] { "weapon", "sword", "CAN_WEAP", "CAN_SWORD" }
            .Where(part => scene.Contains("  Robot/" + part + " ["))));
        Assert.Equal(new[] { "weapon CAN_WEAP", "sword CAN_WEAP", "sword CAN_WEAP", "weapon CAN_SWORD" }, shown);
        Assert.Contains("PlayerMove speed=2 jumpSpeed=8 gravity=20 TURN=6", output);
        // On ice it freezes again and again, until it has left.
        Assert.Equal(new[] { "True 0.13", "True 0.43", "False 0" }, All(output, @"FREEZE=(\w+ timer=[0-9.]+)").Select(f => f.Replace("timer=", "")).TakeLast(3));
    }

    [Fact]
    public void OnlineAnOilTankBlowsUpOnlyAtACarsHitAndForAll()
    {
        // No online game reaches the player yet: a yard of its own in a room of the local peer.
        Host.Reset();
        Host.Scenes["Yard"] = () => Builder.Build(new[]
        {
            new Obj("Oil Tank", typeof(PhotonView), typeof(OilTankController)).With("_particleSystem", "@Fire"),
            new Obj("Fire"),
            new Obj("Car", typeof(Rigidbody)).Tagged("Player").With("localPosition", new Vector3(0f, 0f, 10f)),
        });
        Scores.Instance = new Scores { GameMode = GameMode.OnlineDerbi };
        PhotonNetwork.ConnectUsingSettings("1");
        PhotonNetwork.CreateRoom("yard");
        Host.LoadScene("Yard");
        World.Collide(GameObject.Find("Fire"), GameObject.Find("Oil Tank"), 5f);
        Host.Frame();
        Assert.True(GameObject.Find("Oil Tank"));
        World.Collide(GameObject.Find("Car"), GameObject.Find("Oil Tank"), 5f);
        Host.Frame();
        Assert.False(GameObject.Find("Oil Tank"));
        Assert.True(GameObject.Find("Car").GetComponent<Rigidbody>().velocity.z > 1f);
        PhotonNetwork.Disconnect();
        Scores.Instance = null;
        Host.Reset();
    }

    [Fact]
    public void TheUfoCatchesOnlyWhileRoamingOrChasingAndACarLeavingTheBeamIsLetGoWithinASecond()
    {
        var output = Race("Cariere", 4,
            "frames 600", "show UFO", "collide CAR UFO 5", "show UFO",
            "trigger enter CAR Beam", "show UFO", "trigger enter Ground Beam", "trigger leave Ground Beam", "frames 35", "show UFO",
            "trigger leave CAR Beam", "frames 20", "show UFO", "frames 15", "show UFO", "show Physics.gravity",
            "trigger enter CAR Beam", "show UFO", "show Physics.gravity");
        // A hit ends the chase; the beam still catches while it roams, and holds the car when something else leaves it;
        // let go, it roams on and its beam does nothing.
        Assert.Equal(new[] { "Follow", "Free", "Catched", "Catched", "Catched", "AfterCatched", "AfterCatched" }, All(output, @"CurType=(\w+)"));
        Assert.Equal(new[] { "(0.00, -9.81, 0.00)", "(0.00, -9.81, 0.00)" }, All(output, Gravity));
    }

    [Fact]
    public void SantasTrickThatStopsByItselfGivesBackHisThrowingPace()
    {
        // Tricks change every 6 s from the car's coming once the intro is closed (a mega attack halves the 0.2 s between
        // throws for 2 s): 1 s and 4 s after each change.
        var paces = Numbers(Race("Challenges", 2, new[] { "click DialogueWindow.Yes", "frames 210", "show Santa" }
            .Concat(Enumerable.Range(0, 9).SelectMany(i => new[] { "frames 90", "show Santa" })).ToArray()), "NeedSurpriseTime=" + Number);
        Assert.Contains(0.1f, paces.Where((pace, i) => i % 2 == 0));
        Assert.All(paces.Where((pace, i) => i % 2 == 1), pace => Assert.Equal(0.2f, pace));
    }
}
