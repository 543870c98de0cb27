/// <summary>
/// Shows a Chartboost interstitial when one is available, else asks for one.
/// </summary>
public class VELTEREL_AdManager : Singleton<VELTEREL_AdManager>
{
    public void ShowInterstitialAd()
    {
        if (Singleton<VELTEREL_ChartBoost>.Instance.IsInterstitialAvailable())
        {
            Singleton<VELTEREL_ChartBoost>.Instance.ShowInterstitial();
        }
        else
        {
            Singleton<VELTEREL_ChartBoost>.Instance.CacheInterstitial();
        }
    }
}
