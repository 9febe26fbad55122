/*
 * Declares, as data, the objects that the race scenes and prefabs get for the map hazards.
 * HazardsScenes maps a scene name to an array of Obj entries, and HazardsPrefabs maps a prefab key
 * to the objects of that prefab. Each entry is a slash-separated path, the component types to add
 * and a chain of With settings. String values starting with "@" name another object by its path.
 * Func<object> values put off a Resources load, or the making of a new named asset, until they are
 * invoked. The private helpers at the end build the repeated pieces: the boost pad, the oil tanks,
 * positions and named assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelneNix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The maps' hazards and scene effects, added to the race scenes: boost pads, the gravity zones,
/// the dust storm, the ship, traffic, the UFO, oil tanks, pillars, meteors, Santa with his
/// surprises and snowmen; the fairground's decorations (camera orbit, lights, fireworks, banner,
/// announcer) and the robot of PlayerMove with its on-screen controls;
/// the cars' windows that crack.
/// </summary>
public static partial class SceneTable
{
    /// <summary>
    /// Path of the main camera that RaceObjects puts under RespawnCar in every race scene; the
    /// billboard's UiCamera setting takes it.
    /// </summary>
    private const string HazardCamera = "@RespawnCar/Camera Rig/Main Camera";

    /// <summary>
    /// Keyed by the scene's name, and each value is the complete list of hazard objects for that
    /// map. Attraction is the boost pad, then the fairground entries, then one ButtonHandler per
    /// label, named Robot Controls/&lt;label&gt; with Name equal to the label, so FIRE gives Robot
    /// Controls/FIRE with Name FIRE. Both updraft colliders share the one Updraft/Particles system
    /// and differ only in the sign of yhrec, in height and in _upCollider. Tank Raid and the three
    /// derby maps each call OilTanks, so they hold equal but separate arrays.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> HazardsScenes = new Dictionary<string, Obj[]>
    {
        ["Attraction"] = BoostPad().Concat(new[]
        {
            new Obj("Ferris Wheel", typeof(Rigidbody), typeof(ExampleWheelController)).HazardAt(-30f, 10f, 50f)
                .With("acceleration", 20f).With("motionVectorRenderer", "@Ferris Wheel/Rim"),
            new Obj("Ferris Wheel/Rim", typeof(MeshRenderer)).With("materials", HazardMaterials("Rim")),
            new Obj("Orbit Rig", typeof(CameraTransition)).With("LookObject", "@Ferris Wheel").With("MPivot", "@Orbit Rig/Pivot")
                .With("MainCamera", "@Orbit Rig/Pivot/Camera"),
            new Obj("Orbit Rig/Pivot/Camera", typeof(Camera)).HazardAt(0f, 0f, -6f),
            new Obj("EventSystem", typeof(EventSystem)),
            new Obj("Billboard", typeof(RotateOnCam)).HazardAt(20f, 5f, 40f).With("UiCamera", HazardCamera),
            new Obj("Ad Cube", typeof(RectTransform)).HazardAt(-20f, 5f, 30f).With("sizeDelta", new Vector2(8f, 4f)),
            new Obj("Ad Cube/Panels", typeof(RotatePlane)),
            new Obj("Ad Cube/Panels/Panel 1", typeof(Image)),
            new Obj("Ad Cube/Panels/Panel 2", typeof(Image)),
            new Obj("Ad Cube/Panels/Panel 3", typeof(Image)).Inactive(),
            new Obj("Ad Cube/Panels/Panel 4", typeof(Image)).Inactive(),
            new Obj("Fairground Lights", typeof(EllipsoidParticleEmitter), typeof(LightLight)).HazardAt(-40f, 8f, 80f)
                .With("particleCount", 1).With("light", "@Fairground Lights/Bulbs"),
            new Obj("Fairground Lights/Bulbs", typeof(Light)).Inactive(),
            new Obj("Fireworks", typeof(loopScript)).HazardAt(0f, 30f, 90f).With("chosenEffect", HazardAsset("Effects/Fireworks")),
            new Obj("HUD/GAMEPLAY/Banner", typeof(RectTransform), typeof(Image), typeof(Button), typeof(FloatingGradient))
                .With("needTime", 2f).With("correctColor", new Color32(0, 100, 100, 0)).With("topColor", new Color32(200, 0, 0, 255)),
            new Obj("HUD/GAMEPLAY/Banner/Attraction", typeof(RectTransform), typeof(Text), typeof(Outline), typeof(Gradient)),
            new Obj("HUD/GAMEPLAY/Announcer", typeof(Text), typeof(AudioSource), typeof(AutoType))
                .With("_source", "@HUD/GAMEPLAY/Announcer").With("_sound", HazardClip("Type")),
            new Obj("Robot", typeof(CharacterController), typeof(Animator), typeof(PlayerMove)).HazardAt(-10f, 0f, 10f)
                .With("freeze_time", 2f)
                .With("walk", "@Robot/Steps").With("jump", "@Robot/Jump").With("transfor", "@Robot/Transform"),
            new Obj("Robot/Steps", typeof(AudioSource)).With("clip", HazardClip("Robot Steps")),
            new Obj("Robot/Jump", typeof(AudioSource)).With("clip", HazardClip("Robot Jump")),
            new Obj("Robot/Transform", typeof(AudioSource)).With("clip", HazardClip("Robot Transform")),
            new Obj("Ice", typeof(MeshCollider)).Tagged("Ice").HazardAt(-10f, 0f, 30f),
            new Obj("Robot Controls/Left", typeof(AxisTouchButton)).With("axisName", "HorizontalJoystick").With("axisValue", -1f),
            new Obj("Robot Controls/Right", typeof(AxisTouchButton)).With("axisName", "HorizontalJoystick").With("axisValue", 1f),
            new Obj("Robot Controls/Forward", typeof(AxisTouchButton)).With("axisName", "VerticalJoystick").With("axisValue", 1f),
            new Obj("Robot Controls/Back", typeof(AxisTouchButton)).With("axisName", "VerticalJoystick").With("axisValue", -1f),
        }.Concat(new[] { "Jump", "FIRE", "Rifle", "Knife", "car" }.Select(button =>
            new Obj("Robot Controls/" + button, typeof(ButtonHandler)).With("Name", button)))).ToArray(),
        ["Tornado Zone"] = new[]
        {
            new Obj("Storm", typeof(EffectsController)).HazardAt(50f, 0f, 50f)
                .With("DustStormObject", "@Storm/Dust Storm").With("WindZoneObject", "@Storm/Wind Zone")
                .With("PropellerAnimator", "@Storm/Propeller").With("SoundObject", "@Storm/Propeller")
                .With("RunTime", 8f).With("minTimeValue", 10).With("maxTimeValue", 12),
            new Obj("Storm/Dust Storm", typeof(ParticleSystem)),
            new Obj("Storm/Wind Zone", typeof(WindZone)),
            new Obj("Storm/Propeller", typeof(Animator), typeof(AudioSource))
                .With("states", (Func<object>)(() => new List<string> { "None", "Run" })).With("clip", HazardClip("Propeller")),
            new Obj("Updraft", typeof(MeshCollider), typeof(GravityInverter)).HazardAt(0f, 0f, 30f)
                .With("particleso", "@Updraft/Particles").With("yhrec", 9.81f),
            new Obj("Updraft/Particles", typeof(ParticleSystem)),
            new Obj("Updraft Top", typeof(MeshCollider), typeof(GravityInverter)).HazardAt(0f, 30f, 30f)
                .With("particleso", "@Updraft/Particles").With("yhrec", -9.81f).With("_upCollider", true),
        },
        ["Highway To Hell"] = BoostPad().Concat(new[]
        {
            new Obj("Traffic/Truck", typeof(move)).Tagged("cars").HazardAt(10f, 0f, -50f).With("vector", new Vector3(0f, 0f, 1f)),
            new Obj("Ship").HazardAt(-40f, 0f, 60f),
            new Obj("Ship/Hull", typeof(Animator)).With("states", (Func<object>)(() => new List<string> { "Ship" }))
                .With("behaviours", (Func<object>)(() => new Dictionary<string, StateMachineBehaviour> { ["Ship"] = new ADisableBehavior() })),
            new Obj("Ship/Smoke", typeof(ParticleSystem)),
            new Obj("Ship/Deck", typeof(MeshCollider), typeof(CollideWithShip)),
        }).ToArray(),
        ["Invasion"] = new[]
        {
            new Obj("UFO Points/A").HazardAt(-60f, 40f, 60f),
            new Obj("UFO Points/B").HazardAt(60f, 40f, 60f),
            new Obj("UFO Points/C").HazardAt(0f, 40f, 120f),
            new Obj("UFO", typeof(Rigidbody), typeof(TxRigidBody), typeof(UFOFollowPlayer)).HazardAt(0f, 40f, 60f)
                .With("isKinematic", true).With("useGravity", false)
                .With("TargetPoints", new[] { "@UFO Points/A", "@UFO Points/B", "@UFO Points/C" }),
            new Obj("UFO/Beam", typeof(MeshCollider), typeof(MeshRenderer), typeof(UFOCatchPlayer)).Tagged("UFO")
                .With("defaultMaterial", HazardMaterial("Beam")).With("newMaterial", HazardMaterial("Red Beam")).With("materials", HazardMaterials("Beam")),
            new Obj("UFO/Weak Part", typeof(MeshCollider), typeof(RushStolb)).Tagged("DestroyUFO")
                .With("_explosionEffect", HazardAsset("Effects/Explosion")),
        },
        ["Tank Raid"] = OilTanks(),
        ["Time Loop"] = Enumerable.Range(1, 3).Select(i =>
            new Obj("Pillars/Pillar " + i, typeof(Rigidbody), typeof(MeshCollider), typeof(RushStolb)).Tagged("Pillar")
                .HazardAt(-10f + 10f * i, 0f, 40f).With("isKinematic", true).With("_explosionEffect", HazardAsset("Effects/Debris"))).ToArray(),
        ["Deadly Rocks"] = new[]
        {
            new Obj("Meteors", typeof(MeteorManager)).With("meteorPrefab", HazardAsset("Hazards/Meteor")),
        },
        ["Derbi 1"] = OilTanks(),
        ["Derbi 2"] = OilTanks(),
        ["Derbi 3"] = OilTanks(),
        ["Christmas"] = new[]
        {
            new Obj("Santa", typeof(SantaController)).HazardAt(0f, 10f, -40f)
                .With("_surprises", (Func<object>)(() => new[] { "Hazards/Gift", "Hazards/Candy" }.Select(Resources.Load<GameObject>).ToArray()))
                .With("_leftSpawnPosition", "@Santa/Left Hand").With("_rightSpawnPosition", "@Santa/Right Hand")
                .With("_needTrickTime", 6f).With("MegaAttackTrick", (Func<object>)(() => new MegaAttackTrick { NeedTime = 2f })),
            new Obj("Santa/Left Hand").HazardAt(-2f, 0f, 0f),
            new Obj("Santa/Right Hand").HazardAt(2f, 0f, 0f),
            new Obj("Christmas Tree", typeof(Rigidbody), typeof(MeshCollider), typeof(RushStolb)).Tagged("Tree").HazardAt(0f, 0f, 25f)
                .With("isKinematic", true).With("_explosionEffect", HazardAsset("Effects/Debris")),
            new Obj("Snowmen", typeof(SnowManController))
                .With("_snowManPrefab", HazardAsset("Hazards/Snowman")).With("_snowManParticlesPrefab", HazardAsset("Hazards/Snow Burst")),
        },
    };

    /// <summary>
    /// Each car name gives three entries under that car's own path, such as &lt;car&gt;/Windshield,
    /// and the hazard and effect prefabs are merged in after them. ToDictionary throws
    /// ArgumentException if a car name repeats or equals one of the later keys, so all keys must
    /// stay distinct. These later keys are what the hazard lists load: Santa's gift and candy, the
    /// meteors, the snowmen and their burst, the fireworks, and the debris of the Time Loop pillars
    /// and the Christmas tree, each effect with a firetime1 time of 1.5 or 3.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> HazardsPrefabs = CarNames.ToDictionary(car => car, car => new[]
    {
        new Obj(car + "/Windshield", typeof(MeshRenderer), typeof(BrokenGlass)).With("materials", HazardMaterials("Glass")),
        new Obj(car + "/Rear Window", typeof(MeshRenderer), typeof(BrokenGlass1)).With("materials", HazardMaterials("Glass"))
            .With("public_scaleX", 10f),
        new Obj(car + "/Triggers", typeof(TriggerCarBehavior)),
    }).Concat(new Dictionary<string, Obj[]>
    {
        ["Hazards/Meteor"] = new[] { new Obj("Meteor", typeof(Rigidbody), typeof(MeshCollider)).Tagged("Meteor") },
        ["Hazards/Gift"] = new[] { new Obj("Gift", typeof(Rigidbody), typeof(MeshCollider)).Tagged("Surprise") },
        ["Hazards/Candy"] = new[] { new Obj("Candy", typeof(Rigidbody), typeof(MeshCollider)).Tagged("Surprise") },
        ["Hazards/Snowman"] = new[] { new Obj("Snowman", typeof(MeshCollider)).Tagged("Snowman") },
        ["Hazards/Snow Burst"] = new[] { new Obj("Snow Burst", typeof(ParticleSystem)) },
        ["Effects/Debris"] = new[] { new Obj("Debris", typeof(ParticleSystem), typeof(firetime1)).With("time", 3f) },
        ["Effects/Fireworks"] = new[]
        {
            new Obj("Fireworks", typeof(ParticleSystem), typeof(firetime1)).With("time", 1.5f),
            new Obj("Fireworks/Flash", typeof(Light), typeof(BetterLightScript)).With("intensity", 2f).With("life", 0.5f),
        },
    }).ToDictionary(entry => entry.Key, entry => entry.Value);

    /// <summary>A pad ahead of the start that speeds up the car touching it.</summary>
    private static Obj[] BoostPad()
    {
        // A new array on each call, so Attraction and Highway To Hell do not share one; both place
        // it in front of their own lists, at z 15.
        return new[] { new Obj("Boost Pad", typeof(MeshCollider), typeof(SpeedBooster)).HazardAt(0f, 0f, 15f) };
    }

    /// <summary>An oil tank near the start and one further off, each with a blast that throws a car of 1200 kg (the
    /// script's default of 1200 would move it by 2 cm/s at most).</summary>
    private static Obj[] OilTanks()
    {
        // Both tanks carry a PhotonView next to the controller and load Effects/Explosion, a key
        // listed in RacePrefabs and not in HazardsPrefabs. 1440000 is 1200 × 1200, the script's
        // default multiplied by the car's mass given above. Each call returns new Obj instances,
        // so the four maps that use it never share tank entries.
        return new[]
        {
            new Obj("Oil Tank", typeof(MeshCollider), typeof(PhotonView), typeof(OilTankController)).HazardAt(5f, 0f, 20f)
                .With("_particleSystem", HazardAsset("Effects/Explosion")).With("_power", 1440000f),
            new Obj("Far Oil Tank", typeof(MeshCollider), typeof(PhotonView), typeof(OilTankController)).HazardAt(-30f, 0f, 90f)
                .With("_particleSystem", HazardAsset("Effects/Explosion")).With("_power", 1440000f),
        };
    }

    /// <summary>
    /// Sets localPosition, so the numbers are relative to the parent in the path: Santa's hands at
    /// x −2 and 2 sit on either side of Santa, not of the scene origin. Time Loop's pillars use −10
    /// + 10·i for i = 1, 2, 3, which gives x 0, 10 and 20, all at z 40. As a private extension on
    /// Obj it chains between the other calls and is reachable only from SceneTable's own code.
    /// </summary>
    private static Obj HazardAt(this Obj obj, float x, float y, float z)
    {
        // Uses the same localPosition key that the online and race lists pass to With directly.
        return obj.With("localPosition", new Vector3(x, y, z));
    }

    /// <summary>
    /// Returns a loader instead of the prefab, so Resources.Load runs only when the delegate is
    /// invoked, not while the static tables initialize; Resources.Load returns null when no asset
    /// exists at that path.
    /// </summary>
    private static Func<object> HazardAsset(string path)
    {
        return () => Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Each invocation creates a new AudioClip object carrying only the given name, such as Robot
    /// Steps or Propeller; nothing is loaded from Resources.
    /// </summary>
    private static Func<object> HazardClip(string name)
    {
        return () => new AudioClip { name = name };
    }

    /// <summary>
    /// The (Shader)null cast selects Material's Shader constructor, because a bare null would match
    /// more than one overload and not compile. Each invocation gives a new material named after the
    /// argument, which is how the UFO beam gets its separate Beam and Red Beam materials.
    /// </summary>
    private static Func<object> HazardMaterial(string name)
    {
        return () => new Material((Shader)null) { name = name };
    }

    /// <summary>
    /// The same kind of material as HazardMaterial, wrapped in a one-element array, which is the
    /// shape the materials settings of the rim, beam and glass entries take.
    /// </summary>
    private static Func<object> HazardMaterials(string name)
    {
        return () => new[] { new Material((Shader)null) { name = name } };
    }
}
