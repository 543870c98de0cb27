/// <summary>
/// Difficulty names, with TagValues holding their display text at the same indices.
/// </summary>
public class DifficultyLevel
{
    public enum name
    {
        Normal,
        Hard,
        Extreme
    }

    public static string[] TagValues = new string[] { "Normal", "Hard", "Extreme" };
}
