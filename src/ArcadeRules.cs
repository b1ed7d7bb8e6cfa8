using System.Linq;
using UnityEngine;

/// <summary>
/// The rules of the arcade game on its gameboard: the goal is counted into the source, an
/// allowance of extra cubes is added, and pieces come one after another while cubes are left.
/// </summary>
public class ArcadeRules : MonoBehaviour {
	public Control control;
	public CubeCounter counter;
	public ProgressStack progress;
	/// <summary>
	/// Extra cubes beyond the goal's cells; never more than the goal has cells.
	/// </summary>
	public int Allowance = 3;
	public int CubesLost;
	Gameboard gameboard;

	void Awake () {
		gameboard = GetComponent<Gameboard> ();
	}

	public void GameboardAssembled () {
		CubesLost = 0;
	}

	public void CountCube (ManagedTransition sender) {
		counter.Increment ();
	}

	public void CubesCounted (ManagedTransition sender) {
		gameboard.FlashAllowance (Mathf.Min (Allowance, gameboard.nUnfilled), counter.Increment);
		NextGamepiece ();
	}

	public void GamepieceGrounded (Gamepiece gamepiece) {
		control.HaltControl ();
		// Back on the board, the piece stands at its cells while the gizmo finishes its moves.
		gamepiece.transform.parent = gameboard.transform;
		gamepiece.ForceMove (gamepiece.Position);
		FillResult result = gameboard.Fill (gamepiece);
		result.Report ();
		// Fill hands on the faces it replaced at each join; they are no longer part of a cube.
		foreach (FusedFacePair pair in result.GameboardPairs.Concat (result.OutsidePairs)) {
			Destroy (pair.FaceA.gameObject);
			Destroy (pair.FaceB.gameObject);
		}
		gamepiece.Settle ();
		if (gameboard.nUnfilled == 0) gameboard.Recast ();
		else NextGamepiece ();
	}

	public void CubeLost (ManagedTransition sender) {
		CubesLost++;
	}

	public void GamepieceDestroyed () {
		control.HaltControl ();
		NextGamepiece ();
	}

	/// <summary>
	/// A piece of 1 to 7 cubes, no more than are left, while the goal has cells to fit it to.
	/// </summary>
	void NextGamepiece () {
		if (counter.Count > 0 && gameboard.nUnfilled > 0) control.CreateGamepiece (Mathf.Min (Random.Range (1, 8), counter.Count));
	}
}
