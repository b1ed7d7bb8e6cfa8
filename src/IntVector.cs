/*
 * An integer grid cell that behaves as a value: +, unary -, scaling, == and a matching hash let it
 * serve as a set or dictionary key. Direction indices and signed axes convert both ways. Neighbors
 * turns each index into an axis, then through Axes.AxisToVector into a unit step added to the
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An integer cell. Components are indexed from 1 as x, y and z; directions are indexed 0 to 5 as
/// +X, -X, +Y, -Y, +Z, -Z, and signed axes are ±1, ±2, ±3.
/// </summary>
public struct IntVector {
	public int x, y, z;

	public IntVector (int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// Any index other than 1 or 2, including 0, reads z.
	/// </summary>
	public int this [int i] {
		get { return i == 1 ? x : i == 2 ? y : z; }
	}

	public static IntVector right { get { return new IntVector (1, 0, 0); } }
	public static IntVector left { get { return new IntVector (-1, 0, 0); } }
	public static IntVector up { get { return new IntVector (0, 1, 0); } }
	public static IntVector down { get { return new IntVector (0, -1, 0); } }
	public static IntVector forward { get { return new IntVector (0, 0, 1); } }
	public static IntVector back { get { return new IntVector (0, 0, -1); } }
	public static IntVector zero { get { return new IntVector (0, 0, 0); } }

	public static IntVector operator + (IntVector a, IntVector b) {
		return new IntVector (a.x + b.x, a.y + b.y, a.z + b.z);
	}
	public static IntVector operator - (IntVector a) {
		return new IntVector (-a.x, -a.y, -a.z);
	}
	public static IntVector operator * (int d, IntVector a) {
		return new IntVector (d * a.x, d * a.y, d * a.z);
	}
	public static bool operator == (IntVector a, IntVector b) {
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}
	public static bool operator != (IntVector a, IntVector b) {
		return !(a == b);
	}
	public override bool Equals (object o) {
		return o is IntVector && (IntVector)o == this;
	}
	public override int GetHashCode () {
		// Equal cells give equal hashes, as Equals needs. The products can overflow, which wraps
		// under C#'s default unchecked arithmetic.
		return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
	}

	/// <summary>
	/// Right-handed: right.Cross(up) = (0·0−0·1, 0·0−1·0, 1·1−0·0) = (0, 0, 1), which is forward.
	/// </summary>
	public IntVector Cross (IntVector b) {
		return new IntVector (y * b.z - z * b.y, z * b.x - x * b.z, x * b.y - y * b.x);
	}

	public Vector3 ToVector3 () {
		return new Vector3 (x, y, z);
	}

	public static int IndexToAxis (int index) {
		// Even indices are positive and odd ones negative, so index 3 gives -(3/2+1) = -2, that is
		// -Y.
		return (index % 2 == 0 ? 1 : -1) * (index / 2 + 1);
	}
	public static int AxisToIndex (int axis) {
		// Reverses IndexToAxis: -2 gives 2·1+1 = 3. Axis 0 yields -1.
		return axis > 0 ? 2 * (axis - 1) : 2 * (-axis - 1) + 1;
	}
	public static int OppositeIndex (int index) {
		// Flips the low bit, pairing 0 with 1, 2 with 3 and 4 with 5.
		return index ^ 1;
	}

	/// <summary>
	/// The six neighbouring cells, in direction index order.
	/// </summary>
	public List<IntVector> Neighbors () {
		List<IntVector> result = new List<IntVector> ();
		for (int i = 0; i < 6; i++) {
			result.Add (this + Axes.AxisToVector (IndexToAxis (i)));
		}
		return result;
	}

	public override string ToString () {
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
