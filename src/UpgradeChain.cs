/// <summary>
/// Holds only the UnitUpgradeLevel enum of three unit levels.
/// </summary>
public class UpgradeChain
{
    public enum UnitUpgradeLevel
    {
        Level1,
        Level2,
        Level3
    }
}
