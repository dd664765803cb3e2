/*
 * Builds and queries a hex tile map in cube coordinates. GenerateGrid destroys the registered
 * tiles, then creates one child MapTile object per cell according to mapShape and hexOrientation,
 * and registers each in the grid dictionary under its CubeIndex. At runtime, Initialize instead
 * rebuilds that dictionary from existing children and hands each one an id loaded through
 * MapDataController. TileAt, Neighbours, TilesInRange and NearestTileAt all read that dictionary,
 * so a tile missing from it cannot be found. CubeIndex serves as the key, comparing all three
 * components.
 */
using System.Collections.Generic;
using UnityEngine;


public class Grid : MonoBehaviour
{
	/// <summary>
	/// Holds the first Grid whose Awake ran; later instances never replace it.
	/// </summary>
	public static Grid inst;
	
	public MapShape mapShape;
	public int mapWidth;
	public int mapHeight;

	public Material hexMaterial;
	
	/// <summary>
	/// Filled by GetMesh. Only CreateHexGO puts it on a renderer; tiles from CreateCustomHexGO get
	/// no mesh from this grid.
	/// </summary>
	private Mesh hexMesh;
	public float hexRadius = 1f;
	public HexOrientation hexOrientation = HexOrientation.Flat;
	public float hexDrawOffset = 0.05f;
	/// <summary>
	/// Keyed through CubeIndex's Equals and GetHashCode. Dictionary.Add throws on a repeated index,
	/// so every generator and Initialize must produce distinct indices.
	/// </summary>
	public Dictionary<CubeIndex, MapTile> grid = new Dictionary<CubeIndex, MapTile>();

	/// <summary>
	/// The six unit steps to adjacent cells, listed around the hex in order. Each step sums to
	/// zero, so adding one keeps x + y + z = 0.
	/// </summary>
	private CubeIndex[] directions = new CubeIndex[]
	{
		new CubeIndex(+1, -1, +0), new CubeIndex(+1, +0, -1), new CubeIndex(+0, +1, -1),
		new CubeIndex(-1, +1, +0), new CubeIndex(-1, +0, +1), new CubeIndex(+0, -1, +1)
	};

	#region Public Functions
	/// <summary>
	/// Returns the live dictionary itself, so changes made through it alter the grid's lookups.
	/// </summary>
	public Dictionary<CubeIndex, MapTile> Tiles { get { return grid; } }

	public MapTile[] Initialize(KingdomController controller, Kingdom kingdom)
	{
		// One id is requested per child. uniqueIds is read at the same position i as tiles, so it
		// needs at least one entry per MapTile found.
		int[] uniqueIds = MapDataController.Instance.LoadGrid(kingdom, transform.childCount);
		grid.Clear();
		
		// Only components already under this transform are registered; with the default arguments,
		// inactive children are skipped.
		MapTile[] tiles = GetComponentsInChildren<MapTile>();
		for (int i = 0; i < tiles.Length; i++)
		{	
			// The tile keeps the index it already carries and is added before its Initialize call;
			// tiles[i] receives position i as its number.
			grid.Add(tiles[i].index, tiles[i]);
			tiles[i].Initialize(controller, i, uniqueIds[i]);
		}
		
		return tiles;
	}

	#region GridBuilding
	public void GenerateGrid()
	{
		// The old tiles are destroyed first, so regenerating leaves no duplicates of registered
		// cells. Children that are not in the dictionary stay.
		ClearGrid();
		GetMesh();

		// A mapShape without a case here leaves the grid empty.
		switch (mapShape)
		{
			case MapShape.Hexagon:
				GenHexShape();
				break;
			case MapShape.Rectangle:
				GenRectShape();
				break;
			case MapShape.Parrallelogram:
				GenParrallShape();
				break;
			case MapShape.Triangle:
				GenTriShape();
				break;
		}
	}

	public void ClearGrid()
	{
		Debug.Log("Clearing grid...");
		foreach(var _tile in grid)
		{
			// DestroyImmediate removes each object at once, including in the editor. The
			// dictionary is not modified during the loop and is emptied only after it.
			DestroyImmediate(_tile.Value.gameObject);
		}

		grid.Clear();
		Debug.Log("Clearing Done");
	}
	#endregion

	#region Lockup grid / search tiles
	public MapTile TileAt(CubeIndex index)
	{
		// Returns null instead of throwing when no tile holds the index.
		if (grid.ContainsKey(index))
			return grid[index];
		else
			return null;
	}

	public MapTile NearestTileAt(Vector3 worldPosition)
	{
		// Only the flat rectangular layout is solved. The pointy orientation returns null without
		// logging.
		if (mapShape == MapShape.Rectangle)
		{
			if (hexOrientation == HexOrientation.Flat)
			{
				//Solve for q, r and s given x and y -> use worldPosition.x and worldPosition.z since we are on a plane
				int j = Mathf.RoundToInt((2 * worldPosition.x) / (3 * hexRadius));
				// Each flat column q holds rows starting at -(q >> 1), the same offset
				// GenRectShape uses. The shift floors negative values, so -3 >> 1 is -2.
				int i = j >> 1;
				
				int l = -i;
				float lineDistance = Mathf.Infinity;
				// Scans every row of column j and keeps the one whose world z is closest; on a tie
				// the earlier row is kept.
				for (int k = -i; k < mapHeight - i; k++)
				{
					float yCoord = hexRadius * Mathf.Sqrt(3) * (k + (j / (float)2));
					if (Mathf.Abs(yCoord - worldPosition.z) < lineDistance)
					{
						lineDistance = Mathf.Abs(yCoord-worldPosition.z);
						l = k;
					}
				}

				// Example with hexRadius 1 at world (3, 0, 1.8): j = round(6 / 3) = 2 and i = 1,
				// so rows start at k = -1. Row k = 0 gives z = 1.732, the closest, so l = 0, and
				// TileAt(2, -2) builds CubeIndex(2, 0, -2), since the two-argument constructor
				// derives y = -x - z = l.
				return TileAt(Mathf.RoundToInt(j), Mathf.RoundToInt(-j-l));
			}
			else return null;
		}
		else
		{
			Debug.LogError("This function only works for rectshapes");
			return null;
		}
	}

	//Get tile at hex coordinates q, r and s
	public MapTile TileAt(int x, int y, int z) { return TileAt(new CubeIndex(x, y, z)); }

	//Get tile at hex coordinates q, r and s
	public MapTile TileAt(int x, int z) { return TileAt(new CubeIndex(x, z)); }

	//Get the neighbouring tiles
	public List<MapTile> Neighbours(MapTile tile)
	{
		List<MapTile> _neighbours = new List<MapTile>();
		// A null tile, such as the result of a lookup that missed, produces an empty list after
		// logging.
		if (tile == null)
		{
			Debug.LogError("Tile was not found, grid count: " + grid.Count);
			return _neighbours;
		}

		// Only offsets present in the dictionary are returned, so border tiles get fewer than six,
		// listed in the order of directions.
		for (int i = 0; i < 6; i++)
		{
			CubeIndex _n = tile.index + directions[i];
			if (grid.ContainsKey(_n))
				_neighbours.Add(grid[_n]);
		}

		return _neighbours;
	}
	public List<MapTile> Neighbours(CubeIndex index) { return Neighbours(TileAt(index)); }
	public List<MapTile> Neighbours(int x, int y, int z) { return Neighbours(TileAt(x, y, z)); }
	public List<MapTile> Neighbours(int x, int z) { return Neighbours(TileAt(x, z)); }

	//Get all tiles in range of a specific point
	public List<MapTile> TilesInRange(MapTile center, int range)
	{
		List<MapTile> _tiles = new List<MapTile>();
		// Walks the cube hexagon of radius range around the origin and shifts each cell by
		// center.index. center must not be null, since its index is read, and the overloads pass a
		// missed TileAt straight in. On a full map, range 1 returns 7 tiles including the center,
		// and a negative range returns none.
		for (int x = -range; x <= range; x++)
		{
			for (int y = Mathf.Max(-range, -x - range); y <= Mathf.Min(range, -x + range); y++)
			{
				CubeIndex _n = new CubeIndex(x, y, -x - y) + center.index;
				if (grid.ContainsKey(_n))
					_tiles.Add(grid[_n]);
			}
		}

		return _tiles;
	}
	public List<MapTile> TilesInRange(CubeIndex index, int range) { return TilesInRange(TileAt(index), range); }
	public List<MapTile> TilesInRange(int x, int y, int z, int range) { return TilesInRange(TileAt(x, y, z), range); }
	public List<MapTile> TilesInRange(int x, int z, int range) { return TilesInRange(TileAt(x, z), range); }

	public int Distance(CubeIndex a, CubeIndex b)
	{
		// Cube distance is half the summed axis differences: (0,0,0) to (2,-1,-1) gives (2 + 1 +
		// 1) / 2 = 2. Only the indices are read, whether or not tiles exist there.
		return (Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) + Mathf.Abs(a.z - b.z)) / 2;
	}

	public int Distance(MapTile a, MapTile b)
	{
		return Distance(a.index, b.index);
	}
	#endregion
	#endregion

	#region Private Functions
	private void Awake()
	{
		if (!inst)
			inst = this;
	}

	private void OnDestroy()
	{
		// Only the Grid that became inst clears it.
		if (inst == this)
			inst = null;
	}

	void GetMesh()
	{
		// Runs on each GenerateGrid with the current hexRadius and hexOrientation. hexMesh is
		// nulled first, so nothing from an earlier run is handed in.
		hexMesh = null;
		Tile.GetHexMesh(hexRadius, hexOrientation, ref hexMesh);	
	}

	//Hexagon shaped map in q, r and s - only used (and working as intended) if map dimension (mapWidth and mapHeight) are equal
	void GenHexShape()
	{
		Debug.Log("Generating hexagonal shaped grid...");
		MapTile tile;
		Vector3 worldPostion = Vector3.zero;
		// maxDim acts as the hex radius in cells. The x loop with the clamped y bounds gives 3n(n
		// + 1) + 1 tiles, for example 19 for maxDim 2.
		int maxDim = Mathf.Max(mapWidth, mapHeight);
		for (int x = -maxDim; x <= maxDim; x++)
		{
			int y1 = Mathf.Max(-maxDim, -x - maxDim);
			int y2 = Mathf.Min(maxDim, -x + maxDim);

			for (int y = y1; y <= y2; y++)
			{
				switch (hexOrientation)
				{
					case HexOrientation.Flat:
						// In the flat layout, columns step 1.5 radii in x and rows step sqrt(3)
						// radii in z, shifted half a row per column. With radius 1, x = 2 and y =
						// -1 lands at (3, 0).
						worldPostion.x = hexRadius * (3.0f / 2) * x;
						worldPostion.z = hexRadius * Mathf.Sqrt(3) * (y + (x / 2f));
						break;
					case HexOrientation.Pointy:
						// The pointy layout swaps the roles: rows step 1.5 radii in z, and columns
						// step sqrt(3) radii in x, shifted half a column per row.
						worldPostion.x = hexRadius * Mathf.Sqrt(3) * (x + (y / 2f));
						worldPostion.z = hexRadius * (3.0f / 2) * y;
						break;
				}

				tile = CreateCustomHexGO(worldPostion, "Hex[" + x + "," + y + "," + (-x - y) + "]");
				// The third coordinate is derived as -x - y, which keeps x + y + z = 0 as the
				// neighbour steps require.
				tile.index = new CubeIndex(x, y, -x - y);
				grid.Add(tile.index, tile);
			}
		}
	}

	void GenRectShape()
	{
		Debug.Log("Generating rectangular shaped grid...");
		MapTile tile;
		Vector3 worldPostion = Vector3.zero;
		switch (hexOrientation)
		{
			case HexOrientation.Flat:
				for (int x = 0; x < mapWidth; x++)
				{
					// Shifting each column's y range by x >> 1 cancels the half-row slant, so the
					// columns line up into a mapWidth by mapHeight rectangle. For example, x = 3
					// gives dx = 1 and y from -1 to mapHeight - 2.
					int dx = x >> 1;
					for (int y = -dx; y < mapHeight - dx; y++)
					{
						worldPostion.x = hexRadius * (3.0f / 2) * x;
						worldPostion.z = hexRadius * Mathf.Sqrt(3) * (y + (x/2f));
					
						tile = CreateCustomHexGO(worldPostion, "Hex[" + x + "," + y + "," + (-x - y) + "]");
						tile.index = new CubeIndex(x, y, -x - y);
						grid.Add(tile.index, tile);
					}
				}
				Debug.Log($"Created {grid.Count} tiles");
				break;
			case HexOrientation.Pointy:
				for (int y = 0; y < mapHeight; y++)
				{
					// The pointy case applies the same shift per row while x ranges.
					int dy = y >> 1;
					for (int x = -dy; x < mapWidth - dy; x++)
					{
						worldPostion.x = hexRadius * Mathf.Sqrt(3) * (x + (y / 2f));
						worldPostion.z = hexRadius * (3.0f / 2) * y;
					
						tile = CreateCustomHexGO(worldPostion, "Hex[" + x + "," + y + "," + (-x - y) + "]");
						tile.index = new CubeIndex(x, y, -x - y);
						grid.Add(tile.index, tile);

					}
				}
				break;
		}
	}

	void GenParrallShape()
	{
		Debug.Log("Generating parrellelogram shaped grid...");
		MapTile tile;
		Vector3 worldPostion = Vector3.zero;
		// Both bounds are inclusive, so this builds (mapWidth + 1) by (mapHeight + 1) tiles, for
		// example 9 for 2 by 2.
		for (int x = 0; x <= mapWidth; x++)
		{
			for (int y = 0; y <= mapHeight; y++)
			{
				switch (hexOrientation)
				{
					case HexOrientation.Flat:
						worldPostion.x = hexRadius * (3.0f / 2) * x;
						worldPostion.z = hexRadius * Mathf.Sqrt(3) * (y + (x / 2f));
						break;
					case HexOrientation.Pointy:
						worldPostion.x = hexRadius * Mathf.Sqrt(3) * (x + (y / 2f));
						worldPostion.z = hexRadius * (3.0f / 2) * y;
						break;
				}

				tile = CreateCustomHexGO(worldPostion, "Hex[" + x + "," + y + "," + (-x - y) + "]");
				tile.index = new CubeIndex(x, y, -x - y);
				grid.Add(tile.index, tile);
			}
		}
	}

	void GenTriShape()
	{
		Debug.Log("Generating triangular shaped grid...");
		MapTile tile;
		Vector3 worldPostion = Vector3.zero;
		int maxDim = Mathf.Max(mapWidth, mapHeight);
		// Keeps cells with x + y at most maxDim, giving (n + 1)(n + 2) / 2 tiles, for example 6
		// for maxDim 2.
		for (int x = 0; x <= maxDim; x++)
		{
			for (int y = 0; y <= maxDim - x; y++)
			{
				switch (hexOrientation)
				{
					case HexOrientation.Flat:
						worldPostion.x = hexRadius * (3.0f / 2) * x;
						worldPostion.z = hexRadius * Mathf.Sqrt(3) * (y + (x / 2f));
						break;
					case HexOrientation.Pointy:
						worldPostion.x = hexRadius * Mathf.Sqrt(3) * (x + (y / 2f));
						worldPostion.z = hexRadius * (3.0f / 2) * y;
						break;
				}
				tile = CreateCustomHexGO(worldPostion, "Hex[" + x + "," + y + "," + (-x - y) + "]");
				tile.index = new CubeIndex(x, y, -x - y);
				grid.Add(tile.index, tile);
			}
		}
	}

	Tile CreateHexGO(Vector3 postion, string name)
	{
		// Builds a rendered tile: the shared hexMesh goes to the filter, shadows and probes are
		// switched off, and the MapTile on the same object is linked back to this grid.
		GameObject gameObject = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(Tile), typeof(MapTile));
		gameObject.transform.position = postion;
		// Setting parent after position keeps the world position just assigned.
		gameObject.transform.parent = transform;

		Tile hexTile = gameObject.GetComponent<Tile>();
		
		// Hex Mesh
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		meshFilter.sharedMesh = hexMesh;
		meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshRenderer.receiveShadows = false;
		meshRenderer.useLightProbes = false;
		meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

		if (hexMaterial != null)
			meshRenderer.material = hexMaterial;

		gameObject.GetComponent<MapTile>().Link(this);

		return hexTile;
	}

	MapTile CreateCustomHexGO(Vector3 postion, string name)
	{
		// Creates a tile carrying only MapTile. Parenting it under this grid is what lets
		// Initialize collect it later.
		GameObject tileGameObject = new GameObject(name, typeof(MapTile));
		tileGameObject.transform.position = postion;
		tileGameObject.transform.parent = transform;
		MapTile mapTile = tileGameObject.GetComponent<MapTile>();
		mapTile.Link(this);
		return mapTile;
	}
	#endregion


}

/// <summary>
/// A serializable row and column pair.
/// </summary>
[System.Serializable]
public struct OffsetIndex
{
	public int row, col;
	public OffsetIndex(int row, int col)
	{
		this.row = row;
		this.col = col;
	}
}

/// <summary>
/// Cube hex coordinate; a valid cell has x + y + z = 0. The two-argument constructor enforces this,
/// while the three-argument one relies on the caller.
/// </summary>
[System.Serializable]
public struct CubeIndex
{
	public int x, y, z;
	public CubeIndex(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// Derives y from x and z, so (2, -2) gives y = 0.
	/// </summary>
	public CubeIndex(int x, int z)
	{
		this.x = x;
		this.z = z;
		this.y = -x - z;
	}

	public override bool Equals(System.Object obj)
	{
		// If parameter is null return false.
		if (obj == null)
		{
			return false;
		}

		// obj must be a boxed CubeIndex; any other type makes this unboxing cast throw.
		CubeIndex p = (CubeIndex)obj;
		if ((object)p == null)
		{
			return false;
		}

		// Return true if the fields match:
		return (x == p.x) && (y == p.y) && (z == p.z);
	}

    public override int GetHashCode()
    {
		// Because ^ binds more loosely than +, this is x's hash XORed with the sum of y's hash, a
		// fixed constant and two shifts of x's hash. z is not mixed in, but equal indices still
		// get equal hashes.
		return x.GetHashCode() ^
                y.GetHashCode() +
                ((int)((Mathf.Pow(2, 32)) / (1 + Mathf.Sqrt(5)) / 2)) +
                (x.GetHashCode() << 6) + (x.GetHashCode() >> 2);            
    }

    public override string ToString()
	{
		return string.Format("[{0},{1},{2}]", x, y, z);
	}

	/// <summary>
	/// Adds component-wise. Two indices with zero sums give a zero sum, which keeps neighbour and
	/// range offsets valid.
	/// </summary>
	public static CubeIndex operator +(CubeIndex one, CubeIndex two)
	{
		return new CubeIndex(one.x + two.x, one.y + two.y, one.z + two.z );
	}
}
