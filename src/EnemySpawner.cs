using System;
using UnityEngine;

/// <summary>
/// A spawn point: takes an enemy of the batch from the pool, warps it in when a warp is set, and tells
/// who listens.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public static event Action<GameObject, EnemySpawner> enemySpawned;
    public static event Action<GameObject, EnemySpawner> motherShipSpawned;

    public WarpJump warp;
    public float spread = 2f;

    public GameObject SpawnEnemy(string batchID)
    {
        GameObject enemy = Place(batchID);
        if (enemy != null && enemySpawned != null)
            enemySpawned(enemy, this);
        return enemy;
    }

    public GameObject SpawnMotherShip(string motherShipID)
    {
        GameObject ship = Place(motherShipID);
        if (ship != null && motherShipSpawned != null)
            motherShipSpawned(ship, this);
        return ship;
    }

    private GameObject Place(string prefabName)
    {
        GameObject enemy = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.Enemy, prefabName);
        if (enemy == null)
        {
            return null;
        }
        enemy.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-spread, spread), 0, 0);
        if (warp != null)
        {
            warp.transform.position = enemy.transform.position;
            warp.EnterWarp(enemy);
        }
        return enemy;
    }
}
