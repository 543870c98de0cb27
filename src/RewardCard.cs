/*
 * Fills a pooled card with an item icon and a text. The text comes either from a reward, shown as
 * a plus sign before its amount, or is any ID and text given directly. ResetToDefaults blanks both
 * so the pool can reuse the card.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla;

/// <summary>
/// Shows one reward: the item's icon and amount.
/// </summary>
public class RewardCard : MonoBehaviour, IReset
{
    public Image Icon;
    public Text AmountText;

    public void Initialize(VirtualItemReward reward)
    {
        Initialize(reward.AssociatedItemId, "+" + reward.Amount);
    }

    public void Initialize(string itemID, string text)
    {
        Icon.sprite = SpritesManager.Instance.GetUIIconFor(itemID);
        AmountText.text = text;
    }

    public void ResetToDefaults()
    {
        Icon.sprite = SpritesManager.Instance.GetEmptySprite();
        AmountText.text = string.Empty;
    }
}
