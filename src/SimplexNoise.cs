using UnityEngine;

/// <summary>
/// Four-dimensional simplex noise over space and time, with its gradient in space.
/// </summary>
public static class SimplexNoise {
	static readonly float F4 = (Mathf.Sqrt (5) - 1) / 4;
	static readonly float G4 = (5 - Mathf.Sqrt (5)) / 20;
	/// <summary>
	/// Brings the sum of the corner contributions to about -1 to 1.
	/// </summary>
	const float scale = 62;

	static readonly int[] perm = MakePermutation ();
	static readonly int[,] gradients = MakeGradients ();

	static int[] MakePermutation () {
		int[] p = new int[512];
		System.Random random = new System.Random (1);
		for (int i = 0; i < 256; i++) p [i] = i;
		for (int i = 255; i > 0; i--) {
			int j = random.Next (i + 1);
			int t = p [i];
			p [i] = p [j];
			p [j] = t;
		}
		for (int i = 0; i < 256; i++) p [i + 256] = p [i];
		return p;
	}

	/// <summary>
	/// The 32 edge midpoints of the 4-cube: one component 0, the others ±1.
	/// </summary>
	static int[,] MakeGradients () {
		int[,] g = new int[32, 4];
		for (int n = 0; n < 32; n++) {
			int zero = n / 8;
			for (int c = 0, bit = 0; c < 4; c++) {
				g [n, c] = c == zero ? 0 : ((n >> bit++) & 1) == 0 ? 1 : -1;
			}
		}
		return g;
	}

	/// <summary>
	/// The noise at (position, time): result.x, y and z are its gradient in space, result.w its
	/// value.
	/// </summary>
	public static void Noise (Vector3 position, float time, out Vector4 result) {
		float[] p = { position.x, position.y, position.z, time };
		// Skew into the lattice of simplices and find the corner cell.
		float s = (p [0] + p [1] + p [2] + p [3]) * F4;
		int[] cell = new int[4];
		float t = 0;
		for (int c = 0; c < 4; c++) {
			cell [c] = Mathf.FloorToInt (p [c] + s);
			t += cell [c];
		}
		t *= G4;
		float[] d0 = new float[4];
		for (int c = 0; c < 4; c++) d0 [c] = p [c] - (cell [c] - t);

		// The order of the offsets picks which of the 24 simplices of the cell holds the point.
		int[] rank = new int[4];
		for (int a = 0; a < 4; a++) {
			for (int b = a + 1; b < 4; b++) {
				if (d0 [a] > d0 [b]) rank [a]++;
				else rank [b]++;
			}
		}

		float value = 0;
		float[] gradient = new float[4];
		for (int corner = 0; corner < 5; corner++) {
			int[] step = new int[4];
			float[] d = new float[4];
			for (int c = 0; c < 4; c++) {
				step [c] = rank [c] >= 4 - corner ? 1 : 0;
				d [c] = d0 [c] - step [c] + corner * G4;
			}
			float falloff = 0.5f - (d [0] * d [0] + d [1] * d [1] + d [2] * d [2] + d [3] * d [3]);
			if (falloff <= 0) continue;
			int h = perm [(cell [0] + step [0]) & 255];
			h = perm [((cell [1] + step [1]) & 255) + h];
			h = perm [((cell [2] + step [2]) & 255) + h];
			h = perm [((cell [3] + step [3]) & 255) + h] & 31;
			float dot = 0;
			for (int c = 0; c < 4; c++) dot += gradients [h, c] * d [c];
			float f2 = falloff * falloff, f4 = f2 * f2;
			value += f4 * dot;
			for (int c = 0; c < 4; c++) {
				gradient [c] += f4 * gradients [h, c] - 8 * f2 * falloff * dot * d [c];
			}
		}
		result = new Vector4 (scale * gradient [0], scale * gradient [1], scale * gradient [2], scale * value);
	}
}
