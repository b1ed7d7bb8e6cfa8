/// <summary>
/// The controls held together, as a set of bits in ControlValue order.
/// </summary>
public struct Operation {
	/// <summary>
	/// Bit i is set when the control whose ControlValue is i is held, so only the low seven bits
	/// are used.
	/// </summary>
	int bits;

	/// <summary>
	/// Builds from a raw mask, which the constants below need.
	/// </summary>
	Operation (int bits) {
		this.bits = bits;
	}

	/// <summary>
	/// Holding left and drop gives 1&lt;&lt;1 | 1&lt;&lt;4 = 2 + 16 = 18.
	/// </summary>
	public Operation (bool forward, bool left, bool back, bool right, bool drop, bool clockwise, bool counterclockwise) {
		bool[] held = { forward, left, back, right, drop, clockwise, counterclockwise };
		bits = 0;
		for (int i = 0; i < held.Length; i++) {
			if (held [i]) bits |= 1 << i;
		}
	}

	public static readonly Operation None = new Operation (0);
	public static readonly Operation Forward = new Operation (1 << (int)ControlValue.Forward);
	public static readonly Operation Left = new Operation (1 << (int)ControlValue.Left);
	public static readonly Operation Back = new Operation (1 << (int)ControlValue.Back);
	public static readonly Operation Right = new Operation (1 << (int)ControlValue.Right);
	public static readonly Operation Drop = new Operation (1 << (int)ControlValue.Drop);
	public static readonly Operation Clockwise = new Operation (1 << (int)ControlValue.Clockwise);
	public static readonly Operation Counterclockwise = new Operation (1 << (int)ControlValue.Counterclockwise);

	/// <summary>
	/// Masks one operation by another, so (op &amp; Operation.Drop) != Operation.None tells whether
	/// drop is held in op.
	/// </summary>
	public static Operation operator & (Operation a, Operation b) {
		return new Operation (a.bits & b.bits);
	}
	/// <summary>
	/// An exact match: every control's held state must agree.
	/// </summary>
	public static bool operator == (Operation a, Operation b) {
		return a.bits == b.bits;
	}
	public static bool operator != (Operation a, Operation b) {
		return a.bits != b.bits;
	}
	public override bool Equals (object o) {
		return o is Operation && ((Operation)o).bits == bits;
	}
	/// <summary>
	/// The mask itself, so equal operations hash alike.
	/// </summary>
	public override int GetHashCode () {
		return bits;
	}
}
