/*
 * Moves the player marker across the kingdom grid. A route comes from AStar.CalculateRoute
 * starting at CurrentTile, is cut to at most four entries by PlotPath, and is walked one tile at a
 * time with the animators' Moving flag on. The final tile is then saved to MapDataController, and
 * arriving at a town can start or end the first-town tutorial. SavePosition also updates
 * CurrentTile, which is the start point for the next PlotPath or VisualizePath call. The kingdom
 * canvas is not interactable while a walk runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPlayer : MonoBehaviour
{
    [SerializeField]
    private Transform _worldmap;

    [SerializeField]
    private CanvasGroup _kingdomCanvas;

    [SerializeField]
    private Animator[] _playerAnimators;

    [SerializeField]
    private GameObject[] _graphicHolders;

    [SerializeField]
    private TutorialUIOverlay _tutorialScript;

    [SerializeField]
    private float _walkSpeed = 5f;

    /// <summary>
    /// Hashed once so SetBool doesn't look up the parameter name on every call.
    /// </summary>
    private readonly int movingHash = Animator.StringToHash("Moving");

    private bool _tutorialPressed;

    private DateTime _systemActivatedTime;

    private KingdomController _kingdomController;

    public MapTile CurrentTile
    {
        get;
        private set;
    }

    public bool IsMoving
    {
        get;
        private set;
    }

    public void WalkToTile(MapTile tile, Action onReachedDestination = null)
    {
        Show(true);
        MoveAnimators(true);
        StartCoroutine(DoMoveToTile(tile, onReachedDestination));
    }

    public void Show(bool value)
    {
        for (int i = 0; i < _graphicHolders.Length; ++i)
        {
            _graphicHolders[i].SetActive(value);
        }
    }

    public void Initialize(KingdomController kingdom, MapTile startTile, MapTile targetTile, Action onReachedDestination = null)
    {
        _kingdomController = kingdom;

        transform.position = startTile.transform.position;
        // Position is saved as the target before walking, so the target is the stored spot even if
        // the walk is interrupted; the route is still plotted from the start tile.
        SavePosition(targetTile);
        CurrentTile = startTile;

        // Equal tiles mean no walk, and then onReachedDestination is never invoked.
        if (targetTile != startTile)
        {
            StartCoroutine(DoMoveToTile(targetTile, onReachedDestination));
        }
    }

    public void MoveAnimators(bool value)
    {
        IsMoving = value;

        for (int i = 0; i < _playerAnimators.Length; ++i)
        {
            _playerAnimators[i].SetBool(movingHash, value);
        }
    }

    public void SavePosition(MapTile tile)
    {
        CurrentTile = tile;

        // Stored relative to the world map, with x and z divided by its scale and y left as is; a
        // tile at x 12 on a map at x 2 with scale 2 saves x = 5.
        Vector3 localPosition = tile.transform.position - _worldmap.position;
        localPosition.x /= _worldmap.localScale.x;
        localPosition.z /= _worldmap.localScale.z;
        MapDataController.Instance.SetPlayerPosition(_kingdomController.Kingdom, tile.index, localPosition);
    }

    private List<MapTile> PlotPath(MapTile targetTile)
    {
        Grid grid = _kingdomController.KingdomGrid;
        KingdomCamera camera = _kingdomController.KingdomCamera;
        // Keeps route entries while they are in camera view and includes the first one that isn't,
        // then stops, with at most four entries. If entries 0 and 1 are in view and entry 2 isn't,
        // three entries come back; a null route gives null.
        int maxViewSteps = 4;

        List<MapTile> route = AStar.CalculateRoute(CurrentTile, targetTile, grid);
        List<MapTile> result;

        if (route != null)
        {
            result = new List<MapTile>();

            for (int i = 0, max = Mathf.Min(route.Count, maxViewSteps); i < max; ++i)
            {
                if (camera.IsInsideView(route[i].transform.position))
                {
                    result.Add(route[i]);
                }
                else
                {
                    result.Add(route[i]);
                    return result;
                }
            }

            return result;
        }

        return null;
    }

    public List<Vector3> VisualizePath(MapTile targetTile)
    {
        Grid grid = _kingdomController.KingdomGrid;

        // The reversed route is turned into world positions; with no route the list is empty
        // rather than null.
        List<MapTile> route = AStar.CalculateRoute(CurrentTile, targetTile, grid, true);

        if (route != null)
        {
            route.Reverse();
        }

        List<Vector3> result = new List<Vector3>();

        if (route != null)
        {
            foreach (var tile in route)
            {
                result.Add(tile.transform.position);
            }
        }

        return result;
    }

    private IEnumerator DoMoveToTile(MapTile targetTile, Action callback = null)
    {
        _kingdomCanvas.interactable = false;

        List<MapTile> path = PlotPath(targetTile);

        // With no route the walk is abandoned and the callback is never called; the canvas is
        // usable again.
        if (path == null)
        {
            _kingdomCanvas.interactable = true;
            MoveAnimators(false);
            Debug.LogError("No legit path to this tile");
            yield break;
        }

        // The marker snaps to the first tile of the reversed list, then each step is awaited as a
        // nested coroutine, so moves run one after another.
        path.Reverse();
        transform.position = path[0].transform.position;

        for (int i = 1; i < path.Count; ++i)
        {
            yield return StartCoroutine(DoMove(path[i]));
        }

        _kingdomCanvas.interactable = true;
        // The saved tile is targetTile itself, and the callback runs after the walking animation
        // is turned off.
        SavePosition(targetTile);
        MoveAnimators(false);

        if (callback != null)
            callback();

        // The first town arrival sets VisitedFirstTown and starts the tutorial; later town
        // arrivals destroy the tutorial overlay.
        if (targetTile.IsTown())
        {
            if (TelmeRix.Player.Instance.VisitedFirstTown)
            {
                if (_tutorialScript != null)
                {
                    Destroy(_tutorialScript.gameObject);
                    _tutorialScript = null;
                }
            }
            else
            {
                TelmeRix.Player.Instance.VisitedFirstTown = true;
                _tutorialPressed = true;

                StartCoroutine(ShowTutorialCanvas(targetTile));
            }
        }
    }

    private IEnumerator ShowTutorialCanvas(Tile townTile)
    {
        yield return Yielders.Wait(0.75f);

        // Time is recorded only after the 0.75 s wait, and Update measures the click delay from
        // it.
        _systemActivatedTime = System.DateTime.Now;

        if (_tutorialScript != null)
        {
            _tutorialScript.NextState();
        }

        townTile.GetComponentInChildren<MapTown>().ShowTownCanvas();
    }

    private void Update()
    {
        // While the tutorial is waiting, holding the primary mouse button more than 0.75 s after
        // activation advances it once and clears the flag.
        if (_tutorialPressed && Input.GetMouseButton(0) && _tutorialScript != null)
        {
            if ((System.DateTime.Now - _systemActivatedTime).TotalSeconds > 0.75)
            {
                _tutorialScript.NextState();
                _tutorialPressed = false;
            }
        }
    }

    private IEnumerator DoMove(MapTile endTile)
    {
        // Faces right (x scale 1) only when the next tile is further right; otherwise, including
        // straight up or down, it faces left.
        transform.localScale = new Vector3(endTile.transform.position.x > transform.position.x ? 1 : -1, 1, 1);

        // MoveTowards never overshoots and Unity's Vector3 inequality allows a small tolerance, so
        // the loop ends once the tile is reached.
        while (transform.position != endTile.transform.position)
        {
            float step = _walkSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, endTile.transform.position, step);

            yield return null;
        }
    }
}
