using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A module of the level that drops its resource as a pickup every few seconds while the game runs. A
/// click opens its module menu; selling it removes it and counts it lost (a score penalty in survival).
/// </summary>
public class ResourceProductionUnit : MonoBehaviour, IPointerClickHandler
{
    public ResourceManager.ResourceType resourceType = ResourceManager.ResourceType.Crystal;
    public int amount = 10;
    public float interval = 5f;
    public int pickupLifeTime = 10;
    public int sellPenalty = 10;

    void OnEnable()
    {
        GameManager.letTheGameBegin += HandleletTheGameBegin;
        GameManager.levelFailed += HandlelevelEnded;
        SpawnManager.levelWon += HandlelevelWon;
    }

    void OnDisable()
    {
        GameManager.letTheGameBegin -= HandleletTheGameBegin;
        GameManager.levelFailed -= HandlelevelEnded;
        SpawnManager.levelWon -= HandlelevelWon;
    }

    private void HandleletTheGameBegin()
    {
        StartCoroutine(Produce());
    }

    private void HandlelevelEnded(string reason)
    {
        StopAllCoroutines();
    }

    private void HandlelevelWon()
    {
        StopAllCoroutines();
    }

    IEnumerator Produce()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            GameObject pickup = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.PickUp, "PickUp" + resourceType);
            pickup.GetComponent<PickUp>().Initialize(amount, pickupLifeTime, transform.position);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject menu = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "ModuleMenu");
        menu.GetComponent<ModuleMenu>().Initialize(gameObject);
    }

    public void SellModule()
    {
        GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_LOST_WEAPONS.ToString(), 1);
        if (CurrentGame.currentGameType == GameManager.GameType.Survival)
        {
            SurvivalModeManager.Instance.AddPenaltyToScore(sellPenalty);
        }
        gameObject.SetActive(false);
    }
}
