using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled text with an item's icon and its description.
/// </summary>
public class UITextWithIcon : MonoBehaviour, IReset
{
    public Image Icon;
    public Text text;
    public Text DescriptionText;

    public void Initialize(string iconID, string message, Color color, string description)
    {
        Icon.sprite = SpritesManager.Instance.GetUIIconFor(iconID);
        text.text = message;
        text.color = color;
        DescriptionText.text = description;
    }

    public void ResetToDefaults()
    {
        text.text = string.Empty;
        DescriptionText.text = string.Empty;
    }
}
