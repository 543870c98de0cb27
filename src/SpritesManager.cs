/*
 * Picks the tk2d sprite resolution for the screen width, then serves sprites by exact name from
 * allSprites. When no name matches, it falls back to GameManager's empty icon.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SpritesManager : Singleton<SpritesManager>, IInitCallBack
{
    public string SpriteSheetsPath;
    public List<Sprite> allSprites = new List<Sprite>();

    public void Init(System.Action callBack)
    {
        DetermineTK2DPlatform();
        InitComplete();
        callBack.Invoke();
    }

    private void DetermineTK2DPlatform()
    {
        // Thresholds on Screen.width: below 960 gives 1x, 960 to 1919 gives 2x, and 1920 or more
        // gives 4x. For example, a 1280-wide screen gets 2x.
        if (Screen.width < 960)
        {
            tk2dSystem.CurrentPlatform = "1x";
        }
        else if (Screen.width < 1920)
        {
            tk2dSystem.CurrentPlatform = "2x";
        }
        else
        {
            tk2dSystem.CurrentPlatform = "4x";
        }
    }

    private void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(this.gameObject);
    }

    public Sprite GetIconForUnit(string unitName)
    {
        // The name match is exact and case-sensitive, and the first sprite with that name wins.
        Sprite icon = allSprites.FirstOrDefault(p => p.name.Equals(unitName));

        if (icon != null)
        {
			return icon;
        }
		
        return Singleton<GameManager>.Instance.GetEmtptyIcon();
    }

    public Sprite GetUIIconFor(string name)
    {
        Sprite icon = allSprites.FirstOrDefault(p => p.name.Equals(name));
        if (icon != null)
        {
            return icon;
        }
        return Singleton<GameManager>.Instance.GetEmtptyIcon();
    }

    public Sprite GetEmptySprite()
    {
        return Singleton<GameManager>.Instance.GetEmtptyIcon();
    }

    public Sprite GetMedalSpriteForDifficulty(DifficultyLevel.name diffLevel)
    {
        switch (diffLevel)
        {
            case DifficultyLevel.name.Normal:
                return GetUIIconFor("UIMedalSilver");
            case DifficultyLevel.name.Hard:
                return GetUIIconFor("UIMedalGold");
            case DifficultyLevel.name.Extreme:
                return GetUIIconFor("UIMedalInsane");
            // Any other difficulty value also gets the silver medal, the same as Normal.
            default:
                return GetUIIconFor("UIMedalSilver");
        }
    }
}
