/// <summary>
/// Names tile kinds: quest, story quest, town, not walkable, or warp tile.
/// </summary>
[System.Serializable]
public enum TileState
{
    Quest,
    StoryQuest,
    Town,
    NotWalkable,
    WarpTile
}
