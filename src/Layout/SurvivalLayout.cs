/// <summary>
/// The survival scenes and prefabs.
/// </summary>
public static class SurvivalLayout
{
    public static void Register()
    {
    }
}
