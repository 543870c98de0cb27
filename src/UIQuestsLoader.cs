/*
 * Asks the quest service for quests when the profile's quests tab opens. It rebuilds the list each
 * time the Google Play quests result arrives. Old rows go back to the pool before new ones are
 * taken, so repeated loads do not pile up rows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The profile's quests tab: loads the quests when the tab is opened and shows a row for each, named by its quest.
/// </summary>
public class UIQuestsLoader : MonoBehaviour
{
    public GameObject QuestsContainer;
    private List<GameObject> questObjs = new List<GameObject>();

    private void OnEnable()
    {
        UIProfile.questsOpened += HandlequestsOpened;
        SA_Singleton<GooglePlayQuests>.Instance.OnQuestsLoaded += HandleQuestsLoaded;
    }

    private void OnDisable()
    {
        UIProfile.questsOpened -= HandlequestsOpened;
        SA_Singleton<GooglePlayQuests>.Instance.OnQuestsLoaded -= HandleQuestsLoaded;
    }

    private void HandlequestsOpened()
    {
        Singleton<VELTEREL_QuestsAndEvents>.Instance.LoadQuests();
    }

    private void HandleQuestsLoaded(GooglePlayResult result)
    {
        for (int i = 0; i < questObjs.Count; i++)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(questObjs[i]);
        }
        questObjs.Clear();

        foreach (GP_Quest quest in SA_Singleton<GooglePlayQuests>.Instance.GetQuests())
        {
            GameObject questItem = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIQuestItem");
            questItem.name = quest.Id;
            questItem.GetComponent<UIQuestItem>().Initialize(quest);
            questItem.transform.SetParent(QuestsContainer.transform);
            // SetParent keeps world scale by default, which can change localScale under a scaled
            // canvas, so the scale is reset afterwards.
            questItem.transform.localScale = Vector3.one;
            questObjs.Add(questItem);
        }
    }
}
