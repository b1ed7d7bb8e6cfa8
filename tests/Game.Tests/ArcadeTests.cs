using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The arcade scene, run from its start on typed commands.
/// </summary>
public class ArcadeTests {
	static List<CubeManager> CubesAt (Gameboard board, IntVector cell) {
		List<CubeManager> cubes = new List<CubeManager> ();
		foreach (Transform child in board.transform) {
			CubeManager cube = child.GetComponent<CubeManager> ();
			if (cube && Vector3.Distance (child.localPosition, cell.ToVector3 ()) < 1e-3f) cubes.Add (cube);
		}
		return cubes;
	}

	[Fact]
	public void BoardAssembles_BurnsCountsTheGoalAndSpawnsAPiece () {
		ArcadeStage stage = Play.Arcade (1);
		foreach (IntVector cell in ArcadeStage.Ground) {
			CubeManager cube = Assert.Single (CubesAt (stage.Board, cell));
			for (int k = 0; k < 6; k++) Assert.Equal (FaceStatus.Ground, cube.GetFace (k).Status);
		}
		foreach (IntVector cell in ArcadeStage.Goal) {
			Assert.Equal ("Ghost", Assert.Single (CubesAt (stage.Board, cell)).name);
		}
		Assert.Equal (4, stage.Board.nUnfilled);
		// The goal's 4 cubes and the allowance of 3 are in the source, less the piece's.
		Assert.Equal (4 + 3, stage.Rules.counter.Count + stage.Piece.Size);
	}

	[Fact]
	public void PieceAssembles_UnderTheGizmo_AndACubeSentIntoAFilledCellIsLost () {
		ArcadeStage stage = Play.Arcade (4);
		stage.Wait (0.5f);
		Gamepiece piece = stage.Piece;
		Assert.NotNull (piece.transform.parent.GetComponent<Gizmo> ());
		// Four cubes were sent; the one bound for the column of ground at (1, 4, -1) broke away.
		Assert.Equal (3, piece.Size);
		Assert.Equal (1, stage.Rules.CubesLost);
		Play.AtCells (stage.Board, piece);
	}

	[Fact]
	public void Control_MovesTurnsAndDropsRelativeToTheCamera () {
		ArcadeStage stage = Play.Arcade (1);
		Gamepiece piece = stage.Piece;
		IntVector start = piece.Position;
		// Back would put a cube into the column of ground at (1, 5, -1).
		stage.Run ("hold S 0.1");
		Assert.Equal (start, piece.Position);
		stage.Run ("hold W 0.1");
		stage.Run ("hold D 0.1");
		stage.Run ("hold D 0.1");
		stage.Run ("hold A 0.1");
		Assert.Equal (start + IntVector.forward + IntVector.right, piece.Position);
		Axes turned = piece.Rotation;
		turned.Rotate (-Axes.Z);
		stage.Run ("hold E 0.1");
		Assert.Equal (turned, piece.Rotation);
		turned.Rotate (Axes.Z);
		stage.Run ("hold Q 0.1");
		Assert.Equal (turned, piece.Rotation);
		int height = piece.Position.y;
		stage.Run ("hold Space 0.1");
		Assert.Equal (height - 1, piece.Position.y);
		stage.Run ("wait 0.5");
		Play.AtCells (stage.Board, piece);
		stage.Run ("wait 1.5");
		Assert.Equal (height - 2, piece.Position.y);

		IntVector paused = piece.Position;
		Assert.Equal (piece, stage.Control.Pause ());
		stage.Run ("hold W 0.1");
		Assert.Equal (paused, piece.Position);
		stage.Control.Resume (piece);
		stage.Run ("hold W 0.1");
		Assert.Equal (paused + IntVector.forward, piece.Position);

		// Far out of the distance field the cubes break away, and the next piece comes.
		stage.Run ("hold W 2");
		Assert.Equal (4, stage.Rules.CubesLost);
		Assert.NotEqual (piece, stage.Piece);
	}

	[Fact]
	public void Landing_FillsTheGoalFlaresTheRestAndTheNextPieceComes_UntilNoCubesAreLeft () {
		ArcadeStage stage = Play.Arcade (1);
		Gamepiece first = stage.Piece;
		Host.Hold (KeyCode.Space);
		string log = Play.Log (() => Play.Until (stage, () => stage.Piece != first, 3));
		Host.Hold ();
		Assert.Contains ("Filled:   2", log);

		Assert.Equal (2, stage.Board.nUnfilled);
		// The two cubes above the goal flare.
		Assert.Equal (2, Play.Cells (first).FindAll (c => c.y == 1).Count);
		for (int i = 0; i < first.Size; i++) {
			if (first.GetCubePosition (i).y == 1) Assert.NotNull (first.GetCube (i).GetComponent<TimedFade> ());
		}
		Play.Until (stage, () => stage.Piece, 5);
		Play.AtCells (stage.Board, first, true);
		Assert.Equal (0, stage.Rules.counter.Count);
		stage.Run ("hold Space 3");
		stage.Run ("wait 5");
		Assert.Null (stage.Piece);
	}

	[Fact]
	public void APieceWhoseLastCubeIsLost_IsTakenOnceItsCubesHaveLanded_AndLandsWithSixFacesACube () {
		ArcadeStage stage = Play.Arcade (24);
		Gamepiece first = stage.Piece;
		Host.Hold (KeyCode.Space);
		Play.Until (stage, () => stage.Piece != first, 3);
		Host.Hold ();
		Play.Until (stage, () => stage.Piece, 5);
		Gamepiece piece = stage.Piece;
		// The last of five cubes was bound for the column of ground.
		Assert.Equal (1, stage.Rules.CubesLost);
		for (int i = 0; i < piece.Size; i++) {
			CubeManager cube = piece.GetCube (i);
			Assert.Null (cube.GetComponent<Glide> ());
			// The cube's AudioSource is its rattle.
			Assert.True (cube.GetComponent<AudioSource> ().loop);
			Assert.Equal (first.RattleSound, cube.GetComponent<AudioSource> ().clip);
		}
		// Landing beside the first cube, it joins it by a pair of faces, which are replaced.
		Host.Hold (KeyCode.Space);
		string log = Play.Log (() => Play.Until (stage, () => stage.Piece != piece, 3));
		Host.Hold ();
		Assert.Contains ("OB Pairs: 1", log);
		stage.Wait (Stage.FrameSeconds);
		foreach (Gamepiece landed in new[] { first, piece }) {
			for (int i = 0; i < landed.Size; i++) {
				int faces = 0;
				foreach (Transform child in landed.GetCube (i).transform) {
					if (child.GetComponent<FaceManager> ()) faces++;
				}
				Assert.Equal (6, faces);
				// Halted, the piece silenced its rattles, and no other source is left.
				Assert.Null (landed.GetCube (i).GetComponent<AudioSource> ());
			}
		}
	}

	[Fact]
	public void FullGoal_RecastsTheBoardAndCountsTheNewGoal () {
		// The first piece is a flat square right above the goal.
		ArcadeStage stage = Play.Arcade (6);
		Assert.Equal (3, stage.Rules.counter.Count);
		stage.Run ("hold Space 1.5");
		Assert.Equal (4, stage.Board.nUnfilled);
		Assert.Null (stage.Piece);
		Play.Until (stage, () => stage.Piece, 5);
		// The square's 4 cubes are the new goal, counted into the source with the allowance.
		Assert.Equal (3 + 4 + 3, stage.Rules.counter.Count + stage.Piece.Size);
	}

	[Fact]
	public void New_DismissesTheOldBoard () {
		ArcadeStage stage = Play.Arcade (1);
		Gameboard old = stage.Board;
		HUDElement counter = stage.Rules.counter;
		CubeManager ghost = CubesAt (old, ArcadeStage.Goal [0]) [0];
		stage.NewBoard ();
		// Discard jettisoned the cubes still waiting in the goal.
		Assert.NotNull (ghost.GetComponent<Rigidbody> ());
		stage.Run ("wait 0.1");
		Assert.True (old == null && counter == null);
		Assert.Equal (0, stage.Rules.counter.Count);
		stage.Run ("wait 9");
		Assert.NotNull (stage.Piece);
	}

	[Fact]
	public void Camera_EasesInFromItsStartPose_OrbitsAndZoomsWithTheMouse () {
		ArcadeStage stage = Play.Load<ArcadeStage> ("arcade");
		Vector3 center = stage.Center.transform.position;
		Play.Near (new Vector3 (0.5f, 12, -14), stage.Camera.transform.position);
		stage.Run ("wait 0.5");
		float halfway = Vector3.Distance (center, stage.Camera.transform.position);
		Assert.InRange (halfway, 8.5f, 17);
		stage.Run ("wait 1");
		Assert.Equal (8, Vector3.Distance (center, stage.Camera.transform.position), 2);
		// A quarter turn about the camera's up: it looks along +X.
		stage.Run ("mouse 18 0");
		stage.Run ("wait 3");
		Play.Near (Vector3.right, stage.Camera.transform.rotation * Vector3.forward, 0.7f);
		Assert.Equal (8, Vector3.Distance (center, stage.Camera.transform.position), 2);
		stage.Run ("mouse 0 0 1");
		stage.Run ("wait 3");
		Assert.Equal (4, Vector3.Distance (center, stage.Camera.transform.position), 1);
	}

	[Fact]
	public void Motion_AndRotation_FollowTheCamera () {
		ArcadeStage stage = Play.Arcade (7);
		stage.Run ("mouse 18 0");
		stage.Run ("wait 3");
		Gamepiece piece = stage.Piece;
		IntVector start = piece.Position;
		stage.Run ("hold W 0.1");
		stage.Run ("hold A 0.1");
		Assert.Equal (start + IntVector.right + IntVector.forward, piece.Position);
		Axes turned = piece.Rotation;
		turned.Rotate (-Axes.X);
		stage.Run ("hold E 0.1");
		Assert.Equal (turned, piece.Rotation);
	}

	[Fact]
	public void DistanceField_FallsOffByOneAStep_AndInterpolates () {
		ArcadeStage stage = Play.Load<ArcadeStage> ("arcade");
		Gameboard board = stage.Board;
		Assert.Equal (7, board.GetScale (new IntVector (0, 0, 0)));
		Assert.Equal (7, board.GetScale (ArcadeStage.Start));
		Assert.Equal (6, board.GetScale (new IntVector (0, 0, -1)));
		Assert.Equal (1, board.GetScale (new IntVector (0, 0, -6)));
		Assert.Equal (0, board.GetScale (new IntVector (0, 0, -7)));
		Assert.Equal (0, board.GetScale (new IntVector (0, 0, -40)));
		Assert.Equal (1, board.GetScale (Vector3.zero), 4);
		Assert.Equal (6.5f / 7, board.GetScale (new Vector3 (0, 0, -0.5f)), 4);
	}

	[Fact]
	public void FitGamepiece_TakesGoalCellsFirst_ThenEmptyNeighbours () {
		Gameboard board = Play.Load<ArcadeStage> ("arcade").Board;
		Assert.Equal (new HashSet<IntVector> (ArcadeStage.Goal), new HashSet<IntVector> (board.FitGamepiece (4)));
		List<IntVector> piece = board.FitGamepiece (6);
		Assert.Equal (6, new HashSet<IntVector> (piece).Count);
		Assert.True (ArcadeStage.Goal.TrueForAll (piece.Contains));
		foreach (IntVector cell in piece) {
			Assert.False (board.SpaceFilled (cell));
			Assert.Contains (piece, other => cell.Neighbors ().Contains (other));
		}
	}

	[Fact]
	public void Fill_SortsEachFace () {
		// A single cube lands in the goal at (0, 0, 0); the next piece is put down beside it.
		ArcadeStage stage = Play.Arcade (7);
		stage.Run ("hold Space 1.5");
		Play.Until (stage, () => stage.Piece, 5);
		Gamepiece piece = stage.Piece;
		int y = piece.Position.y;
		Assert.Equal (new List<IntVector> { new IntVector (-1, y, 0), new IntVector (0, y, 0), new IntVector (-1, y, -1), new IntVector (0, y, 1) }, Play.Cells (piece));
		piece.ForceMove (piece.Position + new IntVector (0, -y, 1));
		FillResult result = stage.Board.Fill (piece);
		// (0, 0, 1) fills the goal beside the cube there; (-1, 0, 0) touches that cube from outside.
		Assert.Single (result.FilledCubes);
		Assert.Equal (3, result.UnfilledCubes.Count);
		Assert.Single (result.GameboardPairs);
		Assert.Single (result.OutsidePairs);
		Assert.Equal (5, result.BoundaryFaces.Count);
		Assert.Equal (11, result.FreeFaces.Count);
	}

	[Fact]
	public void OperationAllowed_RefusesFilledCells_AndLeavesTheRotation () {
		ArcadeStage stage = Play.Arcade (1);
		Gamepiece piece = stage.Piece;
		Axes rotation = piece.Rotation;
		Assert.False (piece.OperationAllowed (IntVector.back, 0, stage.Board));
		Assert.True (piece.OperationAllowed (IntVector.forward, 0, stage.Board));
		// Turned a quarter about Z, the square's upper cubes would swing into the column.
		Assert.False (piece.OperationAllowed (IntVector.zero, Axes.X, stage.Board));
		Assert.True (piece.OperationAllowed (IntVector.zero, Axes.Y, stage.Board));
		Assert.Equal (rotation, piece.Rotation);
	}

	[Fact]
	public void CheckBoundary_BreaksAwayCubesOutOfTheField () {
		ArcadeStage stage = Play.Arcade (1);
		Gamepiece piece = stage.Piece;
		piece.ForceMove (piece.Position + new IntVector (0, 0, 6));
		List<IntVector> outside = Play.Cells (piece).FindAll (cell => stage.Board.GetScale (cell) == 0);
		int size = piece.Size;
		Assert.InRange (outside.Count, 2, size - 1);
		piece.CheckBoundary ();
		Assert.Equal (size - outside.Count, piece.Size);
		Assert.Equal (outside.Count, stage.Rules.CubesLost);
		Assert.DoesNotContain (Play.Cells (piece), outside.Contains);
		piece.ForceMove (new IntVector (0, 5, 20));
		piece.CheckBoundary ();
		Assert.Equal (size, stage.Rules.CubesLost);
		// All gone: the next piece comes.
		Play.Until (stage, () => stage.Piece && stage.Piece != piece, 5);
	}
}
