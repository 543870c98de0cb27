/*
 * Runs per-stage objectives in campaign games. Init builds a fixed catalogue of objective
 * definitions keyed by ID. When a game begins, the stage's objective IDs and targets are looked up
 * in that catalogue and turned into fresh targets, which listeners receive through
 * objectivesLoaded. Each statistic update advances the target that watches that statistic and
 * announces a failure or completion the first time it happens. When the spawn manager requests the
 * final check, undecided objectives are settled by type and the stage's targets are discarded;
 * isCompleted reports whether no objective failed since the game began.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class VELTEREL_ObjectivesManager : Singleton<VELTEREL_ObjectivesManager>, IInitCallBack {

    /// <summary>
    /// Catalogue keys. Stage data must use these IDs, because unknown IDs are skipped when a game
    /// begins.
    /// </summary>
    const string WEAPON_LOST_COUNT = "OBJ_WEAPON_LOST_COUNT";
    const string DOUBLE_DAMAGE_USE_COUNT = "OBJ_DOUBLE_DAMAGE_USE_COUNT";
    const string DOUBLE_RATE_USE_COUNT = "OBJ_DOUBLE_RATE_USE_COUNT";
    const string SHIELD_USE_COUNT = "OBJ_SHIELD_USE_COUNT";
    const string WEAPON_BUILD_COUNT = "OBJ_WEAPON_BUILD_COUNT";
    const string METEOR_STRIKE_DONT_USE = "OBJ_METEOR_STRIKE_DONT_USE";

    public static event Action <VELTEREL_Objective,VELTEREL_ObjectiveTarget> objectiveFailed;
    public static event Action <VELTEREL_Objective,VELTEREL_ObjectiveTarget> objectiveCompleted;
    public static event Action <Dictionary <VELTEREL_Objective,VELTEREL_ObjectiveTarget>> objectivesLoaded;

    Dictionary<string,VELTEREL_Objective> objectivesDict = new Dictionary<string, VELTEREL_Objective>();
    /// <summary>
    /// Set true at every game start, campaign or not, and set false by any failure. Nothing sets it
    /// back to true during a game.
    /// </summary>
    bool isCompleted = false;
    
    public bool GetObjectivesStatus { get { return isCompleted;}}
    
    /// <summary>
    /// Display strings carry rich-text color and size tags and a {0} slot, which string.Format
    /// fills with the target's maxVal.
    /// </summary>
    private string weaponLost = "<color=#00ff00ff><size=26>Do not lose/sell more than {0} weapons</size></color>";
    private string ddUse = "<color=#00ff00ff><size=26>Do not use more than {0} Double Damage Power Up</size></color>";
    private string drUse = "<color=#00ff00ff><size=26>Do not use more than {0} Double Rate of Fire Power Up</size></color>";
    private string shieldUse = "<color=#00ff00ff><size=26>Do not use more than {0} Shield Power Up</size></color>";
    private string weaponBuilt = "<color=#00ff00ff><size=26>Build atleast {0} weapons</size></color>";
    /// <summary>
    /// This string has no {0} slot, so the target value is not shown for this objective.
    /// </summary>
    private string dontUseMS = "<color=#00ff00ff><size=26>Do not use Meteor Strike Super Power</size></color>";

    /// <summary>
    /// Targets for the running stage, keyed by catalogue definition. The same definition objects
    /// are reused across stages, while every target is newly created.
    /// </summary>
    Dictionary<VELTEREL_Objective , VELTEREL_ObjectiveTarget> currentObjectivesDict = new Dictionary<VELTEREL_Objective, VELTEREL_ObjectiveTarget>();

    public void Init(Action callBack) {
        DefineObjectives();
        callBack.Invoke();
        // Here the callback runs before this object is unregistered from the splash screen.
        InitComplete();    
    }

    private void InitComplete() {
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    /// <summary>
    /// Subscriptions follow the component's enabled state, so a disabled manager neither loads
    /// objectives nor counts statistics.
    /// </summary>
    void OnEnable()
    {
        GameManager.letTheGameBegin += HandleletTheGameBegin;
        GameStatistics.gameStatUpdated += HandlegameStatUpdated;
        SpawnManager.checkObjectivesStatus += HandlecheckObjectivesStatus;
    }
    
    void OnDisable()
    {
        GameManager.letTheGameBegin -= HandleletTheGameBegin;
        GameStatistics.gameStatUpdated -= HandlegameStatUpdated;
        SpawnManager.checkObjectivesStatus -= HandlecheckObjectivesStatus;
    }

    void HandlecheckObjectivesStatus()
    {          
        // Settling must happen before clearing, because ProcessObjectivesStatus walks
        // currentObjectivesDict. After clearing, statistic updates match nothing until the next
        // game begins.
        ProcessObjectivesStatus();
        currentObjectivesDict.Clear();
    }

    void HandlegameStatUpdated (string statID, GameStat stat, int amountAdded)
    {      
        // Outside a campaign stage the dictionary is empty, so updates are ignored.
        if(currentObjectivesDict.Count > 0)
        {
            // SingleOrDefault throws if two current objectives watch the same statistic; each
            // catalogue definition uses a distinct stat ID.
            KeyValuePair<VELTEREL_Objective ,VELTEREL_ObjectiveTarget> objectiveEntry = currentObjectivesDict.SingleOrDefault(kvp=>kvp.Key.AssociatedStatID.Equals(statID));
            // A missing match yields the default pair, whose key is null. This comparison
            // therefore filters out statistics that no current objective watches.
            if(!objectiveEntry.Equals(default(KeyValuePair< VELTEREL_Objective , VELTEREL_ObjectiveTarget>)))
            {
                objectiveEntry.Value.IncreaseVal(amountAdded);                
                if(objectiveEntry.Value.status == VELTEREL_ObjectiveTarget.ObjectiveStatus.Failed)
                {
                    isCompleted = false;
                    // isProcessed makes the event and the on-screen message fire only once, even
                    // though later updates keep re-evaluating the status.
                    if(!objectiveEntry.Value.isProcessed)
                    {
                        if(objectiveFailed != null)
                        {
                            objectiveFailed.Invoke(objectiveEntry.Key, objectiveEntry.Value);   
                        }                        
                        // For example, a weapon-loss target of 2 shows the lose/sell string with 2
                        // in its slot.
                        Singleton<UISystem>.Instance.ShowGenericUINotification("<color=red>Objective Failed!</color>\n"+string.Format(objectiveEntry.Key.displayString,objectiveEntry.Value.maxVal),UISystem.NotificationLocation.Top);
                    }
                    objectiveEntry.Value.isProcessed = true;
                }
                else if(objectiveEntry.Value.status == VELTEREL_ObjectiveTarget.ObjectiveStatus.Completed)
                {
                    if(!objectiveEntry.Value.isProcessed)
                    {
                        if(objectiveCompleted != null)
                        {
                            objectiveCompleted.Invoke(objectiveEntry.Key, objectiveEntry.Value);  
                        }                                                
                        Singleton<UISystem>.Instance.ShowGenericUINotification("Objective Completed!\n"+string.Format(objectiveEntry.Key.displayString,objectiveEntry.Value.maxVal),UISystem.NotificationLocation.Top);
                    }
                    objectiveEntry.Value.isProcessed = true;
                }       
            }                        
        }
    }

    void HandleletTheGameBegin ()
    {
        isCompleted = true;
        // Non-campaign games, or stages without objective data, leave currentObjectivesDict as it
        // is and do not raise objectivesLoaded.
        if( CurrentGame.currentGameType == GameManager.GameType.Campaign && CurrentGame.currentStageProps.objectivesDict!=null)
        {
            currentObjectivesDict.Clear();
            foreach (var item in CurrentGame.currentStageProps.objectivesDict) {                               
                VELTEREL_Objective objective = GetObjectiveFor(item.Key);
                if(objective != null)
                {
                    // Each target starts at 0, with the stage's value as maxVal.
                    currentObjectivesDict.Add(objective,new VELTEREL_ObjectiveTarget(objective,0,item.Value));
                }
            }
            if(objectivesLoaded != null)
            {
                // Listeners receive the live dictionary rather than a copy, so it changes as the
                // stage proceeds and is emptied at the final check.
                objectivesLoaded.Invoke(currentObjectivesDict);
            }
        }      
    }


    void DefineObjectives()
    {
        CreateObjective(WEAPON_LOST_COUNT,"STAT_LOST_WEAPONS", weaponLost, VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget);
        CreateObjective(DOUBLE_DAMAGE_USE_COUNT,"STAT_DD_USED", ddUse, VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget);
        CreateObjective(DOUBLE_RATE_USE_COUNT,"STAT_DR_USED", drUse, VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget);
        CreateObjective(SHIELD_USE_COUNT,"STAT_SHIELD_USED", shieldUse, VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget);
        CreateObjective(WEAPON_BUILD_COUNT,"STAT_WEAPON_BUILD_COUNT", weaponBuilt, VELTEREL_Objective.ObjectiveType.ReachGreaterThanOrEqualToTarget);
        CreateObjective(METEOR_STRIKE_DONT_USE,"STAT_METEOR_STRIKES_CALLED", dontUseMS, VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget);
    }

    void CreateObjective(string id,string associatedStatID, string displayString,VELTEREL_Objective.ObjectiveType objtype)
    {
        VELTEREL_Objective objective = new VELTEREL_Objective();
        objective.ID = id;
        objective.AssociatedStatID = associatedStatID;
        objective.displayString = displayString;
        objective.type = objtype;       
        // Add throws on a repeated ID, so DefineObjectives succeeds only once per instance.
        objectivesDict.Add(id,objective);
    }   

    void ProcessObjectivesStatus()
    {
        foreach (var item in currentObjectivesDict) {
            // A keep-below objective still InProgress at the end was never exceeded, so it counts
            // as completed.
            if(item.Key.type == VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget)
            {              
                //check not failed and if true set to completed
                if(item.Value.status == VELTEREL_ObjectiveTarget.ObjectiveStatus.InProgress)
                {
                    item.Value.status = VELTEREL_ObjectiveTarget.ObjectiveStatus.Completed;
                    if(!item.Value.isProcessed)
                    {
                        if(objectiveCompleted != null)
                        {
                            objectiveCompleted.Invoke(item.Key, item.Value);  
                        }                                                
                        Singleton<UISystem>.Instance.ShowGenericUINotification("Objective Completed!\n"+string.Format(item.Key.displayString,item.Value.maxVal),UISystem.NotificationLocation.Top);
                    }
                    item.Value.isProcessed = true;
                }
            }
            else if(item.Key.type == VELTEREL_Objective.ObjectiveType.ReachGreaterThanOrEqualToTarget)
            {
                //check the current value of items and make failed if cannot reach at game completion 
                if(item.Value.status == VELTEREL_ObjectiveTarget.ObjectiveStatus.InProgress)
                {
                    // A reach objective still InProgress never hit its target, so it fails. One
                    // already Completed is left as it is.
                    item.Value.status = VELTEREL_ObjectiveTarget.ObjectiveStatus.Failed;
                    isCompleted = false;
                    if(!item.Value.isProcessed)
                    {
                        if(objectiveFailed != null)
                        {
                            objectiveFailed.Invoke(item.Key, item.Value);   
                        }                        
                        Singleton<UISystem>.Instance.ShowGenericUINotification("<color=red>Objective Failed!</color>\n"+string.Format(item.Key.displayString,item.Value.maxVal),UISystem.NotificationLocation.Top);
                    }
                    item.Value.isProcessed = true;
                }
            }
        }
    }


    public VELTEREL_Objective GetObjectiveFor(string objectiveID)
    {
        // Returns null for unknown IDs, which HandleletTheGameBegin skips.
        if(objectivesDict.ContainsKey(objectiveID))
        {
            return objectivesDict[objectiveID];
        }
        return null;
    }

    public List<VELTEREL_ObjectiveTarget> GetAllObjectiveTargets()
    {
        // Returns a new list each call, but the targets in it are the same live objects the
        // manager updates.
        return currentObjectivesDict.Values.ToList();
    }   
}
