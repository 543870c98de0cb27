/*
 * Drives the store screen through clicks and checks that each purchase shows up the same way in
 * the inventory, the on-screen counts, the resource and statistics singletons and the saved game
 * data. The helpers read which tab toggle is on and the coin balance. The tests cover a power-up
 * bought with coins, refused buys, the paid premium pack and which sub-tab the store tab restores.
 * The last test also checks that handlers on the storeTabOpened event do not pile up after the
 * main menu scene is reloaded.
 */
using System;
using System.Reflection;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Commands.Find returns the named object, and the Toggle's isOn shows the selected tab. Find
    /// throws ArgumentException when the name is absent, as the Weapons test shows, so call this
    /// only on tabs that are in view.
    /// </summary>
    static bool IsOn(string tab)
    {
        return Commands.Find(tab).GetComponent<Toggle>().isOn;
    }

    static int Coins()
    {
        return StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID);
    }

    [Fact]
    public void StoreButtonOpensOnCoinPacksAndBuysAPowerUpWithCoins()
    {
        // 250 coins go in, and the double damage buy costs 100, so 250 − 100 = 150 is expected
        // wherever coins are tracked, and 100 in STAT_COINS_SPENT.
        StoreInventory.GiveItem(StoreAssets.COINS_ITEM_ID, 250);
        Click("StoreButton");
        Assert.True(IsOn("Tab_CoinPacks"));
        Assert.Equal("$0.99", Text("Buy_coin_pack_1"));

        Click("Tab_PowerUps");
        Assert.Equal("0", Text("Count_double_damage_upg"));
        Click("Buy_double_damage_upg");
        Assert.Equal("1", Text("Count_double_damage_upg"));
        // One purchase must agree across the inventory, ResourceManager and GameDataManager's
        // currency record, with the item record's balance at 1.
        Assert.Equal(150, Coins());
        Assert.Equal(150, ResourceManager.Instance.Coins);
        Assert.Equal(100, GameStatistics.Instance.GetStatValue("STAT_COINS_SPENT"));
        Assert.Equal(150, GameDataManager.Instance.GetAllCurrencyData().Find(c => c.soomlaCurrencyID == StoreAssets.COINS_ITEM_ID).balance);
        Assert.Equal(1, GameDataManager.Instance.GetAllVirtualItemsData().Find(v => v.soomlaVirtualItemID == StoreAssets.DOUBLE_DAMAGE_ID).balance);
    }

    [Fact]
    public void ShortOfCoinsOrUnpaidBuysNothing()
    {
        StoreInventory.GiveItem(StoreAssets.COINS_ITEM_ID, 500);
        Click("StoreButton");
        // With no paid answer from the market, the real-money coin pack fails and the 500 coins
        // stay as they were.
        Click("Buy_coin_pack_1");
        Assert.Contains("Message: Purchase Failed: coin pack 1", Commands.Texts());
        Assert.Equal(500, Coins());

        Click("Tab_PowerUps");
        // "Not enough coins!" with 500 in hand means the meteor strike costs more than 500, and
        // the shown count of 3 does not move.
        Click("Buy_meteor_strike");
        Assert.Contains("Message: Not enough coins!", Commands.Texts());
        Assert.Equal("3", Text("Count_meteor_strike"));
        Assert.Equal(500, Coins());
        Assert.Equal(0, GameStatistics.Instance.GetStatValue("STAT_COINS_SPENT"));

        Click("Tab_Scanners");
        Click("Buy_scanner_small_pack");
        Assert.Contains("Message: Purchase Failed: A pack of 5 small scanners", Commands.Texts());
        Assert.Equal("0", Text("Count_scanner_small"));
    }

    [Fact]
    public void PaidMarketGivesPremiumOncePacksTheirGood()
    {
        // The market is set to answer paid before the premium buy, so this buy and the later
        // scanner pack succeed where they failed in the previous test.
        MarketStandIn.AnswerPaidForTest(true);
        GameManager.Instance.OpenStoreWithTab(StoreUI.StoreTabs.GoPremium);
        Assert.True(IsOn("Tab_Store"));
        Click("Buy_go_premium");
        string[] texts = Commands.Texts();
        Assert.Contains("Message: <color=yellow>Purchased Premium Pack!</color>", texts);
        Assert.Contains("Message: <color=lime>Unlocked new Weapons!</color>", texts);
        Assert.Contains("Message: <color=lime>Unlocked a new Planetary System!</color>", texts);
        Assert.Equal(1, StoreInventory.GetItemBalance(StoreAssets.GO_PREMIUM_ID));
        // The price label still shows right after the buy and turns to Owned only after about a
        // second, so the wait must stay above 1 s.
        Assert.Contains("Buy_go_premium: $4.99", Commands.Texts());
        Wait(1.1f);
        Assert.Contains("Owned_go_premium: Owned", Commands.Texts());
        Assert.DoesNotContain("Buy_go_premium: $4.99", Commands.Texts());

        Click("Tab_Scanners");
        Click("Buy_scanner_small_pack");
        Assert.Equal("5", Text("Count_scanner_small"));
        Assert.Contains("Message: Purchased A pack of 5 small scanners", Commands.Texts());

        Click("CloseStoreButton");
        // After the store is closed and reopened, the Owned state is read from the stored balance
        // rather than left over from the last screen.
        GameManager.Instance.OpenStoreWithTab(StoreUI.StoreTabs.GoPremium);
        Assert.Contains("Owned_go_premium: Owned", Commands.Texts());
        Assert.DoesNotContain("Buy_go_premium: $4.99", Commands.Texts());
    }

    [Fact]
    public void StoreTabFallsBackToCoinPacksOnlyWhenNoSubTabIsOn()
    {
        GameManager.Instance.OpenStoreWithTab(StoreUI.StoreTabs.Weapons);
        Assert.True(IsOn("Tab_Weapons"));
        // The Weapons tab is not under the Store tab, so the coin pack sub-tab is absent and Find
        // throws.
        Assert.Throws<System.ArgumentException>(() => Commands.Find("Tab_CoinPacks"));
        Click("Tab_Store");
        Assert.True(IsOn("Tab_CoinPacks"));

        Click("Tab_Scanners");
        Click("Tab_Weapons");
        Click("Tab_Store");
        // While the store stays open, going back to the Store tab restores the last sub-tab chosen
        // instead of coin packs.
        Assert.True(IsOn("Tab_Scanners"));
        Assert.False(IsOn("Tab_CoinPacks"));

        Click("CloseStoreButton");
        Click("StoreButton");
        // Closing the store and opening it from StoreButton resets the sub-tab to coin packs.
        Assert.True(IsOn("Tab_CoinPacks"));
        Assert.False(IsOn("Tab_Scanners"));

        // The tabs of a store gone with its scene are no longer told of opened tabs.
        Func<int> handlers = () => ((Delegate)typeof(StoreUI).GetField("storeTabOpened", BindingFlags.NonPublic | BindingFlags.Static)
            .GetValue(null)).GetInvocationList().Length;
        // The private static field is read by reflection. If it is renamed, GetField returns null
        // and the call throws NullReferenceException. If the handler count grew after the reload,
        // the old scene's tabs would still be subscribed.
        int tabs = handlers();
        LevelLoader.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Menu, false);
        // This short wait gives the level load time to finish before the store is opened again.
        Wait(0.1f);
        Click("StoreButton");
        Assert.Equal(tabs, handlers());
    }
}
