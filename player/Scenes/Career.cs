using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The career targets and the challenges, added to every race scene: ChallengeManager with its
/// targets panel (three place rows, more from the prefab), its circles (five on top, the rest
/// below), the popup of a target done; the ground that the rules know by its tag; and the
/// tutorial overlay, which removes itself when the scene starts.
/// </summary>
public static partial class SceneTable
{
    private static readonly Obj[] CareerObjects = new[]
    {
        new Obj("HUD/GAMEPLAY/Targets", typeof(ChallengeManager))
            .With("_targetsPanel", "@HUD/GAMEPLAY/Targets/Places").With("_currentCompleteValueText", "@HUD/GAMEPLAY/Targets/Count")
            .With("_placePrefab", CareerAsset("Target Place")).With("_circlePrefab", CareerAsset("Challenge Circle"))
            .With("_circlesPanelTop", "@HUD/GAMEPLAY/ChallengesTop").With("_circlesPanelBottom", "@HUD/GAMEPLAY/ChallengesBottom")
            .With("_challangeCompleteGameObject", "@HUD/GAMEPLAY/Challenge Complete")
            .With("_challangeCompleteText", "@HUD/GAMEPLAY/Challenge Complete/Text"),
        new Obj("HUD/GAMEPLAY/Targets/Places").Inactive(),
        new Obj("HUD/GAMEPLAY/Targets/Count", typeof(Text)),
        new Obj("HUD/GAMEPLAY/ChallengesTop", typeof(RectTransform)),
        new Obj("HUD/GAMEPLAY/ChallengesBottom", typeof(RectTransform)),
        new Obj("HUD/GAMEPLAY/Challenge Complete").Inactive(),
        new Obj("HUD/GAMEPLAY/Challenge Complete/Text", typeof(Text)),
        new Obj("HUD/Tutorial", typeof(TutorialManager)),
        new Obj("Ground").Tagged("Ground"),
    }.Concat(Enumerable.Range(1, 3).SelectMany(i => TargetPlace("HUD/GAMEPLAY/Targets/Places/Place " + i))).ToArray();

    public static readonly Dictionary<string, Obj[]> CareerScenes = RaceMaps.ToDictionary(map => map, map => CareerObjects);

    public static readonly Dictionary<string, Obj[]> CareerPrefabs = new Dictionary<string, Obj[]>
    {
        ["Target Place"] = TargetPlace("Place"),
        ["Challenge Circle"] = new[]
        {
            new Obj("Circle", typeof(RectTransform)),
            new Obj("Circle/For Ok", typeof(Image)).Inactive(),
            new Obj("Circle/Background Circle", typeof(Image)).Inactive(),
            new Obj("Circle/Background Circle/Fill Circle", typeof(Image)),
            new Obj("Circle/Background Circle/Number Text", typeof(Text)),
        },
    };

    /// <summary>A row of the targets panel: its number, the target and its two awards.</summary>
    private static Obj[] TargetPlace(string path)
    {
        return new[]
        {
            new Obj(path, typeof(RectTransform)),
            new Obj(path + "/Number Text", typeof(Text)),
            new Obj(path + "/Place Text", typeof(Text)),
            new Obj(path + "/Cup Image", typeof(Image)),
            new Obj(path + "/Award Text Cup", typeof(Text)),
            new Obj(path + "/Award Text", typeof(Text)),
        };
    }

    private static Func<object> CareerAsset(string path)
    {
        return () => Resources.Load<GameObject>(path);
    }
}
