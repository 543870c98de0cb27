using UnityEngine;

/// <summary>
/// Level helper. Helps the progression manager to calculate the total points gained
/// and helps player to level up accordingly
/// </summary>
public class XPLevelHelper
{

	const float OneThird = 1.0f / 3.0f;
	const float OneHalf = 1.0f / 2.0f;
	const float OneSixth = 1.0f / 6.0f;
	const int xpConst = 25;
	const float constWeight = -0.69444f; 

	/// <summary>
	/// Shared static scratch values: run one calculation at a time.
	/// </summary>
	static float p;
	static float g;
	static float h;

	static float r;
	static float s;
	static float t;
	static float u;

	public static int GetLevelForXP(int XP)
	{
		// Below the first level's XP, h is negative and the roots below have no real value.
		if (XP < xpConst)
			return 0;

		// Integer division truncates before negation. Example: XP 130 gives p = -5.
		p = -(XP / xpConst);

		CalcG ();
		CalcH ();

		CalcR ();
		CalcS ();
		CalcT ();
		CalcU ();

		return Mathf.FloorToInt (s + u - 0.5f);
	}

	public static int GetCumulativeXPForLevel(int l)
	{
		// Cumulative XP is 25 × the sum of squares up to l. Example: l = 3 gives 3·4·7 = 84, then
		// 25·84/6 = 350. Multiplying before dividing keeps the result exact. 25·L exceeds the int
		// range from l = 350.
		int L = l * (l + 1) * (2 * l + 1);
		return xpConst * L / 6;
	}

	private static void CalcG()
	{
		float part1 = 2 * Mathf.Pow(1.5f, 3);
		float part2 = 0.75f / Mathf.Pow(OneThird, 2);
		float part3 = 27f * p / OneThird;

		g = (part1-part2+part3) / 27;
	}

	private static void CalcH()
	{
		float part1 = Mathf.Pow (g, 2) / 4;
		float part2 = Mathf.Pow (constWeight, 3) / 27;

		h = part1 + part2;
	}

	private static void CalcR()
	{
		float part1 = -(g / 2);
		float part2 = Mathf.Pow(h, OneHalf);

		r = part1 + part2;
	}

	private static void CalcS()
	{
		s = Mathf.Pow(r, OneThird);
	}

	private static void CalcT()
	{
		float part1 = -(g / 2);
		float part2 = -Mathf.Pow(h, OneHalf);

		t = part1 + part2;
	}

	private static void CalcU()
	{
		u = Mathf.Pow(t, OneThird);
	}
}
