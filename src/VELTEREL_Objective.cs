/*
 * Defines one objective: its ID, watched statistic, display format and how its target is judged.
 */
using UnityEngine;


public class VELTEREL_Objective
{
    public enum ObjectiveType
    {
        KeepLessThanOrEqualToTarget,
        ReachGreaterThanOrEqualToTarget
    }

    public string ID;
    public string AssociatedStatID;
    public string displayString;
    public ObjectiveType type;
   
}
