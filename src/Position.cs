/*
 * Integer grid coordinate with component-wise equality, addition and scaling by an integer.
 */
using UnityEngine;

/// <summary>
/// Position within a 2D grid.
/// </summary>
[System.Serializable]
public struct Position {
	public int x;
	public int y;

	public Position (int a, int b) {
		this.x = a; 
		this.y = b;
	}

	public static bool operator == (Position a, Position b) {
		return ((a.x == b.x) && (a.y == b.y));
	}

	public static bool operator != (Position a, Position b) {
		return ((a.x != b.x) || (a.y != b.y));
	}
	
	public static Position operator + (Position a, Position b) {
		return new Position (a.x + b.x, a.y + b.y);
	}

	/// <summary>
	/// For example, (1,2) * 3 gives (3,6), and adding (1,0) to that gives (4,6).
	/// </summary>
	public static Position operator * (Position a, int i) {
		return new Position (a.x * i, a.y * i);
	}

	public override string ToString () {
		return string.Format ("[Position]({0},{1})", this.x, this.y);
	}

	public override bool Equals (object obj) {
		// The argument must be a boxed Position; any other object, including null, makes the cast
		// throw instead of returning false.
		Position pos = (Position)obj;
		return (this.x == pos.x && this.y == pos.y);
	}
	
	public override int GetHashCode () {
		return base.GetHashCode ();
	}
}
