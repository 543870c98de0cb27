/// <summary>
/// What is being played now: set by the menus on the way into a level and read by the level.
/// </summary>
public static class CurrentGame
{
    public static GameManager.GameType currentGameType;
    public static string currentSystemID;
    public static int psystemSelectPrompt;
    public static MyUniverse.Planets currentPlanet;
    public static NORLAVIA_PlanetStage currentStage;
    public static NORLAVIA_PlanetStageProperties currentStageProps;
    public static DifficultyLevel.name currentDifficultyChosen;
}
