/*
 * Holds a sizeX by sizeY array of GridCell references, where null marks an empty slot; subclasses
 * supply CreateCell and GetWorldPosition. Matches are found by flood-filling equal values along a
 * set of step directions and filtering the groups by size, and RemoveMatches clears them from the
 * array. Fall then packs the remaining cells toward one edge and rewrites each moved cell's
 * position. movedPositions can limit which slots seed a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class Grid : MonoBehaviour
{
	public int sizeX = 10;
	public int sizeY = 10;

	public List<Position> movedPositions = new List<Position>(); 

	protected GridCell[,] grid;

	public enum MatchType
	{
		Horizontal,
		Vertical,
		Diagonal,
		Cluster,
	}	

	public enum FallType
	{
		TopToBottom,
		BottomToTop,
		LeftToRight,
		RightToLeft,
	}	

	public enum DirectionsType
	{
		None,
		Top,
		Right,
		Bottom,
		Left,
	}	

	/// <summary>
	/// Stores a new subclass-made cell at pos, replacing any reference there; an off-board pos
	/// returns null and creates nothing.
	/// </summary>
	public GridCell AddCell(Position pos)
	{
		if (!IsPositionValid(pos))
			return null;	

		grid[pos.x, pos.y] = CreateCell();
		grid[pos.x, pos.y].position = pos;	

		return grid[pos.x, pos.y];
	}

	/// <summary>
	/// TopToBottom packs toward y = 0 and BottomToTop toward y = sizeY - 1; LeftToRight packs
	/// toward x = sizeX - 1 and RightToLeft toward x = 0.
	/// </summary>
	public void Fall(FallType type)
	{		
		switch (type)
		{
			case FallType.TopToBottom:
				FallVertical(true);
				break;
			case FallType.BottomToTop:
				FallVertical(false);
				break;
			case FallType.LeftToRight:
				FallHorizontal(false);
				break;
			case FallType.RightToLeft:
				FallHorizontal(true);
				break;
		}
	}

	/// <summary>
	/// toLeft packs each row toward x = 0, otherwise toward x = sizeX - 1.
	/// </summary>
	private void FallHorizontal(bool toLeft)
	{
		int loopXStart;
		int loopXEnd;	

		int loopYMax;
		int loopYMin;
		int loopYInc;	

		Position posInc = new Position(0, 0);
		posInc.y = 1;	

		if (!toLeft)
		{
			loopXStart = sizeX - 1;
			loopXEnd = -1;
			posInc.x = -1;
		}
		else
		{
			loopXStart = 0;
			loopXEnd = sizeX;
			posInc.x = 1;
		}	

		loopYMin = 0;
		loopYMax = sizeY;
		loopYInc = 	posInc.y;	

		for (int y = loopYMin; y != loopYMax; y += loopYInc)
		{
			for (int x = loopXStart; x != loopXEnd; x += posInc.x)
			{
				// At each gap, scans onward in the same direction and pulls the first cell found
				// into the gap. A row X 3 X 5 packed toward x = 0 becomes 3 5 X X.
				if (grid[x, y] == null)
				{
					for (int x2 = x; x2 != loopXEnd; x2 += posInc.x)
					{
						if (grid[x2, y] != null)
						{
							grid[x, y] = grid[x2, y];
							grid[x2, y].position = new Position(x, y);
							grid[x2, y] = null;
							break;
						}
					}

				}
			}        
		}
	}

	private void FallVertical(bool toBottom)
	{
		int loopStart;
		int loopEnd;

		int loopXMin;
		int loopXMax;
		int loopXInc;

		Position posInc = new Position(0, 0);
		posInc.x = 1;

		if (toBottom)
		{
			loopStart = 0;
			loopEnd = sizeY;
			posInc.y = 1;
		}
		else
		{
			loopStart = sizeY - 1;
			loopEnd = -1;
			posInc.y = -1;
		}

		loopXMin = 0;
		loopXMax = sizeX;
		loopXInc = posInc.x;

		for (int x = loopXMin; x != loopXMax; x += loopXInc)
		{
			for (int y = loopStart; y != loopEnd; y += posInc.y)
			{
				// Fills gaps the same way as FallHorizontal, but column by column along y.
				if (grid[x, y] == null)
				{
					for (int y2 = y; y2 != loopEnd; y2 += posInc.y)
					{
						if (grid[x, y2] != null)
						{
							grid[x, y] = grid[x, y2];
							grid[x, y2].position = new Position(x, y);
							grid[x, y2] = null;
							break;
						}
					}
				}
			}
		}
	}

	public GridCell GetCell(Position pos)
	{
		if (!IsPositionValid(pos))
			return null;

		return grid[pos.x, pos.y];
	}

	private List<List<GridCell>> GetClusters(bool onlyMoved)
	{	
		Position[] directions = new Position[4] { new Position(1, 0), new Position(-1, 0), new Position(0, 1), new Position(0, -1) };

		return GetMatches(directions, onlyMoved);		
	}

	private List<List<GridCell>> GetDiagonalMatches(bool onlyMoved)
	{	
		// Each diagonal gets its own pass, because one fill with all four diagonal steps would
		// join zigzag shapes.
		Position[] directions = new Position[2] { new Position(1, 1), new Position(-1, -1) };
		var matches = GetMatches(directions, onlyMoved);

		Position[] directions2 = new Position[2] { new Position(-1, 1), new Position(1, -1) };
		matches.AddRange(GetMatches(directions2, onlyMoved));

		return matches;
	}

	private List<List<GridCell>> GetHorizontalMatches(bool onlyMoved)
	{	
		Position[] directions = new Position[2] { new Position(1, 0), new Position(-1, 0) };

		return GetMatches(directions, onlyMoved);
	}

	private List<List<GridCell>> GetMatches(Position[] directions, bool onlyMoved)
	{
		// Empty slots start as visited, so they never seed a match.
		bool[,] visited = new bool[sizeX, sizeY];	

		for (int x = 0; x < sizeX; ++x)
		{
			for (int y = 0; y < sizeY; ++y)
			{
				visited[x, y] = grid[x, y] == null;
			}
		}	

		List<List<GridCell>> matches = new List<List<GridCell>>();	

		for (int x = 0; x < sizeX; ++x)
		{
			for (int y = 0; y < sizeY; ++y)
			{
				if (visited[x, y]) // If this tile has already been visited we skip it
					continue;	

				// onlyMoved limits which cells may seed a match, but the fill can still spread
				// into cells that did not move.
				if (onlyMoved)
				{
					Position pos1 = new Position(x, y);
					bool has = false;

					foreach (Position p in movedPositions)
					{
						if (p.x == pos1.x && p.y == pos1.y)
						{
							has = true;
							break;
						}
					}

					if (!has)
						continue;
				}
				
				bool[,] markedMatching = new bool[sizeX, sizeY];

				for (int _x = 0; _x < sizeX; ++_x)
				{
					for (int _y = 0; _y < sizeY; ++_y)
					{
						// Marking empty slots here also keeps the value check below from reading a
						// null cell.
						markedMatching[_x, _y] = grid[_x, _y] == null;
					}
				}

				int cellValue = grid[x, y].value;
				List<GridCell> match = new List<GridCell>();
				List<GridCell> toVisit = new List<GridCell>();
				
				toVisit.Add(grid[x, y]);
				markedMatching[x, y] = true;

				// Flood fill algorithm
				while(toVisit.Count > 0)
				{
					GridCell current = toVisit[0];
					toVisit.RemoveAt(0);
					match.Add(current);	

					Position pos = current.position;

					foreach (Position dir in directions)
					{
						Position newPos = pos + dir;
					
						// A neighbour joins when it is on the board, not yet queued and equal in
						// value. With the two opposite steps of one axis this gives a straight
						// run; with all four it gives a connected cluster.
						if (IsPositionValid(newPos) && !markedMatching[newPos.x, newPos.y] && grid[newPos.x, newPos.y].value == cellValue)
						{
							markedMatching[newPos.x, newPos.y] = true;
							toVisit.Add(grid[newPos.x, newPos.y]);
						}
					}

				}		
			
				foreach(GridCell cell in match)
				{
					// Marking a found group's cells reports each group once, including single
					// cells that later fail minSize.
					visited[cell.position.x, cell.position.y] = true;
				}

				matches.Add(match);
			}
		}

		return matches;
	}
	
	public List<List<GridCell>> GetMatches(MatchType type, int minSize, bool onlyMoved = false)
	{
		List<List<GridCell>> matches = null;

		switch (type)
		{
			case MatchType.Horizontal:
				matches = GetHorizontalMatches(onlyMoved);
				break;
			case MatchType.Vertical:
				matches = GetVerticalMatches(onlyMoved);
				break;
			case MatchType.Diagonal:
				matches = GetDiagonalMatches(onlyMoved);
				break;
			case MatchType.Cluster:
				matches = GetClusters(onlyMoved);
				break;
		}

		if (matches != null)
		{
			// With minSize 3, a row 2 2 2 1 yields groups of 3 and 1, and only the first is kept.
			matches.RemoveAll(match => match.Count < minSize);
		}

		return matches;
	}

	/// <summary>
	/// Top is y + 1 and Bottom is y - 1; None looks up position itself, and a step off the board
	/// returns null.
	/// </summary>
	public GridCell GetNextCell(Position position, DirectionsType dir)
	{
		Position cell = new Position(0,0);

		if (dir == DirectionsType.Left)
		{
			cell = new Position(position.x - 1, position.y);
		}

		if (dir == DirectionsType.Right)
		{
			cell = new Position(position.x + 1, position.y);
		}

		if (dir == DirectionsType.Top)
		{
			cell = new Position(position.x, position.y + 1);
		}

		if (dir == DirectionsType.Bottom)
		{
			cell = new Position(position.x, position.y - 1);
		}

		if (dir == DirectionsType.None)
		{
			cell = position;
		}

		if (!IsPositionValid(cell))
			return null;
		
		return GetCell(cell);
	}

	private List<List<GridCell>> GetVerticalMatches(bool onlyMoved)
	{	
		Position[] directions = new Position[2] { new Position(0, 1), new Position(0, -1) };

		return GetMatches(directions, onlyMoved);
	}

	/// <summary>
	/// Must run before any other access, since grid is unallocated until here; the arguments
	/// replace the inspector sizes.
	/// </summary>
	public void InitGrid(int maxX, int maxY)
	{
		this.sizeX = maxX;
		this.sizeY = maxY;

		grid = new GridCell[sizeX, sizeY];
		for (int x = 0; x < sizeX; ++x)
		{
			for (int y = 0; y < sizeY; ++y)
			{
				grid[x, y] = null;
			}
		}
	}

	public bool IsPositionValid(Position pos)
	{
		return (pos.x >= 0 && pos.x < sizeX && pos.y >= 0 && pos.y < sizeY);
	}

	/// <summary>
	/// Prints the rows from the highest y down, with X for empty slots.
	/// </summary>
	public void Log()
	{
		string str = string.Empty;

		for (int y = sizeY - 1; y >= 0; y--)
		{
			for (int x = 0; x < sizeX; ++x)
			{
				if(grid[x, y] == null)
					str += "X ";
				else
					str += grid[x, y].value +" ";
			}
			
			str += "\n";
		}

		Debug.Log(str);
	}
    
	/// <summary>
	/// If oldPosition is off the board, the removed cell is null and newPosition is then cleared.
	/// </summary>
	public void MoveCell(Position oldPosition, Position newPosition)
	{
		GridCell cell = this.RemoveCell(oldPosition);
		SetCell(cell, newPosition);
	}

	public GridCell RemoveCell(Position pos)
	{
		if (!IsPositionValid(pos))
			return null;

		GridCell cell = grid[pos.x , pos.y];
		grid[pos.x, pos.y] = null;

		return cell;
	}	

	public int RemoveClusters(bool delete)
	{
		List<List<GridCell>> matches = GetMatches(MatchType.Cluster, 3);

		return RemoveMatches(matches, delete);		
	}

	public int RemoveDiagonal(bool delete)
	{
		List<List<GridCell>> matches = GetMatches(MatchType.Diagonal, 3);

		return RemoveMatches(matches, delete);		
	}

	public int RemoveHorizontal(bool delete)
	{
		List<List<GridCell>> matches = GetMatches(MatchType.Horizontal, 3);

		return RemoveMatches(matches, delete);		
	}

	/// <summary>
	/// Takes each matched cell out of the array and destroys or deactivates its GameObject. The
	/// return counts groups, not cells.
	/// </summary>
	public int RemoveMatches(List<List<GridCell>> matches, bool delete)
	{
		foreach (var match in matches)
		{
			for (int i = 0; i < match.Count; ++i)
			{
				GridCell cell = RemoveCell(match[i].position);
				// A cell on both diagonals is in two matches and is already gone the second time.
				if (cell == null)
					continue;

				if (delete)
				{
					Destroy(cell.gameObject);	
				}	
				else
				{
					cell.gameObject.SetActive(false);	
				}
			}
		}	

		return matches.Count;	
	}

	public int RemoveVertical(bool delete)
	{	
		List<List<GridCell>> matches = GetMatches(MatchType.Vertical, 3);

		return RemoveMatches(matches, delete);	
	}

	/// <summary>
	/// A null cell clears the slot; an off-board position is only logged.
	/// </summary>
	public void SetCell(GridCell cell, Position pos)
	{
		if (!IsPositionValid(pos))
		{
			Debug.Log("Trying to set cell at invalid position: " + pos);
			return;
		}

		grid[pos.x, pos.y] = cell;
		if (cell != null)
			cell.position = pos;
	}

	/// <summary>
	/// Routes through GetCell and SetCell, so reads off the board give null and writes off it are
	/// logged and dropped.
	/// </summary>
	public GridCell this[Position pos]
	{
		get { return GetCell(pos); }
		set { SetCell(value, pos); }
	}

	public GridCell this[int x, int y]
	{
		get { return this[new Position(x,y)]; }
		set { this[new Position(x, y)] = value; }
	}

	public abstract GridCell CreateCell();

	public abstract Vector3 GetWorldPosition(Position pos);
}
