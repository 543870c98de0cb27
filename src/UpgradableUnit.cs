/*
 * Runs a weapon's firing loop and its timed power-ups. Enabling subscribes to
 * GameManager.levelFailed and starts Fire. Every fireInterval / rateMultiplier seconds, Fire picks
 * the Enemy-tagged object nearest this transform and passes damagePoints and damageMultiplier to
 * DamageSystem. A failed level stops all coroutines, which ends the firing and any power-up
 * timers. ApplyPowerUp turns one multiplier or the shield on for powerUpTime seconds.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Soomla.Store.norlavia;

/// <summary>
/// A weapon in the level: while the game runs it fires at the nearest enemy every few seconds. Power-ups
/// double its damage or its rate of fire, or shield it, for a while.
/// </summary>
public class UpgradableUnit : MonoBehaviour, IReset
{
    public DamageSystem damage;
    public int damagePoints = 5;
    public float fireInterval = 1f;
    public float powerUpTime = 10f;

    private int damageMultiplier = 1;
    private int rateMultiplier = 1;
    private bool shielded;

    void OnEnable()
    {
        GameManager.levelFailed += HandlelevelFailed;
        StartCoroutine(Fire());
    }

    void OnDisable()
    {
        GameManager.levelFailed -= HandlelevelFailed;
    }

    private void HandlelevelFailed(string reason)
    {
        StopAllCoroutines();
    }

    IEnumerator Fire()
    {
        while (true)
        {
            // The wait is worked out when each wait begins, so a power-up changes the next
            // interval, not one already running. For example, fireInterval 1 with double rate
            // gives 0.5 s.
            yield return new WaitForSeconds(fireInterval / rateMultiplier);
            // Every enemy is searched on each shot. With none present, FirstOrDefault gives null
            // and that round fires nothing.
            GameObject target = GameObject.FindGameObjectsWithTag(Tags.TagValues[(int)Tags.GameTags.Enemy])
                .OrderBy(e => Vector3.Distance(e.transform.position, transform.position)).FirstOrDefault();
            if (target != null)
            {
                damage.CauseDamage(damagePoints, target, DamageSystem.DamageType.Normal, damageMultiplier);
            }
        }
    }

    public void ApplyPowerUp(string upgradeID)
    {
        StartCoroutine(PowerUp(upgradeID));
    }

    /// <summary>
    /// Each call has its own timer, and the first to end sets the value back to normal. Double
    /// damage applied at 0 s and again at 5 s, with powerUpTime 10, ends at 10 s.
    /// </summary>
    IEnumerator PowerUp(string upgradeID)
    {
        SetPowerUp(upgradeID, true);
        yield return new WaitForSeconds(powerUpTime);
        SetPowerUp(upgradeID, false);
    }

    private void SetPowerUp(string upgradeID, bool on)
    {
        // An id that matches none of the three changes nothing.
        if (upgradeID == StoreAssets.DOUBLE_DAMAGE_ID)
            damageMultiplier = on ? 2 : 1;
        else if (upgradeID == StoreAssets.DOUBLE_RATE_ID)
            rateMultiplier = on ? 2 : 1;
        else if (upgradeID == StoreAssets.SHIELD_ID)
            shielded = on;
    }

    public void ResetToDefaults()
    {
        damageMultiplier = 1;
        rateMultiplier = 1;
        shielded = false;
    }
}
