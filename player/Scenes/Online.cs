/*
 * Declares the objects for online play and the messages shown during a race. OnlineScenes gives
 * every map in MessageMaps the shared HUD list, adds the weapon container on the derby maps and
 * the checkpoint track on Metro, and then adds the menu's online entries under MenuScene.
 * OnlinePrefabs lists the prefabs those entries load by key. C# initializes these static fields in
 * the order they are written, so MessageMaps, OnlineHud, RaceTrack and DerbiContainer are ready
 * before OnlineScenes reads them. Container, Checkpoint and MiddleMessage build repeated groups
 * from a single path or name, so the "@" references inside each group match that group's own child
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Derby, the online modes and their in-race messages, added to the race scenes: on every map the in-race
/// messages (InGameMessages), the enemy table with its leaderboard, health circles and waiting panel, and the
/// panel of the arrows over the other cars; on the derby maps a weapon container; on the online race's map
/// (Metro) the RaceManager and its checkpoints. MenuScene gets the online screen's cards and the menu's
/// "connecting" panel; the prefabs are the messages, the leaderboard row, the enemy circle, the arrows, the
/// guns and the dialogs these load.
/// </summary>
public static partial class SceneTable
{
    /// <summary>
    /// Holds the same twelve names, in the same order, as RaceMaps. Because it is a field rather
    /// than a property, it must stay declared above OnlineScenes; if it were still null there,
    /// ToDictionary would throw ArgumentNullException.
    /// </summary>
    private static readonly string[] MessageMaps =
    {
        "Attraction", "Tornado Zone", "Highway To Hell", "Invasion", "Tank Raid", "Time Loop", "Deadly Rocks", "Metro",
        "Derbi 1", "Derbi 2", "Derbi 3", "Christmas",
    };

    /// <summary>
    /// Shared by all twelve maps. OnlineScenes copies these Obj references into a new array per
    /// map, so the entries themselves are the same objects in every scene. The countdown text and
    /// the waiting panel start inactive. The "@" settings of InGameMessages and
    /// EnemyTableController point at the children listed right after them, and their prefab
    /// settings load the message, Leader and Enemy Circle keys of OnlinePrefabs.
    /// </summary>
    private static readonly Obj[] OnlineHud =
    {
        new Obj("HUD", typeof(CanvasScaler)),
        new Obj("HUD/Game Panel/Arrows", typeof(RectTransform)),
        new Obj("HUD/Messages", typeof(InGameMessages))
            .With("_countdownText", "@HUD/Messages/Countdown").With("_serverMessageTransform", "@HUD/Messages/Server")
            .With("_serverMessagePrefab", OnlineAsset("Messages/Server Message")).With("_middleMessageTransform", "@HUD/Messages/Middle")
            .With("_middleMessagePrefab", OnlineAsset("Messages/Points Message")).With("_middleLevelMessagePrefab", OnlineAsset("Messages/Level Message"))
            .With("_middleSimpleMessagePrefab", OnlineAsset("Messages/Simple Message")).With("_userMessagesTransform", "@HUD/Messages/User")
            .With("_userMessageGameObject", OnlineAsset("Messages/User Message")),
        new Obj("HUD/Messages/Countdown", typeof(RectTransform), typeof(Text)).Inactive(),
        new Obj("HUD/Messages/Server", typeof(RectTransform)),
        new Obj("HUD/Messages/Middle", typeof(RectTransform)),
        new Obj("HUD/Messages/User", typeof(RectTransform)),
        new Obj("HUD/Enemy Table", typeof(EnemyTableController))
            .With("_leaderBoard", "@HUD/Enemy Table/Leaders").With("_closeAfterText", "@HUD/Enemy Table/Close After")
            .With("_leaderPrefab", OnlineAsset("Leader")).With("_waitingPanel", "@HUD/Enemy Table/Waiting")
            .With("_currentPlayersText", "@HUD/Enemy Table/Waiting/Players").With("_openLeadersRectTransform", "@HUD/Enemy Table/Open Leaders")
            .With("_enemyHealthPrefab", OnlineAsset("Enemy Circle")).With("_enemyHealthTransform", "@HUD/Enemy Table/Circles"),
        new Obj("HUD/Enemy Table/Leaders", typeof(RectTransform)),
        new Obj("HUD/Enemy Table/Close After", typeof(Text)),
        new Obj("HUD/Enemy Table/Waiting").Inactive(),
        new Obj("HUD/Enemy Table/Waiting/Players", typeof(Text)),
        new Obj("HUD/Enemy Table/Open Leaders", typeof(RectTransform)),
        new Obj("HUD/Enemy Table/Circles", typeof(RectTransform)),
    };

    /// <summary>The online race's track: three checkpoints, the first at the start, two laps.</summary>
    private static readonly Obj[] RaceTrack = new[]
    {
        new Obj("Race", typeof(RaceManager)).With("_lapsCount", 2)
            .With("_checkpoints", Enumerable.Range(0, 3).Select(i => "@Checkpoints/Checkpoint " + i).ToArray()),
        Checkpoint(0, new Vector3(0f, 0f, 30f)),
        Checkpoint(1, new Vector3(60f, 0f, 120f)),
        Checkpoint(2, new Vector3(-60f, 0f, 120f)),
    };

    /// <summary>A derby map's weapon container, ahead of the start, loaded again 10 s after a pickup.</summary>
    private static readonly Obj[] DerbiContainer = Container("Weapon Container", 10f)
        .Append(new Obj("Weapon Container").With("localPosition", new Vector3(-5f, 0f, 25f))).ToArray();

    /// <summary>
    /// For each map the list is OnlineHud, then DerbiContainer if the name starts with Derbi, then
    /// RaceTrack if the name is Metro. So Derbi 2 gets 14 + 6 = 20 entries, Metro gets 14 + 4 = 18,
    /// and the other maps get 14. MenuScene is concatenated afterwards, and ToDictionary would
    /// throw on a repeated key, which holds only while MessageMaps leaves MenuScene out. The menu's
    /// FlexManager takes Online Card as _flexCard, and its _levelsInfo returns a new two-card list,
    /// Online Derbi then Online Race, on every invocation.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> OnlineScenes = MessageMaps
        .ToDictionary(map => map, map => OnlineHud
            .Concat(map.StartsWith("Derbi") ? DerbiContainer : new Obj[0])
            .Concat(map == "Metro" ? RaceTrack : new Obj[0]).ToArray())
        .Concat(new Dictionary<string, Obj[]>
        {
            ["MenuScene"] = new[]
            {
                new Obj("Canvas/Menu").With("_waitingConnect", "@Canvas/Menu/Waiting Connect"),
                new Obj("Canvas/Menu/Waiting Connect").Inactive(),
                new Obj("Canvas/Menu/Screens/ONLINE_MENU/Levels", typeof(RectTransform), typeof(FlexManager))
                    .With("_flexCard", OnlineAsset("Online Card")).With("_smallWidth", 300)
                    .With("_levelsInfo", (Func<object>)(() => new List<CardInfo>
                    {
                        new CardInfo { GameMode = GameMode.OnlineDerbi, LevelName = "Online Derbi" },
                        new CardInfo { GameMode = GameMode.OnlineRace, LevelName = "Online Race" },
                    })),
            },
        })
        .ToDictionary(entry => entry.Key, entry => entry.Value);

    /// <summary>
    /// Keys match the paths OnlineAsset loads; for example, OnlineAsset("Leader") finds the Leader
    /// entry. The card's Connection panel, the refresh dialog's Close object, the enemy circle's
    /// Destroyed image and the dust gun's particles start inactive. Weapons/Spawn Gun View reuses
    /// Container with a reload time of 0 and adds a PhotonView through a second entry at the same
    /// root path. The three Messages/ notices in the middle of the screen come from MiddleMessage.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> OnlinePrefabs = new Dictionary<string, Obj[]>
    {
        ["Online Card"] = new[]
        {
            new Obj("Online Card", typeof(RectTransform), typeof(Button), typeof(Animator), typeof(OnlineCardManager))
                .With("states", (Func<object>)(() => new List<string> { "Show", "Hide" }))
                .With("LevelNameText", "@Online Card/Title").With("_connectionPanel", "@Online Card/Connection")
                .With("_waitingTimeText", "@Online Card/Connection/Waiting Time").With("_playersFoundText", "@Online Card/Connection/Players Found"),
            new Obj("Online Card/Title", typeof(Text)),
            new Obj("Online Card/Sub Image/Image", typeof(Image)),
            new Obj("Online Card/Sub Image/Targets Panel/Text/Target Text", typeof(Text)),
            new Obj("Online Card/Connection").Inactive(),
            new Obj("Online Card/Connection/Waiting Time", typeof(Text)),
            new Obj("Online Card/Connection/Players Found", typeof(Text)),
        },
        ["Show Award Dialog Window"] = new[] { new Obj("Show Award Dialog Window", typeof(BaseDialogueWindow)) },
        ["Online Refresh Dialog Window"] = new[]
        {
            new Obj("Online Refresh Dialog Window", typeof(OnlineRefreshDialogueWindow)).With("_baseText", "@Online Refresh Dialog Window/Text")
                .With("IfYouLeaveTextGameObject", "@Online Refresh Dialog Window/If You Leave").With("_closeButton", "@Online Refresh Dialog Window/Close"),
            new Obj("Online Refresh Dialog Window/Text", typeof(Text)),
            new Obj("Online Refresh Dialog Window/If You Leave", typeof(Text)),
            new Obj("Online Refresh Dialog Window/Close").Inactive(),
        },
        ["Messages/Server Message"] = new[]
        {
            new Obj("Server Message", typeof(Image), typeof(InGameMessageController)),
            new Obj("Server Message/Text", typeof(Text)),
        },
        ["Messages/User Message"] = new[]
        {
            new Obj("User Message", typeof(Image), typeof(InGameMessageController)),
            new Obj("User Message/Mask Completed/Nickname", typeof(Text)),
            new Obj("User Message/Mask Text/Background/Text", typeof(Text)),
        },
        ["Messages/Points Message"] = MiddleMessage("Points Message", "Name", "XP", "Multiplier"),
        ["Messages/Simple Message"] = MiddleMessage("Simple Message", "First Text", "Second Text"),
        ["Messages/Level Message"] = MiddleMessage("Level Message", "Hex Image/Text"),
        ["Leader"] = new[]
        {
            new Obj("Leader", typeof(RectTransform), typeof(LeaderManager))
                .With("_placeText", "@Leader/Place").With("_nameText", "@Leader/Name").With("_pointsText", "@Leader/Points"),
            new Obj("Leader/Place", typeof(Text)),
            new Obj("Leader/Name", typeof(Text)),
            new Obj("Leader/Points", typeof(Text)),
        },
        ["Enemy Circle"] = new[]
        {
            new Obj("Enemy Circle", typeof(RectTransform), typeof(EnemyCircleController))
                .With("_enemyPicture", "@Enemy Circle/Emblem").With("_placePicture", "@Enemy Circle/Place").With("_enemyHealth", "@Enemy Circle/Health")
                .With("_destroyImage", "@Enemy Circle/Destroyed").With("_enemyNumberText", "@Enemy Circle/Place/Number"),
            new Obj("Enemy Circle/Emblem", typeof(Image)),
            new Obj("Enemy Circle/Place", typeof(Image)),
            new Obj("Enemy Circle/Place/Number", typeof(Text)),
            new Obj("Enemy Circle/Health", typeof(Image)),
            new Obj("Enemy Circle/Destroyed", typeof(Image)).Inactive(),
        },
        ["Effects/Car Arrow"] = new[]
        {
            new Obj("Car Arrow", typeof(ArrowHealthController)).With("_playerNameText", "@Car Arrow/Name").With("_arrowImage", "@Car Arrow/Arrow")
                .With("_arrowOnScreenPrefab", OnlineAsset("Effects/Arrow On Screen")),
            new Obj("Car Arrow/Name", typeof(Text)),
            new Obj("Car Arrow/Arrow", typeof(Image)),
        },
        ["Effects/Arrow On Screen"] = new[] { new Obj("Arrow On Screen", typeof(RectTransform), typeof(Image)) },
        ["Weapons/Dust Gun"] = new[]
        {
            new Obj("Dust Gun", typeof(WeaponController)).With("_gun", "@Dust Gun/Barrel").With("_particlesGameObject", "@Dust Gun/Dust"),
            new Obj("Dust Gun/Barrel"),
            new Obj("Dust Gun/Dust", typeof(ParticleSystem)).Inactive(),
        },
        ["Weapons/Spawn Gun View"] = Container("Spawn Gun View", 0f).Append(new Obj("Spawn Gun View", typeof(PhotonView))).ToArray(),
    };

    /// <summary>A weapon container: its platforms and particles, shown while loaded, and the turning gun on show.</summary>
    private static Obj[] Container(string path, float reloadTime)
    {
        // Every "@" setting is built from path, so Container("Weapon Container", 10f) points
        // _horisotalPlatform at @Weapon Container/Platform, and each setting targets one of the
        // four children listed after the root. No position or network view is set here:
        // DerbiContainer adds a second Weapon Container entry carrying localPosition, and Spawn
        // Gun View adds one carrying a PhotonView.
        return new[]
        {
            new Obj(path, typeof(MeshCollider), typeof(WeaponContainer)).With("_maxReloadTime", reloadTime)
                .With("_horisotalPlatform", "@" + path + "/Platform").With("_verticalPlatform", "@" + path + "/Stand")
                .With("_particles", "@" + path + "/Particles").With("_gunTransform", "@" + path + "/Gun"),
            new Obj(path + "/Platform", typeof(MeshRenderer)),
            new Obj(path + "/Stand", typeof(MeshRenderer)),
            new Obj(path + "/Particles", typeof(ParticleSystem)),
            new Obj(path + "/Gun"),
        };
    }

    /// <summary>
    /// Uses id both as the path suffix and as _pointId, so Checkpoint(2, …) yields
    /// Checkpoints/Checkpoint 2 with _pointId 2. That is the third name in the list RaceTrack
    /// builds with Enumerable.Range(0, 3). Adding a checkpoint means widening that range and adding
    /// a call.
    /// </summary>
    private static Obj Checkpoint(int id, Vector3 position)
    {
        return new Obj("Checkpoints/Checkpoint " + id, typeof(MeshCollider), typeof(CheckpointController)).With("_pointId", id)
            .With("localPosition", position);
    }

    /// <summary>A notice in the middle of the screen (MiddleMessageController: three at once, two seconds each) and its
    /// texts; the points notice's three are its name, points and multiplier.</summary>
    private static Obj[] MiddleMessage(string name, params string[] texts)
    {
        // texts needs at least one name, or texts[0] throws IndexOutOfRangeException. The name, XP
        // and multiplier settings take the first, the second (or the only) and the last name.
        // Points Message maps them to Name, XP and Multiplier; Simple Message gives First Text,
        // then Second Text for both XP and multiplier; Level Message points all three at Hex
        // Image/Text. One Text entry per name follows the root.
        return new[]
        {
            new Obj(name, typeof(RectTransform), typeof(MiddleMessageController)).With("_maxMessages", 3)
                .With("_nameText", "@" + name + "/" + texts[0]).With("_xpText", "@" + name + "/" + texts[Math.Min(1, texts.Length - 1)])
                .With("_multiplierText", "@" + name + "/" + texts.Last()),
        }
        .Concat(texts.Select(text => new Obj(name + "/" + text, typeof(Text))))
        .ToArray();
    }

    /// <summary>
    /// Loader for the message, leader, circle, card and arrow prefabs; the path is captured now,
    /// and Resources.Load runs only on invocation and yields null when nothing exists at that path.
    /// </summary>
    private static Func<object> OnlineAsset(string path)
    {
        return () => Resources.Load<GameObject>(path);
    }
}
