/*
 * Lists the profile screen's ProfileManager for MenuScene, together with the objects its settings
 * point at, and the four prefabs it loads by key. Every path hangs off ProfileScreen and is
 * generated from ProfileTabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile screen of MenuScene: ProfileManager with its five tab buttons (each with its
/// "Image" mark) and tab panels (user, nickname and country, emblems, levels, awards), the lists
/// of the last three under their panels; and the prefabs of its rows, emblems and medals.
/// </summary>
public static partial class SceneTable
{
    private const string ProfileScreen = "Canvas/Menu/Screens/PROFILE_MENU";
    /// <summary>
    /// Order matters: the button and panel arrays built from it are parallel, so index 0 in both is
    /// User. It is declared above ProfileScenes so that it is already set when that initializer
    /// runs.
    /// </summary>
    private static readonly string[] ProfileTabs = { "User", "Advanced", "Emblemes", "Levels", "Awards" };

    /// <summary>
    /// Produces 19 entries: the manager; three per tab (the button, its Image mark starting
    /// inactive, and the panel, active only for User); and a List under Emblemes, Levels and
    /// Awards. AwardsUi.Awards holds one LevelAward per LevelAwardType value, in Enum.GetValues
    /// order, rebuilt on each invocation.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> ProfileScenes = new Dictionary<string, Obj[]>
    {
        ["MenuScene"] = new[]
        {
            new Obj(ProfileScreen, typeof(ProfileManager))
                .With("_profileButtons", ProfileTabs.Select(tab => "@" + ProfileScreen + "/Buttons/" + tab).ToArray())
                .With("_profileModes", ProfileTabs.Select(tab => "@" + ProfileScreen + "/" + tab).ToArray())
                .With("EmblemesUi.EmblemePrefab", (Func<object>)(() => Resources.Load<GameObject>("Emblem")))
                .With("EmblemesUi.EmblemesTransform", "@" + ProfileScreen + "/Emblemes/List")
                .With("LevelsUi.AwardsPrefab", (Func<object>)(() => Resources.Load<GameObject>("Level Award")))
                .With("LevelsUi.AwardsBlock", "@" + ProfileScreen + "/Levels/List")
                .With("AwardsUi.AwardsPrefab", (Func<object>)(() => Resources.Load<GameObject>("Award")))
                .With("AwardsUi.AwardsBlock", "@" + ProfileScreen + "/Awards/List")
                .With("AwardsUi.Awards", (Func<object>)(() => Enum.GetValues(typeof(LevelAwardType)).Cast<LevelAwardType>()
                    .Select(award => new LevelAward { AwardName = award }).ToList())),
        }
        .Concat(ProfileTabs.SelectMany(tab => new[]
        {
            new Obj(ProfileScreen + "/Buttons/" + tab, typeof(Button)),
            new Obj(ProfileScreen + "/Buttons/" + tab + "/Image").Inactive(),
            tab == "User" ? new Obj(ProfileScreen + "/" + tab) : new Obj(ProfileScreen + "/" + tab).Inactive(),
        }))
        .Concat(new[] { "Emblemes", "Levels", "Awards" }.Select(tab => new Obj(ProfileScreen + "/" + tab + "/List")))
        .ToArray(),
    };

    /// <summary>
    /// Keys match the Resources paths the manager's loaders ask for (Emblem, Level Award, Award).
    /// An emblem's Selected child starts hidden.
    /// </summary>
    public static readonly Dictionary<string, Obj[]> ProfilePrefabs = new Dictionary<string, Obj[]>
    {
        ["Emblem"] = new[] { new Obj("Emblem", typeof(Image), typeof(Button)), new Obj("Emblem/Selected").Inactive() },
        ["Level Award"] = new[] { new Obj("Level Award", typeof(LevelAwardElementUI)) },
        ["Award"] = new[] { new Obj("Award", typeof(AwardElementUI)) },
        ["MedalPrefab"] = new[] { new Obj("MedalPrefab", typeof(Image)) },
    };
}
