using UnityEngine;

/// <summary>
/// One hex of a kingdom map, placed in the scene under the Grid. Its state says what it holds:
/// room for random quests (Quest), a story quest, a town, a warp to another kingdom, or nothing
/// walkable. A tile is hidden under a cloud until revealed; the reveal flag is kept in map data by
/// the tile's child order, and the town or warp on a tile is only created once it is revealed.
/// </summary>
public class MapTile : Tile
{
    public CubeIndex index;

    [SerializeField]
    private TileState _state;

    [Tooltip("Town tiles: the id of the town. Warp tiles: the id of the town the warp arrives at")]
    [SerializeField]
    private int _townId;

    [SerializeField]
    private string _villageName;

    [Tooltip("Warp tiles: the kingdom the warp leads to")]
    [SerializeField]
    private Kingdom _warpKingdom = Kingdom.None;

    [Tooltip("Story quest tiles: the story index at which the story quest is here")]
    [SerializeField]
    private int _storyIndex;

    [SerializeField, HideInInspector]
    private Grid _grid;

    private KingdomController _controller;

    private int _childIndex;

    private bool _isRevealed;

    private bool _hasContent;

    private GameObject _cloud;

    public string VillageName
    {
        get
        {
            return _villageName;
        }
    }

    public Kingdom WarpKingdom
    {
        get
        {
            return _warpKingdom;
        }
    }

    public int StoryIndex
    {
        get
        {
            return _storyIndex;
        }
    }

    /// <summary>
    /// Ties a tile that Grid generated to that grid.
    /// </summary>
    public void Link(Grid grid)
    {
        _grid = grid;
    }

    /// <summary>
    /// Called by Grid.Initialize with the tile's place among the grid's tiles and its saved reveal
    /// flag (1 is revealed). A revealed town or warp tile creates its town or warp at once.
    /// </summary>
    public void Initialize(KingdomController controller, int childIndex, int revealFlag)
    {
        _controller = controller;
        _childIndex = childIndex;
        _isRevealed = revealFlag == 1;
        _hasContent = false;

        if (_isRevealed)
        {
            CreateContent();
        }
    }

    public bool IsWalkable()
    {
        return _state != TileState.NotWalkable;
    }

    public bool IsRevealed()
    {
        return _isRevealed;
    }

    public bool IsWarpTile()
    {
        return _state == TileState.WarpTile;
    }

    public bool IsTown()
    {
        return _state == TileState.Town;
    }

    public bool IsStoryQuest()
    {
        return _state == TileState.StoryQuest;
    }

    /// <summary>
    /// Whether random quests may be placed here.
    /// </summary>
    public bool IsQuestTile()
    {
        return _state == TileState.Quest;
    }

    public int GetTownId()
    {
        return _townId;
    }

    /// <summary>
    /// Reveals this tile: the flag is saved in map data, the cloud controller takes the tile's
    /// cloud back on its next update, and a town or warp on the tile appears. Revealing a revealed
    /// tile does nothing.
    /// </summary>
    public void RevealArea()
    {
        if (_isRevealed)
            return;

        _isRevealed = true;
        MapDataController.Instance.RevealTile(_controller.Kingdom, _childIndex);

        _controller.CloudController.ForceUpdate();

        CreateContent();
    }

    /// <summary>
    /// Puts a pooled cloud over this tile.
    /// </summary>
    public void AddCloud(GameObject cloud)
    {
        _cloud = cloud;
        _cloud.transform.position = transform.position;
        _cloud.SetActive(true);
    }

    /// <summary>
    /// Hands the tile's cloud back to the pool; null when the tile has none.
    /// </summary>
    public GameObject RemoveCloud()
    {
        GameObject cloud = _cloud;
        _cloud = null;
        return cloud;
    }

    private void CreateContent()
    {
        if (_hasContent)
            return;

        _hasContent = true;

        if (IsTown())
        {
            _controller.CreateTown(this, _townId);
        }
        else if (IsWarpTile())
        {
            _controller.CreateWarpTile(this, _warpKingdom);
        }
    }
}
