/*
 * Test harness for the grid: it fills a 10 by 10 grid with random values from 0 to 2, finds runs
 * of at least three and hides the matched cells, and lets cells fall in one direction before
 * snapping each remaining cell to its world position.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestGrid : Grid {
	public GridCell prefab;

	public override GridCell CreateCell() {
		return Instantiate<GridCell>(this.prefab);
	}

	public void FallBottom() {
		this.Fall(FallType.TopToBottom);
		this.Reposition();
	}

	public void FallLeft() {
		this.Fall(FallType.RightToLeft);
		this.Reposition();
	}

	public void FallRight() {
		this.Fall(FallType.LeftToRight);
		this.Reposition();
	}

	public void FallTop() {
		this.Fall(FallType.BottomToTop);
		this.Reposition();
	}

	public override Vector3 GetWorldPosition(Position pos) {
		// Centres the grid on the origin: (0,0) maps to (-5,-5) and (9,9) maps to (4,4).
		return new Vector3(pos.x - 5, pos.y - 5, 0);
	}

	public void Reposition() {
		for (int i = 0; i < this.sizeX; i++) {
			for (int j = 0; j < this.sizeY; j++) {
				GridCell cell = this.GetCell(new Position(i, j));
				// Empty slots are skipped, such as those left after matched cells were removed.
				if (cell != null) {
					cell.transform.position = GetWorldPosition(cell.position);
				}
			}
		}
	}

	private void Start() {
		this.InitGrid(10, 10);
		for (int i = 0; i < 10; i++) {
			for (int j = 0; j < 10; j++) {
				GridCell cell = this.AddCell(new Position(i, j));
				cell.transform.position = this.GetWorldPosition(cell.position);
				// With integer arguments, Random.Range leaves out the upper bound, so values are
				// 0, 1 or 2.
				cell.SetValue(Random.Range(0, 3));
			}
		}
	}

	public void Test(List<List<GridCell>> matches) {
		foreach (List<GridCell> list in matches) {			
			for (int i = 0; i < list.Count; i++) {
				// Removed cells are hidden rather than destroyed, and nothing happens when
				// RemoveCell returns no cell.
				this.RemoveCell(list[i].position)?.gameObject.SetActive(false);
			}
		}
	}

	public void TestClusters() {
		List<List<GridCell>> matches = this.GetMatches(Grid.MatchType.Cluster, 3, false);
		this.Test(matches);
	}

	public void TestDiagonal() {
		List<List<GridCell>> matches = this.GetMatches(Grid.MatchType.Diagonal, 3, false);
		this.Test(matches);
	}

	public void TestHorizontal() {
		List<List<GridCell>> matches = this.GetMatches(Grid.MatchType.Horizontal, 3, false);
		this.Test(matches);
	}

	public void TestVertical() {
		List<List<GridCell>> matches = this.GetMatches(Grid.MatchType.Vertical, 3, false);
		this.Test(matches);
	}
}
