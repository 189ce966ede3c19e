/*
 * Owns a level's tile grid, stored as a serialized list of columns and addressed as
 * m_grid[x].Rows[y]. CreateGrid builds a fresh grid, and ResizeGrid reshapes it while keeping the
 * existing tiles. InitializeGrid places every tile at its world centre, spawns its prefab under a
 * new InstanceContainer object and grows Boundaries to cover all tile centres.
 * TileMapLoadedCallback notifies listeners first and then sets up tile action events. The lookups
 * turn world or grid coordinates into tiles and list the four orthogonal neighbours that
 * pathfinding walks, while editor gizmos colour-code each tile and its locked sides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Column
{
	/// <summary>
	/// Indexed by y; each Column is one x index of m_grid.
	/// </summary>
	public List<Tile> Rows = new List<Tile>();
}

public class TileMap : MonoBehaviour
{
	public bool onlyDisplayPathGizmos;

	public LayerMask unwalkableMask;

	[NonSerialized]
	[HideInInspector]
	public Tile[,] grid;

	/// <summary>
	/// GetNeighbours, GetNextTile and MaxSize read these sizes rather than m_grid's counts, so they
	/// must match the list's shape. CreateGrid and ResizeGrid set them together with the list.
	/// </summary>
	public int m_gridSizeX;

	public int m_gridSizeY;

	/// <summary>
	/// AlphaAmount turns this percentage into a gizmo alpha, so 50 becomes 0.5.
	/// </summary>
	public int m_alphaPercent = 50;

	/// <summary>
	/// Half a tile's edge in world units; the default of 16 gives 32-unit tiles.
	/// </summary>
	public float m_nodeRadius = 16f;

	/// <summary>
	/// Unity serializes neither Tile[,] nor nested lists, so the grid is kept as a list of Column
	/// wrappers.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public List<Column> m_grid = new List<Column>();

	private Rect m_boundaries;

	[NonSerialized]
	private bool m_initialized;

	[NonSerialized]
	private GameObject m_prefabsContainer;

	public Action<TileMap> m_onTileMapLoaded;

	[SerializeField]
	private string m_levelMusic;

	[SerializeField]
	private string m_levelAmbience;

	public float AlphaAmount
	{
		get
		{
			return m_alphaPercent / 100f;
		}
	}

	public Rect Boundaries
	{
		get
		{
			return m_boundaries;
		}
		set
		{
			m_boundaries = value;
		}
	}

	public bool Initialized
	{
		get
		{
			return m_initialized;
		}
		set
		{
			m_initialized = value;
		}
	}

	public GameObject PrefabsContainer
	{
		get
		{
			return m_prefabsContainer;
		}
		set
		{
			m_prefabsContainer = value;
		}
	}

	public string LevelMusic
	{
		get
		{
			return m_levelMusic;
		}
		set
		{
			m_levelMusic = value;
		}
	}

	public string LevelAmbience
	{
		get
		{
			return m_levelAmbience;
		}
		set
		{
			m_levelAmbience = value;
		}
	}

	public float NodeDiameter
	{
		get
		{
			return m_nodeRadius * 2f;
		}
	}

	/// <summary>
	/// Used as the pathfinding heap capacity; a 10 by 8 grid gives 80.
	/// </summary>
	public int MaxSize
	{
		get
		{
			return m_gridSizeX * m_gridSizeY;
		}
	}

	private void GridClicked(Vector2 position)
	{
	}

	/// <summary>
	/// Tiles are notified first, then the container holding their prefab instances is removed, then
	/// this object; Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	public void DestroyMap()
	{
		ClearTiles();
		if (m_prefabsContainer)
		{
			UnityEngine.Object.Destroy(m_prefabsContainer);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void ClearTiles()
	{
		if (m_grid == null)
		{
			return;
		}
		for (int i = 0; i < m_grid.Count; i++)
		{
			for (int j = 0; j < m_grid[i].Rows.Count; j++)
			{
				Tile tile = m_grid[i].Rows[j];
				tile.OnTileDestroyed();
			}
		}
	}

	public void InitializeGrid()
	{
		m_initialized = true;
		// DestroyImmediate is needed here: a deferred Destroy would leave the object findable by
		// name, so this loop would never end. Every InstanceContainer left by an earlier map is
		// removed before a new one is made.
		while ((m_prefabsContainer = GameObject.Find("InstanceContainer")) != null)
		{
			UnityEngine.Object.DestroyImmediate(m_prefabsContainer);
		}
		if (m_prefabsContainer == null)
		{
			m_prefabsContainer = new GameObject("InstanceContainer");
		}
		// Starts as a zero-size rect at the first tile's centre (radius, radius), then xMax and
		// yMax grow to the farthest centres. For a 3 by 2 grid with radius 16 and the transform at
		// the origin, it ends spanning (16,16) to (80,48).
		m_boundaries = new Rect(m_nodeRadius, m_nodeRadius, 0f, 0f);
		if (m_grid == null)
		{
			return;
		}
		for (int i = 0; i < m_grid.Count; i++)
		{
			for (int j = 0; j < m_grid[i].Rows.Count; j++)
			{
				Tile tile = m_grid[i].Rows[j];
				Vector2 origin = base.transform.position;
				// The centre is offset by index times diameter plus radius; column 2 with radius
				// 16 gives x = 2*32 + 16 = 80.
				Vector2 worldPosition = origin + Vector2.right * (i * NodeDiameter + m_nodeRadius) + Vector2.up * (j * NodeDiameter + m_nodeRadius);
				tile.WorldPosition = worldPosition;
				tile.GridPosition = new Vector2Int(i, j);
				// WorldPosition and GridPosition must be set first, because the instance is
				// spawned at WorldPosition and sorted by GridPosition.y.
				InstantiateDynamicTile(tile);
				tile.Initialize(this);
				if (worldPosition.y > m_boundaries.yMax)
				{
					m_boundaries.yMax = worldPosition.y;
				}
				if (worldPosition.x > m_boundaries.xMax)
				{
					m_boundaries.xMax = worldPosition.x;
				}
			}
		}
	}

	public void TileMapLoadedCallback()
	{
		// Listeners run before the action events are set up below.
		SybevikExtensions.SafeInvoke(m_onTileMapLoaded, this);
		SetAffectedTiles();
	}

	private void SetAffectedTiles()
	{
		if (m_grid == null)
		{
			return;
		}
		for (int i = 0; i < m_grid.Count; i++)
		{
			for (int j = 0; j < m_grid[i].Rows.Count; j++)
			{
				Tile tile = m_grid[i].Rows[j];
				// Every tile with an action event gets its alert, but affected tiles are set up
				// only when its event container exists and has AffectTiles set.
				if (tile.ActionEvent != null)
				{
					if (tile.EventContainer && tile.EventContainer.AffectTiles)
					{
						tile.ActionEvent.InitAffectedTiles(tile);
					}
					tile.ActionEvent.CreateAlert();
				}
			}
		}
	}

	public void InstantiateDynamicTile(Tile tile)
	{
		// Any earlier instance is removed immediately, so it cannot linger beside the new one.
		if (tile.PrefabInstance != null)
		{
			UnityEngine.Object.DestroyImmediate(tile.PrefabInstance);
		}
		if (tile.Prefab == null)
		{
			return;
		}
		GameObject prefabInstance = UnityEngine.Object.Instantiate(tile.Prefab, tile.WorldPosition, Quaternion.identity);
		tile.PrefabInstance = prefabInstance;
		// Needs m_prefabsContainer to exist already, which InitializeGrid ensures before it calls
		// this method.
		prefabInstance.transform.SetParent(m_prefabsContainer.transform);
		DynamicTile dynamicTile = prefabInstance.GetComponent<DynamicTile>();
		if (dynamicTile)
		{
			// Rows further up get a lower order; for example, row 3 gets -3.
			dynamicTile.SetLayerOrder(-tile.GridPosition.y, true);
		}
	}

	/// <summary>
	/// Discards the existing column list and builds a full grid of new tiles, each given its grid
	/// indices and world centre.
	/// </summary>
	public void CreateGrid(int gridSizeX, int gridSizeY, float nodeRadius)
	{
		m_gridSizeX = gridSizeX;
		m_gridSizeY = gridSizeY;
		m_nodeRadius = nodeRadius;
		grid = new Tile[m_gridSizeX, m_gridSizeY];
		m_grid = new List<Column>();
		Vector2 origin = base.transform.position;
		for (int i = 0; i < m_gridSizeX; i++)
		{
			if (m_grid.Count < i + 1)
			{
				m_grid.Add(new Column());
			}
			for (int j = 0; j < m_gridSizeY; j++)
			{
				Vector2 worldPosition = origin + Vector2.right * (i * NodeDiameter + m_nodeRadius) + Vector2.up * (j * NodeDiameter + m_nodeRadius);
				if (m_grid[i].Rows.Count < j + 1)
				{
					m_grid[i].Rows.Add(new Tile(true, worldPosition, i, j));
				}
			}
		}
	}

	/// <summary>
	/// Keeps existing tiles. Columns are resized first, and any new column gets m_gridSizeY rows;
	/// rows are then trimmed or extended in every column. For example, going from 4x3 to 5x2 adds
	/// column 4 with two rows, then cuts every other column down to two rows.
	/// </summary>
	public void ResizeGrid(int gridSizeX, int gridSizeY, float nodeRadius)
	{
		m_gridSizeX = gridSizeX;
		m_gridSizeY = gridSizeY;
		m_nodeRadius = nodeRadius;
		ResizeColumns(m_gridSizeX);
		ResizeRows(m_gridSizeY);
	}

	private void ResizeColumns(int columns)
	{
		Vector2 origin = base.transform.position;
		while (columns > m_grid.Count)
		{
			m_grid.Add(new Column());
			for (int i = 0; i < m_gridSizeY; i++)
			{
				// After the Add, the new column's index is m_grid.Count - 1.
				Vector2 worldPosition = origin + Vector2.right * ((m_grid.Count - 1) * NodeDiameter + m_nodeRadius) + Vector2.up * (i * NodeDiameter + m_nodeRadius);
				if (m_grid[m_grid.Count - 1].Rows.Count < i + 1)
				{
					m_grid[m_grid.Count - 1].Rows.Add(new Tile(true, worldPosition, m_grid.Count - 1, i));
				}
			}
		}
		while (columns < m_grid.Count)
		{
			m_grid.RemoveAt(m_grid.Count - 1);
		}
	}

	private void ResizeRows(int rows)
	{
		Vector2 origin = base.transform.position;
		for (int i = 0; i < m_grid.Count; i++)
		{
			while (rows > m_grid[i].Rows.Count)
			{
				Vector2 worldPosition = origin + Vector2.right * (i * NodeDiameter + m_nodeRadius) + Vector2.up * (m_grid[i].Rows.Count * NodeDiameter + m_nodeRadius);
				// The new row's index is the current count, read before the Add.
				m_grid[i].Rows.Add(new Tile(true, worldPosition, i, m_grid[i].Rows.Count));
			}
			while (rows < m_grid[i].Rows.Count)
			{
				m_grid[i].Rows.RemoveAt(m_grid[i].Rows.Count - 1);
			}
		}
	}

	/// <summary>
	/// Returns only the four orthogonal neighbours that exist, in the order left, below, above,
	/// right; diagonals are skipped. The corner tile (0,0) yields just (0,1) and (1,0).
	/// </summary>
	public List<Tile> GetNeighbours(Tile node)
	{
		List<Tile> neighbours = new List<Tile>();
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i == 0 && j == 0)
				{
					continue;
				}
				if (i != 0 && j != 0)
				{
					continue;
				}
				int x = node.GridPosition.x + i;
				int y = node.GridPosition.y + j;
				if (x >= 0 && x < m_gridSizeX && y >= 0 && y < m_gridSizeY)
				{
					neighbours.Add(m_grid[x].Rows[y]);
				}
			}
		}
		return neighbours;
	}

	/// <summary>
	/// Divides by the diameter without subtracting the transform position, so the result matches
	/// tile centres only when the map sits at the world origin. With radius 16, the point (70,20)
	/// floors to (2,0). A negative coordinate such as -0.5 floors to -1 and returns null.
	/// </summary>
	public Tile TileFromWorldPoint(Vector2 worldPosition)
	{
		int x = Mathf.FloorToInt(worldPosition.x / (m_nodeRadius * 2f));
		int y = Mathf.FloorToInt(worldPosition.y / (m_nodeRadius * 2f));
		if (y < 0 || x < 0)
		{
			return null;
		}
		if (x < m_grid.Count && y < m_grid[x].Rows.Count)
		{
			return m_grid[x].Rows[y];
		}
		return null;
	}

	/// <summary>
	/// Bounds are checked against the actual list counts; GetNextTile checks against the stored
	/// size fields instead.
	/// </summary>
	public Tile TileFromGridPoint(Vector2Int gridPosition)
	{
		if (gridPosition.y < 0 || gridPosition.x < 0)
		{
			return null;
		}
		if (gridPosition.x < m_grid.Count && gridPosition.y < m_grid[gridPosition.x].Rows.Count)
		{
			return m_grid[gridPosition.x].Rows[gridPosition.y];
		}
		return null;
	}

	public Tile GetNextTile(Vector2Int targetPosition)
	{
		if (targetPosition.x >= 0 && targetPosition.x < m_gridSizeX && targetPosition.y >= 0 && targetPosition.y < m_gridSizeY)
		{
			return m_grid[targetPosition.x].Rows[targetPosition.y];
		}
		return null;
	}

	private void OnDrawGizmos()
	{
		if (onlyDisplayPathGizmos || m_grid == null)
		{
			return;
		}
		foreach (Column column in m_grid)
		{
			foreach (Tile row in column.Rows)
			{
				// Colour priority: an event container is cyan, a prefab is green, otherwise white
				// if walkable or red if blocked.
				if (row.EventContainer)
				{
					Gizmos.color = new Color(0f, 1f, 1f, AlphaAmount);
				}
				else if (row.Prefab)
				{
					Gizmos.color = new Color(0f, 1f, 0f, AlphaAmount);
				}
				else
				{
					Gizmos.color = (row.Walkable ? new Color(1f, 1f, 1f, AlphaAmount) : new Color(1f, 0f, 0f, AlphaAmount));
				}
				// One unit smaller than a tile, so a gap shows between neighbouring cubes; a
				// diameter of 32 gives an edge of 31.
				float cubeEdge = NodeDiameter - 1f;
				Vector3 cubeSize = Vector3.one * cubeEdge;
				Vector3 topLeft = new Vector3(row.WorldPosition.x - m_nodeRadius, row.WorldPosition.y + m_nodeRadius);
				Vector3 bottomLeft = new Vector3(row.WorldPosition.x - m_nodeRadius, row.WorldPosition.y - m_nodeRadius);
				Vector3 topRight = new Vector3(row.WorldPosition.x + m_nodeRadius, row.WorldPosition.y + m_nodeRadius);
				Vector3 bottomRight = new Vector3(row.WorldPosition.x + m_nodeRadius, row.WorldPosition.y - m_nodeRadius);
				// Draws the tile plus AffectQuantity more cubes, each one diameter further in
				// AffectDirection. For example, quantity 2 going Right from x 16 with radius 16
				// draws at 16, 48 and 80. With any other direction, the same cube is drawn again.
				if (row.EventContainer && row.EventContainer.AffectQuantity > 0)
				{
					int affectQuantity = row.EventContainer.AffectQuantity;
					Vector2 cellPosition = row.WorldPosition;
					Gizmos.DrawCube(cellPosition, cubeSize);
					for (int i = 0; i < affectQuantity; i++)
					{
						if (row.EventContainer.AffectDirection == EDirection.Left)
						{
							cellPosition = new Vector2(cellPosition.x - m_nodeRadius * 2f, cellPosition.y);
						}
						else if (row.EventContainer.AffectDirection == EDirection.Right)
						{
							cellPosition = new Vector2(cellPosition.x + m_nodeRadius * 2f, cellPosition.y);
						}
						else if (row.EventContainer.AffectDirection == EDirection.Up)
						{
							cellPosition = new Vector2(cellPosition.x, cellPosition.y + m_nodeRadius * 2f);
						}
						else if (row.EventContainer.AffectDirection == EDirection.Down)
						{
							cellPosition = new Vector2(cellPosition.x, cellPosition.y - m_nodeRadius * 2f);
						}
						Gizmos.DrawCube(cellPosition, cubeSize);
					}
				}
				else
				{
					Gizmos.DrawCube(row.WorldPosition, cubeSize);
				}
				Gizmos.color = new Color(1f, 0f, 0f, 1f);
				// SideLocked is a flag set, and each locked side gets a red edge between the
				// corners computed above.
				if ((row.SideLocked & ESideLocking.Left) == ESideLocking.Left)
				{
					Gizmos.DrawLine(topLeft, bottomLeft);
				}
				if ((row.SideLocked & ESideLocking.Right) == ESideLocking.Right)
				{
					Gizmos.DrawLine(topRight, bottomRight);
				}
				if ((row.SideLocked & ESideLocking.Up) == ESideLocking.Up)
				{
					Gizmos.DrawLine(topLeft, topRight);
				}
				if ((row.SideLocked & ESideLocking.Down) == ESideLocking.Down)
				{
					Gizmos.DrawLine(bottomLeft, bottomRight);
				}
			}
		}
	}
}
