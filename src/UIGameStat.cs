using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the stats list: what the stat is and its value.
/// </summary>
public class UIGameStat : MonoBehaviour, IReset
{
    public Text DescriptionText;
    public Text ValueText;

    public void Initialize(GameStat stat)
    {
        Initialize(stat.Description, stat.Count.ToString());
    }

    public void Initialize(string description, string value)
    {
        DescriptionText.text = description;
        ValueText.text = value;
    }

    public void ResetToDefaults()
    {
        DescriptionText.text = string.Empty;
        ValueText.text = string.Empty;
    }
}
