using UnityEngine;

/// <summary>
/// One of the 24 quarter-turn rotations, held as the signed axes that +X, +Y and +Z turn onto.
/// A value type, so a copy can be turned without touching the original.
/// </summary>
public struct Axes {
	public const int X = 1, Y = 2, Z = 3;
	public int x, y, z;

	public Axes (int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static IntVector AxisToVector (int axis) {
		int sign = axis < 0 ? -1 : 1;
		switch (axis * sign) {
		case X: return sign * IntVector.right;
		case Y: return sign * IntVector.up;
		case Z: return sign * IntVector.forward;
		default: return IntVector.zero;
		}
	}

	static int VectorToAxis (IntVector v) {
		for (int i = 0; i < 6; i++) {
			if (AxisToVector (IntVector.IndexToAxis (i)) == v) return IntVector.IndexToAxis (i);
		}
		return 0;
	}

	/// <summary>
	/// The signed axis that this rotation turns the signed axis onto.
	/// </summary>
	int Turn (int axis) {
		int sign = axis < 0 ? -1 : 1;
		return sign * (axis * sign == X ? x : axis * sign == Y ? y : z);
	}

	public static IntVector operator * (Axes a, IntVector v) {
		return v.x * AxisToVector (a.x) + v.y * AxisToVector (a.y) + v.z * AxisToVector (a.z);
	}

	/// <summary>
	/// (a * b) * v = a * (b * v): b turns first.
	/// </summary>
	public static Axes operator * (Axes a, Axes b) {
		return new Axes (a.Turn (b.x), a.Turn (b.y), a.Turn (b.z));
	}

	public Axes Inverse () {
		Axes result = new Axes ();
		for (int axis = X; axis <= Z; axis++) {
			int image = Turn (axis);
			int sign = image < 0 ? -1 : 1;
			if (image * sign == X) result.x = sign * axis;
			else if (image * sign == Y) result.y = sign * axis;
			else result.z = sign * axis;
		}
		return result;
	}

	/// <summary>
	/// The axis that this rotation turns onto the given axis.
	/// </summary>
	public int AxisToIndex (int axis) {
		return Inverse ().Turn (axis);
	}

	/// <summary>
	/// Adds, after the current rotation, the quarter turn that Quaternion.AngleAxis (90,
	/// AxisToVector (Axis)) makes; 0 adds nothing.
	/// </summary>
	public void Rotate (int Axis) {
		if (Axis == 0) return;
		IntVector n = AxisToVector (Axis);
		Axes turn = new Axes (X, Y, Z);
		if (Axis * Axis != X * X) turn.x = VectorToAxis (n.Cross (IntVector.right));
		if (Axis * Axis != Y * Y) turn.y = VectorToAxis (n.Cross (IntVector.up));
		if (Axis * Axis != Z * Z) turn.z = VectorToAxis (n.Cross (IntVector.forward));
		this = turn * this;
	}

	/// <summary>
	/// One of the 24 rotations at random.
	/// </summary>
	public static Axes Randomize () {
		int x = IntVector.IndexToAxis (Random.Range (0, 6));
		int y = IntVector.IndexToAxis ((IntVector.AxisToIndex (x) / 2 * 2 + 2 + Random.Range (0, 4)) % 6);
		return new Axes (x, y, VectorToAxis (AxisToVector (x).Cross (AxisToVector (y))));
	}

	/// <summary>
	/// The quaternion with which a piece is shown: it turns a vector as Inverse () * turns a cell.
	/// </summary>
	public Quaternion Q {
		get {
			Axes inverse = Inverse ();
			return Quaternion.LookRotation ((inverse * IntVector.forward).ToVector3 (), (inverse * IntVector.up).ToVector3 ());
		}
	}
}
