using UnityEngine;
using UnityEngine.UI;

public class UIQuestNotification : MonoBehaviour,IReset {

	public Text questTitle;
	public GameObject rewardContainer;

	//only one reward for a single quest for now.
	public void Initialize(string title, string rewardID, int count)
	{
		questTitle.text = title;

		GameObject newCard = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "RewardCard");
		newCard.GetComponent<RewardCard>().Initialize(rewardID, count.ToString());
		newCard.transform.SetParent(rewardContainer.transform);
		newCard.transform.localScale = Vector3.one;
	}

	//pool the reward card from default click listener on home screen when notications is closed
	public void ResetToDefaults()
	{
		// Every child of the container goes back to the pool, so the container must hold only
		// pooled objects.
		foreach(Transform child in rewardContainer.transform)
		{
			Singleton<GeneralPool>.Instance.returnItemToPool(child.gameObject);
		}
	}
}
