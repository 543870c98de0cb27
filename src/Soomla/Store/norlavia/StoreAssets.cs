/*
 * Defines the store catalog given to Soomla. It declares the item and product IDs, names and
 * prices, and builds static objects for three currencies, five coin packs bought with real money,
 * and single-use goods bought with coins or through the market. It also builds packs of five
 * scanners and lifetime goods. The IStoreAssets methods return these objects in arrays. Static
 * field initializers run in textual order, so each ID string must stay declared above the objects
 * that use it, or it would still be null when they are built.
 */
using Soomla.Store;

namespace Soomla.Store.norlavia
{
    ////////////////////////////////////
    //
    // Prices of items
    //
    public class StoreAssets : IStoreAssets
    {
        //
        // Currency & Item IDs
        //
        public enum InAppProdcutIDConstants
        {
            /// <summary>
            /// These enum names match the coin pack product ID strings declared below.
            /// </summary>
            coin_pack_1,
            coin_pack_2,
            coin_pack_3,
            coin_pack_4,
            coin_pack_5
        }

        public enum NameConstants
        {
            DoubleDamageUPG,
            DoubleRateUPG,
            ShieldUPG,
            Coins,
            XP,
            SkillPoint,
            ResourceScannerS,
            ResourceScannerM,
            ResourceScannerL,
            MeteorStrike
        }

        /// <summary>
        /// COINS_ITEM_ID is the currency that coin packs credit and that coin-priced goods spend.
        /// </summary>
        public static string COINS_ITEM_ID = "coins_gold";
        public static string XP_ID = "XP";
        public static string SKILL_POINT_ID = "skill_point";

        //
        // SOOMLA Coins - Coin Packs
        //
        public static string COIN_PACK_1_PRODUCT_ID = "coin_pack_1";
        /// <summary>
        /// Each product ID also serves as the pack's item ID and as its market product ID.
        /// </summary>
        public static string COIN_PACK_2_PRODUCT_ID = "coin_pack_2";
        public static string COIN_PACK_3_PRODUCT_ID = "coin_pack_3";
        public static string COIN_PACK_4_PRODUCT_ID = "coin_pack_4";
        public static string COIN_PACK_5_PRODUCT_ID = "coin_pack_5";

        //
        // SOOMLA UPGRADES/POWER-UPS - MarketItems
        //
        public static string SCANNER_SMALL_ID = "scanner_small";
        public static string SCANNER_MEDIUM_ID = "scanner_medium";
        public static string SCANNER_LARGE_ID = "scanner_large";
        public static string SCANNER_SMALL_PACK_ID = "scanner_small_pack";
        public static string SCANNER_MEDIUM_PACK_ID = "scanner_medium_pack";
        public static string SCANNER_LARGE_PACK_ID = "scanner_large_pack";
        public static string DOUBLE_DAMAGE_ID = "double_damage_upg";
        public static string DOUBLE_RATE_ID = "double_rate_upg";
        public static string SHIELD_ID = "shield_upg";
        public static string METEOR_STRIKE_ID = "meteor_strike";

        public static string GO_PREMIUM_ID = "go_premium";
        public static string DOUBLE_COINS_ID = "double_coins";
        public static string DOUBLE_XP_ID = "double_xp";

        public static string COIN_PACK_1_NAME = "Coin Pack 1";
        public static string COIN_PACK_2_NAME = "Coin Pack 2";
        public static string COIN_PACK_3_NAME = "Coin Pack 3";
        public static string COIN_PACK_4_NAME = "Coin Pack 4";
        public static string COIN_PACK_5_NAME = "Coin Pack 5";

        public static string DDPACK_PACK_NAME = "Double Damage Pack";
        public static string DRPACK_PACK_NAME = "Double Rate Pack";

        public enum InAppProductType
        {
            CurrencyPack,
            MarketItem
        }

        /// <summary>
        /// Coin prices charged by the PurchaseWithVirtualItem goods below.
        /// </summary>
        public static int UPGRADE_COST_DD = 100;
        public static int UPGRADE_COST_DR = 100;
        public static int UPGRADE_COST_SHIELD = 125;
        public static int METEOR_STRIKE_COST = 750;

        /** Virtual Currencies **/

        public static VirtualCurrency COINS_GOLD = new VirtualCurrency(
            NameConstants.Coins.ToString(),
            "Gold Coin",
            COINS_ITEM_ID
        );

        /// <summary>
        /// XP and skill points are held as virtual currencies beside coins.
        /// </summary>
        public static VirtualCurrency XP = new VirtualCurrency(
            NameConstants.XP.ToString(),
            "Experience Point",
            XP_ID
        );

        public static VirtualCurrency SKILL_POINT = new VirtualCurrency(
            "Skill Point",
            "Skill Point",
            SKILL_POINT_ID
        );

        //
        // Currency Packs
        //
        public static VirtualCurrencyPack COIN_PACK_1 = new VirtualCurrencyPack(
            COIN_PACK_1_NAME,
            "coin pack 1",
            COIN_PACK_1_PRODUCT_ID,
            1500,
            COINS_ITEM_ID,
            new PurchaseWithMarket(COIN_PACK_1_PRODUCT_ID, .99)
        );

        /// <summary>
        /// Each pack gives a coin amount for a market price. Coins per unit of price rise with pack
        /// size: pack 1 gives about 1515 (1500 / 0.99), pack 2 about 2513 (5000 / 1.99), and pack 5
        /// about 5003 (75000 / 14.99).
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_2 = new VirtualCurrencyPack(
            COIN_PACK_2_NAME,
            "coin pack 2",
            COIN_PACK_2_PRODUCT_ID,
            5000,
            COINS_ITEM_ID,
            new PurchaseWithMarket(COIN_PACK_2_PRODUCT_ID, 1.99)
        );

        public static VirtualCurrencyPack COIN_PACK_3 = new VirtualCurrencyPack(
            COIN_PACK_3_NAME,
            "coin pack 3",
            COIN_PACK_3_PRODUCT_ID,
            12500,
            COINS_ITEM_ID,
            new PurchaseWithMarket(COIN_PACK_3_PRODUCT_ID, 3.99)
        );

        public static VirtualCurrencyPack COIN_PACK_4 = new VirtualCurrencyPack(
            COIN_PACK_4_NAME,
            "coin pack 4",
            COIN_PACK_4_PRODUCT_ID,
            30000,
            COINS_ITEM_ID,
            new PurchaseWithMarket(COIN_PACK_4_PRODUCT_ID, 9.99)
        );

        public static VirtualCurrencyPack COIN_PACK_5 = new VirtualCurrencyPack(
            COIN_PACK_5_NAME,
            "coin pack 5",
            COIN_PACK_5_PRODUCT_ID,
            75000,
            COINS_ITEM_ID,
            new PurchaseWithMarket(COIN_PACK_5_PRODUCT_ID, 14.99)
        );

        /** Virtual Goods **/

        public static VirtualGood DOUBLE_DAMAGE_UPG = new SingleUseVG(
            NameConstants.DoubleDamageUPG.ToString(),
            "Double Damage",
            DOUBLE_DAMAGE_ID,
            new PurchaseWithVirtualItem(COINS_ITEM_ID, UPGRADE_COST_DD)
        );

        /// <summary>
        /// Buying deducts UPGRADE_COST_DR coins, so one Double Rate costs 100 coins. Single-use
        /// goods are counted and used up.
        /// </summary>
        public static VirtualGood DOUBLE_RATE_UPG = new SingleUseVG(
            NameConstants.DoubleRateUPG.ToString(),
            "Double Rate",
            DOUBLE_RATE_ID,
            new PurchaseWithVirtualItem(COINS_ITEM_ID, UPGRADE_COST_DR)
        );

        public static VirtualGood SHIELD_UPG = new SingleUseVG(
            NameConstants.ShieldUPG.ToString(),
            "Shield",
            SHIELD_ID,
            new PurchaseWithVirtualItem(COINS_ITEM_ID, UPGRADE_COST_SHIELD)
        );

        /// <summary>
        /// Meteor Strike costs 750 coins, the highest coin price in the catalog.
        /// </summary>
        public static VirtualGood METEOR_STRIKE = new SingleUseVG(
            NameConstants.MeteorStrike.ToString(),
            "Meteor Strike",
            METEOR_STRIKE_ID,
            new PurchaseWithVirtualItem(COINS_ITEM_ID, METEOR_STRIKE_COST)
        );

        /// <summary>
        /// Scanners are bought through the market, and each scanner's market product ID equals its
        /// item ID.
        /// </summary>
        public static VirtualGood SCANNER_SMALL = new SingleUseVG(
            NameConstants.ResourceScannerS.ToString(),
            "Scanner Small",
            SCANNER_SMALL_ID,
            new PurchaseWithMarket(SCANNER_SMALL_ID, .19)
        );

        public static VirtualGood SCANNER_MEDIUM = new SingleUseVG(
            NameConstants.ResourceScannerM.ToString(),
            "Scanner Medium",
            SCANNER_MEDIUM_ID,
            new PurchaseWithMarket(SCANNER_MEDIUM_ID, .49)
        );

        public static VirtualGood SCANNER_LARGE = new SingleUseVG(
            NameConstants.ResourceScannerL.ToString(),
            "Scanner Large",
            SCANNER_LARGE_ID,
            new PurchaseWithMarket(SCANNER_LARGE_ID, .99)
        );

        /// <summary>
        /// The first argument is the ID of the good contained in the pack. The second is how many
        /// units of it one purchase adds, here 5.
        /// </summary>
        public static VirtualGood SCANNER_SMALL_PACK = new SingleUsePackVG(
            SCANNER_SMALL_ID,
            5,
            "5 Small Scanners",
            "A pack of 5 small scanners",
            SCANNER_SMALL_PACK_ID,
            new PurchaseWithMarket(SCANNER_SMALL_PACK_ID, .99)
        );

        public static VirtualGood SCANNER_MEDIUM_PACK = new SingleUsePackVG(
            SCANNER_MEDIUM_ID,
            5,
            "5 Medium Scanners",
            "A pack of 5 medium scanners",
            SCANNER_MEDIUM_PACK_ID,
            new PurchaseWithMarket(SCANNER_MEDIUM_PACK_ID, 1.99)
        );

        public static VirtualGood SCANNER_LARGE_PACK = new SingleUsePackVG(
            SCANNER_LARGE_ID,
            5,
            "5 Large Scanners",
            "A pack of 5 large scanners",
            SCANNER_LARGE_PACK_ID,
            new PurchaseWithMarket(SCANNER_LARGE_PACK_ID, 4.99)
        );

        /// <summary>
        /// Lifetime goods are bought once and stay owned.
        /// </summary>
        public static VirtualGood GO_PREMIUM = new LifetimeVG(
            "Go Premium",
            "Premium Pack",
            GO_PREMIUM_ID,
            new PurchaseWithMarket(GO_PREMIUM_ID, 4.99)
        );

        public static VirtualGood DOUBLE_COINS = new LifetimeVG(
            "Double Coins",
            "2x Coins on all Rewards",
            DOUBLE_COINS_ID,
            new PurchaseWithMarket(DOUBLE_COINS_ID, 2.99)
        );

        public static VirtualGood DOUBLE_XP = new LifetimeVG(
            "Double XP",
            "2x XP on all Rewards",
            DOUBLE_XP_ID,
            new PurchaseWithMarket(DOUBLE_XP_ID, 4.99)
        );

        /// <summary>
        /// The catalog version number reported to Soomla.
        /// </summary>
        public int GetVersion()
        {
            return 8;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            // Only these three currencies are registered.
            return new VirtualCurrency[] {COINS_GOLD, XP, SKILL_POINT};

        }

        public VirtualGood[] GetGoods()
        {
            // Lists all thirteen goods built above.
            return new VirtualGood[] {
                DOUBLE_DAMAGE_UPG, DOUBLE_RATE_UPG, SHIELD_UPG,
                SCANNER_SMALL, SCANNER_MEDIUM, SCANNER_LARGE,
                SCANNER_SMALL_PACK, SCANNER_MEDIUM_PACK, SCANNER_LARGE_PACK,
                GO_PREMIUM, DOUBLE_COINS, DOUBLE_XP, METEOR_STRIKE
            };
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] {
                COIN_PACK_1, COIN_PACK_2, COIN_PACK_3, COIN_PACK_4, COIN_PACK_5
            };
            
        }

        public VirtualCategory[] GetCategories()
        {
            // No categories are defined, so an empty array is returned.
            return new VirtualCategory[] { };
        }
    }
}
