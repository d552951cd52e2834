/*
 * An integer grid coordinate with value equality, addition and subtraction, and a distance that
 * counts a diagonal move as one step.
 */
using System;
using UnityEngine;

public struct GridVector : IEquatable<GridVector>
{
	public static readonly GridVector[] NeighborOffsets;

	public int X;
	public int Y;

	static GridVector ()
	{
		// The eight surrounding cells, diagonals included, as offsets to add to a cell.
		NeighborOffsets = new GridVector[  ] {
			new GridVector (0, -1),
			new GridVector (0, 1),
			new GridVector (-1, 0),
			new GridVector (-1, -1),
			new GridVector (-1, 1),
			new GridVector (1, 0),
			new GridVector (1, -1),
			new GridVector (1, 1),
		};
	}

	public GridVector (int x, int y)
	{
		X = x;
		Y = y;
	}

	public bool Equals (GridVector b)
	{
		return X == b.X && Y == b.Y;
	}
		
	public override int GetHashCode ()
	{
		return X.GetHashCode () ^ Y.GetHashCode ();
	}

	public static GridVector operator + (GridVector a, GridVector b)
	{
		return new GridVector (a.X + b.X, a.Y + b.Y);
	}

	public static GridVector operator - (GridVector a, GridVector b)
	{
		return new GridVector (a.X - b.X, a.Y - b.Y);
	}

	public static int Distance (GridVector a, GridVector b)
	{
		// Chebyshev distance: from (0,0) to (3,1) is 3, the number of eight-way moves needed.
		return Mathf.Max (Mathf.Abs (a.X - b.X), Mathf.Abs (a.Y - b.Y));
	}

	public override string ToString ()
	{
		return "(" + X + ", " + Y + ")";
	}
}
