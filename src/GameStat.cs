/*
 * One saved stat: its ID, its display text, a count starting at zero, and whether the stats list
 * shows it.
 */
using System;

[Serializable]
public class GameStat
{
    public string ID;
    public string Description;
    public int Count;
    public bool IsVisible;

    public GameStat(string id, string description, bool isVisible)
    {
        ID = id;
        Description = description;
        IsVisible = isVisible;
    }
}
