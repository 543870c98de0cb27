/// <summary>
/// The planetary scenes and prefabs.
/// </summary>
public static class PlanetaryLayout
{
    public static void Register()
    {
    }
}
