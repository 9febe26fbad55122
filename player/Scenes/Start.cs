/*
 * Declares the boot, video-load and main-menu scene objects and the controller, load-screen and
 * dialog prefabs, and merges every part of the table into the engine. Register reads each public
 * static Dictionary<string, Obj[]> field of the partial class by reflection, sorts it by name
 * suffix into scenes or prefabs, and concatenates parts that share a key. It then gives the engine
 * one builder callback per scene or prefab name. It must therefore run before any of them is
 * loaded, and Shell.Start calls it just before loading the boot scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// The scenes and prefabs that the game loads by name, each a list of objects with their
/// components, as a scene file would hold them. The table is split over files by part of the game
/// (player/Scenes/): every static field named *Scenes or *Prefabs adds its objects, and parts that
/// name the same scene add to it.
/// </summary>
public static partial class SceneTable
{
    /// <summary>
    /// Settings.cs adds the Sound Manager objects under this same key, so the boot scene is built
    /// from both parts.
    /// </summary>
    public const string BootScene = "Boot";

    public static readonly Dictionary<string, Obj[]> StartScenes = new Dictionary<string, Obj[]>
    {
        [BootScene] = new[]
        {
            new Obj("FirstScreen", typeof(FirstScreen)),
            new Obj("LoadSaveManager", typeof(LoadSaveManager)),
        },
        ["MainLoad"] = new[]
        {
            new Obj("VideoLoad", typeof(VideoLoad)),
        },
        ["MenuScene"] = new[]
        {
            new Obj("Canvas", typeof(Canvas)),
            new Obj("Canvas/Menu", typeof(MainMenuManager)),
            new Obj("Canvas/Menu/Screens", typeof(Animator)).With("states", (Func<object>)(() => Enum.GetNames(typeof(GameState)).ToList())),
            new Obj("Canvas/UpPanel", typeof(UpPanelManager), typeof(Animator)).With("states", (Func<object>)(() => TopBarLayouts
                .SelectMany(name => new[] { name, name + " 0" }).ToList())),
            new Obj("Canvas/News", typeof(Text), typeof(NewsManager)),
        }
        .Concat(ModeButton("Derbi", menu => menu.ToDerbi())).Concat(ModeButton("Career", menu => menu.ToCariere())).ToArray(),
    };

    /// <summary>
    /// The three boxes rise in MaxLuckKoef from RARE through LEGENDARY to BRILLIANT.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> StartPrefabs = new Dictionary<string, Obj[]>
    {
        ["GameControllers"] = new[]
        {
            new Obj("GameControllers", typeof(GameControllers), typeof(AdManager), typeof(AdDisplayer), typeof(BoxController),
                typeof(AchievementUnlocker), typeof(NotificationsController), typeof(SubscriptionsController), typeof(RestoreSubs))
                .With("Boxes", (Func<object>)(() => new[]
                {
                    new Box { BoxName = "Simple", MaxLuckKoef = LuckKoef.RARE },
                    new Box { BoxName = "Gold", MaxLuckKoef = LuckKoef.LEGENDARY },
                    new Box { BoxName = "Platinum", MaxLuckKoef = LuckKoef.BRILLIANT },
                })),
        },
        ["Load Screen"] = new[]
        {
            new Obj("Load Screen", typeof(Canvas), typeof(Animator), typeof(LoadManager)),
        },
        ["Dialog Window"] = new[]
        {
            new Obj("Dialog Window", typeof(DialogueWindow)),
        },
    };

    /// <summary>The top bar's layouts, each an animator state with its closing state "name 0".</summary>
    private static readonly string[] TopBarLayouts =
    {
        "User Box Money", "Back Box Money", "Back Box", "Back Box Cart Money", "User Ranks Money", "User Money", "Back Money",
    };

    /// <summary>A mode button of the main menu screen, locked until MainMenuManager counts enough destroyed cars, with its tint and text.</summary>
    private static Obj[] ModeButton(string name, Action<MainMenuManager> press)
    {
        // For "Derbi" the menu object gets _derbiButton, _needKillToUnlockDerbi and
        // _needKillToUnlockDerbiTint, each an "@" path under MAIN_MENU/Derbi.
        var path = "Canvas/Menu/Screens/MAIN_MENU/" + name;
        return new[]
        {
            new Obj("Canvas/Menu").With("_" + name.ToLower() + "Button", "@" + path)
                .With("_needKillToUnlock" + name, "@" + path + "/Need Kill").With("_needKillToUnlock" + name + "Tint", "@" + path + "/Tint"),
            new Obj(path, typeof(Button)).With("interactable", false).With("onClick", (Func<object>)(() =>
            {
                var clicked = new Button.ButtonClickedEvent();
                // MainMenuManager.Instance is read when the button is pressed, not when the scene
                // is built, so the press reaches whichever instance exists at that moment.
                clicked.AddListener(() => press(MainMenuManager.Instance));
                return clicked;
            })),
            new Obj(path + "/Tint"),
            new Obj(path + "/Need Kill", typeof(Text)),
        };
    }

    public static void Register()
    {
        // Emptied first because entries are concatenated below: a second Register, as after
        // Host.Reset, would otherwise double every part.
        Scenes.Clear();
        Prefabs.Clear();
        foreach (var field in typeof(SceneTable).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            // Only dictionary fields are parts; SoundManagerObjects, an Obj array, is reached
            // through SettingsScenes instead.
            if (field.FieldType != typeof(Dictionary<string, Obj[]>))
            {
                continue;
            }
            // ShopScenes and StoreScenes land in Scenes; ShopPrefabs, StorePrefabs and any other
            // dictionary name land in Prefabs.
            var parts = field.Name.EndsWith("Scenes") ? Scenes : Prefabs;
            foreach (var entry in (Dictionary<string, Obj[]>)field.GetValue(null))
            {
                // MenuScene, named in StartScenes, SettingsScenes and StoreScenes, ends as one
                // array of all three parts, in the order GetFields yields the fields.
                parts[entry.Key] = parts.TryGetValue(entry.Key, out var before) ? before.Concat(entry.Value).ToArray() : entry.Value;
            }
        }
        foreach (var scene in Scenes)
        {
            var objects = scene.Value;
            // The lambda captures this scene's array, so each load builds anew from the same list.
            Host.Scenes[scene.Key] = () => Builder.Build(objects);
        }
        foreach (var prefab in Prefabs)
        {
            var objects = prefab.Value;
            Host.Prefabs[prefab.Key] = () => Builder.Build(objects);
        }
    }

    private static readonly Dictionary<string, Obj[]> Scenes = new Dictionary<string, Obj[]>();
    private static readonly Dictionary<string, Obj[]> Prefabs = new Dictionary<string, Obj[]>();
}
