/*
 * Builds the fixed reward list for a won campaign stage from a table keyed by difficulty, and
 * holds bonuses registered by ID until they are paid. GetRewardsForCurrentLevel registers the
 * double-coins and double-XP bonuses when their items are owned. RetrieveRewardBonuses pays each
 * bonus against the base rewards, which for survival come from SurvivalModeManager, and then
 * clears them.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla;
using Soomla.Store;
using Soomla.Store.norlavia;

/// <summary>
/// Rewards of a won stage by the difficulty chosen, and the bonuses registered on top of a game's rewards.
/// </summary>
public class RewardSystem : Singleton<RewardSystem>
{
    /// <summary>
    /// A difficulty missing from this table makes the lookup in LevelRewards throw
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<DifficultyLevel.name, VirtualItemRewardCount> levelRewards = new Dictionary<DifficultyLevel.name, VirtualItemRewardCount>
    {
        { DifficultyLevel.name.Normal, new VirtualItemRewardCount(100, 1, 0, 0, 50, 0, 0, 0) },
        { DifficultyLevel.name.Hard, new VirtualItemRewardCount(200, 1, 1, 0, 100, 1, 0, 0) },
        { DifficultyLevel.name.Extreme, new VirtualItemRewardCount(400, 2, 1, 1, 200, 1, 1, 0) }
    };

    private readonly Dictionary<string, RewardBonusContent> bonuses = new Dictionary<string, RewardBonusContent>();

    public List<VirtualItemReward> GetRewardsForCurrentLevel()
    {
        // Owning one of these items at reward time is what registers its 100 percent bonus.
        // Because AddRewardBonus keeps the first entry, asking for the rewards twice still
        // registers each bonus once.
        if (StoreInventory.GetItemBalance(StoreAssets.DOUBLE_COINS_ID) > 0)
        {
            AddRewardBonus("DoubleCoins", StoreAssets.COINS_ITEM_ID, "Double Coins", 100);
        }
        if (StoreInventory.GetItemBalance(StoreAssets.DOUBLE_XP_ID) > 0)
        {
            AddRewardBonus("DoubleXP", StoreAssets.XP_ID, "Double XP", 100);
        }
        return LevelRewards();
    }

    private List<VirtualItemReward> LevelRewards()
    {
        VirtualItemRewardCount count = levelRewards[CurrentGame.currentDifficultyChosen];
        return new List<VirtualItemReward>
        {
            new VirtualItemReward("LR_COINS", "Coins", StoreAssets.COINS_ITEM_ID, count.coins),
            new VirtualItemReward("LR_XP", "XP", StoreAssets.XP_ID, count.XP),
            new VirtualItemReward("LR_DD", "Double Damage", StoreAssets.DOUBLE_DAMAGE_ID, count.DD),
            new VirtualItemReward("LR_DR", "Double Rate", StoreAssets.DOUBLE_RATE_ID, count.DR),
            new VirtualItemReward("LR_SHIELD", "Shield", StoreAssets.SHIELD_ID, count.Shield),
            new VirtualItemReward("LR_SCANNER_S", "Scanner Small", StoreAssets.SCANNER_SMALL_ID, count.ScannerSmall),
            new VirtualItemReward("LR_SCANNER_M", "Scanner Medium", StoreAssets.SCANNER_MEDIUM_ID, count.ScannerMedium),
            new VirtualItemReward("LR_SCANNER_L", "Scanner Large", StoreAssets.SCANNER_LARGE_ID, count.ScannerLarge)
        };
    }

    public void GiveRewardsForCurrentLevel()
    {
        // Only amounts above zero reach the inventory, so zero entries in the table make no
        // GiveItem call. Bonuses are not part of this payout.
        foreach (VirtualItemReward reward in LevelRewards().Where(r => r.Amount > 0))
        {
            StoreInventory.GiveItem(reward.AssociatedItemId, reward.Amount);
        }
    }

    /// <summary>
    /// A reward id holds one bonus; registering it again keeps the first.
    /// </summary>
    public void AddRewardBonus(string rewardID, string itemID, string message, int percent)
    {
        if (!bonuses.ContainsKey(rewardID))
        {
            bonuses.Add(rewardID, new RewardBonusContent(rewardID, itemID, message, percent));
        }
    }

    /// <summary>
    /// Gives each bonus as its percent of the current game's base reward of that item, then forgets them.
    /// </summary>
    public void RetrieveRewardBonuses()
    {
        List<RewardBonusContent> given = bonuses.Values.ToList();
        List<VirtualItemReward> baseRewards = CurrentGame.currentGameType == GameManager.GameType.Survival
            ? Singleton<SurvivalModeManager>.Instance.GetRewardsForCurrentSession()
            : LevelRewards();
        foreach (RewardBonusContent bonus in given)
        {
            // Summing covers an item that appears in several base entries or in none. With no
            // match the base is zero and nothing is given.
            int baseAmount = baseRewards.Where(r => r.AssociatedItemId == bonus.associatedItemID).Sum(r => r.Amount);
            // Integer math rounds down. A base of 150 coins at 100 percent gives 150, while a base
            // of 1 at 50 percent gives 0 and is skipped.
            int amount = baseAmount * bonus.bonusPercent / 100;
            if (amount > 0)
            {
                StoreInventory.GiveItem(bonus.associatedItemID, amount);
                Singleton<UISystem>.Instance.ShowGenericUINotification(bonus.bonusMsg + " +" + amount, bonus.associatedItemID, UISystem.NotificationLocation.Top);
            }
        }
        // Bonuses that came to zero are cleared too, so each registration counts toward one payout
        // only.
        bonuses.Clear();
    }
}
