using UnityEngine;

/// <summary>
/// A resource point on a planet, worth its value in crystals.
/// </summary>
public class PlanetResource : MonoBehaviour
{
    public int ResourceValue;
}
