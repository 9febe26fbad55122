using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// The scenes and prefabs that the game loads by name, each a list of objects with their
/// components, as a scene file would hold them.
/// </summary>
public static class SceneTable
{
    public const string BootScene = "Boot";

    public static readonly Dictionary<string, Obj[]> Scenes = new Dictionary<string, Obj[]>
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
            new Obj("Canvas/Menu/Screens", typeof(Animator)),
            new Obj("Canvas/UpPanel", typeof(UpPanelManager), typeof(Animator)),
            new Obj("Canvas/News", typeof(Text), typeof(NewsManager)),
        },
    };

    public static readonly Dictionary<string, Obj[]> Prefabs = new Dictionary<string, Obj[]>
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

    public static void Register()
    {
        foreach (var scene in Scenes)
        {
            var objects = scene.Value;
            Host.Scenes[scene.Key] = () => Builder.Build(objects);
        }
        foreach (var prefab in Prefabs)
        {
            var objects = prefab.Value;
            Host.Prefabs[prefab.Key] = () => Builder.Build(objects);
        }
    }
}
