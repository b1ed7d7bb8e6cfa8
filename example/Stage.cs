using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One scene of the example: built as the editor would, then run a frame of 1/60 s at a time on
/// typed commands, with a line of its state after each.
/// </summary>
public abstract class Stage {
	public const float FrameSeconds = 1f / 60;

	public static readonly string[] Names = { "arcade", "menu", "axes", "glide", "rigidbody", "stack", "substack", "tumble", "prefs" };

	public static Stage Load (string name, int seed) {
		Host.Reset ();
		UnityEngine.Random.InitState (seed);
		Assets.Make ();
		Stage stage;
		switch (name) {
		case "arcade": stage = new ArcadeStage (); break;
		case "menu": stage = new MenuStage (); break;
		default: stage = new DevStage (name); break;
		}
		stage.Build ();
		return stage;
	}

	protected abstract void Build ();

	public abstract string State ();

	/// <summary>
	/// The scene's own commands; false when the command is not one of them.
	/// </summary>
	protected virtual bool Command (string[] words) {
		return false;
	}

	/// <summary>
	/// Runs one typed command and returns the state line after it.
	/// </summary>
	public string Run (string line) {
		string[] words = line.Trim ().Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return State ();
		try {
			if (words [0] == "wait" && words.Length == 2) {
				Wait (Number (words [1]));
			} else if (words [0] == "hold" && words.Length == 3) {
				float seconds = Number (words [2]);
				string[] names = words [1].Split ('+');
				KeyCode[] keys = new KeyCode[names.Length];
				for (int i = 0; i < names.Length; i++) {
					if (!Enum.TryParse (names [i], true, out keys [i])) throw new FormatException ();
				}
				Host.Hold (keys);
				Wait (seconds);
				Host.Hold ();
				Wait (FrameSeconds);
			} else if (!Command (words)) {
				return "unknown command: " + line;
			}
		} catch (FormatException) {
			// A word or number that does not parse.
			return "unknown command: " + line;
		}
		return State ();
	}

	public void Wait (float seconds) {
		for (int i = 0; i < Mathf.RoundToInt (seconds / FrameSeconds); i++) {
			Host.Frame (FrameSeconds);
			Frame ();
		}
	}

	/// <summary>
	/// What the host does after each frame.
	/// </summary>
	protected virtual void Frame () {
	}

	protected static float Number (string word) {
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	protected static GameObject Inactive (string name) {
		GameObject go = new GameObject (name);
		go.SetActive (false);
		return go;
	}

	protected static GameObject MainCamera (Vector3 position, Vector3 lookAt) {
		GameObject camera = new GameObject ("Main Camera");
		camera.transform.position = position;
		camera.transform.rotation = Quaternion.LookRotation (lookAt - position);
		camera.AddComponent<Camera> ();
		camera.AddComponent<CameraManager> ();
		return camera;
	}
}
