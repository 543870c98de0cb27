using System;

/// <summary>
/// The tags the game gives its objects; a pooled prefab lives under its tag's folder (TAG/NAME).
/// </summary>
public class Tags
{
    public enum GameTags
    {
        UI,
        OrbitObject,
        UpgradeItem,
        Enemy,
        Weapon,
        Planet,
        FX,
        PickUp
    }

    public static string[] TagValues = Enum.GetNames(typeof(GameTags));
}
