/*
 * Sets a pooled text's message, size and colour. When animate is true, two LeanTween tweens on
 * this object both run for animationTime. The completion of the fade is what hands the object back
 * to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled text; animated, it rises and fades, then goes back to the pool.
/// </summary>
public class UIText : MonoBehaviour, IReset
{
    public Text text;
    public float riseDistance = 60f;
    public float animationTime = 1f;

    public void Initialize(string message, int size, Color color, bool animate)
    {
        text.text = message;
        text.fontSize = size;
        text.color = color;
        if (animate)
        {
            LeanTween.moveLocalY(gameObject, transform.localPosition.y + riseDistance, animationTime);
            LeanTween.value(gameObject, (float a) =>
            {
                Color c = text.color;
                c.a = a;
                text.color = c;
            }, 1f, 0f, animationTime).setOnComplete(() => Singleton<GeneralPool>.Instance.returnItemToPool(gameObject));
        }
    }

    public void ResetToDefaults()
    {
        // Cancelling the tweens on reset stops an unfinished fade from returning this object to
        // the pool after it has been reused.
        LeanTween.cancel(gameObject);
        text.text = string.Empty;
    }
}
