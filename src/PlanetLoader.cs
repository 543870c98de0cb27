using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The planetary system scene: places a pooled planet for each planet of the current system, spread
/// evenly around the orbit object.
/// </summary>
public class PlanetLoader : MonoBehaviour
{
    void Start()
    {
        CurrentGame.currentGameType = GameManager.GameType.Campaign;
        NORLAVIA_PlanetarySystem system = Singleton<PlanetSystemDetails>.Instance.LoadPlanetarySystem(CurrentGame.currentSystemID);
        for (int i = 0; i < system.planets.Count; i++)
        {
            GameObject planet = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.Planet, system.planets[i].ID);
            planet.GetComponent<ObjectData>().Initialize(new Dictionary<string, object>
            {
                { "planetClass", system.planets[i] },
                { "initialPosAngle", i * 360 / system.planets.Count }
            });
        }
    }

    public void Back()
    {
        Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System_Select, true);
    }
}
