// Stand-in for the Android / Google Play plug-in (not the real library): leaderboards. Submitted scores
// are recorded, a shown leaderboard is printed.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    // Leaderboard id -> last score submitted to it.
    public IReadOnlyDictionary<string, long> SubmittedScores
    {
        get { return scores; }
    }

    public string LastShownLeaderboard { get; private set; }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        scores[leaderboardId] = score;
        Debug.Log("[GooglePlay] score " + score + " submitted to leaderboard " + leaderboardId);
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        LastShownLeaderboard = leaderboardId;
        Debug.Log("[GooglePlay] showing leaderboard " + leaderboardId);
    }
}
