/*
 * Tests the car shop from the main menu: browsing, buying, test drives, award cars and the
 * achievements a purchase unlocks. Save builds a save with the given money, gold and owned cars,
 * Shop opens the shop and runs the commands, and Cards reads the card names from texts dumps in
 * print order. Assertions split the output on scene dumps and read values with Play.Text, then
 * check the written save with Play.Saved.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The car shop: browse the cars, buy one, take a test drive, go to the garage.</summary>
public class ShopTests
{
    /// <summary>Every car but these.</summary>
    private static string[] AllBut(params string[] unbought)
    {
        // Fourteen cars; Except removes the unbought names.
        return new[] { "Vaz 2106", "Police", "Zil", "Camaro", "Mustang", "A8", "GazMuscle", "UAZ", "Niva", "Rock_Picup", "Hambry", "Kamaz", "Truck", "Bus" }
            .Except(unbought).ToArray();
    }

    /// <summary>A save after a first start with this money and gold, only these cars bought, and an old save time (the next save is written).</summary>
    private static string Save(int money, int gold, params string[] bought)
    {
        var save = Play.EditedSave(scores =>
        {
            scores.Element("Money").Value = money.ToString();
            scores.Element("Gold").Value = gold.ToString();
            foreach (var car in scores.Element("Cars").Elements())
            {
                // Every car's Buyed value is set, so only the list decides which cars are owned.
                car.Element("Buyed").Value = bought.Contains(car.Element("TargetName").Value) ? "true" : "false";
            }
        });
        // Deletes the PlayGamesSaves folder and all it holds; Directory.Delete throws if it does
        // not exist.
        Directory.Delete(Path.Combine(save, "PlayGamesSaves"), true);
        return save;
    }

    private static string Shop(string save, params string[] commands)
    {
        // The two shop-opening commands run before the test's own.
        return Play.FromMenu(save, new[] { "click MainMenuManager.ToShopScene", "frames 60" }.Concat(commands).ToArray());
    }

    private static string[] Cards(string output)
    {
        // Keeps the text after the first colon and space; TrimEnd drops a carriage return when
        // lines end in CRLF.
        return output.Split('\n').Where(line => line.StartsWith("Canvas/Shop/Cards/Shop Car Card(Clone)/Not Selected/Skin Name Text: "))
            .Select(line => line.Substring(line.IndexOf(": ") + 2).TrimEnd('\r')).ToArray();
    }

    [Fact]
    public void BrowsingListsUnboughtCarsFirstAndShowsTheSelectedOne()
    {
        // Only Mustang and A8 are unbought.
        var save = Save(20000, 200, AllBut("Mustang", "A8"));
        var views = Shop(save, "scene", "texts", "click ShopManager.ChangeCar 1", "frames 20", "scene", "texts",
            "click ShopManager.ChangeCar 1", "frames 20", "scene", "texts").Split("scene ShopScene, state SHOP");

        // The unbought cars come first, then the bought ones from VAZ 2106 to Bus.
        Assert.Equal(new[] { "Mustang", "A8", "VAZ 2106" }, Cards(views[1]).Take(3));
        Assert.Equal("Bus", Cards(views[1]).Last());
        Assert.Equal("Mustang", Play.Text(views[1], "Canvas/Shop/_currentCarNameText"));
        Assert.Equal("Sport car", Play.Text(views[1], "Canvas/Shop/_currentCarTypeText"));
        Assert.Equal("15000", Play.Text(views[1], "Canvas/Shop/_carCostText"));
        Assert.Equal("2250", Play.Text(views[1], "Canvas/Shop/_testDriveCostText"));
        Assert.Contains("Canvas/Shop [Transform, ShopManager, Animator Show Cost]", views[1]);
        Assert.Contains("  Canvas/Shop/_silverMoneyImage ", views[1]);
        Assert.Contains("  Canvas/Shop/Purchase/TestDriveButton ", views[1]);
        Assert.Contains("  Cars/Mustang(Clone) ", views[1]);
        // The cards slide 282 units a card to the selected one.
        Assert.Contains("  Canvas/Shop/Cards [RectTransform (-282.00, 0.00)]", views[2]);
        // Two steps: 2 * -282 = -564.
        Assert.Contains("  Canvas/Shop/Cards [RectTransform (-564.00, 0.00)]", views[3]);

        Assert.Equal("Legendary", Play.Text(views[2], "Canvas/Shop/_currentCarTypeText"));
        Assert.Equal("150", Play.Text(views[2], "Canvas/Shop/_carCostText"));
        Assert.Contains("  Canvas/Shop/_goldMoneyImage ", views[2]);
        Assert.DoesNotContain("  Canvas/Shop/_silverMoneyImage ", views[2]);
        Assert.Contains("  Canvas/Shop/Purchase/BuyButton ", views[2]);
        Assert.DoesNotContain("TestDriveButton", views[2]);
        Assert.Contains("  Cars/A8(Clone) ", views[2]);
        Assert.DoesNotContain("Mustang(Clone)", views[2]);

        Assert.Equal("VAZ 2106", Play.Text(views[3], "Canvas/Shop/_currentCarNameText"));
        Assert.Contains("Canvas/Shop [Transform, ShopManager, Animator Hide Cost]", views[3]);
        Assert.Contains("  Canvas/Shop/ToGarageButton ", views[3]);
        Assert.DoesNotContain("BuyButton", views[3]);
    }

    [Fact]
    public void BuyingACarPaysItsPriceAndMovesItAmongTheBoughtOnes()
    {
        // Only the Camaro is owned, so the first card is an unbought Vaz 2106.
        var save = Save(20000, 200, "Camaro");
        var output = Shop(save, "click ShopManager.BuyCar", "texts", "click DialogueWindow.Yes", "frames 100", "texts",
            "click ShopManager.ToGarage", "frames 60", "scene");
        Assert.Contains("Canvas/Shop/Dialog Window(Clone)/_baseText: Buy this car?", output);
        // 20000 - 6000 for the Vaz 2106 = 14000.
        Assert.Equal("14000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        // The last dump's 14 cards.
        var cards = Cards(output).TakeLast(14).ToArray();
        // Police comes first among the unbought cars; the Vaz 2106 now stands among the bought
        // ones at the end.
        Assert.Equal(new[] { "Police", "VAZ 2106", "Camaro" }, new[] { cards[0], cards[12], cards[13] });
        Assert.Equal("Police", Play.Text(output, "Canvas/Shop/_currentCarNameText"));
        Assert.Equal(14000, (int)Play.Saved(save).Element("Money"));
        // It is the current car: the garage, left with an unbought car selected, shows it, not the one selected.
        var garage = output.Substring(output.IndexOf("scene GarageScene"));
        Assert.Contains("  Cars/Vaz 2106(Clone) ", garage);
        Assert.DoesNotContain("Police(Clone)", garage);
    }

    [Fact]
    public void TestDrivePaysTheShownPriceAndLoadsAttractionInTestdriveMode()
    {
        var save = Save(20000, 200, "Camaro");
        var output = Shop(save, "click ShopManager.TestDrive", "texts", "click DialogueWindow.Yes", "scene", "frames 10", "scene");
        Assert.Contains("Canvas/Shop/Dialog Window(Clone)/_baseText: Take a test drive?", output);
        // Vaz 2106, 6000: the card and the dialog show 15%, 900.
        Assert.Equal("900", Play.Text(output, "Canvas/Shop/_testDriveCostText"));
        Assert.Equal("900", Play.Text(output, "Canvas/Shop/Dialog Window(Clone)/_costText"));
        // The loading screen shows the map it loads; the map is the race issue's scene.
        Assert.Contains("scene ShopScene, state GAMEPLAY", output);
        Assert.Contains("Load Screen(Clone)/background [Transform, Image Attraction]", output);
        Assert.Matches("scene Attraction|Scene 'Attraction' couldn't be loaded", output);
        // 20000 - 900 = 19100.
        Assert.Equal(19100, (int)Play.Saved(save).Element("Money"));
    }

    [Fact]
    public void ToGarageWithABoughtCarSelectedMakesItCurrent()
    {
        // With an unbought car selected the current car stays: see the buying test.
        var output = Shop(Save(20000, 200, AllBut("Police")), "click ShopManager.ChangeCar 1", "frames 20", "click ShopManager.ToGarage",
            "frames 60", "scene");
        Assert.Contains("scene GarageScene, state GARAGE", output);
        Assert.Contains("  Cars/Vaz 2106(Clone) ", output);
        Assert.DoesNotContain("  Cars/Camaro(Clone) ", output);
    }

    [Fact]
    public void ACarBoughtJustBeforeQuittingIsOwnedAtTheNextStart()
    {
        // The car's save follows the payment's within SaveScore's five seconds: the quit saves it.
        var save = Save(20000, 200, "Camaro");
        // Quits right after the purchase.
        Shop(save, "click ShopManager.BuyCar", "click DialogueWindow.Yes", "quit");
        // At the next start the last two cards are the owned ones.
        Assert.Equal(new[] { "VAZ 2106", "Camaro" }, Cards(Shop(save, "texts")).TakeLast(2));
    }

    [Fact]
    public void GoldPricesArePaidInGoldAndTooLittleIsRefused()
    {
        // 160 gold: the A8 at 150 leaves 10, too little for GazMuscle.
        var save = Save(20000, 160, AllBut("A8", "GazMuscle"));
        var output = Shop(save, "click ShopManager.BuyCar", "click DialogueWindow.Yes", "frames 10",
            "click ShopManager.BuyCar", "texts", "click DialogueWindow.Yes", "frames 100", "scene", "texts");
        Assert.Equal("GAZ Muscle", Play.Text(output, "Canvas/Shop/_currentCarNameText"));
        Assert.Contains("Canvas/Shop/Dialog Window(Clone)/_baseText: Not enough money", output);
        Assert.Equal("10", Play.Text(output, "Canvas/UpPanel/_currentACs"));
        Assert.Equal("20000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        // No dialog is open in the last scene dump.
        Assert.DoesNotContain("Dialog Window(Clone)", output.Substring(output.LastIndexOf("scene ShopScene")));
        Assert.Equal(10, (int)Play.Saved(save).Element("Gold"));
    }

    [Fact]
    public void AnAwardCarShowsTheAwardTextAndCannotBeBought()
    {
        // The second dump comes 150 frames after the first.
        var views = Shop(Save(20000, 200, AllBut("Hambry")), "scene", "texts", "frames 150", "scene", "texts")
            .Split("scene ShopScene, state SHOP");
        Assert.Equal("Hambry", Play.Text(views[1], "Canvas/Shop/_currentCarNameText"));
        Assert.Equal("This car is only won as an award", Play.Text(views[1], "Canvas/Shop/Award Car Text"));
        Assert.DoesNotContain("Canvas/Shop/Purchase", views[1]);
        // Play.Text returns null when the dump has no line for the path.
        Assert.Null(Play.Text(views[2], "Canvas/Shop/Award Car Text"));
    }

    [Fact]
    public void TestDriveIsRefusedUnderItsPrice()
    {
        // 899 is one under the 900 test drive price.
        var save = Save(899, 200, "Camaro");
        var output = Shop(save, "click ShopManager.TestDrive", "texts", "scene");
        Assert.Contains("Canvas/Shop/Dialog Window(Clone)/_baseText: Not enough money", output);
        Assert.Contains("scene ShopScene, state SHOP", output);
        Assert.DoesNotContain("Load Screen", output.Substring(output.LastIndexOf("scene ShopScene")));
        Assert.Equal(899, (int)Play.Saved(save).Element("Money"));
    }

    [Fact]
    public void BuyingKamazAnExpensiveCarAndTheLastCarUnlockTheirAchievements()
    {
        var save = Save(100000, 30, AllBut("Kamaz", "Bus"));
        var output = Shop(save, "click ShopManager.BuyCar", "click DialogueWindow.Yes", "frames 10", "texts",
            "click ShopManager.BuyCar", "click DialogueWindow.Yes", "frames 10");
        // The part before the first car name dump covers only the Kamaz purchase.
        var first = output.Substring(0, output.IndexOf("Canvas/Shop/_currentCarNameText"));
        Assert.Contains("UnlockAchievement = MORE_LOVER", first);
        Assert.DoesNotContain("UnlockAchievement = MAJOR", first);
        Assert.DoesNotContain("UnlockAchievement = COLLECTOR", first);
        Assert.Equal("Bus", Play.Text(output, "Canvas/Shop/_currentCarNameText"));
        // Buying the Bus, the last unbought car, unlocks MAJOR and COLLECTOR.
        Assert.Contains("UnlockAchievement = MAJOR", output);
        Assert.Contains("UnlockAchievement = COLLECTOR", output);
    }
}
