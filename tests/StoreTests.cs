/*
 * Runs the in-app store and the diamonds-for-gold trade through the booted game. TestStore gets an
 * offer, and optionally a payment, before World.Boot, then the store is shown and a frame run so
 * the cards fill in, and buttons are clicked by their scene path. Dispose resets TestStore and
 * restores Scenes.statsUrl after each test, since both are static and one test points the stats
 * URL at a local HttpListener. Results are read from GameManager balances, PlayerPrefs, card texts
 * and the lines the game printed into World.Lines.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : IDisposable
{
    /// <summary>
    /// Product id of the limited pack; the tests also read it as the PlayerPrefs key for that pack,
    /// which stays 0 while it is unsold.
    /// </summary>
    const string Left = "diamond.left.starterpack";
    /// <summary>
    /// Path prefix for store cards, so Card + "StoreItem/txtGold" finds
    /// "UIStore/panelStore/StoreItem/txtGold".
    /// </summary>
    const string Card = "UIStore/panelStore/";
    /// <summary>
    /// Captured when the test instance is built, before any test changes it, so Dispose can put it
    /// back.
    /// </summary>
    readonly string statsUrl = Scenes.statsUrl;

    public void Dispose()
    {
        TestStore.Reset();
        Scenes.statsUrl = statsUrl;
    }

    static string Text(string path)
    {
        return World.Find<Text>(path).text;
    }

    static void Click(string path)
    {
        GameObject go = World.Find<Transform>(path).gameObject;
        // Prefers the Button and falls back to the EventTrigger; unlike World.Click, pending Start
        // calls are not run first.
        IPointerClickHandler handler = (IPointerClickHandler)go.GetComponent<Button>() ?? go.GetComponent<EventTrigger>();
        handler.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    static void ShowStore()
    {
        UIStoreHandle.Instance.OnShow();
        // One frame lets the cards fill in before their texts are read.
        Engine.Frames(1);
    }

    [Fact]
    public void StoreShowsCardsWithFallbackPricesAndTagsAndTheUnpaidStoreGrantsNothing()
    {
        World.Boot(("Story", 1));
        ShowStore();

        Assert.Equal("+50", Text(Card + "StoreItem/txtGold"));
        Assert.Equal("Small Pack", Text(Card + "StoreItem/txtPackName"));
        Assert.Equal("0.99", Text(Card + "StoreItem/txtPrice"));
        Assert.Equal("USD", Text(Card + "StoreItem/txtCurrencyCode"));
        Assert.Equal("Packs/diamond.smallpack", World.Find<Image>(Card + "StoreItem/imgIconPack").sprite.name);
        Assert.Equal("+1,500 Diamonds", Text(Card + "IAPHugePack/txtGold"));
        Assert.Equal("Best Sale", Text(Card + "IAPHugePack/ItemTag/txtItemTag"));
        Assert.Equal("19.99", Text(Card + "IAPHugePack/txtPrice"));
        Assert.Equal("1 Left", Text(Card + "IAPLeftPack/ItemTag/txtItemTag"));
        Assert.Equal("Hot Pack", Text(Card + "IAPHotPack/txtTag"));
        Assert.Equal("4.99", Text(Card + "IAPHotPack/txtPrice"));

        // With no offer and no payment, none of the three clicks grants anything: diamonds stay at
        // the starting 100 and the left pack's pref stays 0.
        Click(Card + "IAPLeftPack/btnBuy");
        Click(Card + "StoreItem/btnBuy");
        Click(Card + "IAPHotPack/btnBuy");

        Assert.Equal(100, GameManager.Instance.diamond);
        Assert.Contains("Purchase failed: the store is not initialized, " + Left, World.Lines);
        Assert.Contains("Purchase failed: the store is not initialized, hotpack", World.Lines);
        Assert.Equal(0, PlayerPrefs.GetInt(Left));
    }

    [Fact]
    public void PaidPurchaseGrantsOnceAndMarksTheLeftPackSold()
    {
        // Offer is registered before Boot so the store starts with it; without Pay, as in the
        // refused-payment test, the purchase ends with PaymentDeclined.
        TestStore.Offer(Left, 2.49m, "EUR");
        TestStore.Pay();
        World.Boot(("Story", 1));
        ShowStore();
        Assert.Equal("EUR", Text(Card + "IAPLeftPack/txtCurrencyCode"));
        Assert.Equal("2", Text(Card + "IAPLeftPack/txtPrice"));

        Click(Card + "IAPLeftPack/btnBuy");
        // The frame lets the first purchase finish, so the second click meets a sold pack: 100 +
        // 300 = 400 diamonds, saved under the Diamond pref, with exactly one completion line.
        Engine.Frames(1);
        Click(Card + "IAPLeftPack/btnBuy");

        Assert.Equal(400, GameManager.Instance.diamond);
        Assert.Equal(400, PlayerPrefs.GetInt("Diamond"));
        Assert.Equal("Sold", Text(Card + "IAPLeftPack/ItemTag/txtItemTag"));
        Assert.False(World.Find<Button>(Card + "IAPLeftPack/btnBuy").gameObject.activeSelf);
        Assert.Single(World.Lines.FindAll(line => line == "Purchase complete: " + Left));
    }

    [Fact]
    public void PaidHotPackShowsSoldWithItsDaysLeft()
    {
        TestStore.Offer("hotpack", 4.99m, "USD");
        TestStore.Pay();
        World.Boot(("Story", 1));
        ShowStore();

        Click(Card + "IAPHotPack/btnBuy");
        Engine.Frames(1);

        // The hot pack's grant traced the same way: 100 + 500 = 600 diamonds.
        Assert.Equal(600, GameManager.Instance.diamond);
        Assert.Equal("Sold", Text(Card + "IAPHotPack/txtTag"));
        Assert.Equal("7 Days left", Text(Card + "IAPHotPack/txtCounter"));
        Assert.False(World.Find<Button>(Card + "IAPHotPack/btnBuy").enabled);
    }

    [Fact]
    public void RefusedPaymentGrantsNothingAndLeavesThePackUnsold()
    {
        TestStore.Offer(Left, 1.99m, "USD");
        World.Boot(("Story", 1));
        ShowStore();

        Click(Card + "IAPLeftPack/btnBuy");
        Engine.Frames(1);

        Assert.Equal(100, GameManager.Instance.diamond);
        Assert.Equal(0, PlayerPrefs.GetInt(Left));
        Assert.Equal("1 Left", Text(Card + "IAPLeftPack/ItemTag/txtItemTag"));
        Assert.Contains("Purchase failed: " + Left + ", PaymentDeclined", World.Lines);
    }

    [Fact]
    public void GoldTradeSpendsDiamondsAddsGoldOnScreenAndReportsThePack()
    {
        using (HttpListener stats = new HttpListener())
        {
            string url = "http://127.0.0.1:" + FreePort() + "/";
            stats.Prefixes.Add(url);
            stats.Start();
            // The task reads the first request body as form text and closes the response so the
            // game's request can finish.
            Task<string> received = stats.GetContextAsync().ContinueWith(t =>
            {
                string form = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
                t.Result.Response.Close();
                return form;
            });
            // Set before Boot so the booted game reports to the local listener.
            Scenes.statsUrl = url;
            World.Boot(("Story", 1));
            World.Find<UIEquipPanel>("UIEquipPanel").OnShow(FocusPanel.WEAPON);
            World.Find<UIEquipPanel>("UIEquipPanel").OnShowChangeGold();
            Assert.Equal("+1,000 gold for 10 diamonds", Text("UIBuyGold/panelBuyGold/Pack0"));

            // Pack 0 costs 10 diamonds for 1,000 gold, so 100 - 10 = 90 diamonds and 3000 + 1000 =
            // 4000 gold, with the equip panel labels refreshed.
            UIBuyGoldController.Instance.OnBuyGoldPack(0);

            Assert.Equal(90, GameManager.Instance.diamond);
            Assert.Equal(4000, GameManager.Instance.gold);
            Assert.Equal("4,000", Text("UIEquipPanel/lbGold"));
            Assert.Equal("90", Text("UIEquipPanel/lbDiamond"));
            // Frames let the report go out; Wait bounds the test at five seconds if nothing
            // arrives.
            Engine.Frames(5);
            Assert.True(received.Wait(5000));
            Assert.Contains("pack=gold.pack1", received.Result);
        }
    }

    [Fact]
    public void GoldTradeBuysNothingWhenDiamondsAreShort()
    {
        // 5 diamonds is below the pack's cost of 10, so neither balance moves and a notice is
        // printed.
        World.Boot(("Story", 1), ("Diamond", 5));
        UIBuyGoldController.Instance.OnShow();

        UIBuyGoldController.Instance.OnBuyGoldPack(0);

        Assert.Equal(5, GameManager.Instance.diamond);
        Assert.Equal(3000, GameManager.Instance.gold);
        Assert.Contains("Not enough diamonds for gold.pack1", World.Lines);
    }

    static int FreePort()
    {
        // Port 0 makes the system pick a free loopback port, which is read back and released for
        // the HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
