/*
 * Builds and runs one kingdom map. Start creates the grid, picks the player's starting and focus
 * tiles, sets up the camera, player, clouds and quests, and starts a coroutine that forces garbage
 * collection. After that it handles map events: fast travel to towns, arriving at a town (healing,
 * saving the town, revealing the area, new quests), camera focus requests, and warps. Shared
 * progress is kept on MapDataController (player cube position, last visited town and kingdom) and
 * on TelmeRix.Player (story index, party), and warp tiles appear only for kingdoms the story index
 * has unlocked.
 */
using System;
using System.Collections;
using UnityEngine;

public class KingdomController : MonoBehaviour
{
    [SerializeField]
    private Kingdom _kingdom;

    [SerializeField]
    private Grid _kingdomGrid;

    [SerializeField]
    private MapPlayer _player;

    [SerializeField]
    private KingdomCamera _camera;

    [SerializeField]
    private QuestController _questController;

    [SerializeField]
    private CloudController _cloudController;

    [SerializeField]
    private MapHealth _mapHealth;

    [SerializeField]
    private ItemIndicator _playerIndicator;

    [SerializeField]
    private AudioClip _fastTravelSFX;

    [SerializeField]
    private AudioClip _healSFX;

    /** The position of the player if no position found */
    [Tooltip("The position of the player if no position found")]
    [SerializeField]
    private MapTile _fallbackTile;

    [SerializeField]
    [Space(10)]
    private GameObject _townPrefab;

    [SerializeField]
    private GameObject _warpPrefab;

    [SerializeField]
    private GameObject _healParticle;

    private MapDataController _mapdata;

    public Kingdom Kingdom
    {
        get
        {
            return _kingdom;
        }
    }

    public CloudController CloudController
    {
        get
        {
            return _cloudController;
        }
    }

    public Grid KingdomGrid
    {
        get
        {
            return _kingdomGrid;
        }
    }

    public KingdomCamera KingdomCamera
    {
        get
        {
            return _camera;
        }
    }

    private void Start()
    {
        _mapdata = MapDataController.Instance;
        GenerateKingdom();
        StartCoroutine(CollectCarbageRoutine());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The town is placed at the owner tile's origin and registered with MapDataController under
    /// this kingdom.
    /// </summary>
    public void CreateTown(MapTile owner, int townId)
    {
        GameObject townGo = Instantiate(_townPrefab);
        townGo.transform.SetParent(owner.transform, false);
        townGo.transform.localPosition = Vector3.zero;

        MapTown mapTown = townGo.GetComponent<MapTown>();
        mapTown.Init(owner, townId, owner.VillageName, this, _camera.GetComponent<Camera>());

        MapDataController.Instance.AddTown(_kingdom, townId);
    }

    /// <summary>
    /// The lock is checked only here, when the tile is created; a locked kingdom gets no warp
    /// object.
    /// </summary>
    public void CreateWarpTile(MapTile owner, Kingdom targetKingdom)
    {
        if (CanWarptoKingdom(targetKingdom))
        {
            GameObject go = Instantiate(_warpPrefab);
            go.transform.SetParent(owner.transform, false);
            go.transform.localPosition = Vector3.zero;

            WarpTile warptile = go.GetComponent<WarpTile>();
            warptile.Initialize(owner);
        }
    }

    public void ClearCloudsAt(CubeIndex cubeIndex)
    {
        ClearCloudsAt(_kingdomGrid.TileAt(cubeIndex));
    }

    /// <summary>
    /// Reveals the tile together with every neighbour Neighbours returns.
    /// </summary>
    public void ClearCloudsAt(MapTile tile)
    {
        var tiles = _kingdomGrid.Neighbours(tile.index);
        tiles.Add(tile);

        for (int i = 0; i < tiles.Count; ++i)
        {
            tiles[i].RevealArea();
        }
    }

    /// <summary>
    /// Does nothing if the player is already on the tile, the tile isn't a town, or the player is
    /// mid-walk. Otherwise the camera first moves to the town, offset 0.5 on z, and the walk starts
    /// only in its callback.
    /// </summary>
    public void MovePlayerToTown(MapTile tile, Action onTileReached = null)
    {
        if (_kingdomGrid.TileAt(_mapdata.PlayerCubePosition) == tile)
            return;

        if (!tile.IsTown())
            return;

        if (_player.IsMoving)
            return;

        SoundManager.PlaySfx(_fastTravelSFX);

        _player.Show(true);
        _questController.HideAllQuests();
        _playerIndicator.ChangeTrackingTarget(null, false);

        _camera.MoveCameraTo(tile.transform.position + new Vector3(0f, 0f, 0.5f), true, delegate
        {
            _player.WalkToTile(tile, onTileReached);
        });
    }

    public void FocusOnPlayer()
    {
        _camera.MoveCameraTo(_player.transform.position, true);
    }

    public void FocusOnStoryQuest()
    {
        _camera.MoveCameraTo(_questController.StoryQuestIndicator.TrackingItem.transform.position, true);
    }

    /// <summary>
    /// The reached position becomes the last visited town before the heal effect, the town canvas,
    /// the cloud reveal and the quest regeneration run.
    /// </summary>
    public void OnReachedTown()
    {
        _mapdata.LastVisitedTown = _mapdata.PlayerCubePosition;
        _mapdata.ResetEncounterStreak();

        _playerIndicator.ChangeTrackingTarget(_player.transform);

        OnReachedTownEffect();
        MapTown town = _kingdomGrid.TileAt(_mapdata.LastVisitedTown).GetComponentInChildren<MapTown>();

        if (town)
        {
            town.ShowTownCanvas();

            if (_healParticle != null)
            {
                GameObject healGo = Instantiate(_healParticle);
                healGo.transform.position = town.transform.position;
            }
        }

        ClearCloudsAt(_mapdata.PlayerCubePosition);
        GenerateQuests();
    }

    /// <summary>
    /// Routes to the story quest, revives the party, refreshes the health bars, then hides the
    /// player graphics.
    /// </summary>
    public void OnReachedTownEffect()
    {
        _questController.SetRoute(_questController.FindStoryQuestTile());
        SoundManager.PlaySfx(_healSFX);

        TelmeRix.Player.Instance.Party.Revive();
        _mapHealth.UpdateStats();

        _player.Show(false);
    }

    public void WarpToKingdom(Kingdom kingdom, int townId)
    {
        WorldLoader.Instance.LoadWorld(kingdom, townId);
    }

    private bool CanWarptoKingdom(Kingdom kingdom)
    {
        // Each kingdom unlocks at a story index threshold; Kingdom.None and the first kingdom are
        // always reachable, and unknown kingdoms never are.
        int index = TelmeRix.Player.Instance.StoryIndex;

        if (kingdom == Kingdom.None || kingdom == Kingdom.Rhyboflaven)
            return true;
        else if (kingdom == Kingdom.DinosaurKingdom)
        {
            if (index >= 5)
                return true;
        }
        else if (kingdom == Kingdom.Transylbria)
        {
            if (index >= 11)
                return true;
        }
        else if (kingdom == Kingdom.BarrenFaceland)
        {
            if (index >= 16)
                return true;
        }
        else if (kingdom == Kingdom.KeelhaulCove)
        {
            if (index >= 20)
                return true;
        }

        return false;
    }

    private void GenerateKingdom()
    {
        Kingdom previousKingdom = MapDataController.Instance.LastVisitedKingdom;

        var tiles = _kingdomGrid.Initialize(this, _kingdom);

        int focusId = WorldLoader.Instance.GetFocusId();
        MapTile playerOriginTile, focusTile;

        CubeIndex playerCubeIndex = _mapdata.PlayerCubePosition;

        // generate position if null
        if (playerCubeIndex.Equals(default(CubeIndex)))
        { 
            _mapdata.PlayerCubePosition = _fallbackTile.index;
        }

        playerOriginTile = _kingdomGrid.TileAt(_mapdata.PlayerCubePosition);
        focusTile = playerOriginTile;

        // A non-negative focus id picks the town with that id as the focus and records it as the
        // last visited town; if no town matches, the focus stays on the player's tile.
        if (focusId >= 0)
        {
            for (int i = 0; i < tiles.Length; ++i)
            {
                if (!tiles[i].IsTown())
                    continue;

                if (focusId != tiles[i].GetTownId())
                    continue;

                focusTile = tiles[i];
                _mapdata.LastVisitedTown = focusTile.index;
                break;
            }
        }

        // only difference is when you warp, we want to focus on the town you've warped too
        // but for normal surface travel, you want to focus on the player
        if (previousKingdom != Kingdom)
        {
            // Arriving from another kingdom, the player starts on the focus tile, so there is no
            // walk.
            playerOriginTile = focusTile;
        }

        // Set up before the player so the player's route can be checked against the camera's view.
        _camera.Initialize(focusTile.transform.position);

        InitializePlayer(playerOriginTile, focusTile);       
        ClearCloudsAt(focusTile);

        // all generation has to be done, after player init
        if (playerOriginTile == focusTile)
        {
            GenerateQuests();
        }

        // A focused town is revealed if needed and its canvas opened.
        if (focusTile.IsTown())
        {
            if (!focusTile.IsRevealed())
                focusTile.RevealArea();

            focusTile.GetComponentInChildren<MapTown>().ShowTownCanvas();
        }

		_questController.FindNextStoryQuest();
		_questController.SetRoute(_questController.FindStoryQuestTile());
    }

    private void GenerateQuests()
    {
        _questController.GenerateQuests(_kingdomGrid, _mapdata.PlayerCubePosition);
    }

    private void InitializePlayer(MapTile playerOriginTile, MapTile focusTile)
    {
        _player.Initialize(this, playerOriginTile, focusTile, delegate
        {
            OnPlayerInitializeComplete(focusTile);
        });
    }

    private void OnPlayerInitializeComplete(MapTile tile)
    {
        GenerateQuests();

        if (tile.IsTown())
        {
            OnReachedTownEffect();
        }
    }

    /// <summary>
    /// Forces a collection every 30 seconds while the scene lives; OnDestroy stops it.
    /// </summary>
    private IEnumerator CollectCarbageRoutine()
    {
        var wait = new WaitForSeconds(30f);

        while (true)
        {
            yield return wait;
            System.GC.Collect();
        }
    }
}
