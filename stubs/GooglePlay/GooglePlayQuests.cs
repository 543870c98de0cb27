// Stand-in for the Android / Google Play plug-in (not the real library): quests and events, with this
// class playing the game server. It holds a small fixed set of quests; submitted events move accepted
// quests on to completion.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum GP_QuestState
{
    STATE_UPCOMING,
    STATE_OPEN,
    STATE_ACCEPTED,
    STATE_COMPLETED,
    STATE_EXPIRED,
    STATE_FAILED
}

public enum GP_QuestSortOrder
{
    SORT_ORDER_ENDING_SOON_FIRST,
    SORT_ORDER_RECENTLY_UPDATED_FIRST
}

public class GP_Quest
{
    public string Id { get; private set; }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public string EventId { get; private set; }
    public byte[] RewardData { get; private set; }
    public GP_QuestState state { get; internal set; }
    public long EndTimestamp { get; private set; }
    public long CurrentProgress { get; internal set; }
    public long TargetProgress { get; private set; }
    internal long LastUpdated;

    public GP_Quest(string id, string name, string description, string eventId, string rewardJson,
        GP_QuestState state, long endTimestamp, long targetProgress)
    {
        Id = id;
        Name = name;
        Description = description;
        EventId = eventId;
        RewardData = Encoding.UTF8.GetBytes(rewardJson);
        this.state = state;
        EndTimestamp = endTimestamp;
        TargetProgress = targetProgress;
    }
}

public class GP_QuestResult
{
    public GP_Quest quest { get; private set; }

    public GP_QuestResult(GP_Quest quest)
    {
        this.quest = quest;
    }
}

public class GooglePlayQuests : SA_Singleton<GooglePlayQuests>
{
    public event Action<GP_QuestResult> OnQuestsAccepted;
    public event Action<GP_QuestResult> OnQuestsCompleted;
    public event Action<GooglePlayResult> OnQuestsLoaded;

    private readonly List<GP_Quest> quests = CreateQuests();
    private GP_QuestSortOrder order = GP_QuestSortOrder.SORT_ORDER_ENDING_SOON_FIRST;

    // The server's quest set, seeded when the instance is made.
    private static List<GP_Quest> CreateQuests()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        const long day = 24L * 60 * 60 * 1000;
        return new List<GP_Quest>
        {
            new GP_Quest("quest_destroy_enemies", "Enemy Hunter", "Destroy 10 enemies.",
                "YOUR_EVENT_ID_ENEMIES_DESTROYED", "{\"id\":\"coins_gold\",\"value\":100}",
                GP_QuestState.STATE_OPEN, now + 2 * day, 10),
            new GP_Quest("quest_win_battle", "Victor", "Win a battle.",
                "YOUR_EVENT_ID_WIN_COUNT", "{\"id\":\"double_damage_upg\",\"value\":2}",
                GP_QuestState.STATE_OPEN, now + 3 * day, 1),
            new GP_Quest("quest_collect_coins", "Treasure Seeker", "Collect 500 coins.",
                "YOUR_EVENT_ID_COINS_COLLECTED", "{\"id\":\"skill_point\",\"value\":1}",
                GP_QuestState.STATE_UPCOMING, now + 7 * day, 500),
        };
    }

    /// <summary>
    /// OnQuestsLoaded is raised at once and always reports success, unlike the plug-in, which
    /// answers only after Google Play replies and can report failure.
    /// </summary>
    public void LoadQuests(GP_QuestSortOrder sortOrder)
    {
        order = sortOrder;
        Debug.Log("[GooglePlay] quests loaded (" + quests.Count + ")");
        if (OnQuestsLoaded != null)
        {
            OnQuestsLoaded(new GooglePlayResult(true));
        }
    }

    // The quests in the order last asked by LoadQuests; ended ones are marked expired.
    public List<GP_Quest> GetQuests()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        List<GP_Quest> list = new List<GP_Quest>(quests);
        foreach (GP_Quest quest in list)
        {
            bool running = quest.state == GP_QuestState.STATE_OPEN || quest.state == GP_QuestState.STATE_ACCEPTED;
            if (running && quest.EndTimestamp <= now)
            {
                quest.state = GP_QuestState.STATE_EXPIRED;
            }
        }
        if (order == GP_QuestSortOrder.SORT_ORDER_ENDING_SOON_FIRST)
        {
            list.Sort((a, b) => a.EndTimestamp.CompareTo(b.EndTimestamp));
        }
        else
        {
            list.Sort((a, b) => b.LastUpdated.CompareTo(a.LastUpdated));
        }
        return list;
    }

    public void AcceptQuest(string questId)
    {
        GP_Quest quest = quests.Find(q => q.Id == questId);
        if (quest == null || quest.state != GP_QuestState.STATE_OPEN)
        {
            Debug.Log("[GooglePlay] quest " + questId + " cannot be accepted");
            return;
        }
        quest.state = GP_QuestState.STATE_ACCEPTED;
        quest.LastUpdated = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Debug.Log("[GooglePlay] quest accepted: " + quest.Name);
        if (OnQuestsAccepted != null)
        {
            OnQuestsAccepted(new GP_QuestResult(quest));
        }
    }

    // The plug-in's own quest screen: printed.
    public void ShowQuests()
    {
        Debug.Log("[GooglePlay] quests:");
        foreach (GP_Quest quest in GetQuests())
        {
            Debug.Log("[GooglePlay]   " + quest.Name + " [" + quest.state + "] " + quest.CurrentProgress + "/" + quest.TargetProgress);
        }
    }

    // Called by GooglePlayEvents: moves every accepted quest on this event.
    internal void AddEventProgress(string eventId, int count)
    {
        foreach (GP_Quest quest in quests)
        {
            if (quest.state != GP_QuestState.STATE_ACCEPTED || quest.EventId != eventId)
            {
                continue;
            }
            quest.CurrentProgress = Math.Min(quest.CurrentProgress + count, quest.TargetProgress);
            quest.LastUpdated = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (quest.CurrentProgress >= quest.TargetProgress)
            {
                quest.state = GP_QuestState.STATE_COMPLETED;
                Debug.Log("[GooglePlay] quest completed: " + quest.Name);
                if (OnQuestsCompleted != null)
                {
                    OnQuestsCompleted(new GP_QuestResult(quest));
                }
            }
        }
    }
}

public class GooglePlayEvents : SA_Singleton<GooglePlayEvents>
{
    private readonly Dictionary<string, long> totals = new Dictionary<string, long>();

    // Event id -> total submitted.
    public IReadOnlyDictionary<string, long> SubmittedEvents
    {
        get { return totals; }
    }

    // (sic) the plug-in's spelling.
    public void SumbitEvent(string eventId, int count)
    {
        long total;
        totals.TryGetValue(eventId, out total);
        totals[eventId] = total + count;
        Debug.Log("[GooglePlay] event " + eventId + " +" + count + " (total " + totals[eventId] + ")");
        if (count > 0)
        {
            SA_Singleton<GooglePlayQuests>.Instance.AddEventProgress(eventId, count);
        }
    }
}
