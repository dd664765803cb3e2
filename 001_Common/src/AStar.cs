using System.Collections.Generic;
using UnityEngine;

public class AStarItem
{
	public MapTile Tile;

	public MapTile Previous;

	public float GScore = float.MaxValue;

	public float FScore = float.MaxValue;
}
/// <summary>
/// A* over map tiles using straight-line distance for both step cost and heuristic.
/// </summary>
public class AStar
{
	public static List<MapTile> CalculateRoute(MapTile start, MapTile finish, Grid map, bool withClouds = true)
	{
		List<AStarItem> list = new List<AStarItem>();
		List<AStarItem> list2 = new List<AStarItem>();
		list2.Add(new AStarItem
		{
			Tile = start,
			Previous = null,
			GScore = 0f,
			FScore = CalculateHeuristic(start, finish)
		});
		while (list2.Count > 0)
		{
			AStarItem aStarItem = GetLowestFScore(list2);
			if (aStarItem.Tile == finish)
			{
				return GetPath(list, aStarItem);
			}
			list2.Remove(aStarItem);
			list.Add(aStarItem);
			List<MapTile> list3 = map.Neighbours(aStarItem.Tile);
			for (int i = 0; i < list3.Count; i++)
			{
				MapTile mapTile = list3[i];
				// Skips blocked tiles, unrevealed tiles when clouds are excluded, closed tiles,
				// and warp tiles unless the warp is the destination.
				if (!mapTile.IsWalkable() || (!withClouds && !mapTile.IsRevealed()) || Contains(list, mapTile) || (mapTile != finish && mapTile.IsWarpTile()))
				{
					continue;
				}
				AStarItem aStarItem2 = null;
				float num = aStarItem.GScore + CalculateHeuristic(aStarItem.Tile, mapTile);
				if (!Contains(list2, mapTile))
				{
					aStarItem2 = new AStarItem();
					list2.Add(aStarItem2);
				}
				else
				{
					AStarItem aStarItem3 = Get(list2, mapTile);
					// An open tile is only updated when this route is strictly shorter.
					if (!(num < aStarItem3.GScore))
					{
						continue;
					}
					aStarItem2 = aStarItem3;
				}
				aStarItem2.Previous = aStarItem.Tile;
				aStarItem2.Tile = mapTile;
				aStarItem2.GScore = num;
				aStarItem2.FScore = aStarItem2.GScore + CalculateHeuristic(mapTile, finish);
			}
		}
		Debug.Log("NO PATH FOUND");
		// Callers must handle null when the finish cannot be reached.
		return null;
	}

	/// <summary>
	/// Path runs from the finish back to the start, so callers read it reversed.
	/// </summary>
	private static List<MapTile> GetPath(List<AStarItem> set, AStarItem node)
	{
		List<MapTile> list = new List<MapTile>();
		list.Add(node.Tile);
		while (node.Previous != null)
		{
			list.Add(node.Previous);
			node = Get(set, node.Previous);
		}
		return list;
	}

	private static bool Contains(List<AStarItem> set, Tile tile)
	{
		for (int i = 0; i < set.Count; i++)
		{
			if (set[i].Tile == tile)
			{
				return true;
			}
		}
		return false;
	}

	public static AStarItem Get(List<AStarItem> set, Tile tile)
	{
		for (int i = 0; i < set.Count; i++)
		{
			if (set[i].Tile == tile)
			{
				return set[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Linear scan; ties keep the earliest item in the list.
	/// </summary>
	private static AStarItem GetLowestFScore(List<AStarItem> set)
	{
		AStarItem aStarItem = null;
		for (int i = 0; i < set.Count; i++)
		{
			AStarItem aStarItem2 = set[i];
			if (aStarItem == null)
			{
				aStarItem = aStarItem2;
			}
			else if (aStarItem2.FScore < aStarItem.FScore)
			{
				aStarItem = aStarItem2;
			}
		}
		return aStarItem;
	}

	private static float CalculateHeuristic(MapTile tile, MapTile finish)
	{
		Vector3 position = tile.transform.position;
		Vector3 position2 = finish.transform.position;
		return (position2 - position).magnitude;
	}
}
