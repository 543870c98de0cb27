/*
 * Builds the store prefab as an object tree whenever the engine asks for the "UI/Store" path.
 * Build makes the StoreUI root, fills its two tab lists through Tab, and nests the sub-tab group
 * inside the Store main tab's page. Every buy button starts in BuyButton, then CoinGood or
 * MarketItem wires its click to the matching purchase method. Good and Lifetime wrap a finished
 * button with a count label or an ownership check.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store (UI/Store): the main tabs and the Store sub-tabs, each showing its page while on, and on each page a
/// buy button per product of StoreAssets named "Buy_" + its id. Market-priced buttons are Initialized so their
/// StoreBuyHelper shows the market price when enabled; coin-priced ones carry their coin price.
/// </summary>
public static class StoreLayout
{
    public static void Register()
    {
        // Build is passed here, not called, so every request for the path gets a fresh tree from
        // it.
        Layout.Prefab("UI/Store", Build);
    }

    static GameObject Build()
    {
        StoreUI store = Layout.Child<StoreUI>(null, "Store");
        // Tab fills both lists as it makes toggles: two main tabs and five Store sub-tabs.
        store.mainTabs = new List<Toggle>();
        store.storeTabs = new List<Toggle>();
        Layout.Button(store.gameObject, "CloseStoreButton", "Close", store.CloseStore);
        ToggleGroup main = Layout.Child<ToggleGroup>(store.gameObject, "MainTabs");
        GameObject storePage = Tab(store.mainTabs, main, StoreUI.StoreTabs.Store, store.gameObject);
        Tab(store.mainTabs, main, StoreUI.StoreTabs.Weapons, store.gameObject);
        // The sub-tab group lives on the Store page, so its tabs and pages are inactive whenever
        // that page is hidden.
        ToggleGroup sub = Layout.Child<ToggleGroup>(storePage, "SubTabs");

        GameObject page = Tab(store.storeTabs, sub, StoreUI.StoreTabs.PowerUps, storePage);
        Good(CoinGood(page, StoreAssets.DOUBLE_DAMAGE_UPG, StoreAssets.UPGRADE_COST_DD));
        Good(CoinGood(page, StoreAssets.DOUBLE_RATE_UPG, StoreAssets.UPGRADE_COST_DR));
        Good(CoinGood(page, StoreAssets.SHIELD_UPG, StoreAssets.UPGRADE_COST_SHIELD));
        Good(CoinGood(page, StoreAssets.METEOR_STRIKE, StoreAssets.METEOR_STRIKE_COST));

        page = Tab(store.storeTabs, sub, StoreUI.StoreTabs.CoinPacks, storePage);
        // Each currency pack gets a market button but, unlike the scanners, no count label.
        foreach (VirtualCurrencyPack pack in new StoreAssets().GetCurrencyPacks())
        {
            MarketItem(page, pack);
        }

        page = Tab(store.storeTabs, sub, StoreUI.StoreTabs.Scanners, storePage);
        // The single scanners are goods with a count; the packs below only get a market button.
        Good(MarketItem(page, StoreAssets.SCANNER_SMALL));
        Good(MarketItem(page, StoreAssets.SCANNER_MEDIUM));
        Good(MarketItem(page, StoreAssets.SCANNER_LARGE));
        MarketItem(page, StoreAssets.SCANNER_SMALL_PACK);
        MarketItem(page, StoreAssets.SCANNER_MEDIUM_PACK);
        MarketItem(page, StoreAssets.SCANNER_LARGE_PACK);

        page = Tab(store.storeTabs, sub, StoreUI.StoreTabs.GoPremium, storePage);
        Lifetime(page, StoreAssets.GO_PREMIUM);
        page = Tab(store.storeTabs, sub, StoreUI.StoreTabs.DoubleCoins, storePage);
        Lifetime(page, StoreAssets.DOUBLE_COINS);
        // Double XP shares the DoubleCoins page rather than having a tab of its own.
        Lifetime(page, StoreAssets.DOUBLE_XP);
        return store.gameObject;
    }

    /// <summary>
    /// A tab toggle with its StoreUITab in the group, and its page, shown while the tab is on.
    /// </summary>
    static GameObject Tab(List<Toggle> tabs, ToggleGroup group, StoreUI.StoreTabs type, GameObject parent)
    {
        Toggle tab = Layout.Toggle(group.gameObject, "Tab_" + type, type.ToString(), group);
        tab.gameObject.AddComponent<StoreUITab>().tabType = type;
        tabs.Add(tab);
        GameObject page = Layout.Child(parent, type + "Page");
        // Pages start hidden; the toggle's value is passed straight to SetActive, so the page
        // simply follows the tab's on state.
        page.SetActive(false);
        tab.onValueChanged.AddListener(page.SetActive);
        return page;
    }

    static StoreBuyHelper BuyButton(GameObject parent, PurchasableVirtualItem item)
    {
        StoreBuyHelper helper = Layout.Child<StoreBuyHelper>(parent, "Buy_" + item.ItemId);
        helper.prod_id = item.ItemId;
        // The price Text sits on the button object itself, so it is listed under the "Buy_" + id
        // name.
        helper.priceField = helper.gameObject.AddComponent<Text>();
        helper.icon = Layout.Child<Image>(helper.gameObject, "Icon");
        helper.descriptionField = Layout.Label(helper.gameObject, "Description", item.Description);
        return helper;
    }

    static StoreBuyHelper CoinGood(GameObject page, PurchasableVirtualItem item, int cost)
    {
        StoreBuyHelper helper = BuyButton(page, item);
        // A cost of 500 would read "500 Coins"; this text is written once, at build time.
        helper.priceField.text = cost + " Coins";
        helper.gameObject.AddComponent<Button>().onClick.AddListener(helper.BuyVirtualItem);
        return helper;
    }

    static StoreBuyHelper MarketItem(GameObject page, PurchasableVirtualItem item)
    {
        StoreBuyHelper helper = BuyButton(page, item);
        // No price text is written here, unlike CoinGood.
        helper.Initialized = true;
        helper.gameObject.AddComponent<Button>().onClick.AddListener(helper.BuyMarketItem);
        return helper;
    }

    /// <summary>
    /// The good's count on its button.
    /// </summary>
    static void Good(StoreBuyHelper helper)
    {
        // The label is named per product id and starts empty; StoreVirtualGood is handed the
        // label's GameObject, not its Text.
        helper.gameObject.AddComponent<StoreVirtualGood>().ItemCount = Layout.Label(helper.gameObject, "Count_" + helper.prod_id, string.Empty).gameObject;
    }

    /// <summary>
    /// A lifetime item: its buy button, or "Owned" once bought.
    /// </summary>
    static void Lifetime(GameObject page, PurchasableVirtualItem item)
    {
        UILifeTimeVGCheck check = Layout.Child<UILifeTimeVGCheck>(page, "Item_" + item.ItemId);
        check.lifeTimeVGID = item.ItemId;
        // The market button is built inside the check object, and the Owned label beside it rather
        // than within it, so hiding the button leaves the label in place.
        check.ObjectToHideOnAlreadyPurchased = MarketItem(check.gameObject, item).gameObject;
        check.TextToShowOnAlreadyPurchased = Layout.Label(check.gameObject, "Owned_" + item.ItemId, "Owned");
    }
}
