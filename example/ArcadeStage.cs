using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arcade game: a board of ground and goal cells, pieces that come from the source, played
/// with W A S D, Space, E and Q, and the mouse for the camera. Commands: wait S, hold KEYS S,
/// mouse DX DY [SCROLL], new.
/// </summary>
public class ArcadeStage : Stage {
	public GameObject Camera, Center;
	public Gameboard Board;
	public ArcadeRules Rules;
	public Control Control;

	/// <summary>
	/// The layout: a 4 x 4 floor of ground with a column of ground at one side, a 2 x 2 goal on the
	/// floor, and a start cell above it.
	/// </summary>
	public static readonly List<IntVector> Ground = new List<IntVector> (), Goal = new List<IntVector> ();
	public static readonly IntVector Start = new IntVector (0, 5, 0);

	static ArcadeStage () {
		for (int x = -1; x <= 2; x++) {
			for (int z = -1; z <= 2; z++) {
				Ground.Add (new IntVector (x, -1, z));
				if (x >= 0 && x <= 1 && z >= 0 && z <= 1) Goal.Add (new IntVector (x, 0, z));
			}
		}
		for (int y = 0; y <= 5; y++) {
			Ground.Add (new IntVector (1, y, -1));
		}
	}

	protected override void Build () {
		Center = new GameObject ("Camera Center");
		Center.transform.position = new Vector3 (0.5f, 1, 0.5f);
		Camera = MainCamera (new Vector3 (0.5f, 12, -14), Center.transform.position);
		ArcadeCamera arcadeCamera = Camera.AddComponent<ArcadeCamera> ();
		arcadeCamera.CameraCenter = Center;
		arcadeCamera.TrackingSpeed = 5;
		arcadeCamera.MouseRebound = 5;
		arcadeCamera.ZoomRebound = 5;

		Assets.AddFontLoader ();
		Assets.AddSoundLibrary ();
		Assets.AddSource (new Vector3 (0.5f, 3, 12), Vector3.back);
		new GameObject ("Input").AddComponent<InputManager> ();
		NewBoard ();
	}

	static GameObject Markers (string name, Transform board, List<IntVector> cells) {
		GameObject root = new GameObject (name);
		root.transform.parent = board;
		foreach (IntVector cell in cells) {
			GameObject marker = new GameObject ("Marker");
			marker.transform.parent = root.transform;
			marker.transform.localPosition = cell.ToVector3 ();
		}
		return root;
	}

	/// <summary>
	/// A fresh board with its rules, HUD and control; it dismisses the board before it.
	/// </summary>
	public void NewBoard () {
		GameObject board = Inactive ("Gameboard");
		Board = board.AddComponent<Gameboard> ();
		Board.StartObject = Markers ("Start", board.transform, new List<IntVector> { Start });
		Board.GroundObject = Markers ("Ground", board.transform, Ground);
		Board.GoalObject = Markers ("Goal", board.transform, Goal);
		Rules = board.AddComponent<ArcadeRules> ();
		Board.rules = Rules;

		GameObject counter = new GameObject ("Counter");
		counter.transform.parent = Camera.transform;
		counter.transform.localPosition = new Vector3 (-8, 5, 20);
		counter.transform.localRotation = Quaternion.AngleAxis (180, Vector3.up);
		Rules.counter = counter.AddComponent<CubeCounter> ();

		GameObject progress = new GameObject ("Progress");
		progress.transform.parent = Camera.transform;
		progress.transform.localPosition = new Vector3 (9, -6, 20);
		Rules.progress = progress.AddComponent<ProgressStack> ();
		Rules.progress.FacePrefab = Assets.Face;
		Rules.progress.Segment = progress.AddComponent<FaceSegment> ();
		Rules.progress.Segment.Spacing = 0.5f * Vector3.up;

		board.AddComponent<ManagedGameboard> ().HUDElements = new HUDElement[] { Rules.counter, Rules.progress };

		GameObject control = new GameObject ("Control");
		control.transform.parent = board.transform;
		Control = control.AddComponent<Control> ();
		Control.gameboard = Board;
		Control.GamepiecePrefab = Assets.Gamepiece.GetComponent<Gamepiece> ();
		Control.GizmoPrefab = Assets.Gizmo.GetComponent<Gizmo> ();
		Rules.control = Control;
		board.SetActive (true);
	}

	protected override bool Command (string[] words) {
		if (words [0] == "new" && words.Length == 1) {
			NewBoard ();
			Wait (FrameSeconds);
		} else if (words [0] == "mouse" && (words.Length == 3 || words.Length == 4)) {
			Host.Motion (Number (words [1]), Number (words [2]), words.Length == 4 ? Number (words [3]) : 0);
			Wait (FrameSeconds);
		} else {
			return false;
		}
		return true;
	}

	/// <summary>
	/// The piece under control, or null.
	/// </summary>
	public Gamepiece Piece {
		get {
			Gamepiece piece = Control ? Control.Pause () : null;
			if (piece) Control.Resume (piece);
			return piece;
		}
	}

	public override string State () {
		string cells = "";
		float off = 0;
		Gamepiece piece = Piece;
		for (int i = 0; piece && i < piece.Size; i++) {
			cells += " " + piece.GetCubePosition (i);
			off = Mathf.Max (off, Vector3.Distance (piece.GetCube (i).transform.position, Board.transform.TransformPoint (piece.GetCubePosition (i).ToVector3 ())));
		}
		return "piece" + (piece ? cells + " (cubes within " + off.ToString ("F2") + " of them)" : " none")
			+ " | goal left " + (Board ? Board.nUnfilled.ToString () : "-")
			+ " | counter " + (Rules ? Rules.counter.Count.ToString () : "-")
			+ " | lost " + (Rules ? Rules.CubesLost.ToString () : "-")
			+ " | camera " + Camera.transform.position;
	}
}
