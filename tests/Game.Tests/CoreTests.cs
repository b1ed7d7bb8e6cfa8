/*
 * These tests check the grid and rotation primitives, the timed transitions and the noise
 * gradient, each against an independent computation. Axes products are compared with Unity
 * quaternions and cross products. Transitions are driven by stepping Host a fixed number of frames
 * from a freshly reset world, and the noise is checked against its own finite differences.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The cells, rotations, transitions and noise that the scenes rest on.
/// </summary>
public class CoreTests {
	[Fact]
	public void IntVector_IndexesComponentsFromOne_AndDirectionsInCardinalOrder () {
		IntVector c = new IntVector (4, 5, 6);
		Assert.Equal (new[] { 4, 5, 6 }, new[] { c [1], c [2], c [3] });
		// Axis codes run +x, -x, +y, -y, +z, -z as 1, -1, 2, -2, 3, -3. OppositeIndex must
		// therefore land on the code of opposite sign.
		int[] axes = { 1, -1, 2, -2, 3, -3 };
		for (int i = 0; i < 6; i++) {
			Assert.Equal (axes [i], IntVector.IndexToAxis (i));
			Assert.Equal (i, IntVector.AxisToIndex (axes [i]));
			Assert.Equal (-axes [i], IntVector.IndexToAxis (IntVector.OppositeIndex (i)));
		}
		// Neighbors follows the same direction order: +x, -x, +y, -y, +z, -z around (4, 5, 6).
		Assert.Equal (new List<IntVector> {
			new IntVector (5, 5, 6), new IntVector (3, 5, 6), new IntVector (4, 6, 6),
			new IntVector (4, 4, 6), new IntVector (4, 5, 7), new IntVector (4, 5, 5)
		}, c.Neighbors ());
		// (0, 0, 1) × (0, -1, 0) = (0·0 − 1·(−1), 1·0 − 0·0, 0) = (1, 0, 0), which pins the cross
		// product as the usual right-handed one.
		Assert.Equal (IntVector.right, IntVector.forward.Cross (IntVector.down));
	}

	[Fact]
	public void Axes_ComposeInvertAndTurnAsTheirQuaternionsDo () {
		// A fixed seed makes the 200 random pairs the same on every run.
		UnityEngine.Random.InitState (3);
		IntVector v = new IntVector (1, 2, 3);
		HashSet<Axes> seen = new HashSet<Axes> ();
		Assert.Equal (v, new Axes (1, 2, 3) * v);
		for (int n = 0; n < 200; n++) {
			Axes a = Axes.Randomize (), b = Axes.Randomize ();
			seen.Add (a);
			// right × up = forward holds only for proper rotations. This rules out any Axes that
			// mirrors a vector.
			Assert.Equal (a * IntVector.forward, (a * IntVector.right).Cross (a * IntVector.up));
			Assert.Equal ((a * b) * v, a * (b * v));
			Assert.Equal (v, a.Inverse () * (a * v));
			// The integer inverse of an Axes must turn v as its quaternion Q does.
			Play.Near ((a.Inverse () * v).ToVector3 (), a.Q * v.ToVector3 ());
			// Axis 0 leaves the rotation unchanged. Any other code adds a 90° turn about that
			// board axis, applied after a.
			for (int axis = -3; axis <= 3; axis++) {
				Axes turned = a;
				turned.Rotate (axis);
				Vector3 expected = (a * v).ToVector3 ();
				if (axis != 0) {
					expected = Quaternion.AngleAxis (90, Axes.AxisToVector (axis).ToVector3 ()) * expected;
					// a.AxisToIndex (axis) gives the axis that a carries onto the given board
					// axis.
					Assert.Equal (Axes.AxisToVector (axis), a * Axes.AxisToVector (a.AxisToIndex (axis)));
				}
				Play.Near (expected, (turned * v).ToVector3 ());
			}
		}
		// A cube has 24 proper rotations, and 200 draws are expected to reach every one.
		Assert.Equal (24, seen.Count);
	}

	static TransitionManager Manager () {
		// Resetting first gives each transition test an empty world and a zeroed clock.
		Host.Reset ();
		return new GameObject ("Moved").AddComponent<TransitionManager> ();
	}

	static void Frames (int n) {
		for (int i = 0; i < n; i++) Host.Frame (Stage.FrameSeconds);
	}

	[Fact]
	public void Shifts_OnOneObjectAddUp () {
		TransitionManager manager = Manager ();
		Shift across = manager.AddTransition<Shift> ();
		across.Displacement = Vector3.right;
		across.TotalSeconds = 0.5f;
		Shift up = manager.AddTransition<Shift> ();
		up.Displacement = 2 * Vector3.up;
		Frames (30);
		// 30 frames are half a second here. The 0.5 s shift has finished, while the other, slower
		// shift stands at its smoothed curve's midpoint.
		Play.Near (new Vector3 (1, 2 * ManagedTransition.SmoothEnds (0.5f), 0), manager.transform.position);
		Frames (31);
		Play.Near (new Vector3 (1, 2, 0), manager.transform.position);
		// Finished transitions destroy themselves, so Unity's null comparison holds.
		Assert.True (across == null && up == null);
	}

	[Fact]
	public void Delay_EnablesItsTransition_WithTheTimeItOverran () {
		TransitionManager manager = Manager ();
		Shift shift = manager.AddDelayedTransition<Shift> (0.5f);
		shift.Displacement = Vector3.right;
		// A linear curve makes the position proportional to the running time, so the overrun shows
		// directly in x.
		shift.f = ManagedTransition.Linear;
		// 24 frames are 0.4 s, short of the 0.5 s delay.
		Frames (24);
		Assert.False (shift.enabled);
		Play.Near (Vector3.zero, manager.transform.position);
		// At 1 s the shift has run half a second: what the delay overran is not lost.
		Frames (36);
		Play.Near (new Vector3 (0.5f, 0, 0), manager.transform.position);
	}

	[Fact]
	public void SimplexNoise_GradientIsTheChangeOfItsValue () {
		Vector3[] steps = { new Vector3 (1e-3f, 0, 0), new Vector3 (0, 1e-3f, 0), new Vector3 (0, 0, 1e-3f) };
		for (int n = 0; n < 20; n++) {
			Vector3 p = new Vector3 (0.37f * n, 1.1f - 0.21f * n, 0.53f * n * n % 7);
			Vector4 at, ahead, behind;
			SimplexNoise.Noise (p, 0.3f * n, out at);
			Assert.InRange (at.w, -1, 1);
			float[] gradient = { at.x, at.y, at.z };
			for (int k = 0; k < 3; k++) {
				SimplexNoise.Noise (p + steps [k], 0.3f * n, out ahead);
				SimplexNoise.Noise (p - steps [k], 0.3f * n, out behind);
				// A central difference, (f(p + h) − f(p − h)) / 2h with h = 1e-3, should match the
				// analytic gradient to one decimal.
				Assert.Equal (gradient [k], (ahead.w - behind.w) / 2e-3f, 1);
			}
		}
	}
}
