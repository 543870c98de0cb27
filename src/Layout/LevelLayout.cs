/// <summary>
/// The level scenes and prefabs.
/// </summary>
public static class LevelLayout
{
    public static void Register()
    {
    }
}
