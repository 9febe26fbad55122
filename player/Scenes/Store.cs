using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store screens of MenuScene: the shop page (ShopMenuManager with its teaser slots), the gold
/// and credits screens (a "Buy" IAPButton and a "Cost" text per pack, the free-reward button), the
/// subscriptions screen and the panel of MoreMoneyManager; each screen named after the state of the
/// Screens animator that shows it. And the remove-ads dialog prefab: its offer and its button's price.
/// </summary>
public static partial class SceneTable
{
    private const string StoreScreens = "Canvas/Menu/Screens/";
    private static readonly string[] GoldPacks = { "gold_100", "gold_250", "gold_1000", "gold_2500", "gold_5000" };
    private static readonly string[] CreditsPacks = { "credits_10000", "credits_25000", "credits_50000", "credits_150000", "credits_250000", "credits_500000" };

    public static readonly Dictionary<string, Obj[]> StoreScenes = new Dictionary<string, Obj[]>
    {
        ["MenuScene"] = new[]
        {
            new Obj(StoreScreens + "GOLD_MENU", typeof(GoldManager))
                .With("_goldElements", Packs("GOLD_MENU", GoldPacks))
                .With("_placementName", "get-gold").With("_awardType", ValueType.GOLD).With("_awardValue", 10),
            new Obj(StoreScreens + "CREDITS_MENU", typeof(CreditsManager))
                .With("_goldElements", Packs("CREDITS_MENU", CreditsPacks))
                .With("_placementName", "get-money").With("_awardType", ValueType.MONEY).With("_awardValue", 1000),
            // After the gold and credits screens, which price their packs before the shop page copies them.
            new Obj(StoreScreens + "SHOP_MENU", typeof(ShopMenuManager))
                .With("_goldTransform", new[] { "@" + StoreScreens + "SHOP_MENU/Gold/1", "@" + StoreScreens + "SHOP_MENU/Gold/2" })
                .With("_moneyTransform", new[] { "@" + StoreScreens + "SHOP_MENU/Money/1", "@" + StoreScreens + "SHOP_MENU/Money/2" }),
            new Obj(StoreScreens + "More Money", typeof(MoreMoneyManager), typeof(Animator)).With("states", (Func<object>)(() =>
                new List<string> { "SUBSCRIPTIONS", "GOLD_MENU", "CREDITS_MENU", "BOXES" })),
        }
        .Concat(new[] { "1", "2" }.SelectMany(slot => new[]
        {
            new Obj(StoreScreens + "SHOP_MENU/Gold/" + slot), new Obj(StoreScreens + "SHOP_MENU/Money/" + slot),
        }))
        .Concat(GoldPacks.Select(id => "GOLD_MENU/" + id).Concat(CreditsPacks.Select(id => "CREDITS_MENU/" + id))
            .SelectMany(pack => new[] { new Obj(StoreScreens + pack + "/Buy", typeof(IAPButton), typeof(Button)), new Obj(StoreScreens + pack + "/Buy/Cost", typeof(Text)) }))
        // The subscriptions' buttons report a completed purchase to RestoreSubs (on GameControllers).
        .Concat(new[] { "subs_30day", "subs_365day", "subs_forever" }.Select(id => new Obj(StoreScreens + "SUBSCRIPTIONS/" + id, typeof(IAPButton), typeof(Button))
            .With("productId", id).With("onPurchaseComplete", (Func<object>)(() =>
            {
                var completed = new IAPButton.OnPurchaseCompletedEvent();
                completed.AddListener(product => UnityEngine.Object.FindObjectOfType<RestoreSubs>().OnPurchaseComplete(product));
                return completed;
            }))))
        .ToArray(),
    };

    public static readonly Dictionary<string, Obj[]> StorePrefabs = new Dictionary<string, Obj[]>
    {
        ["Remove Ads Dialog Window"] = new[]
        {
            new Obj("Remove Ads Dialog Window", typeof(RemoveAdsDialogueWindow)).With("_iapButton", "@Remove Ads Dialog Window/NoAdsBuy")
                .With("_baseText", "@Remove Ads Dialog Window/Text"),
            new Obj("Remove Ads Dialog Window/Text", typeof(Text), typeof(MultiLanguageText)).With("_specifiedName", "Remove Ads Text"),
            new Obj("Remove Ads Dialog Window/NoAdsBuy", typeof(IAPButton), typeof(Button)).With("productId", "disable_ads")
                .With("priceText", "@Remove Ads Dialog Window/NoAdsBuy/Price"),
            new Obj("Remove Ads Dialog Window/NoAdsBuy/Price", typeof(Text)),
        },
    };

    /// <summary>The packs of a store screen, their ids in the "new_" form that BuyManager reads.</summary>
    private static Func<object> Packs(string screen, params string[] ids)
    {
        return () => ids.Select(id => new GoldElement
        {
            IapButton = GameObject.Find(StoreScreens + screen + "/" + id + "/Buy").GetComponent<IAPButton>(),
            CostText = GameObject.Find(StoreScreens + screen + "/" + id + "/Buy/Cost").GetComponent<Text>(),
            ProductId = "new_" + id,
        }).ToArray();
    }
}
