// Stand-in for the Unity engine (not Unity's code): the vector, rotation and matrix math that the
// game's scripts call, computed for real.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (d * a.x, d * a.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}
		public void Normalize () { this = normalized; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01 (t); }
		public static Vector3 ProjectOnPlane (Vector3 v, Vector3 normal) {
			float n = Dot (normal, normal);
			return n < 1e-12f ? v : v - normal * (Dot (v, normal) / n);
		}

		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}

		public static Quaternion Inverse (Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n < 1e-12f ? identity : new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			Vector3 a = axis.normalized;
			if (a.sqrMagnitude == 0) return identity;
			float h = 0.5f * angle * Mathf.Deg2Rad;
			float s = (float)Math.Sin (h);
			return new Quaternion (a.x * s, a.y * s, a.z * s, (float)Math.Cos (h));
		}

		/// <summary>Rotation about z, then x, then y, in degrees.</summary>
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0) return identity;
			Vector3 r = Vector3.Cross (upwards, f);
			if (r.sqrMagnitude < 1e-12f) {
				// An up parallel to forward leaves the roll open; the shortest turn onto forward
				// fixes it.
				return FromToRotation (Vector3.forward, f);
			}
			r.Normalize ();
			Vector3 u = Vector3.Cross (f, r);
			return FromBasis (r, u, f);
		}

		static Quaternion FromBasis (Vector3 r, Vector3 u, Vector3 f) {
			// Columns r, u, f form the rotation matrix.
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0) {
				float s = (float)Math.Sqrt (trace + 1) * 2;
				q = new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			} else if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt (1 + r.x - u.y - f.z) * 2;
				q = new Quaternion (0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				float s = (float)Math.Sqrt (1 + u.y - r.x - f.z) * 2;
				q = new Quaternion ((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float)Math.Sqrt (1 + f.z - r.x - u.y) * 2;
				q = new Quaternion ((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return Normalize (q);
		}

		public static Quaternion FromToRotation (Vector3 from, Vector3 to) {
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot (a, b);
			if (d < -0.999999f) {
				// Opposite vectors: half a turn about any axis perpendicular to both.
				Vector3 axis = Vector3.Cross (Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross (Vector3.up, a);
				return AngleAxis (180, axis);
			}
			Vector3 c = Vector3.Cross (a, b);
			return Normalize (new Quaternion (c.x, c.y, c.z, 1 + d));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01 (t);
			float d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (d < 0) {
				// The shorter way round.
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				d = -d;
			}
			float wa, wb;
			if (d > 0.9995f) {
				wa = 1 - t;
				wb = t;
			} else {
				float theta = (float)Math.Acos (d);
				float s = (float)Math.Sin (theta);
				wa = (float)Math.Sin ((1 - t) * theta) / s;
				wb = (float)Math.Sin (t * theta) / s;
			}
			return Normalize (new Quaternion (wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w));
		}

		static Quaternion Normalize (Quaternion q) {
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-12f ? identity : new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Matrix4x4
	{
		/// <summary>
		/// The sixteen entries live in one array that copies of the matrix share, so writing
		/// through one copy changes the others. Unity's Matrix4x4 instead holds its entries as
		/// fields, which are copied with it.
		/// </summary>
		float[] m;

		float[] M { get { return m ?? (m = new float[16]); } }

		public float this [int row, int column] {
			get { return M [row * 4 + column]; }
			set { M [row * 4 + column] = value; }
		}

		public float m00 { get { return this [0, 0]; } }
		public float m11 { get { return this [1, 1]; } }

		public static Matrix4x4 TRS (Vector3 position, Quaternion rotation, Vector3 scale) {
			Matrix4x4 r = new Matrix4x4 ();
			Vector3[] columns = { rotation * Vector3.right * scale.x, rotation * Vector3.up * scale.y, rotation * Vector3.forward * scale.z };
			for (int c = 0; c < 3; c++) {
				r [0, c] = columns [c].x;
				r [1, c] = columns [c].y;
				r [2, c] = columns [c].z;
			}
			r [0, 3] = position.x;
			r [1, 3] = position.y;
			r [2, 3] = position.z;
			r [3, 3] = 1;
			return r;
		}

		public static Matrix4x4 operator * (Matrix4x4 a, Matrix4x4 b) {
			Matrix4x4 r = new Matrix4x4 ();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++) {
					float s = 0;
					for (int k = 0; k < 4; k++) s += a [i, k] * b [k, j];
					r [i, j] = s;
				}
			return r;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;

		public static float Abs (float f) { return Math.Abs (f); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Exp (float f) { return (float)Math.Exp (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp (v, 0, 1); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color (0, 0, 0); } }
		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }

		/// <summary>
		/// This compares each channel exactly, unlike Unity, whose Color == counts colours within a
		/// tiny distance of each other as equal.
		/// </summary>
		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator != (Color x, Color y) { return !(x == y); }
		public override bool Equals (object o) { return o is Color && (Color)o == this; }
		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode (); }

		public static Color Lerp (Color x, Color y, float t) {
			t = Mathf.Clamp01 (t);
			return new Color (x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		/// <summary>
		/// Seeds System.Random, so a given seed yields other numbers here than the same seed yields
		/// in Unity.
		/// </summary>
		public static void InitState (int seed) { random = new System.Random (seed); }

		/// <summary>The top is exclusive.</summary>
		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }

		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, while Unity's float Range can
		/// return it.
		/// </summary>
		public static float Range (float min, float max) { return min + (max - min) * (float)random.NextDouble (); }

		/// <summary>
		/// Always below 1 here, whereas Unity's value can also be 1.
		/// </summary>
		public static float value { get { return (float)random.NextDouble (); } }

		public static Quaternion rotationUniform {
			get {
				// Shoemake's method: uniform over all rotations.
				double u1 = random.NextDouble (), u2 = 2 * Math.PI * random.NextDouble (), u3 = 2 * Math.PI * random.NextDouble ();
				double a = Math.Sqrt (1 - u1), b = Math.Sqrt (u1);
				return new Quaternion ((float)(a * Math.Sin (u2)), (float)(a * Math.Cos (u2)), (float)(b * Math.Sin (u3)), (float)(b * Math.Cos (u3)));
			}
		}
	}
}
