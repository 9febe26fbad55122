using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage: the car stand ("Cars" with a "&lt;car&gt;Pos" and its "Camera" per car), the two screenshot
/// cameras, the garage screens (cars, upgrade, skins, wheels, details, cart), the cart button and the top bar;
/// and the cards that the screens make.
/// </summary>
public static partial class SceneTable
{
    /// <summary>The tabs that the garage's animator shows in one state each, as its clips would.</summary>
    private static readonly Dictionary<string, GameState> GarageTabs = new Dictionary<string, GameState>
    {
        ["Skins"] = GameState.GARAGE_SKINS,
        ["Wheels"] = GameState.GARAGE_WHEELS,
        ["Details"] = GameState.GARAGE_DETAILS,
        ["Cart"] = GameState.GARAGE_CART,
    };

    /// <summary>The stat bars of the car screen and of the upgrade screen: the value and the value before.</summary>
    private static readonly string[] StatBarNames =
    {
        "_speedValueImage", "_lastSpeedValueImage", "_nitroValueImage", "_lastNitroValueImage", "_massValueImage", "_lastMassValueImage",
    };

    public static readonly Dictionary<string, Obj[]> GarageScenes = new Dictionary<string, Obj[]>
    {
        ["GarageScene"] = CarNames.SelectMany(car => new[] { new Obj("Cars/" + car + "Pos"), new Obj("Cars/" + car + "Pos/Camera") })
            .Concat(new[]
            {
                new Obj("Garage Camera", typeof(Camera), typeof(FullScreen)).Tagged("MainCamera"),
                // The turntable: one finger turns the cars' stand, a pinch moves the garage camera; not a touch that starts on the UI.
                new Obj("Cars", typeof(RotateCircle)),
                new Obj("EventSystem", typeof(UnityEngine.EventSystems.EventSystem)),
                new Obj("Big Screen Camera", typeof(Camera), typeof(FullScreen)).With("_objectName", "_big.").Inactive(),
                new Obj("Canvas", typeof(Canvas)),
                StatBars(new Obj("Canvas/Garage", typeof(GarageManager), typeof(Animator))
                    .With("states", (Func<object>)(() => Enum.GetNames(typeof(GameState)).ToList()))
                    .With("behaviours", (Func<object>)(() => Enum.GetValues(typeof(GameState)).Cast<GameState>()
                        .ToDictionary(state => state.ToString(), state => (StateMachineBehaviour)new ShowTab { Shown = state })))
                    .With("_carButtonPrefab", Asset("Garage Car Card")).With("_addCardPrefab", Asset("Garage Add Card"))
                    .With("_carsCardsPanel", "@Canvas/Garage/Cars Cards")
                    .With("_screenManager", "@Garage Camera").With("_bigScreenManager", "@Big Screen Camera")),
                new Obj("Canvas/Garage/Cars Cards", typeof(RectTransform)),
                StatBars(new Obj("Canvas/Garage/Upgrade", typeof(UpgradeManager))),
                new Obj("Canvas/Garage/Skins", typeof(SkinManager)).With("_cardPrefab", Asset("Garage Tuning Card"))
                    .With("SkinsCardsPanel", "@Canvas/Garage/Skins/Cards").Inactive(),
                new Obj("Canvas/Garage/Skins/Cards", typeof(RectTransform)),
                new Obj("Canvas/Garage/Wheels", typeof(WheelManager)).With("_cardPrefab", Asset("Garage Tuning Card"))
                    .With("SkinsCardsPanel", "@Canvas/Garage/Wheels/Cards").Inactive(),
                new Obj("Canvas/Garage/Wheels/Cards", typeof(RectTransform)),
                new Obj("Canvas/Garage/Details", typeof(DetailManager)).With("_cardPrefab", Asset("Garage Tuning Card"))
                    .With("SkinsCardsPanel", "@Canvas/Garage/Details/Cards").Inactive(),
                new Obj("Canvas/Garage/Details/Cards", typeof(RectTransform)),
                new Obj("Canvas/Garage/Cart", typeof(CartManager)).With("_elementPrefab", Asset("Garage Cart Item")).Inactive(),
                new Obj("Canvas/Cart Button", typeof(CartButtonManager)).With("_cartObject", "@Canvas/Cart Button/Cart")
                    .With("_cartNumber", "@Canvas/Cart Button/Cart/Number"),
                new Obj("Canvas/Cart Button/Cart", typeof(Animator)),
                new Obj("Canvas/Cart Button/Cart/Number", typeof(Text)),
                new Obj("Canvas/UpPanel", typeof(UpPanelManager), typeof(Animator))
                    .With("states", (Func<object>)(() => TopBarLayouts.SelectMany(name => new[] { name, name + " 0" }).ToList())),
            })
            .Concat(new[] { "Canvas/Garage", "Canvas/Garage/Upgrade" }.SelectMany(owner => StatBarNames
                .Select(bar => new Obj(owner + "/" + bar, typeof(RectTransform), typeof(Image)))))
            .ToArray(),
    };

    public static readonly Dictionary<string, Obj[]> GaragePrefabs = new Dictionary<string, Obj[]>
    {
        ["Garage Car Card"] = new[]
        {
            new Obj("Car Card", typeof(Image), typeof(Button)),
            new Obj("Car Card/Not Selected", typeof(Image)),
            new Obj("Car Card/Car Block/Car Image", typeof(Image)),
            new Obj("Car Card/Car Name Text", typeof(Text)),
            new Obj("Car Card/Selected Image", typeof(Image)).Inactive(),
        },
        ["Garage Add Card"] = new[]
        {
            new Obj("Add Card", typeof(Image), typeof(Button)),
        },
        ["Garage Tuning Card"] = new[]
        {
            new Obj("Tuning Card", typeof(Image), typeof(Button)),
            new Obj("Tuning Card/Skin Image", typeof(Image)),
            new Obj("Tuning Card/Cost Text", typeof(Text)),
            new Obj("Tuning Card/Selected Image", typeof(Image)),
        },
        ["Garage Cart Item"] = new[]
        {
            new Obj("Cart Item"),
            new Obj("Cart Item/Item/Item Name Text", typeof(Text)),
            new Obj("Cart Item/Item/Cost Panel/Silver").Inactive(),
            new Obj("Cart Item/Item/Cost Panel/Silver/Text", typeof(Text)),
            new Obj("Cart Item/Item/Cost Panel/Gold").Inactive(),
            new Obj("Cart Item/Item/Cost Panel/Gold/Text", typeof(Text)),
            new Obj("Cart Item/Remove Button", typeof(Button)),
        },
    };

    /// <summary>Links the object's stat bar fields to its bar children.</summary>
    private static Obj StatBars(Obj owner)
    {
        return StatBarNames.Aggregate(owner, (obj, bar) => obj.With(bar, "@" + owner.Path + "/" + bar));
    }

    /// <summary>A prefab field's value: the asset at that Resources path.</summary>
    private static Func<object> Asset(string path)
    {
        return () => Resources.Load<GameObject>(path);
    }

    /// <summary>The part of a garage animation clip that shows the tab of its state and hides the others.</summary>
    private sealed class ShowTab : StateMachineBehaviour
    {
        public GameState Shown;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            foreach (var tab in GarageTabs)
            {
                animator.transform.Find(tab.Key).gameObject.SetActive(tab.Value == Shown);
            }
        }
    }
}
