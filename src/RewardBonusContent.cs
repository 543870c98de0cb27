public class RewardBonusContent
{
    public string rewardID; // the id of the reward (not really SOOMLA item). Just Reward string.
    public string associatedItemID; // the actual SOOMLA item Item ID for this reward.
    public string bonusMsg; // the bonus message
    /// <summary>
    /// A percentage, so 100 doubles the base amount of the associated item.
    /// </summary>
    public int bonusPercent;  //the bonus amount

    public RewardBonusContent(string rid, string aid, string msg, int p)
    {
        rewardID = rid;
        associatedItemID = aid;
        bonusMsg = msg;
        bonusPercent = p;
    }
}
