using UnityEngine;

public class DamageSystem : MonoBehaviour
{
    public enum DamageType
    {
        Normal,
        Mega
    }

    /// <summary>
    /// Lowers the target's hit points by points × multiplier; at zero it dies.
    /// </summary>
    public void CauseDamage(int points, GameObject target, DamageType type, float multiplier)
    {
        DeathSystem death = target.GetComponent<DeathSystem>();
        if (death != null)
        {
            death.TakeDamage(Mathf.CeilToInt(points * multiplier));
        }
    }
}
