/// <summary>
/// The profile scenes and prefabs.
/// </summary>
public static class ProfileLayout
{
    public static void Register()
    {
    }
}
