/*
 * Garage sessions check choosing a car, upgrading it, parts and skins, the cart, snapshots, touch
 * control and leaving. Save builds first-start scores with the given money and gold, marks extra
 * cars bought and lets the test change the Camaro. Garage opens the garage from the main menu
 * through one menu button, appends the commands and fails the test if any exception is printed.
 * Output is split into scenes on "\nscene ", so scenes[0] is everything before the first dump.
 * Text values are read with Play.Text or by splitting on a path, and asserted against costs,
 * balances and RectTransform offsets worked out from stats.
 */
using System;
using System.IO;
using System.Linq;
using UnityStub;
using Xunit;

/// <summary>The garage: choose a car, upgrade it, customise it, buy the cart, snapshots, leaving.</summary>
public class GarageTests
{
    /// <summary>A save past the first start that owns Camaro (the current car) and these cars, with this money and gold.</summary>
    private static string Save(int money, int gold, Action<SelfScore> camaro = null, params string[] cars)
    {
        var scores = Play.FirstStartScores(money, gold);
        foreach (var car in cars)
        {
            // Owning a car here is only the Buyed flag; the Camaro is already owned by the
            // first-start scores.
            scores.GetCurrentCarScore(car).Buyed = true;
        }
        // Runs after the other cars are marked bought and before the save is written.
        camaro?.Invoke(scores.GetCurrentCarScore("Camaro"));
        // The Police always gets Wheel_03 and a Spoiler as active parts, so the car-change test
        // can see them once it switches to it.
        var police = scores.GetCurrentCarScore("Police");
        police.ActiveWheel = "Wheel_03";
        police.ActiveDetails.Add("Spoiler");
        return Play.NewSave(scores);
    }

    /// <summary>From the main menu into the garage by the menu's button, then the commands; no script fails on the way.</summary>
    private static string Garage(string save, string button, params string[] commands)
    {
        var output = Play.FromMenu(save, new[] { "click MainMenuManager." + button, "frames 60" }.Concat(commands).ToArray());
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    private static string[] Scenes(string output)
    {
        // Splitting on "\nscene " puts each scene dump at the start of a part.
        return output.Split("\nscene ");
    }

    [Fact]
    public void ChangingTheCarShowsTheNextOwnedCarWithItsPartsAndStatsAndStopsAtTheEnds()
    {
        // With Police owned, the first change (+1) stays on Camaro, one step back selects Police,
        // and a second step back stays on Police.
        var output = Garage(Save(1000, 30, null, "Police"), "ToGarageScene",
            "click GarageManager.ChangeCar 1", "frames 30", "texts", "scene",
            "click GarageManager.ChangeCar -1", "frames 30", "scene",
            "click GarageManager.ChangeCar -1", "frames 30", "texts");
        var parts = output.Split("\nscene ");
        Assert.Contains("_currentCarNameText: Camaro", parts[0]);
        // Only the selected car is spawned.
        Assert.DoesNotContain("Police(Clone)", parts[0]);
        // The cards slide 232 units a card to the selected one: Camaro is the second, Police the first.
        Assert.Contains("Canvas/Garage/Cars Cards [RectTransform (0.00, 232.00)]", parts[1]);
        var police = parts[2];
        Assert.Contains("Canvas/Garage/Cars Cards [RectTransform]", police);
        Assert.DoesNotContain("Camaro(Clone)", police);
        Assert.Contains("Cars/Police(Clone)/Wheels/Wheel FL/Wheel_03(Clone)", police);
        Assert.Contains("Cars/Police(Clone)/Details/Spoiler [", police);
        Assert.DoesNotContain("Details/Horns", police);
        // Bars at value / max of 326 units: speed 160 of 330, nitro 6 of 16, strength 2500 of 7500.
        Assert.Contains("Canvas/Garage/_speedValueImage [RectTransform (-167.94, 0.00)", police);
        Assert.Contains("Canvas/Garage/_nitroValueImage [RectTransform (-203.75, 0.00)", police);
        Assert.Contains("Canvas/Garage/_massValueImage [RectTransform (-217.33, 0.00)", police);
        Assert.Equal("Police", Play.Text(output, "Canvas/Garage/_currentCarNameText"));
    }

    [Fact]
    public void AnUpgradeIsPaidAndRaisesTheStageAndWithTooLittleMoneyNothingIsPaid()
    {
        // Preview stage 1, buy it with Yes, then try stage 2 with no money left.
        var output = Garage(Save(1000, 30), "ToUpgrade",
            "click UpgradeManager.AddSpeed", "frames 15", "scene", "texts",
            "click UpgradeManager.ApplyValues", "click DialogueWindow.Yes", "frames 90", "scene", "texts",
            "click UpgradeManager.ApplyValues", "frames 60", "texts");
        var scenes = Scenes(output);
        // Stage 1 costs 1000 and adds 5%: 180 becomes 188 (of 330).
        Assert.Contains("Upgrade/_speedValueImage [RectTransform (-140.28, 0.00)", scenes[1]);
        Assert.Contains("_upgradeStageText: Speed: Stage 1", scenes[1]);
        Assert.Contains("_upgradeCostText: 1000", scenes[1]);
        Assert.Contains("_silverCoin [", scenes[1]);
        Assert.Contains("_currentMoney: 0", scenes[2]);
        Assert.Contains("_upgradeStageText: Speed: Stage 2", scenes[2]);
        Assert.Contains("_upgradeCostText: 2500", scenes[2]);
        // The stage 2 preview matches 197 of 330: -326 × (133/330) = -131.39.
        Assert.Contains("Upgrade/_speedValueImage [RectTransform (-131.39, 0.00)", scenes[2]);
        // With 0 money left, the second apply only shows the refusal, and neither currency
        // changes.
        Assert.Equal("Not enough money", Play.Text(output, "Canvas/Garage/Upgrade/Dialog Window(Clone)/_baseText"));
        Assert.Equal("0", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("30", Play.Text(output, "Canvas/UpPanel/_currentACs"));
    }

    [Fact]
    public void GoldStagesArePaidInGoldAndTheLastStageEndsTheLine()
    {
        // Nitro stage 3 and speed stage 4 leave only gold stages ahead. With 80 gold, the nitro
        // stage costs 25 and the speed stage 50, leaving 5.
        var output = Garage(Save(1000, 80, camaro => { camaro.NitroTimeUpgradeStage = 3; camaro.SpeedUpgradeStage = 4; }), "ToUpgrade",
            "click UpgradeManager.AddNitro", "scene", "texts",
            "click UpgradeManager.ApplyValues", "click DialogueWindow.Yes", "frames 90", "texts",
            "click UpgradeManager.AddSpeed", "click UpgradeManager.ApplyValues", "click DialogueWindow.Yes", "frames 90", "scene", "texts");
        var scenes = Scenes(output);
        Assert.Contains("_upgradeStageText: Nitro: Stage 4", scenes[1]);
        Assert.Contains("_upgradeCostText: 25", scenes[1]);
        Assert.Contains("_goldCoin [", scenes[1]);
        Assert.DoesNotContain("_silverCoin [", scenes[1]);
        // Keeps the text after the last stage line of that part, which is the state after the
        // nitro purchase.
        var bought = scenes[1].Substring(scenes[1].LastIndexOf("_upgradeStageText"));
        Assert.Contains("_upgradeStageText: Nitro: Stage 5", bought);
        Assert.Contains("_upgradeCostText: 50", bought);
        Assert.Contains("_currentACs: 55", bought);
        // The last speed stage (50 gold) is bought; there is none after it.
        Assert.Contains("Upgrade/_bottomPanelAnimator [Transform, Animator Hide]", scenes[2]);
        Assert.Equal("5", Play.Text(output, "Canvas/UpPanel/_currentACs"));
        Assert.Equal("1000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
    }

    [Fact]
    public void OwnedPartsAreEquippedAndOthersArePreviewedIntoTheCart()
    {
        // The Camaro owns Wheel_03 and Horns. Picking the unowned Wheel_05 adds it to the cart,
        // the owned Wheel_03 removes it again, and only the Spoiler joins the cart.
        var output = Garage(Save(1000, 30, camaro => { camaro.Wheels.Add("Wheel_03"); camaro.Details.Add("Horns"); }), "ToTuning",
            "click GarageManager.ToWheels", "frames 30", "click Wheel_05:Button.onClick", "frames 30", "scene", "texts",
            "click Wheel_03:Button.onClick", "frames 30", "texts",
            "click GarageManager.ToStyling", "click GarageManager.ToDetails", "frames 30",
            "click Horns:Button.onClick", "click Spoiler:Button.onClick", "frames 30", "texts",
            "click GarageManager.ToStyling", "click GarageManager.ToWheels", "frames 30", "scene");
        var scenes = Scenes(output);
        Assert.Contains("Wheel FL/Wheel_05(Clone)", scenes[1]);
        Assert.Contains("Wheels/Cards/Wheel_05/Selected Image", scenes[1]);
        Assert.DoesNotContain("Wheels/Cards/Wheel_01/Selected Image", scenes[1]);
        Assert.Contains("Cart Button/Cart/Number: 1", scenes[1]);
        // An owned wheel takes the cart's wheel out again.
        Assert.Contains("Cart Button/Cart/Number: 0", scenes[1].Substring(scenes[1].IndexOf("Number: 1")));
        var last = scenes[2];
        Assert.Contains("Cars/Camaro(Clone)/Details/Horns [", last);
        Assert.Contains("Cars/Camaro(Clone)/Details/Spoiler [", last);
        Assert.Contains("Wheel FL/Wheel_03(Clone)", last);
        Assert.Contains("Wheels/Cards/Wheel_03/Selected Image", last);
        Assert.DoesNotContain("Wheels/Cards/Wheel_01/Selected Image", last);
        Assert.Equal("1", Play.Text(output, "Canvas/Cart Button/Cart/Number"));
    }

    [Fact]
    public void AnOwnedSkinIsEquippedAndKeptAndAnUnownedOneIsPreviewedIntoTheCartAndBought()
    {
        var output = Garage(Save(6000, 60, camaro => camaro.Skins.Add("Skin_2")), "ToTuning", "click GarageManager.ToSkin", "frames 30",
            "click Skin_3:Button.onClick", "click Skin_1:Button.onClick", "texts", "click Default:Button.onClick", "texts",
            "click Skin_1:Button.onClick", "show Camaro(Clone)/Body", "click GarageManager.ToCart", "frames 30", "texts",
            "click CartManager.BuyAll", "click DialogueWindow.Yes", "frames 90", "texts", "click GarageManager.ToStyling", "click GarageManager.ToSkin",
            "frames 30", "click Skin_2:Button.onClick", "click GarageManager.ToMenu", "frames 90",
            "click MainMenuManager.ToTuning", "frames 60", "click GarageManager.ToSkin", "frames 30", "scene", "show Camaro(Clone)/Body");
        // Two skins in the cart; the owned Default takes both out again.
        Assert.Equal(new[] { "2", "0", "1" }, output.Split("Cart Button/Cart/Number: ").Skip(1).Select(number => number.Split('\n')[0]).Take(3));
        Assert.Contains("material=Camaro{Skin_1}", output);
        Assert.Contains("Item Name Text: Paint 1 (skin)", output);
        // 6000 less the Skin_1 bought from the cart.
        Assert.Equal("4500", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        var last = Scenes(output).Last();
        Assert.Contains("Skins/Cards/Skin_2/Selected Image", last);
        Assert.DoesNotContain("Skins/Cards/Skin_1/Cost Text", last);
        // The last material printed is Skin_2, the owned skin chosen before leaving, so it is kept
        // across the menu trip.
        Assert.StartsWith("Skin_2}", output.Split("material=Camaro{").Last());
    }

    [Fact]
    public void RemovingTheSecondSkinOfTheCartKeepsTheFirst()
    {
        // Removes the second cart entry (Skin_1), leaving Skin_3 and its 50 gold.
        var output = Garage(Save(6000, 60), "ToTuning", "click GarageManager.ToSkin", "frames 30", "click Skin_3:Button.onClick",
            "click Skin_1:Button.onClick", "click GarageManager.ToCart", "frames 30", "click \"Remove Button#2\":Button.onClick", "texts");
        Assert.Equal("Paint 3 (skin)", Play.Text(output, "Canvas/Garage/Cart/_buyItemTransform/Cart Item(Clone)/Item/Item Name Text"));
        Assert.Equal("50", Play.Text(output, "Canvas/Garage/Cart/_goldCostText"));
    }

    [Fact]
    public void BuyingTheCartPaysBothCurrenciesAndMakesThePartsTheCars()
    {
        // The wheel and the spoiler together cost 1500 money and 50 gold: 6000 becomes 4500 and 60
        // becomes 10.
        var output = Garage(Save(6000, 60), "ToTuning",
            "click GarageManager.ToWheels", "frames 30", "click Wheel_05:Button.onClick",
            "click GarageManager.ToStyling", "click GarageManager.ToDetails", "frames 30", "click Spoiler:Button.onClick",
            "click GarageManager.ToCart", "frames 30", "texts",
            "click CartManager.BuyAll", "click DialogueWindow.Yes", "frames 90", "texts",
            "click GarageManager.ToStyling", "click GarageManager.ToWheels", "frames 30", "scene");
        Assert.Contains("Item Name Text: Wheels 5 (wheels)", output);
        Assert.Contains("Item Name Text: Spoiler (detail)", output);
        Assert.Contains("Cart/_goldCostText: 50", output);
        Assert.Contains("Cart/_silverCostText: 1500", output);
        Assert.Equal("4500", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("10", Play.Text(output, "Canvas/UpPanel/_currentACs"));
        Assert.Equal("0", Play.Text(output, "Canvas/Cart Button/Cart/Number"));
        Assert.Equal("0", Play.Text(output, "Canvas/Garage/Cart/_silverCostText"));
        var last = Scenes(output).Last();
        Assert.Contains("Wheels/Cards/Wheel_05/Selected Image", last);
        Assert.DoesNotContain("Wheels/Cards/Wheel_05/Cost Text", last);
        Assert.Contains("Cars/Camaro(Clone)/Details/Spoiler [", last);
    }

    [Fact]
    public void ACartBeyondEitherCurrencyIsRefusedAndAnEmptyCartCostsNothing()
    {
        // With 1000 money and 30 gold, the Spoiler's 1500 money is refused; adding Izotop raises
        // the gold cost to 100, also refused. After ResetAll the empty cart asks for confirmation
        // and takes nothing.
        var output = Garage(Save(1000, 30), "ToTuning",
            "click GarageManager.ToDetails", "frames 30", "click Spoiler:Button.onClick", "click GarageManager.ToCart", "frames 30",
            "click CartManager.BuyAll", "texts", "click DialogueWindow.Yes",
            "click GarageManager.ToStyling", "click GarageManager.ToDetails", "frames 30", "click Izotop:Button.onClick", "click GarageManager.ToCart", "frames 30",
            "click CartManager.BuyAll", "texts", "click DialogueWindow.Yes",
            "click CartManager.ResetAll", "click CartManager.BuyAll", "texts", "click DialogueWindow.Yes", "frames 60", "texts");
        // Each part from texts[1] on starts at one dialog text and holds the texts dumped after
        // it.
        var texts = output.Split("Dialog Window(Clone)/_baseText: ");
        Assert.StartsWith("Not enough money", texts[1]);
        Assert.Contains("Cart/_silverCostText: 1500", texts[0]);
        Assert.StartsWith("Not enough money", texts[2]);
        Assert.Contains("Cart/_goldCostText: 100", texts[1]);
        Assert.StartsWith("Do you really want to buy this?", texts[3]);
        Assert.Equal("1000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("30", Play.Text(output, "Canvas/UpPanel/_currentACs"));
    }

    [Fact]
    public void RemovingACartItemOrClearingTheCartTakesThePreviewBack()
    {
        // Button#1 removes the cart's first item, the wheel, so the default wheel returns while
        // the Spoiler preview stays. Going back then asks to clear the cart, and Yes drops the
        // Spoiler.
        var output = Garage(Save(6000, 60), "ToTuning",
            "click GarageManager.ToWheels", "frames 30", "click Wheel_05:Button.onClick",
            "click GarageManager.ToStyling", "click GarageManager.ToDetails", "frames 30", "click Spoiler:Button.onClick",
            "click GarageManager.ToCart", "frames 30", "click Button#1:Button.onClick", "frames 30", "scene", "texts",
            "click GarageManager.ToStyling", "click UpPanelManager.ToLastState", "texts", "click DialogueWindow.Yes", "frames 60", "scene", "texts");
        var scenes = Scenes(output);
        Assert.Contains("Wheel FL/Wheel_01(Clone)", scenes[1]);
        Assert.Contains("Cars/Camaro(Clone)/Details/Spoiler [", scenes[1]);
        Assert.Contains("Cart Button/Cart/Number: 1", scenes[1]);
        Assert.Contains("Dialog Window(Clone)/_baseText: Clear the cart?", scenes[1]);
        Assert.StartsWith("GarageScene, state GARAGE\n", scenes[2]);
        Assert.DoesNotContain("Details/Spoiler", scenes[2]);
        Assert.Equal("0", Play.Text(output, "Canvas/Cart Button/Cart/Number"));
    }

    [Fact]
    public void SnapshotsAreWrittenAndLoadedByTheCardsAndTheMenu()
    {
        var save = Save(1000, 30);
        // K writes the current car's two snapshots into the save folder. The menu and the car card
        // then load them.
        var output = Garage(save, "ToGarageScene", "key K", "frames 10", "click GarageManager.ToMenu", "frames 90", "scene",
            "click MainMenuManager.ToGarageScene", "frames 60", "scene");
        Assert.True(File.Exists(Path.Combine(save, "Camaro_small.jpg")));
        Assert.True(File.Exists(Path.Combine(save, "Camaro_big.jpg")));
        var scenes = Scenes(output);
        Assert.Contains("Canvas/Menu/_screenGarageImage [Transform, Image ]", scenes[1]);
        Assert.Contains("Car Block/Car Image [Transform, Image ]", scenes[2]);
    }

    [Fact]
    public void OneFingerTurnsTheStandAndAPinchMovesTheGarageCamera()
    {
        // A one-finger drag of 20 units turns the Cars stand about its vertical axis. Two touches
        // moving toward each other then pull the garage camera back along z.
        var output = Garage(Save(1000, 30), "ToGarageScene", "touch Began 100,100 0,0", "touch Moved 120,100 20,0", "touch Ended 120,100 0,0",
            "frames 10", "show Cars", "touch Moved 110,100 10,0 Moved 290,100 -10,0", "show \"Garage Camera\"");
        Assert.Matches(@"\nCars at \(0.00, 0.00, 0.00\) turned \(0.00, [1-9]", output);
        Assert.Matches(@"\nGarage Camera at \(0.00, 0.00, -0.[1-9]", output);
    }

    [Fact]
    public void BackGoesToTheMenuAndTheShopButtonToTheShop()
    {
        // Back from the garage returns to the menu's garage state, and the shop button opens the
        // shop scene.
        var output = Garage(Save(1000, 30), "ToGarageScene", "click UpPanelManager.ToLastState", "frames 90", "scene",
            "click MainMenuManager.ToGarageScene", "frames 60", "click GarageManager.ToShop", "frames 90", "scene");
        var scenes = Scenes(output);
        Assert.StartsWith("MenuScene, state GARAGE_MENU", scenes[1]);
        Assert.StartsWith("ShopScene, state SHOP", scenes[2]);
    }
}
