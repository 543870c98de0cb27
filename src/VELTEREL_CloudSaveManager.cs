/*
 * Saves game progress to Google Play saved games. It takes a SaveData from the current game state,
 * serializes it to bytes with BinaryFormatter, and writes it as a snapshot titled either by
 * timestamp or by device. The description encodes coins, level and skill points. Init subscribes
 * to the saved-games manager's static events and starts a coroutine that autosaves every few
 * minutes while the main level is open and the player is connected. Loading reverses the path
 * through SaveDataBinder, which only lets SaveData's own types through. The list-loading flows
 * show a pooled loading screen and subscribe to the result event for one reply only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

#region GooglePlayServices
using System.Runtime.Serialization.Formatters.Binary;
#endregion

public class VELTEREL_CloudSaveManager : Singleton<VELTEREL_CloudSaveManager>, IInitCallBack {

    public Texture2D SaveCover;
    public delegate void SnapshotEvent(GP_Snapshot snapShot);
    public static event SnapshotEvent cloudSaveSuccessful;
    public static string SDSep = "--";
    public static string SDSepIDs = "@@";
    public static event System.Action latestSavesLoaded;

    /// <summary>
    /// Player-made saves get this tag plus a timestamp, so each is a new title. Autosaves get the
    /// default tag plus the device identifier, so one device always reuses the same title.
    /// </summary>
    string SaveTag = "NORLAVIA_";
    string DefaultSaveTag = "NORLAVIA_AUTOSAVE_";
    GameObject loadingScreen;
    /// <summary>
    /// Seconds between autosave attempts in AutoSyncToCloud.
    /// </summary>
    float autoSyncToCloudFrequency=300;
    bool isAutoSyncToCloud = true;

    #region InitCallBackImplementation
    /// <summary>
    /// Handlers are added to static events on every call, so calling Init twice would run each
    /// handler twice.
    /// </summary>
    public void Init(System.Action callBack)
    {
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += HandleActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionConflict += HandleActionConflict;
        GooglePlaySavedGamesManager.ActionGameSaveRemoved += HandleActionGameSaveRemoved;
        GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaveResult;
        isAutoSyncToCloud = true;
        StartCoroutine(AutoSyncToCloud());
        InitComplete();
        callBack();
    }

    /// <summary>
    /// Only successful writes are forwarded to subscribers; failed results are ignored.
    /// </summary>
    void HandleActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        if (result.IsSucceeded)
        {
            if (cloudSaveSuccessful != null)
            {
                cloudSaveSuccessful(result.Snapshot);
            }
        }
    }

    void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    void HandleActionGameSaveRemoved(GP_DeleteSnapshotResult result)
    {
        if (result.IsSucceeded)
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo("Deleted Save!");
        }
        else
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo("Delete Failed!");
        }
    }

    /// <summary>
    /// Keeps the local snapshot unless the conflicting one was modified later; equal timestamps
    /// keep the local one.
    /// </summary>
    void HandleActionConflict(GP_SnapshotConflict result)
    {
        GP_Snapshot mySnapshot = result.Snapshot;
        GP_Snapshot conflictSnapshot = result.ConflictingSnapshot;

        GP_Snapshot resolveToSnapshot = mySnapshot;
        if (mySnapshot.meta.LastModifiedTimestamp < conflictSnapshot.meta.LastModifiedTimestamp)
        {
            resolveToSnapshot = conflictSnapshot;
        }
        result.Resolve(resolveToSnapshot);
    }

    void HandleActionNewGameSaveRequest()
    {
        SaveData newSaveData = Singleton<GameDataManager>.Instance.CreateNewSaveFromCurrent();
        byte[] byteData = SerializeSaveData(newSaveData);
        StartCoroutine(CreateNewSnapshotAndSave(byteData, newSaveData));
    }

    /// <summary>
    /// The wait comes before the check, so the first autosave happens one full interval after Init.
    /// If a tick falls outside the main level or while disconnected, it is skipped rather than
    /// retried early.
    /// </summary>
    IEnumerator AutoSyncToCloud()
    {
        while (isAutoSyncToCloud)
        {
            yield return new WaitForSeconds(autoSyncToCloudFrequency);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals(Constants.GameLevels.Scene_Main_Level.ToString()) && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                StartCoroutine(CreateNewDefaultSaveToCloud());
            }
        }
    }
    #endregion



    #region CloudSaveFunctions
    /// <summary>
    /// If the binder meets a type outside its list, Deserialize throws and the current save is not
    /// overwritten, and no popup is shown.
    /// </summary>
    public void LoadSnapshotDetailsOverCurrentSave(GP_Snapshot snapShot)
    {
        byte[] data = snapShot.bytes;
        SaveData loadedSaveData = (SaveData)DeserializeSaveData(data);
        Singleton<GameDataManager>.Instance.OverWriteSaveData(loadedSaveData);
        Singleton<UISystem>.Instance.OpenPopUpInfo("Load Complete!");
    }

    public void CreateNewUserSave()
    {
        SaveData newSaveData = Singleton<GameDataManager>.Instance.CreateNewSaveFromCurrent();
        byte[] byteData = SerializeSaveData(newSaveData);
        StartCoroutine(CreateNewSnapshotAndSave(byteData, newSaveData));
    }

    /// <summary>
    /// Only the existing title is reused; the data written is taken fresh from the current game
    /// state, not from the snapshot.
    /// </summary>
    public void OverwriteSave(GP_SnapshotMeta meta)
    {
        CreateAndSave(meta.Title);
    }

    /// <summary>
    /// Writing waits until the end of the frame. The bytes were captured by the caller beforehand,
    /// so they reflect the state at the time of the request.
    /// </summary>
    IEnumerator CreateNewSnapshotAndSave(byte[] bytesData, SaveData s)
    {
        yield return new WaitForEndOfFrame();
        CreateAndSave(SaveTag + GetFormattedTime(), bytesData);
    }

    IEnumerator CreateNewDefaultSaveToCloud()
    {
        yield return null;
        CreateAndSave(DefaultSaveTag + SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// This overload builds the save data at call time; the next one writes bytes that were already
    /// serialized.
    /// </summary>
    void CreateAndSave(string saveName)
    {
        SaveData newSaveData = Singleton<GameDataManager>.Instance.CreateNewSaveFromCurrent();
        byte[] byteData = SerializeSaveData(newSaveData);
        WriteSaveToCloud(saveName, byteData);
    }

    void CreateAndSave(string saveName, byte[] bytes)
    {
        WriteSaveToCloud(saveName, bytes);
    }

    /// <summary>
    /// Play time and the description values are read at write time, so they can differ from state
    /// captured earlier into the bytes.
    /// </summary>
    void WriteSaveToCloud(string title, byte[] bytes)
    {
        int playTime = Singleton<GameStatistics>.Instance.GetStatValue(Constants.PlayerStats.STAT_TOTAL_PLAY_TIME.ToString());
        string desc = "coins_gold" + SDSepIDs + Singleton<ResourceManager>.Instance.Coins
                                + SDSep + "XP" + SDSepIDs + Singleton<ProgressionManager>.Instance.CurrLevel
                                + SDSep + "skill_point" + SDSepIDs + Singleton<ResourceManager>.Instance.GetSoomlaStoreItemBalance("skill_point");
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(title, desc, SaveCover, bytes, playTime);
    }

    byte[] SerializeSaveData(SaveData saveData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, saveData);
            // ToArray is taken before the using block disposes the stream.
            return ms.ToArray();
        }
    }

    object DeserializeSaveData(byte[] byteData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();
        using (MemoryStream ms = new MemoryStream(byteData))
        {
            return bf.Deserialize(ms);
        }
    }

    GameObject ShowLoadingScreen()
    {
        loadingScreen = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "LoadingCanvasWithCancel");
        return loadingScreen;
    }

    void CloseLoadingScreen()
    {
        if (loadingScreen != null)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(loadingScreen);
            loadingScreen = null;
        }
    }

    string GetFormattedTime()
    {
        // Local time as month abbreviation, two-digit day, four-digit year, 24-hour hour, minutes,
        // then seconds with no padding, so titles can differ in length by one character.
        return System.DateTime.Now.ToString("MMMddyyyyHHmms");
    }

    /// <summary>
    /// Stops with a popup when not connected. The handler is subscribed before the load request so
    /// the reply cannot be missed, and the cancel action unsubscribes it so a late reply does not
    /// open the list.
    /// </summary>
    public void OpenCustomCloudSaveUI()
    {
        if (GooglePlayConnection.CheckState() == false)
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo("Log into Google Play and try again");
            return;
        }
        ShowLoadingScreen();
        loadingScreen.GetComponent<UILoadingCanvasWithCancel>().Initialize(
            () =>
            {
                GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= HandleLoadSavesForCustomUI;
            });
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += HandleLoadSavesForCustomUI;
        SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadAvailableSavedGames();
    }

    public void OpenCloudSaveUI()
    {
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI("Available Saved Games", 10, true, true);
    }

    /// <summary>
    /// Same one-shot pattern as the custom UI flow. Subscribers to latestSavesLoaded are told when
    /// the reply arrives, whether it succeeded or not.
    /// </summary>
    public void RefreshAndUpdateSaves()
    {

        ShowLoadingScreen();
        loadingScreen.GetComponent<UILoadingCanvasWithCancel>().Initialize(
            () =>
            {
                GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= HandlegetUpdatedSaves;
            });
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += HandlegetUpdatedSaves;
        SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadAvailableSavedGames();
    }

    void HandlegetUpdatedSaves(GooglePlayResult result)
    {
        CloseLoadingScreen();
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= HandlegetUpdatedSaves;
        if (latestSavesLoaded != null)
        {
            latestSavesLoaded();
        }
    }

    void HandleLoadSavesForCustomUI(GooglePlayResult result)
    {
        CloseLoadingScreen();
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= HandleLoadSavesForCustomUI;

        if (result.IsSucceeded)
        {
            GameObject cloudDisplayerObj = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIGoogleCloudSaveLoader");
            // The manager's save list is copied into a new list before it is passed to the loader.
            cloudDisplayerObj.GetComponent<UIGoogleCloudSaveLoader>().LoadSaves(new List<GP_SnapshotMeta>(SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves));
        }
    }
    #endregion

    /// <summary>
    /// A snapshot's bytes come from the cloud: only the types a SaveData is made of are read back.
    /// </summary>
    class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Holds every type a serialized SaveData graph names, including the generic containers and
        /// the string comparer a Dictionary records. A type added to SaveData must also be added
        /// here, or loads will throw.
        /// </summary>
        static readonly HashSet<System.Type> saveTypes = new HashSet<System.Type>
        {
            typeof(SaveData), typeof(SaveData.CurrencyData), typeof(SaveData.VirtualItemData), typeof(GameStat),
            typeof(UpgradeChain.UnitUpgradeLevel), typeof(List<string>), typeof(List<SaveData.CurrencyData>),
            typeof(List<SaveData.VirtualItemData>), typeof(List<GameStat>),
            typeof(Dictionary<string, UpgradeChain.UnitUpgradeLevel>), typeof(KeyValuePair<string, UpgradeChain.UnitUpgradeLevel>),
            System.Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]")
        };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // The type is resolved from the name and assembly that the stream records, and any
            // type not in saveTypes ends the load with an exception.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (!saveTypes.Contains(type))
                throw new System.Runtime.Serialization.SerializationException("Not part of a save: " + typeName);
            return type;
        }
    }
}
