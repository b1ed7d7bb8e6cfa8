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
}
