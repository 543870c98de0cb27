/// <summary>
/// The store scenes and prefabs.
/// </summary>
public static class StoreLayout
{
    public static void Register()
    {
    }
}
