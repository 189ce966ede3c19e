/*
 * Finds grid paths over the level manager's current tile map, which is fetched again on every
 * TileMap access. FindPath and FindPathUnsafe run the same A*-style loop. Tiles come off a heap,
 * their orthogonal neighbours get a cost and a parent link, and once the target comes off the heap
 * RetracePath follows those links back. Costs and parents are written onto the Tile objects
 * themselves, so each search overwrites the values left by the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathfindingManager : MonoSingleton<PathfindingManager>
{
	public TileMap TileMap
	{
		get
		{
			return MonoSingleton<LevelManager>.Instance.CurrentTileMap;
		}
	}

	public Tile GetNode(Vector2 pos)
	{
		return TileMap.TileFromWorldPoint(pos);
	}

	public List<Tile> FindPath(Tile startNode, Tile targetNode)
	{
		// Heap capacity equals the map's tile count, which is the most tiles the open set can ever
		// hold.
		Heap<Tile> heap = new Heap<Tile>(TileMap.MaxSize);
		HashSet<Tile> closedSet = new HashSet<Tile>();
		heap.Add(startNode);
		while (heap.Count > 0)
		{
			Tile tile = heap.RemoveFirst();
			closedSet.Add(tile);
			if (tile == targetNode)
			{
				return RetracePath(startNode, targetNode);
			}
			foreach (Tile neighbour in TileMap.GetNeighbours(tile))
			{
				if (neighbour.Walkable && !closedSet.Contains(neighbour))
				{
					int newCost = tile.gCost + GetDistance(tile, neighbour);
					if (newCost < neighbour.gCost || !heap.Contains(neighbour))
					{
						neighbour.gCost = newCost;
						neighbour.hCost = GetDistance(neighbour, targetNode);
						neighbour.parent = tile;
						if (!heap.Contains(neighbour))
						{
							heap.Add(neighbour);
						}
					}
				}
			}
		}
		// Reached when the heap empties without the target coming off it, meaning no walkable
		// route exists.
		return null;
	}

	public List<Tile> FindPathUnsafe(Tile startNode, Tile targetNode)
	{
		Heap<Tile> heap = new Heap<Tile>(TileMap.MaxSize);
		HashSet<Tile> closedSet = new HashSet<Tile>();
		heap.Add(startNode);
		while (heap.Count > 0)
		{
			Tile tile = heap.RemoveFirst();
			closedSet.Add(tile);
			if (tile == targetNode)
			{
				return RetracePath(startNode, targetNode);
			}
			foreach (Tile neighbour in TileMap.GetNeighbours(tile))
			{
				// A tile holding the player is never skipped, even when it is unwalkable or
				// already closed, so the search can step onto the player's tile.
				bool isPlayerTile = neighbour.Resident != null && neighbour.Resident.IsPlayer;
				if ((!neighbour.Walkable || closedSet.Contains(neighbour)) && !isPlayerTile)
				{
					continue;
				}
				int newCost = tile.gCost + GetDistance(tile, neighbour);
				if (newCost < neighbour.gCost || !heap.Contains(neighbour))
				{
					neighbour.gCost = newCost;
					neighbour.hCost = GetDistance(neighbour, targetNode);
					neighbour.parent = tile;
					if (!heap.Contains(neighbour))
					{
						heap.Add(neighbour);
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The result includes the end tile but not the start tile, so it is empty when both are the
	/// same tile.
	/// </summary>
	private List<Tile> RetracePath(Tile startNode, Tile endNode)
	{
		List<Tile> path = new List<Tile>();
		Tile tile = endNode;
		while (tile != startNode)
		{
			path.Add(tile);
			tile = tile.parent;
		}
		path.Reverse();
		return path;
	}

	/// <summary>
	/// Costs 10 per straight step and 14 per diagonal step. For example, dx 3 and dy 1 gives 14*1 +
	/// 10*2 = 34. Orthogonal neighbours always come out 10 apart.
	/// </summary>
	private int GetDistance(Tile nodeA, Tile nodeB)
	{
		int dx = Mathf.Abs(nodeA.GridPosition.x - nodeB.GridPosition.x);
		int dy = Mathf.Abs(nodeA.GridPosition.y - nodeB.GridPosition.y);
		if (dx > dy)
		{
			return 14 * dy + 10 * (dx - dy);
		}
		return 14 * dx + 10 * (dy - dx);
	}
}
