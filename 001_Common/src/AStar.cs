/*
 * Finds a route between two tiles of a Grid using A*. CalculateRoute keeps an open list and a
 * closed list of AStarItem records, and on each step it expands the open item with the lowest
 * FScore, stopping when the finish tile is picked. Both the step cost and the heuristic are the
 * straight-line distance between tile transforms. Tiles are skipped when they are unwalkable, when
 * they are unrevealed and withClouds is false, or when they are warp tiles other than the finish.
 * GetPath then follows Previous links back through the closed list, and every lookup is a linear
 * scan.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarItem
{
	public MapTile Tile;

	public MapTile Previous;

	public float GScore = float.MaxValue;

	public float FScore = float.MaxValue;
}
public class AStar
{
	/// <summary>
	/// Returns the tiles ordered from finish back to start, both included, or null once the open
	/// list is empty. When start equals finish, the list holds only start.
	/// </summary>
	public static List<MapTile> CalculateRoute(MapTile start, MapTile finish, Grid map, bool withClouds = true)
	{
		List<AStarItem> closedSet = new List<AStarItem>();
		List<AStarItem> openSet = new List<AStarItem>();
		openSet.Add(new AStarItem
		{
			Tile = start,
			Previous = null,
			GScore = 0f,
			FScore = CalculateHeuristic(start, finish)
		});
		while (openSet.Count > 0)
		{
			AStarItem current = GetLowestFScore(openSet);
			if (current.Tile == finish)
			{
				return GetPath(closedSet, current);
			}
			openSet.Remove(current);
			closedSet.Add(current);
			List<MapTile> neighbours = map.Neighbours(current.Tile);
			for (int i = 0; i < neighbours.Count; i++)
			{
				MapTile neighbour = neighbours[i];
				if (!neighbour.IsWalkable() || (!withClouds && !neighbour.IsRevealed()) || Contains(closedSet, neighbour) || (neighbour != finish && neighbour.IsWarpTile()))
				{
					continue;
				}
				AStarItem neighbourItem = null;
				// This is the cost of reaching the neighbour through current, where each step
				// costs the centre-to-centre distance. For example, tiles 1 unit apart add 1.
				float gScore = current.GScore + CalculateHeuristic(current.Tile, neighbour);
				if (!Contains(openSet, neighbour))
				{
					neighbourItem = new AStarItem();
					openSet.Add(neighbourItem);
				}
				else
				{
					AStarItem openItem = Get(openSet, neighbour);
					// An open item is only rewritten when the new route is strictly cheaper, so an
					// equal cost keeps the earlier parent.
					if (!(gScore < openItem.GScore))
					{
						continue;
					}
					neighbourItem = openItem;
				}
				neighbourItem.Previous = current.Tile;
				neighbourItem.Tile = neighbour;
				neighbourItem.GScore = gScore;
				neighbourItem.FScore = neighbourItem.GScore + CalculateHeuristic(neighbour, finish);
			}
		}
		Debug.Log("NO PATH FOUND");
		return null;
	}

	/// <summary>
	/// Each Previous tile belongs to an item already in the closed list. The start item's Previous
	/// is null, which ends the walk.
	/// </summary>
	private static List<MapTile> GetPath(List<AStarItem> set, AStarItem node)
	{
		List<MapTile> path = new List<MapTile>();
		path.Add(node.Tile);
		while (node.Previous != null)
		{
			path.Add(node.Previous);
			node = Get(set, node.Previous);
		}
		return path;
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
	/// Because the comparison is strict, ties go to the item earliest in the list.
	/// </summary>
	private static AStarItem GetLowestFScore(List<AStarItem> set)
	{
		AStarItem lowest = null;
		for (int i = 0; i < set.Count; i++)
		{
			AStarItem item = set[i];
			if (lowest == null)
			{
				lowest = item;
			}
			else if (item.FScore < lowest.FScore)
			{
				lowest = item;
			}
		}
		return lowest;
	}

	private static float CalculateHeuristic(MapTile tile, MapTile finish)
	{
		Vector3 tilePosition = tile.transform.position;
		Vector3 finishPosition = finish.transform.position;
		return (finishPosition - tilePosition).magnitude;
	}
}
