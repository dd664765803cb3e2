using System.Collections.Generic;
using TelmeRix;
using UnityEngine;

/// <summary>
/// The quests of a kingdom map: random quests on revealed quest tiles around the player, and the
/// story quest the story has reached, with a route and a screen-edge arrow leading to it. Tapping
/// a quest walks the player there and starts its encounter, the story quest's after its dialogue.
/// The random quests are kept in MapDataController.ActiveQuestTiles, so the same ones are there
/// again when the player comes back from an encounter; a won encounter takes away the quest the
/// player stands on, and a won story quest moves the story on.
/// </summary>
public class QuestController : MonoBehaviour
{
    [SerializeField]
    private Grid _kingdomGrid;

    [SerializeField]
    private MapPlayer _player;

    [Tooltip("The world map placement of this kingdom, as MapPlayer has it")]
    [SerializeField]
    private Transform _worldmap;

    [SerializeField]
    private ItemIndicator _storyQuestIndicator;

    [SerializeField]
    private TreasureLine _route;

    [SerializeField]
    [Space(10)]
    private GameObject _questPrefab;

    [SerializeField]
    private GameObject _storyQuestPrefab;

    [Tooltip("The most random quests on the map at once")]
    [SerializeField]
    private int _questAmount = 5;

    [Tooltip("Random quests are placed at most this many tiles away from the player")]
    [SerializeField]
    private int _questRange = 4;

    [SerializeField, SceneSelect]
    private string _encounterScene;

    [Tooltip("Shows the story quest's dialogue before its encounter")]
    [SerializeField]
    private DialogueQuestController _storyDialogue;

    private readonly Dictionary<CubeIndex, GameObject> _quests = new Dictionary<CubeIndex, GameObject>();

    private GameObject _storyQuest;

    private MapTile _storyQuestTile;

    public ItemIndicator StoryQuestIndicator
    {
        get
        {
            return _storyQuestIndicator;
        }
    }

    /// <summary>
    /// Hides every quest marker, the route and the story quest arrow, e.g. while the player fast
    /// travels. GenerateQuests and SetRoute bring them back.
    /// </summary>
    public void HideAllQuests()
    {
        foreach (var quest in _quests.Values)
        {
            quest.SetActive(false);
        }

        if (_storyQuest != null)
        {
            _storyQuest.SetActive(false);
        }

        _route.gameObject.SetActive(false);
        _storyQuestIndicator.ChangeTrackingTarget(null, false);
    }

    /// <summary>
    /// The tile of the story quest the story has reached, or null when it is not in this kingdom.
    /// </summary>
    public MapTile FindStoryQuestTile()
    {
        return _storyQuestTile;
    }

    /// <summary>
    /// Shows the way to a tile: the route the player would walk and the arrow pointing at the tile
    /// when it is off screen. A null tile or one the player cannot reach shows no route.
    /// </summary>
    public void SetRoute(MapTile tile)
    {
        if (tile == null)
        {
            _route.gameObject.SetActive(false);
            return;
        }

        _storyQuestIndicator.ChangeTrackingTarget(tile.transform);

        List<Vector3> path = _player.VisualizePath(tile);
        // A route needs two points; the player already on the tile has none to show.
        bool hasRoute = path.Count > 1;
        _route.gameObject.SetActive(hasRoute);

        if (hasRoute)
        {
            TreasureLine.DrawLine(path);
        }
    }

    /// <summary>
    /// Puts the story quest marker on the story quest tile of this kingdom whose story index is the
    /// player's, and keeps its world map position for the world map. With no such tile here there
    /// is no marker, and the world map keeps the last position.
    /// </summary>
    public void FindNextStoryQuest()
    {
        int storyIndex = Player.Instance.StoryIndex;
        MapTile storyTile = null;

        foreach (var tile in _kingdomGrid.Tiles.Values)
        {
            if (tile.IsStoryQuest() && tile.StoryIndex == storyIndex)
            {
                storyTile = tile;
                break;
            }
        }

        if (_storyQuest != null)
        {
            Destroy(_storyQuest);
            _storyQuest = null;
        }

        _storyQuestTile = storyTile;

        if (storyTile == null)
        {
            _storyQuestIndicator.ChangeTrackingTarget(null, false);
            return;
        }

        _storyQuest = CreateQuest(_storyQuestPrefab, storyTile);
        _storyQuestIndicator.ChangeTrackingTarget(storyTile.transform);

        // Same conversion as MapPlayer.SavePosition: relative to the world map and divided by its
        // x and z scale.
        Vector3 worldPosition = storyTile.transform.position - _worldmap.position;
        worldPosition.x /= _worldmap.localScale.x;
        worldPosition.z /= _worldmap.localScale.z;
        MapDataController.Instance.StoryQuestPosition = worldPosition;
    }

    /// <summary>
    /// Takes in the result of the encounter the player comes back from, then keeps the random
    /// quests still within range, removes the others and adds new ones on free quest tiles within
    /// range that the player can reach, up to the quest amount.
    /// </summary>
    public void GenerateQuests(Grid grid, CubeIndex playerPosition)
    {
        MapTile playerTile = grid.TileAt(playerPosition);
        List<CubeIndex> activeQuests = MapDataController.ActiveQuestTiles;

        // Read once: only the first generation after an encounter sees its result.
        if (MapDataController.Instance.GetEncounterResult() == EncounterResult.Succes)
        {
            activeQuests.Remove(playerPosition);

            if (playerTile.IsStoryQuest() && playerTile.StoryIndex == Player.Instance.StoryIndex)
            {
                Player.Instance.StoryIndex++;
                FindNextStoryQuest();
            }
        }

        List<MapTile> tilesInRange = grid.TilesInRange(playerTile, _questRange);
        List<CubeIndex> quests = new List<CubeIndex>(_questAmount);

        for (int i = 0; i < activeQuests.Count; i++)
        {
            MapTile tile = grid.TileAt(activeQuests[i]);
            if (tile != null && tilesInRange.Contains(tile) && CanHoldQuest(tile, playerTile))
            {
                quests.Add(tile.index);
            }
        }

        List<MapTile> candidates = new List<MapTile>();
        for (int i = 0; i < tilesInRange.Count; i++)
        {
            if (CanHoldQuest(tilesInRange[i], playerTile) && !quests.Contains(tilesInRange[i].index))
            {
                candidates.Add(tilesInRange[i]);
            }
        }

        while (quests.Count < _questAmount && candidates.Count > 0)
        {
            int pick = Random.Range(0, candidates.Count);
            MapTile tile = candidates[pick];
            candidates.RemoveAt(pick);

            if (AStar.CalculateRoute(playerTile, tile, grid) != null)
            {
                quests.Add(tile.index);
            }
        }

        foreach (var index in new List<CubeIndex>(_quests.Keys))
        {
            if (!quests.Contains(index))
            {
                SetQuestState(grid, index, QuestState.Hide);
            }
        }

        for (int i = 0; i < quests.Count; i++)
        {
            SetQuestState(grid, quests[i], _quests.ContainsKey(quests[i]) ? QuestState.Stay : QuestState.Show);
        }

        MapDataController.ActiveQuestTiles = quests;

        if (_storyQuest != null)
        {
            _storyQuest.SetActive(true);
        }
    }

    private bool CanHoldQuest(MapTile tile, MapTile playerTile)
    {
        return tile.IsQuestTile() && tile.IsRevealed() && tile != playerTile;
    }

    private void SetQuestState(Grid grid, CubeIndex index, QuestState state)
    {
        switch (state)
        {
            case QuestState.Show:
                _quests.Add(index, CreateQuest(_questPrefab, grid.TileAt(index)));
                break;
            case QuestState.Hide:
                Destroy(_quests[index]);
                _quests.Remove(index);
                break;
            case QuestState.Stay:
                // A quest hidden during fast travel shows again.
                _quests[index].SetActive(true);
                break;
        }
    }

    private GameObject CreateQuest(GameObject prefab, MapTile tile)
    {
        GameObject quest = Instantiate(prefab) as GameObject;
        quest.transform.SetParent(tile.transform, false);
        quest.transform.localPosition = Vector3.zero;
        quest.AddComponent<InteractiveMapElement>().OnClick.AddListener(delegate
        {
            OnQuestClick(tile);
        });

        return quest;
    }

    private void OnQuestClick(MapTile tile)
    {
        if (_player.IsMoving)
            return;

        _player.WalkToTile(tile, tile == _storyQuestTile ? (System.Action)_storyDialogue.Show : StartEncounter);
    }

    public void StartEncounter()
    {
        SceneLoader.Instance.LoadScene(_encounterScene, true, true);
    }
}
