using System;
using UnityEngine;

/// <summary>
/// Animates its panel in when enabled and tells who waits once it is in.
/// </summary>
public class UIAnimator : MonoBehaviour
{
    public static event Action<GameObject> animComplete;

    public float time = 0.3f;

    void OnEnable()
    {
        transform.localScale = Vector3.zero;
        LeanTween.value(gameObject, (float v) => { transform.localScale = new Vector3(v, v, v); }, 0f, 1f, time).setOnComplete(() =>
        {
            if (animComplete != null)
                animComplete(gameObject);
        });
    }
}
