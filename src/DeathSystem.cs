using System;
using UnityEngine;

/// <summary>
/// Holds an object's hit points and its death: once, the object's pre-death hook runs and it goes back to
/// the pool. A dying enemy counts as killed, in survival gives its XP, and drops its pickup where it dies
/// (none when dropValue is 0; for a good, dropGoodName is the store good's name).
/// </summary>
public class DeathSystem : MonoBehaviour, IReset
{
    public static event Action<GameObject> enemyDied;

    public int hitPoints = 10;
    public int xpValue = 5;
    public ResourceManager.ResourceType dropType = ResourceManager.ResourceType.Coin;
    public int dropValue;
    public string dropGoodName;

    private int currentHitPoints;
    private bool isDead;

    void Awake()
    {
        currentHitPoints = hitPoints;
    }

    public void TakeDamage(int points)
    {
        if (isDead)
        {
            return;
        }
        currentHitPoints -= points;
        if (currentHitPoints <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        ObjectData data = GetComponent<ObjectData>();
        if (data != null)
        {
            data.PreDeath();
        }
        bool isEnemy = CompareTag(Tags.TagValues[(int)Tags.GameTags.Enemy]);
        if (isEnemy)
        {
            GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_KILLED_ENEMIES.ToString(), 1);
            if (CurrentGame.currentGameType == GameManager.GameType.Survival)
            {
                SurvivalModeManager.Instance.AddXpToBuffer(xpValue);
            }
            if (dropValue > 0)
            {
                PickUp pickup = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.PickUp, "PickUp" + dropType).GetComponent<PickUp>();
                pickup.VGName = dropGoodName;
                pickup.Initialize(dropValue, 10, transform.position);
            }
        }
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
        if (isEnemy && enemyDied != null)
            enemyDied(gameObject);
    }

    public void ResetToDefaults()
    {
        currentHitPoints = hitPoints;
        isDead = false;
    }
}
