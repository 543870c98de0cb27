using System.Linq;
using UnityEngine;

/// <summary>
/// Holds a planet's resource points as its children.
/// </summary>
public class GenerateResourcePoints : MonoBehaviour
{
    public int GetTotalResources()
    {
        return GetComponentsInChildren<PlanetResource>(true).Sum(r => r.ResourceValue);
    }
}
