/*
 * Forwards selected game statistics to Google Play leaderboards. Init subscribes to the statistics
 * update event, unregisters this object from the splash screen and then runs the caller's
 * callback. After that, each update whose stat ID matches one of four names submits that stat's
 * running total as a score.
 */
using System;
using UnityEngine;

public class VELTEREL_Leaderboards : Singleton<VELTEREL_Leaderboards>, IInitCallBack {

    public static string xp_lb_id_android = "YOUR_XP_LEADERBOARD_ID";
    public static string sm_lb_normal_id_android = "YOUR_NORMAL_HIGHSCORE_LEADERBOARD_ID";
    public static string sm_lb_hard_id_android = "YOUR_HARD_HIGHSCORE_LEADERBOARD_ID";
    public static string sm_lb_extreme_id_android = "YOUR_EXTREME_HIGHSCORE_LEADERBOARD_ID";

    public static string xp_lb_id_ios = "lb_highest_xp";
    public static string sm_lb_normal_id_ios = "lb_sm_highscore_normal";
    public static string sm_lb_hard_id_ios = "lb_sm_highscore_hard";
    public static string sm_lb_extreme_id_ios = "lb_sm_highscore_extreme";

    public void Init(Action callBack) {
        // The handler stays subscribed for the object's lifetime, so calling Init twice would
        // submit every score twice.
        GameStatistics.gameStatUpdated += HandlegameStatUpdated;
        InitComplete();
        callBack.Invoke();        
    }

    void HandlegameStatUpdated (string statID, GameStat stat, int amountAdded)
    {
        if(statID.Equals("STAT_TOTAL_XP"))
        {
            // The stat's Count, cast to long, is sent rather than amountAdded, so the leaderboard
            // always receives the current total. The four checks are independent, but a stat ID
            // can match only one of them.
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(xp_lb_id_android,(long)stat.Count);
        }

        if(statID.Equals("STAT_SURVIVAL_HIGH_SCORE_NORMAL"))
        {
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(sm_lb_normal_id_android,(long)stat.Count);
        }

        if(statID.Equals("STAT_SURVIVAL_HIGH_SCORE_HARD"))
        {
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(sm_lb_hard_id_android,(long)stat.Count);
        }

        if(statID.Equals("STAT_SURVIVAL_HIGH_SCORE_EXTREME"))
        {
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(sm_lb_extreme_id_android,(long)stat.Count);
        }
    }

    private void InitComplete() {        
        SplashScreen.UnRegisterSingleton(gameObject);
    }

}
