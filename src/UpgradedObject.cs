using UnityEngine;

/// <summary>
/// These are the objects that needed swapping according into the current level
/// </summary>
public class UpgradedObject : MonoBehaviour 
{
	public GameObject ParentUnit;
	public UpgradeChain.UnitUpgradeLevel belongsToLevel;

	void Awake()
	{
		CheckLevelAndProcess();
	}

	private void CheckLevelAndProcess()
	{
		// Checked only once in Awake: the object stays active only while the parent unit's level
		// equals belongsToLevel.
		UpgradeChain.UnitUpgradeLevel unitLevel = GameDataManager.Instance.GetUnitUpgradeLevel(ParentUnit.name);

		if(unitLevel == belongsToLevel)
		{
			gameObject.SetActive(true);
		}

		else
		{
			gameObject.SetActive(false);
		}

	}

}
