// Stand-in for the Android / Google Play plug-in (not the real library): Saved Games (cloud snapshots),
// kept in memory by title. A test can make "another device" write a title, so the next local write of
// that title raises a conflict for the game to resolve.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayResult
{
    public bool IsSucceeded { get; private set; }

    public GooglePlayResult(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }
}

public class GP_SnapshotMeta
{
    public string Title { get; private set; }
    public string Description { get; private set; }
    public long TotalPlayedTime { get; private set; }
    public long LastModifiedTimestamp { get; private set; }

    public GP_SnapshotMeta(string title, string description, long totalPlayedTime, long lastModifiedTimestamp)
    {
        Title = title;
        Description = description;
        TotalPlayedTime = totalPlayedTime;
        LastModifiedTimestamp = lastModifiedTimestamp;
    }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta { get; private set; }
    public byte[] bytes { get; private set; }

    public GP_Snapshot(GP_SnapshotMeta meta, byte[] bytes)
    {
        this.meta = meta;
        this.bytes = bytes;
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; private set; }

    public GP_SpanshotLoadResult(bool isSucceeded, GP_Snapshot snapshot) : base(isSucceeded)
    {
        Snapshot = snapshot;
    }
}

public class GP_DeleteSnapshotResult : GooglePlayResult
{
    public GP_DeleteSnapshotResult(bool isSucceeded) : base(isSucceeded)
    {
    }
}

public class GP_SnapshotConflict
{
    private readonly GooglePlaySavedGamesManager manager;
    private bool resolved;

    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    public GP_SnapshotConflict(GooglePlaySavedGamesManager manager, GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        this.manager = manager;
        Snapshot = snapshot;
        ConflictingSnapshot = conflictingSnapshot;
    }

    // Keeps the chosen version; only the first call counts.
    public void Resolve(GP_Snapshot chosen)
    {
        if (resolved)
        {
            return;
        }
        resolved = true;
        manager.Store(chosen);
    }
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    private readonly Dictionary<string, GP_Snapshot> snapshots = new Dictionary<string, GP_Snapshot>();
    // Titles last written by another device and not yet seen by this one.
    private readonly HashSet<string> otherDeviceTitles = new HashSet<string>();
    private readonly List<GP_SnapshotMeta> availableGameSaves = new List<GP_SnapshotMeta>();
    private long lastTimestamp;

    // Filled by LoadAvailableSavedGames, newest first.
    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get { return availableGameSaves; }
    }

    // Only tests call this: another device saves this title to the cloud.
    public static void WriteFromOtherDeviceForTest(string title, byte[] data, long timestampMs)
    {
        GooglePlaySavedGamesManager manager = Instance;
        GP_SnapshotMeta meta = new GP_SnapshotMeta(title, string.Empty, 0, timestampMs);
        manager.snapshots[title] = new GP_Snapshot(meta, (byte[])data.Clone());
        manager.otherDeviceTitles.Add(title);
        Debug.Log("[GooglePlay] another device saved snapshot " + title);
    }

    /// <summary>
    /// coverImage is ignored, and the save or conflict is reported within this call. Saved Games
    /// keeps the cover in the snapshot metadata and reports the result later.
    /// </summary>
    public void CreateNewSnapshot(string title, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        GP_SnapshotMeta meta = new GP_SnapshotMeta(title, description, playedTime, NextTimestamp());
        GP_Snapshot local = new GP_Snapshot(meta, (byte[])data.Clone());

        if (otherDeviceTitles.Remove(title) && ActionConflict != null)
        {
            Debug.Log("[GooglePlay] snapshot conflict on " + title);
            ActionConflict(new GP_SnapshotConflict(this, local, snapshots[title]));
            return;
        }
        Store(local);
    }

    // Writes a snapshot under its title and reports the save.
    internal void Store(GP_Snapshot snapshot)
    {
        snapshots[snapshot.meta.Title] = snapshot;
        Debug.Log("[GooglePlay] snapshot saved: " + snapshot.meta.Title);
        if (ActionGameSaveResult != null)
        {
            ActionGameSaveResult(new GP_SpanshotLoadResult(true, snapshot));
        }
    }

    // Answers on the next frame, as the plug-in answers from the device.
    public void LoadAvailableSavedGames()
    {
        StartCoroutine(AnswerAvailableSavedGames());
    }

    private IEnumerator AnswerAvailableSavedGames()
    {
        yield return null;
        availableGameSaves.Clear();
        foreach (GP_Snapshot snapshot in snapshots.Values)
        {
            availableGameSaves.Add(snapshot.meta);
        }
        availableGameSaves.Sort((a, b) => b.LastModifiedTimestamp.CompareTo(a.LastModifiedTimestamp));
        if (ActionAvailableGameSavesLoaded != null)
        {
            ActionAvailableGameSavesLoaded(new GooglePlayResult(true));
        }
    }

    /// <summary>
    /// ActionGameSaveLoaded is raised within this call, unlike the plug-in, which answers after the
    /// service replies.
    /// </summary>
    public void LoadSpanshotByName(string title)
    {
        GP_Snapshot snapshot;
        bool found = snapshots.TryGetValue(title, out snapshot);
        Debug.Log("[GooglePlay] load snapshot " + title + (found ? "" : ": not found"));
        if (ActionGameSaveLoaded != null)
        {
            ActionGameSaveLoaded(new GP_SpanshotLoadResult(found, snapshot));
        }
    }

    public void DeleteSpanshotByName(string title)
    {
        bool removed = snapshots.Remove(title);
        otherDeviceTitles.Remove(title);
        Debug.Log("[GooglePlay] delete snapshot " + title + (removed ? "" : ": not found"));
        if (ActionGameSaveRemoved != null)
        {
            ActionGameSaveRemoved(new GP_DeleteSnapshotResult(removed));
        }
    }

    // The plug-in's own saved-games screen: printed, newest first.
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        List<GP_Snapshot> list = new List<GP_Snapshot>(snapshots.Values);
        list.Sort((a, b) => b.meta.LastModifiedTimestamp.CompareTo(a.meta.LastModifiedTimestamp));
        Debug.Log("[GooglePlay] " + title + " (" + list.Count + " saves)");
        for (int i = 0; i < list.Count && i < maxNumberOfSavedGamesToShow; i++)
        {
            Debug.Log("[GooglePlay]   " + list[i].meta.Title + " - " + list[i].meta.Description);
        }
    }

    // Current Unix time in ms, strictly increasing between local writes.
    private long NextTimestamp()
    {
        lastTimestamp = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastTimestamp + 1);
        return lastTimestamp;
    }
}
