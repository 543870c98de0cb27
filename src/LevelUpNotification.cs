/*
 * Shows a level-up notice with one pooled reward card per unlock, built from the unlock's key
 * only, and returns those cards to the pool on reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpNotification : MonoBehaviour , IReset
{
    public Text LevelText;
    public GameObject UnlocksContainer;

    private List<GameObject> rewardObjs = new List<GameObject>();

    public void Initialize(int level , Dictionary<string , string> unlocks)
    {
        LevelText.text = level.ToString();

        foreach (var i in unlocks)
        {
            GameObject rewardCard = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "RewardCard");
            // The dictionary value is not passed; the card gets an empty second argument.
            rewardCard.GetComponent<RewardCard>().Initialize(i.Key , string.Empty);
            rewardCard.transform.SetParent(UnlocksContainer.transform);
            rewardCard.transform.localScale = Vector3.one;
            rewardObjs.Add(rewardCard);
        }

    }
    public void ResetToDefaults()
    {
        for (int i = 0; i < rewardObjs.Count; i++)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(rewardObjs[i]);
        }
        // Clearing the list stops a reused notice from returning cards it no longer holds.
        rewardObjs.Clear();
    }


}
