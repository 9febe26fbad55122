/*
 * Builds the race tables. RaceScenes gives each name in RaceMaps the one RaceObjects list and adds
 * MenuScene's three level-card rows; RacePrefabs holds the prefabs those entries load by key. In
 * RaceObjects, GameManager's "@" settings point at the GAMEPLAY and PAUSE children listed after
 * it. The HUD animator gets one state per GameState name, and the top bar gets each TopBarLayouts
 * name plus that name with " 0" appended. The MainCamera-tagged camera starts with its Glitch3
 * filter off, Start has no position set, and the enemy points are offset ±10 on x and z, with
 * Enemy 5 at z 20. RaceObjects stays above RaceScenes because static fields initialize in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The races: the level cards of MenuScene (one FlexManager per mode screen), one race scene per map
/// that the game loads by name, all built from one list of objects, and the prefabs a race shows.
/// </summary>
public static partial class SceneTable
{
    /// <summary>The career maps in GameManager's order, then the derby maps and the holiday map (a property: other
    /// parts' fields read it whatever the order of the files).</summary>
    public static string[] RaceMaps => new[]
    {
        "Attraction", "Tornado Zone", "Highway To Hell", "Invasion", "Tank Raid", "Time Loop", "Deadly Rocks", "Metro",
        "Derbi 1", "Derbi 2", "Derbi 3", "Christmas",
    };

    /// <summary>
    /// A race scene: the HUD (GameManager, its animator's screens GAMEPLAY, PAUSE and SETTINGS_GAME, the
    /// mode panels that start hidden, the health bar and the touch buttons), the race counters, the
    /// shared prefabs, RespawnCar with its camera rig, the start points, the ground and a wall.
    /// </summary>
    private static readonly Obj[] RaceObjects =
    {
        new Obj("HUD", typeof(Canvas), typeof(Animator), typeof(GameManager))
            .With("states", (Func<object>)(() => Enum.GetNames(typeof(GameState)).ToList()))
            .With("_buttonsSlow", RaceSprites("Slow On", "Slow Off")).With("_buttonsSlowRus", RaceSprites("Slow On Rus", "Slow Off Rus"))
            .With("_toMenuButton", "@HUD/PAUSE/To Menu").With("_settingsButton", "@HUD/PAUSE/Settings")
            .With("_restartButton", "@HUD/PAUSE/Restart").With("_resumeButton", "@HUD/PAUSE/Resume")
            .With("_showLeaderboardButton", "@HUD/PAUSE/Leaderboard").With("_nextButton", "@HUD/PAUSE/Next")
            .With("_slowButton", "@HUD/GAMEPLAY/Slow").With("_refreshButton", "@HUD/GAMEPLAY/Refresh")
            .With("_destroyButton", "@HUD/GAMEPLAY/Destroy").With("_cameraButton", "@HUD/GAMEPLAY/Camera")
            .With("_nitroButton", "@HUD/GAMEPLAY/Nitro").With("_nitroCircle", "@HUD/GAMEPLAY/Nitro/Circle")
            .With("_nitroValue", "@HUD/GAMEPLAY/Nitro/Value").With("ReverseCountText", "@HUD/GAMEPLAY/Reverse Count")
            .With("_carrerPanel", "@HUD/GAMEPLAY/Career Panel").With("_speedText", "@HUD/GAMEPLAY/Career Panel/Speed")
            .With("_turnText", "@HUD/GAMEPLAY/Career Panel/Gear").With("_timeText", "@HUD/GAMEPLAY/Time Left")
            .With("_challengePanel", "@HUD/GAMEPLAY/Challenge Panel").With("_derbiTimeText", "@HUD/GAMEPLAY/Challenge Panel/Time")
            .With("_challengeTurnObject", "@HUD/GAMEPLAY/Challenge Panel/Lap").With("_challengeTurn", "@HUD/GAMEPLAY/Challenge Panel/Lap/Text")
            .With("_derbiPanel", "@HUD/GAMEPLAY/Derbi Panel").With("_scoreText", "@HUD/GAMEPLAY/Derbi Panel/Score")
            .With("_killsText", "@HUD/GAMEPLAY/Derbi Panel/Kills").With("_showInGameLeaderBoardButton", "@HUD/GAMEPLAY/Leaderboard")
            .With("_challangeCompleteGameObject", "@HUD/GAMEPLAY/Destroy Message")
            .With("_challangeCompleteText", "@HUD/GAMEPLAY/Destroy Message/Text"),
        new Obj("HUD/GAMEPLAY/Slow", typeof(Image)),
        new Obj("HUD/GAMEPLAY/Refresh").Inactive(),
        new Obj("HUD/GAMEPLAY/Destroy").Inactive(),
        new Obj("HUD/GAMEPLAY/Camera", typeof(RectTransform)),
        new Obj("HUD/GAMEPLAY/Nitro", typeof(RectTransform), typeof(NitroButton)),
        new Obj("HUD/GAMEPLAY/Nitro/Circle", typeof(Image)),
        new Obj("HUD/GAMEPLAY/Nitro/Value", typeof(Image)),
        new Obj("HUD/GAMEPLAY/Health", typeof(HealthController)).With("_healthValue", "@HUD/GAMEPLAY/Health/Value"),
        new Obj("HUD/GAMEPLAY/Health/Value", typeof(Image)),
        new Obj("HUD/GAMEPLAY/Left", typeof(AxisTouchButton)).With("axisName", "Horizontal").With("axisValue", -1f),
        new Obj("HUD/GAMEPLAY/Right", typeof(AxisTouchButton)).With("axisName", "Horizontal").With("axisValue", 1f),
        new Obj("HUD/GAMEPLAY/Gas", typeof(AxisTouchButton)).With("axisName", "Vertical").With("axisValue", 1f),
        new Obj("HUD/GAMEPLAY/Brake", typeof(AxisTouchButton)).With("axisName", "Vertical").With("axisValue", -1f),
        new Obj("HUD/GAMEPLAY/Reverse Count", typeof(Text)).Inactive(),
        new Obj("HUD/GAMEPLAY/Career Panel").Inactive(),
        new Obj("HUD/GAMEPLAY/Career Panel/Speed", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Career Panel/Gear", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Time Left", typeof(Text)).Inactive(),
        new Obj("HUD/GAMEPLAY/Challenge Panel").Inactive(),
        new Obj("HUD/GAMEPLAY/Challenge Panel/Time", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Challenge Panel/Lap").Inactive(),
        new Obj("HUD/GAMEPLAY/Challenge Panel/Lap/Text", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Derbi Panel").Inactive(),
        new Obj("HUD/GAMEPLAY/Derbi Panel/Score", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Derbi Panel/Kills", typeof(Text)),
        new Obj("HUD/GAMEPLAY/Leaderboard").Inactive(),
        new Obj("HUD/GAMEPLAY/Destroy Message").Inactive(),
        new Obj("HUD/GAMEPLAY/Destroy Message/Text", typeof(Text)),
        new Obj("HUD/PAUSE").Inactive(),
        new Obj("HUD/PAUSE/To Menu"),
        new Obj("HUD/PAUSE/Settings"),
        new Obj("HUD/PAUSE/Restart"),
        new Obj("HUD/PAUSE/Resume"),
        new Obj("HUD/PAUSE/Leaderboard").Inactive(),
        new Obj("HUD/PAUSE/Next").Inactive(),
        new Obj("HUD/SETTINGS_GAME").Inactive(),
        // The top bar, as in the menus: its back key (Escape) sends ToLastStateAction to GameManager.
        new Obj("HUD/UpPanel", typeof(UpPanelManager), typeof(Animator))
            .With("states", (Func<object>)(() => TopBarLayouts.SelectMany(name => new[] { name, name + " 0" }).ToList())),
        new Obj("Statistics", typeof(StatisticsVariable)),
        new Obj("InGamePrefabs", typeof(InGamePrefabs))
            .With("SoundAudioMixer", (Func<object>)(() => new AudioMixerGroup { name = "Sound" }))
            .With("MusicAudioMixer", (Func<object>)(() => new AudioMixerGroup { name = "Music" }))
            .With("ExplosionPrefab", RaceAsset("Effects/Explosion")).With("SparksPrefab", RaceAsset("Effects/Sparks"))
            .With("MiniMapArrowPrefab", RaceAsset("Effects/Minimap Arrow")).With("CarArrowPrefab", RaceAsset("Effects/Car Arrow")),
        new Obj("RespawnCar", typeof(RespawnCar)),
        new Obj("RespawnCar/Camera Rig", typeof(VehicleCameraController)),
        new Obj("RespawnCar/Camera Rig/Main Camera", typeof(Camera), typeof(CameraFilterPack_Blur_Focus),
            typeof(CameraFilterPack_Color_GrayScale), typeof(CameraFilterPack_FX_Glitch3)).Tagged("MainCamera")
            .With("CameraFilterPack_FX_Glitch3.enabled", false),
        new Obj("Start Positions/Start").Tagged("StartPosition"),
        new Obj("Start Positions/Enemy 1").Tagged("StartPosition").With("localPosition", new Vector3(-10f, 0f, 10f)),
        new Obj("Start Positions/Enemy 2").Tagged("StartPosition").With("localPosition", new Vector3(10f, 0f, 10f)),
        new Obj("Start Positions/Enemy 3").Tagged("StartPosition").With("localPosition", new Vector3(-10f, 0f, -10f)),
        new Obj("Start Positions/Enemy 4").Tagged("StartPosition").With("localPosition", new Vector3(10f, 0f, -10f)),
        new Obj("Start Positions/Enemy 5").Tagged("StartPosition").With("localPosition", new Vector3(0f, 0f, 20f)),
        new Obj("Ground", typeof(MeshCollider)),
        new Obj("Wall", typeof(MeshCollider)).With("localPosition", new Vector3(0f, 0f, 100f)),
    };

    /// <summary>
    /// Every map's value is the same RaceObjects array, not a copy, so a change to it shows up in
    /// all twelve scenes. The menu rows split RaceMaps by index. Take(8) gives the career maps
    /// Attraction through Metro, and Skip(8).Take(3) gives Derbi 1 to Derbi 3. Christmas, at index
    /// 11, appears only through the Challenges list, together with Deadly Rocks. Career and derby
    /// rows pass level names in _levels, while challenges pass CardInfo objects in _levelsInfo,
    /// made fresh per invocation. Each of the three reads of RaceMaps here allocates a new array.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> RaceScenes = RaceMaps.ToDictionary(map => map, map => RaceObjects)
        .Concat(new Dictionary<string, Obj[]>
        {
            ["MenuScene"] = new[]
            {
                LevelCards("CARIERE_MENU", GameMode.Career).With("_levels", RaceMaps.Take(8).ToArray()),
                LevelCards("DERBI_MENU", GameMode.Derbi).With("_levels", RaceMaps.Skip(8).Take(3).ToArray()),
                LevelCards("CHALLENGES", GameMode.Challenge).With("_levelsInfo", (Func<object>)(() => new List<CardInfo>
                {
                    new CardInfo { GameMode = GameMode.Challenge, LevelName = "Deadly Rocks" },
                    new CardInfo { GameMode = GameMode.Challenge, LevelName = "Christmas" },
                })),
            },
        })
        .ToDictionary(entry => entry.Key, entry => entry.Value);

    /// <summary>
    /// Most keys match the paths RaceAsset loads. The FlexManager rows load Level Card, each card
    /// loads Level Target and Level Text, and InGamePrefabs loads the four Effects entries.
    /// Effects/Explosion is also what the hazard oil tanks and the UFO's weak part load. Inside the
    /// card only the title is wired by "@"; the sub-image, targets panel, tint and lock objects
    /// carry no settings. The Game Over dialog's four texts are wired to its place, destroyed,
    /// money and points fields.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> RacePrefabs = new Dictionary<string, Obj[]>
    {
        ["Level Card"] = new[]
        {
            new Obj("Level Card", typeof(RectTransform), typeof(Button), typeof(Animator), typeof(CardManager))
                .With("states", (Func<object>)(() => new List<string> { "Show", "Hide" }))
                .With("LevelNameText", "@Level Card/Title")
                .With("_targetPrefab", RaceAsset("Level Target"))
                .With("_textPrefab", RaceAsset("Level Text")),
            new Obj("Level Card/Title", typeof(Text)),
            new Obj("Level Card/Sub Image", typeof(RectTransform)),
            new Obj("Level Card/Sub Image/Image", typeof(RectTransform), typeof(Image)),
            new Obj("Level Card/Sub Image/Targets Panel/Career Target Text"),
            new Obj("Level Card/Sub Image/Targets Panel/Awards/Scroll View/Viewport/Content"),
            new Obj("Level Card/Tint Image", typeof(Image)),
            new Obj("Level Card/Not Opening"),
            new Obj("Level Card/Not Opening/Need To Unlock", typeof(Text)),
            new Obj("Level Card/Button Mask/Start Game Button", typeof(Button)),
        },
        ["Level Target"] = new[]
        {
            new Obj("Level Target"),
            new Obj("Level Target/Place Text", typeof(Text)),
            new Obj("Level Target/Cup Image", typeof(Image)),
            new Obj("Level Target/Award Text Cup", typeof(Text)),
            new Obj("Level Target/Award Text", typeof(Text)),
        },
        ["Level Text"] = new[] { new Obj("Level Text", typeof(Text)) },
        ["Game Over Dialog Window"] = new[]
        {
            new Obj("Game Over Dialog Window", typeof(GameOverDialogueWindow))
                .With("_placeText", "@Game Over Dialog Window/Place").With("_destroyedText", "@Game Over Dialog Window/Destroyed")
                .With("_moneyText", "@Game Over Dialog Window/Money").With("_pointsText", "@Game Over Dialog Window/Points"),
            new Obj("Game Over Dialog Window/Place", typeof(Text)),
            new Obj("Game Over Dialog Window/Destroyed", typeof(Text)),
            new Obj("Game Over Dialog Window/Money", typeof(Text)),
            new Obj("Game Over Dialog Window/Points", typeof(Text)),
        },
        ["Effects/Sparks"] = new[] { new Obj("Sparks", typeof(ParticleSystem)) },
        ["Effects/Explosion"] = new[] { new Obj("Explosion", typeof(ParticleSystem)) },
        ["Effects/Minimap Arrow"] = new[] { new Obj("Minimap Arrow", typeof(SpriteRenderer)) },
        ["Effects/Car Arrow"] = new[] { new Obj("Car Arrow", typeof(SpriteRenderer)) },
    };

    /// <summary>A mode screen's row of level cards.</summary>
    private static Obj LevelCards(string screen, GameMode mode)
    {
        // Builds the row's path from screen, so CARIERE_MENU gives
        // Canvas/Menu/Screens/CARIERE_MENU/Levels. It sets only the mode and the Level Card
        // loader, and returns the Obj so the caller can chain the row's level list as _levels or
        // _levelsInfo.
        return new Obj("Canvas/Menu/Screens/" + screen + "/Levels", typeof(RectTransform), typeof(FlexManager))
            .With("_gameMode", mode).With("_flexCard", RaceAsset("Level Card"));
    }

    /// <summary>
    /// Each invocation makes new Sprite objects named in argument order, so _buttonsSlow gets Slow
    /// On then Slow Off, and _buttonsSlowRus gets the Rus pair in the same order; names stays
    /// captured by the lambda.
    /// </summary>
    private static Func<object> RaceSprites(params string[] names)
    {
        return () => names.Select(name => new Sprite { name = name }).ToArray();
    }

    /// <summary>A prefab of the table, as the inspector would reference it.</summary>
    private static Func<object> RaceAsset(string path)
    {
        // Serves InGamePrefabs' Explosion, Sparks, Minimap Arrow and Car Arrow settings and the
        // level card's prefabs. The load is put off until invocation and returns null for a path
        // with no prefab.
        return () => Resources.Load<GameObject>(path);
    }
}
