/// <summary>
/// Tracks one objective's progress within a stage: IncreaseVal adds to currentVal and re-derives
/// status by comparing it with maxVal according to the objective's type. A keep-below objective
/// with maxVal 2 stays InProgress at 1, keeps its current status at exactly 2, and becomes Failed
/// at 3. A reach objective with maxVal 5 becomes Completed at 5 or more. isProcessed is left for
/// the caller to set once the outcome has been announced.
/// </summary>
public class VELTEREL_ObjectiveTarget
{
    public VELTEREL_Objective objective;
    public int currentVal;
    public int maxVal;    
    public ObjectiveStatus status;
    public bool isProcessed = false;

    public VELTEREL_ObjectiveTarget(VELTEREL_Objective obj, int currValue, int maxValue)
    {
        objective = obj;
        currentVal = currValue;
        maxVal = maxValue;
        status = ObjectiveStatus.InProgress;      
    }

    public enum ObjectiveStatus
    {
        InProgress,
        Failed,       
        Completed
    }

    public void IncreaseVal (int amt)
    {
        currentVal += amt;
        DecideStatus();
    }

    void DecideStatus()
    {
        if(currentVal == maxVal)
        {
            if(objective.type == VELTEREL_Objective.ObjectiveType.ReachGreaterThanOrEqualToTarget)
            {
                status = ObjectiveStatus.Completed;
            }
        }
        else if(currentVal > maxVal)
        {
            if(objective.type == VELTEREL_Objective.ObjectiveType.KeepLessThanOrEqualToTarget)
            {
                status = ObjectiveStatus.Failed;
            }

            else if(objective.type == VELTEREL_Objective.ObjectiveType.ReachGreaterThanOrEqualToTarget)
            {
                status = ObjectiveStatus.Completed;
            }
        }
        else 
        {
            status = ObjectiveStatus.InProgress;
        }
    }
}
