/*
 * Tests purchases, subscriptions and ads in two ways. Play.FromMenu runs the game on a save folder
 * and returns its output. InProcessGame boots the game inside the test process, so a test can read
 * Scores.Instance, reach StoreManager.Instance and AdDisplayer.Instance, and fire
 * SimulatePurchaseComplete. Store clicks through the shell get the unpaid answer, so grants appear
 * only after that hook. The Subscription and Date helpers build save elements with local-time XML
 * dates, which Play.EditSave inserts into a save file between runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityStub;
using Xunit;
using StoreManager = IAPButton.IAPButtonStoreManager;

/// <summary>
/// The store, subscriptions and ads. The store answers unpaid; a test that needs a completed
/// purchase runs the game in its own process and calls the stand-in's test hook itself.
/// </summary>
public class StoreTests
{
    [Fact]
    public void PacksAnswerUnpaidAndACompletedPurchaseGrantsCreditsButNotUnverifiedGold()
    {
        // The game runs in this process, so the balances can be read straight from Scores.Instance
        // before and after each step.
        using (var game = new InProcessGame())
        {
            var money = Scores.Instance.Money;
            var gold = Scores.Instance.Gold;
            // The table names the packs "new_credits_10000", ...: the buttons sell the plain ids.
            game.Run("click MainMenuManager.ToGold", "frames 30", "click gold_100/Buy:Button.onClick");
            // Completing the gold pack leaves Gold unchanged; this is the unverified-gold case.
            StoreManager.Instance.SimulatePurchaseComplete("gold_100");
            Assert.Equal(gold, Scores.Instance.Gold);
            game.Run("click MainMenuManager.ToCredits", "frames 30", "click credits_10000/Buy:Button.onClick");
            // Both buy clicks must have hit the unavailable-purchasing error. Splitting yields one
            // more piece than there are occurrences, hence the minus one.
            Assert.Equal(2, game.Output.Split("Purchase Error: PurchasingUnavailable").Length - 1);
            Assert.Equal(money, Scores.Instance.Money);

            StoreManager.Instance.SimulatePurchaseComplete("credits_10000");
            // The credits pack does pay on completion: exactly 10000 on top of the money read
            // before.
            Assert.Equal(money + 10000, Scores.Instance.Money);
            // The analytics lines carry the $0.01 price and USD currency.
            Assert.Contains("AppsFlyer event af_purchase {af_currency=USD, af_revenue=$0.01, af_quantity=1}", game.Output);
            Assert.Contains("FB app event fb_mobile_purchase {fb_content_id=gold_100, fb_currency=0.01}", game.Output);
        }
    }

    [Fact]
    public void RewardedAdAddsTheScreensAwardAndSavesItOfferWallAndCloseGiveNothing()
    {
        // An empty edit still gives a save folder whose stored Gold can be read with Play.Saved
        // after the run.
        var save = Play.EditedSave(scores => { });
        // On the gold screen, No in the reward dialog plays the rewarded ad, adding 10 gold (30 to
        // 40), which is saved. On the credits screen, Yes opens the offer wall and Close dismisses
        // it, and neither changes money.
        var output = Play.FromMenu(save, "click MainMenuManager.ToGold", "frames 30", "click GoldManager.ByReward", "texts", "click DialogueWindow.No",
            "click MainMenuManager.ToCredits", "frames 30", "click CreditsManager.ByReward", "click DialogueWindow.Yes", "click DialogueWindow.Close",
            "frames 100", "scene", "texts");
        Assert.Equal("Watch a video or complete an offer to get a reward", Play.Text(output, "Canvas/Menu/Screens/GOLD_MENU/Dialog Window(Clone)/_baseText"));
        Assert.Contains("Heyzap: showing incentivized ad (get-money)", output);
        Assert.Contains("Tapjoy: offer wall shows placement get-money", output);
        // Only the last dump is searched, so the dialog must be gone by the end.
        Assert.DoesNotContain("Dialog Window(Clone)", output.Substring(output.LastIndexOf("scene MenuScene")));
        Assert.Equal("40", Play.Text(output, "Canvas/UpPanel/_currentACs"));
        Assert.Equal("1000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("40", Play.Saved(save).Element("Gold").Value);
    }

    [Fact]
    public void ABoughtSubscriptionPaysEachWholeDayOnce()
    {
        var save = Play.NewSave();
        // The first run writes the save file that the edit below appends to.
        Play.FromMenu(save);
        // A start 1.5 days back leaves one whole day and half of the next since the last award.
        var start = DateTime.Now.AddDays(-1.5);
        Play.EditSave(save, scores => scores.Elements("NewSubscriptions").Last().AddAfterSelf(Subscription("Surprise", start, start.AddDays(7))));
        var first = Play.FromMenu(save, "frames 100", "click MainMenuManager.ToShop", "frames 30", "texts");
        // One whole day pays once, taking gold from 30 to 60.
        Assert.Equal("60", Play.Text(first, "Canvas/UpPanel/_currentACs"));
        Assert.Equal("1 active subscription(s)", Play.Text(first, "Canvas/Menu/Screens/SHOP_MENU/_activeSubscriptionText"));
        var surprise = Play.Saved(save).Elements("NewSubscriptions").Single(s => s.Element("Name").Value == "Surprise");
        // LastAwardDate moves exactly one day from the start, not to the present, so the leftover
        // half day carries over.
        Assert.Equal(start.AddDays(1), XmlConvert.ToDateTime(surprise.Element("LastAwardDate").Value, XmlDateTimeSerializationMode.Local));

        var second = Play.FromMenu(save, "frames 100", "texts");
        // The rerun pays nothing more: the half day left is not yet whole.
        Assert.Equal("60", Play.Text(second, "Canvas/UpPanel/_currentACs"));
    }

    [Fact]
    public void RemoveAdsAnswersUnpaidAndACompletedPurchaseSkipsInterstitialsAndVideos()
    {
        using (var game = new InProcessGame())
        {
            // The buy click gets the unpaid answer, so the dialog and the up panel's button stay
            // and DisableAds stays false.
            game.Run("click UpPanelManager.TryDisableAds", "texts", "click NoAdsBuy:Button.onClick", "scene");
            Assert.Equal("Remove all ads from the game forever", Play.Text(game.Output, "Canvas/Remove Ads Dialog Window(Clone)/Text"));
            Assert.Equal("$0.01", Play.Text(game.Output, "Canvas/Remove Ads Dialog Window(Clone)/NoAdsBuy/Price"));
            Assert.Contains("Canvas/Remove Ads Dialog Window(Clone) [", game.Output);
            Assert.Contains("Canvas/UpPanel/_disableAds [", game.Output);
            Assert.False(Scores.Instance.DisableAds);

            // Completing disable_ads sets the flag, and within two frames the dialog and the
            // button leave the scene.
            StoreManager.Instance.SimulatePurchaseComplete("disable_ads");
            Assert.True(Scores.Instance.DisableAds);
            game.Run("frames 2", "scene");
            var scene = game.Output.Substring(game.Output.LastIndexOf("scene MenuScene"));
            Assert.DoesNotContain("Remove Ads Dialog Window", scene);
            Assert.DoesNotContain("_disableAds", scene);

            // These are started directly on AdDisplayer. With the flag set, neither the video nor
            // the interstitial shows in 60 frames.
            AdDisplayer.Instance.StartCoroutine(AdDisplayer.Instance.ShowVideoAds("online_card", 1f));
            AdDisplayer.Instance.StartCoroutine(AdDisplayer.Instance.ShowInterstitial("derbi-victory"));
            game.Run("frames 60");
            Assert.DoesNotContain("Heyzap: showing", game.Output);
        }
    }

    [Fact]
    public void ShopPageCountsSubscriptionsItsTeasersAndMoreMoneyMoveBetweenScreens()
    {
        // The Buy teasers on the shop page lead to the gold and credits screens. The More Money
        // tabs then switch between subscriptions, boxes, credits and gold.
        var output = Play.FromMenu(Play.NewSave(), "click MainMenuManager.ToShop", "frames 30", "texts",
            "click SHOP_MENU/Gold/Buy(Clone):Button.onClick", "scene", "click SHOP_MENU/Money/Buy(Clone):Button.onClick", "scene",
            "click MoreMoneyManager.ToSubscriptions", "frames 30", "scene", "click MoreMoneyManager.ToBoxes", "scene",
            "click MoreMoneyManager.ToCredits", "scene", "click MoreMoneyManager.ToGold", "frames 30", "scene");
        Assert.Equal("No active subscription", Play.Text(output, "Canvas/Menu/Screens/SHOP_MENU/_activeSubscriptionText"));
        Assert.Equal("$0.01", Play.Text(output, "Canvas/Menu/Screens/SHOP_MENU/Gold/Buy(Clone)/Cost"));
        var scenes = output.Split("scene MenuScene, state ");
        // The six dumps arrive in order. Dumps 3 and 6 also show that the More Money animator's
        // state follows the tab.
        Assert.Equal(new[] { "GOLD_MENU", "CREDITS_MENU", "SUBSCRIPTIONS", "BOXES", "CREDITS_MENU", "GOLD_MENU" },
            scenes.Skip(1).Select(s => s.Substring(0, s.IndexOf('\n')).Trim()));
        Assert.Contains("Canvas/Menu/Screens/More Money [Transform, MoreMoneyManager, Animator SUBSCRIPTIONS]", scenes[3]);
        Assert.Contains("Canvas/Menu/Screens/More Money [Transform, MoreMoneyManager, Animator GOLD_MENU]", scenes[6]);
    }

    [Fact]
    public void WatchAdsGoesBackAndInterstitialsAndVideosMuteTheGameWhileTheyShow()
    {
        using (var game = new InProcessGame())
        {
            // OnWatchAds on the gold screen plays the not-used rewarded ad and returns to the main
            // menu.
            game.Run("click MainMenuManager.ToGold", "frames 30", "click MainMenuManager.OnWatchAds", "frames 30", "scene");
            Assert.Contains("Heyzap: showing incentivized ad (not-used)", game.Output);
            Assert.Contains("scene MenuScene, state MAIN_MENU", game.Output);

            // After 20 frames the video has not shown yet; the regex below proves that it shows
            // later.
            AdDisplayer.Instance.StartCoroutine(AdDisplayer.Instance.ShowVideoAds("online_card", 1f));
            game.Run("frames 20");
            Assert.DoesNotContain("showing video", game.Output);
            game.Run("frames 20");
            AdDisplayer.Instance.StartCoroutine(AdDisplayer.Instance.ShowInterstitial("derbi-victory"));
            // Each ad mutes sound and music when it shows and gives them back when it hides.
            foreach (var ad in new[] { @"video ad \(online_card\)\s+Event: AdVideo", @"interstitial ad \(derbi-victory\)\s+Event: AdInterstial" })
            {
                // After Hide, the negative lookahead requires the sound mixer to be anything but
                // -80, that is, given back.
                Assert.Matches("showing " + ad + @" = Show\s+Mute sound\s+\[audio\] mixer SoundEfx = -80\s+\[audio\] mixer MusicEfx = -80\s+"
                    + @"Event: Ad\w+ = Hide\s+Mute sound\s+\[audio\] mixer SoundEfx = (?!-80)", game.Output);
            }
        }
    }

    /// <summary>
    /// Builds one subscription element in the save's shape. LastAwardDate starts at the start date,
    /// so whole days are counted from there.
    /// </summary>
    private static XElement Subscription(string name, DateTime start, DateTime end)
    {
        return new XElement("NewSubscriptions", new XElement("Name", name), new XElement("Buyed", "true"), new XElement("StartDate", Date(start)),
            new XElement("EndDate", Date(end)), new XElement("LastAwardDate", Date(start)));
    }

    private static string Date(DateTime date)
    {
        // Local mode matches how the test parses LastAwardDate back, so it compares equal with
        // values built from DateTime.Now.
        return XmlConvert.ToString(date, XmlDateTimeSerializationMode.Local);
    }
}

/// <summary>The branches the store rests on: subscription days and expiry, a failed ad, DisableAds.</summary>
public class StoreRulesTests
{
    [Fact]
    public void SubscriptionsAreSeededExpiredOnesEndAndADayNotYetWholeWaits()
    {
        // The dates below are fixed from this one instant.
        var now = DateTime.Now;
        // With the list cleared before the start, the three seeded entries, none bought, come from
        // the game itself.
        using (var game = new InProcessGame(scores => scores.Subscriptions.Clear()))
        {
            Assert.Equal(new[] { "subs_30day", "subs_365day", "subs_forever" }, Scores.Instance.Subscriptions.Select(s => s.Name));
            Assert.DoesNotContain(Scores.Instance.Subscriptions, s => s.Buyed);

            var gold = Scores.Instance.Gold;
            // This entry ended half a day ago, 2.5 days after its last award, so two whole days
            // fall before its end.
            Scores.Instance.Subscriptions[0] = new Subscription
            {
                Name = "new_subs_30day", Buyed = true, StartDate = now.AddDays(-30.5), EndDate = now.AddDays(-0.5), LastAwardDate = now.AddDays(-2.5),
            };
            // This entry started half a day ago, so not a single whole day has passed.
            Scores.Instance.Subscriptions[1] = new Subscription
            {
                Name = "subs_365day", Buyed = true, StartDate = now.AddDays(-0.5), EndDate = now.AddDays(364.5), LastAwardDate = now.AddDays(-0.5),
            };
            game.Run("frames 10");
            // 60 is the two whole days of the first entry at 30 each. That entry is then unbought,
            // while the second pays nothing and keeps its LastAwardDate.
            Assert.Equal(gold + 60, Scores.Instance.Gold);
            Assert.False(Scores.Instance.Subscriptions[0].Buyed);
            Assert.True(Scores.Instance.Subscriptions[1].Buyed);
            Assert.Equal(now.AddDays(-0.5), Scores.Instance.Subscriptions[1].LastAwardDate);

            // A subscription bought on its screen is reported to analytics.
            game.Run("click MainMenuManager.ToSubscriptions", "frames 30");
            // The purchase is completed while the subscriptions screen is open, and analytics
            // records it as a Subscriptions content type.
            StoreManager.Instance.SimulatePurchaseComplete("subs_30day");
            Assert.Contains("AppsFlyer event af_purchase {af_content_id=subs_30day, af_content_type=Subscriptions, af_revenue=0.01, af_currency=USD}",
                game.Output);
        }
    }

    [Fact]
    public void WithAdsDisabledARewardedAdStillPlaysAndOneThatFailsGivesNothing()
    {
        // DisableAds is set in the save, yet the rewarded ad still plays.
        var save = Play.EditedSave(scores => scores.Element("DisableAds").Value = "true");
        // Nothing was fetched at the start: the first ad fails and the dialog stays; the failed show fetches the next.
        var output = Play.FromMenu(save, "click MainMenuManager.ToCredits", "frames 30", "click CreditsManager.ByReward", "click DialogueWindow.No",
            "frames 100", "texts", "click DialogueWindow.No", "frames 100", "scene", "texts");
        // The failed event must come before the successful show. Money is 1000 in the text dump
        // before the first scene and 2000 at the end, so only the second No paid, adding 1000.
        var failed = output.IndexOf("Event: AdIncentivized = Failed");
        Assert.True(failed > 0 && failed < output.IndexOf("Heyzap: showing incentivized ad (get-money)"));
        Assert.Equal("1000", Play.Text(output.Substring(0, output.IndexOf("scene MenuScene")), "Canvas/UpPanel/_currentMoney"));
        Assert.Equal("2000", Play.Text(output, "Canvas/UpPanel/_currentMoney"));
        Assert.DoesNotContain("Dialog Window(Clone)", output.Substring(output.LastIndexOf("scene MenuScene")));
    }
}

/// <summary>
/// The game in this process, booted to the main menu with the default scores, and its output: the way
/// for a test to complete a purchase through the store stand-in's test hook.
/// </summary>
internal sealed class InProcessGame : IDisposable
{
    /// <summary>
    /// The console writer in place before the game starts, put back on Dispose.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();

    public InProcessGame(Action<Scores> prepare = null)
    {
        // All Console output, including what the game prints, goes into the buffer that Output
        // returns.
        Console.SetOut(_output);
        // Scores keeps the save path it first sees: let it be the folder of ScoresTests (which deletes its file first) and keep it.
        var folder = ScoresTests.Folder;
        // Every in-process game loads the default scores text from Resources. The caller may then
        // change it before it becomes Scores.Instance.
        var scores = Scores.Load(File.ReadAllText(Path.Combine(Program.ProjectRoot(), "Resources", "MyGameScoresDefault.txt")));
        prepare?.Invoke(scores);
        Scores.Instance = scores;
        Shell.Start(Program.ProjectRoot(), folder);
        // 300 frames pass before the constructor returns, so a test's first commands run after
        // that much start-up.
        Host.Frames(300);
    }

    public string Output => _output.ToString();

    public void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            // Every command writes into the same buffer, so Output grows across all Run calls.
            Shell.Execute(command, _output);
        }
    }

    public void Dispose()
    {
        // The host is reset and Scores.Instance cleared, so the next in-process game boots with
        // its own scores.
        Host.Reset();
        Scores.Instance = null;
        Console.SetOut(_console);
    }
}
