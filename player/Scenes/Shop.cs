using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car shop: ShopManager with its Animator (the cost panel's "Show Cost" / "Hide Cost"), the cards panel, the
/// buy and test-drive buttons in one purchase block, the award text, "Cars" with a spawn point "&lt;car&gt;Pos" per car,
/// the top bar; and the car card prefab.
/// </summary>
public static partial class SceneTable
{
    /// <summary>The car's stat bars, which slide their RectTransform.</summary>
    private static readonly string[] ShopBars =
    {
        "_speedValueImage", "_lastSpeedValueImage", "_nitroValueImage", "_lastNitroValueImage", "_massValueImage", "_lastMassValueImage",
    };

    public static readonly Dictionary<string, Obj[]> ShopScenes = new Dictionary<string, Obj[]>
    {
        ["ShopScene"] = new[]
        {
            new Obj("Canvas", typeof(Canvas)),
            ShopBars.Aggregate(new Obj("Canvas/Shop", typeof(ShopManager), typeof(Animator)), (shop, bar) => shop.With(bar, "@Canvas/Shop/" + bar))
                .With("states", (Func<object>)(() => new List<string> { "SHOP", "Show Cost", "Hide Cost" }))
                .With("_carButtonPrefab", (Func<object>)(() => Resources.Load<GameObject>("Shop Car Card")))
                .With("_carsCardsPanel", "@Canvas/Shop/Cards")
                .With("_currentCarTypeImage", "@Canvas/Shop/Type")
                .With("_awardCarText", "@Canvas/Shop/Award Car Text")
                .With("BuyButton", "@Canvas/Shop/Purchase/BuyButton")
                .With("TestDriveButton", "@Canvas/Shop/Purchase/TestDriveButton"),
            new Obj("Canvas/Shop/Cards", typeof(RectTransform)),
            new Obj("Canvas/Shop/Type/Image", typeof(Image)),
            new Obj("Canvas/Shop/Award Car Text", typeof(Text), typeof(MultiLanguageText)).With("_specifiedName", string.Empty).Inactive(),
            new Obj("Canvas/Shop/Purchase/BuyButton"),
            new Obj("Canvas/Shop/Purchase/TestDriveButton"),
            new Obj("Canvas/UpPanel", typeof(UpPanelManager), typeof(Animator)).With("states", (Func<object>)(() => TopBarLayouts
                .SelectMany(name => new[] { name, name + " 0" }).ToList())),
        }
        .Concat(ShopBars.Select(bar => new Obj("Canvas/Shop/" + bar, typeof(RectTransform), typeof(Image))))
        .Concat(CarNames.Select(car => new Obj("Cars/" + car + "Pos")))
        .ToArray(),
    };

    public static readonly Dictionary<string, Obj[]> ShopPrefabs = new Dictionary<string, Obj[]>
    {
        ["Shop Car Card"] = new[]
        {
            new Obj("Shop Car Card", typeof(Image), typeof(Button)),
            new Obj("Shop Car Card/Skin Image", typeof(RectTransform), typeof(Image)),
            new Obj("Shop Car Card/Not Selected", typeof(Image)),
            new Obj("Shop Car Card/Not Selected/Skin Name Text", typeof(RectTransform), typeof(Text)),
            new Obj("Shop Car Card/Selected Image").Inactive(),
        },
    };
}
