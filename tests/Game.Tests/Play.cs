using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world a process, so the tests take turns.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Helpers that run the example's scenes as its command loop does.
/// </summary>
static class Play {
	public static T Load<T> (string name, int seed = 0) where T : Stage {
		return (T)Stage.Load (name, seed);
	}

	/// <summary>
	/// The arcade scene, run until Control holds a piece.
	/// </summary>
	public static ArcadeStage Arcade (int seed) {
		ArcadeStage stage = Load<ArcadeStage> ("arcade", seed);
		Until (stage, () => stage.Piece, 15);
		return stage;
	}

	public static void Until (Stage stage, Func<bool> done, float seconds) {
		for (float t = 0; !done (); t += Stage.FrameSeconds) {
			Assert.True (t < seconds, "timed out");
			stage.Wait (Stage.FrameSeconds);
		}
	}

	public static Transform Child (Transform parent, int index) {
		foreach (Transform child in parent) {
			if (index-- == 0) return child;
		}
		return null;
	}

	public static List<IntVector> Cells (Gamepiece piece) {
		List<IntVector> cells = new List<IntVector> ();
		for (int i = 0; i < piece.Size; i++) {
			cells.Add (piece.GetCubePosition (i));
		}
		return cells;
	}

	public static void Near (Vector3 expected, Vector3 actual, float tolerance = 1e-3f) {
		Assert.True (Vector3.Distance (expected, actual) < tolerance, "expected " + expected + ", was " + actual);
	}

	/// <summary>
	/// Each cube of the piece stands at its cell, give or take its jiggle, with the face that the
	/// piece's rotation maps to board direction k on that side; once landed, GetFace (k) is that
	/// face.
	/// </summary>
	public static void AtCells (Gameboard board, Gamepiece piece, bool landed = false) {
		for (int i = 0; i < piece.Size; i++) {
			CubeManager cube = piece.GetCube (i);
			Near (board.transform.TransformPoint (piece.GetCubePosition (i).ToVector3 ()), cube.transform.position, landed ? 1e-3f : 0.35f);
			for (int k = 0; k < 6; k++) {
				int face = landed ? k : IntVector.AxisToIndex (piece.Rotation.AxisToIndex (IntVector.IndexToAxis (k)));
				Vector3 side = Axes.AxisToVector (IntVector.IndexToAxis (k)).ToVector3 ();
				Near (0.5f * side, cube.GetFace (face).transform.position - cube.transform.position);
			}
		}
	}

	/// <summary>
	/// What the action wrote to the log.
	/// </summary>
	public static string Log (Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return log.ToString ();
	}
}
