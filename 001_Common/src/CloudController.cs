/*
 * Lends a fixed pool of inactive cloud objects to unrevealed tiles near the camera and takes them
 * back when those tiles leave range or become revealed. LateUpdate does the work, but only on
 * frames where the tile nearest the camera has changed; ForceUpdate clears that cached tile so the
 * next frame rebuilds anyway. _tiles holds every tile currently being tracked, and _removeTiles
 * and _newTiles are scratch lists reused on each rebuild. GetCloud is separate from the pool: it
 * makes a fresh instance of a prefab by name, or of one picked by PickElement when no name
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    [SerializeField]
    private Grid _grid;

    [SerializeField]
    private Transform _camera;

    [SerializeField]
    private GameObject[] _cloudPrefabs;

    private List<GameObject> _clouds = new List<GameObject>();

    private List<MapTile> _newTiles = new List<MapTile>();

    private List<MapTile> _removeTiles = new List<MapTile>();

    private HashSet<MapTile> _tiles = new HashSet<MapTile>();

    private MapTile _lastCenterTile;

    public static CloudController Instance;

    private void Awake()
    {
        // Builds 64 inactive clones up front, parented under this object. Each clone's name is
        // copied from its prefab so it carries no "(Clone)" suffix.
        for (int i = 0; i < 64; i++)
        {
            GameObject go = _cloudPrefabs.PickElement();
            GameObject cloneClouds = Instantiate(go);
            cloneClouds.name = go.name;
            cloneClouds.SetActive(false);
            cloneClouds.transform.SetParent(transform);
            _clouds.Add(cloneClouds);
        }

        Instance = this;
    }

    private void LateUpdate()
    {
        UpdateClouds();
    }

    /**
     * force cloud to re-update if others have fiddled with it
     */
    public void ForceUpdate()
    {
        // A null center can't equal the tile found in UpdateClouds, so the next LateUpdate
        // recomputes the range even if the camera hasn't changed tile.
        _lastCenterTile = null;
    }

    public GameObject GetCloud(string cloudName)
    {
        GameObject result = _cloudPrefabs.FirstOrDefault(o => o.name == cloudName);
        if (result)
        {
            return Instantiate(result);
        }

        GameObject go = _cloudPrefabs.PickElement();
        return Instantiate(go);
    }

    private void UpdateClouds()
    {
        MapTile newCenterTile = _grid.NearestTileAt(_camera.position);
        // Skips the frame when the camera is still over the same tile, or when the grid finds no
        // tile near it.
        if (_lastCenterTile == newCenterTile || newCenterTile == null) return;

        _lastCenterTile = newCenterTile;

        // Wrapped in a HashSet so the membership checks below are constant time.
        HashSet<MapTile> newTiles = new HashSet<MapTile>(_grid.TilesInRange(_lastCenterTile, 3));
        _removeTiles.Clear();

        // find the tiles to remove;
        foreach (var tile in _tiles)
        {
            // Removals are collected first because _tiles can't change while it is being
            // enumerated; tiles revealed since they were added give up their cloud here.
            if (!newTiles.Contains(tile))
            {
                _removeTiles.Add(tile);
            }
            else if (tile.IsRevealed())
            {
                _removeTiles.Add(tile);
            }
        }

        // remove the tiles
        for (int i = 0; i < _removeTiles.Count; ++i)
        {
            // Tiles that were already revealed when they were added never got a cloud, so
            // RemoveCloud can return null; any cloud that does come back is hidden and returned to
            // the pool.
            GameObject cloud = _removeTiles[i].RemoveCloud();

            // not all are added clouds
            if (cloud != null)
            {
                cloud.SetActive(false);
                _clouds.Add(cloud);
            }

            _tiles.Remove(_removeTiles[i]);
        }

        _newTiles.Clear();

        // find all the tiles not already present
        foreach (var tile in newTiles)
        {
            // Tiles still tracked from the last rebuild keep their cloud and are not handed a
            // second one.
            if (!_tiles.Contains(tile))
            {
                _newTiles.Add(tile);
            }
        }

        // add clouds to the added tiles
        for (int i = 0; i < _newTiles.Count; ++i)
        {
            // Revealed tiles are tracked too, but without a cloud.
            _tiles.Add(_newTiles[i]);

            if (!_newTiles[i].IsRevealed())
            {
                // Takes the cloud at the front of the pool.
                _newTiles[i].AddCloud(_clouds[0]);
                _clouds.RemoveAt(0);
            }
        }
    }
}
