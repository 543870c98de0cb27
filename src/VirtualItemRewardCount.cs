/// <summary>
/// Holds eight reward amounts, one per field, which the constructor sets positionally in the same
/// order as the fields are declared.
/// </summary>
internal class VirtualItemRewardCount
{
    public int coins,
            DD,
            DR,
            Shield,
            XP,
            ScannerSmall,
            ScannerMedium,
            ScannerLarge;

    public VirtualItemRewardCount(int c, int dd, int dr, int sh, int xp, int ss, int sm, int sl)
    {
        coins = c;
        DD = dd;
        DR = dr;
        Shield = sh;
        XP = xp;
        ScannerSmall = ss;
        ScannerMedium = sm;
        ScannerLarge = sl;
    }
}
