/*
 * Shows a level-up screen. Initialize writes the level, adds one pooled reward card per unlock
 * entry using its key and value, and plays the level-up sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Tags;

public class LevelUpMenu : MonoBehaviour , IReset
{
    public Text LevelText;
    public Image FocusBG;
    public RectTransform Menu;
    public GameObject UnlocksParentObject;
    private float bgAlphaMax;

    /// <summary>
    /// Cards taken from the pool for the current display, which ResetToDefaults returns.
    /// </summary>
    List<GameObject> unlocksList = new List<GameObject>();

    public void Initialize(int level , Dictionary<string , string> unlocksDict)
    {
        LevelText.text = level.ToString();

        if (unlocksDict.Count > 0)
        {
            foreach (var i in unlocksDict)
            {
                GameObject rewardCard = Singleton<GeneralPool>.Instance.getItemFromPool(GameTags.UI, "RewardCard");
                rewardCard.GetComponent<RewardCard>().Initialize(i.Key, i.Value);
                rewardCard.transform.SetParent(UnlocksParentObject.transform);
                rewardCard.transform.localScale = Vector3.one;
                unlocksList.Add(rewardCard);
            }
        }

        Singleton<AudioManager>.Instance.PlayAudioClip("ui_level_up", 0.6f);

    }



    public void ResetToDefaults()
    {
        for (int i = 0; i < unlocksList.Count; i++)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(unlocksList[i]);
        }
        // Clearing after the return keeps a reused menu from returning the same cards twice or
        // stacking new cards on old ones.
        unlocksList.Clear();
    }

}
