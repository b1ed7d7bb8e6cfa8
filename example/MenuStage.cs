/*
 * Builds the main menu scene around a camera at the origin looking along +z: a source below, a
 * gameboard at z = 40 with no HUD, a logo spelling CUBE, three buttons and a CubeDigit held before
 * the camera. Commands move and press the pointer through Host, show a background message or
 * change the digit, each followed by a frame. Frame advances the digit and gathers the buttons'
 * faces once they exist, and State reports the buttons, the faces that broke away, the camera, the
 * logo's cubes, the message and the digit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu: three buttons of cube text that flip in, and react to the pointer; PLAY brings the
/// logo and the menu camera. Commands: wait S, hold KEYS S, point X Y, click, message TEXT,
/// digit N.
/// </summary>
public class MenuStage : Stage {
	public GameObject Camera, Board;
	public CubeText[] Buttons;
	public CubeDigit Digit;
	public GameObject DigitObject;
	public string LastMessage;
	/// <summary>
	/// The faces of the buttons' text, kept to follow them once they break away.
	/// </summary>
	List<GameObject> faces = new List<GameObject> ();
	/// <summary>
	/// The last point given; click presses and releases here, so it stays at the origin until a
	/// point command.
	/// </summary>
	Vector3 pointer;

	protected override void Build () {
		Camera = MainCamera (Vector3.zero, Vector3.forward);
		Assets.AddFontLoader ();
		Assets.AddSoundLibrary ();
		Assets.AddSource (new Vector3 (0, -10, 20), Vector3.up);
		new GameObject ("Menu Manager").AddComponent<MenuManager> ();
		Board = new GameObject ("Gameboard");
		Board.transform.position = new Vector3 (0, 0, 40);
		Board.AddComponent<ManagedGameboard> ().HUDElements = new HUDElement[0];

		GameObject logo = Host.Prefab ("Logo");
		logo.transform.position = new Vector3 (-6, 6, 40);
		logo.AddComponent<Logo> ();
		new CubeString ("CUBE").CreateEmptyGameObject ().transform.parent = logo.transform;

		// Kept inactive while the buttons are built, so their components wake only once every one
		// has been added and wired.
		GameObject menu = Inactive ("Menu");
		ManagedMenu managedMenu = menu.AddComponent<ManagedMenu> ();
		// The delays of 0, 40 and 80 pixels stagger the flip-in from top to bottom.
		Buttons = new CubeText[] {
			Button (managedMenu, "PLAY", new Vector3 (-6, 6, 30), Assets.Explode, 0),
			Button (managedMenu, "HELP", new Vector3 (-6, 0, 30), Assets.Flutter, 40),
			Button (managedMenu, "QUIT", new Vector3 (-6, -6, 30), Assets.Explode, 80)
		};
		Buttons [0].gameObject.AddComponent<CubeTextButton> ();
		// Only PLAY takes MainMenuClick, with the logo and the menu camera prefab; HELP only
		// jiggles and QUIT is a plain button.
		MainMenuClick click = Buttons [0].gameObject.AddComponent<MainMenuClick> ();
		click.Logo = logo;
		click.Menu = Assets.MenuCamera;
		Buttons [1].gameObject.AddComponent<CubeTextButtonJiggle> ();
		Buttons [2].gameObject.AddComponent<CubeTextButton> ();
		menu.SetActive (true);

		Digit = new CubeDigit ();
		DigitObject = Digit.CreateGameObject (Camera);
		DigitObject.transform.localPosition = new Vector3 (10, -8, 30);
		// Turned half round about y so that it faces back at the camera it hangs from.
		DigitObject.transform.localRotation = Quaternion.AngleAxis (180, Vector3.up);
	}

	static CubeText Button (ManagedMenu menu, string text, Vector3 position, GameObject backface, int pixelsToDelay) {
		GameObject button = new GameObject (text);
		button.transform.parent = menu.transform;
		button.transform.position = position;
		// The collider starts off; State reads a button as ready once it has been enabled.
		button.AddComponent<BoxCollider> ().enabled = false;
		CubeText cubeText = button.AddComponent<CubeText> ();
		cubeText.Text = text;
		cubeText.Status = FaceStatus.Default;
		cubeText.BackfacePrefab = backface.GetComponent<Backface> ();
		button.AddComponent<CubeTextFlipIn> ().PixelsToDelay = pixelsToDelay;
		button.AddComponent<CubeTextSheen> ();
		button.AddComponent<MenuElement> ().Owner = menu;
		return cubeText;
	}

	protected override bool Command (string[] words) {
		if (words [0] == "point" && words.Length == 3) {
			pointer = new Vector3 (Number (words [1]), Number (words [2]), 0);
			Host.Pointer (pointer.x, pointer.y, false);
			Wait (FrameSeconds);
		} else if (words [0] == "click" && words.Length == 1) {
			Host.Pointer (pointer.x, pointer.y, true);
			Wait (FrameSeconds);
			// The release is sent without a frame after it, so it takes effect in the next
			// command's frames.
			Host.Pointer (pointer.x, pointer.y, false);
		} else if (words [0] == "message" && words.Length > 1) {
			LastMessage = string.Join (" ", words, 1, words.Length - 1);
			Message.BackgroundMessage (LastMessage);
			Wait (FrameSeconds);
		} else if (words [0] == "digit" && words.Length == 2) {
			// A digit that is not an integer throws FormatException, which Run turns into an
			// unknown command.
			Digit.ChangeDigit (int.Parse (words [1]));
			Wait (FrameSeconds);
		} else {
			return false;
		}
		return true;
	}

	protected override void Frame () {
		// The digit is a plain object rather than a component, so it is advanced here by one frame
		// each frame.
		Digit.Update (FrameSeconds);
		// Retried each frame until some button has faces, then kept even after they leave the
		// buttons.
		if (faces.Count == 0) {
			foreach (CubeText button in Buttons) {
				faces.AddRange (button.Pixels);
			}
		}
	}

	/// <summary>
	/// How far the button's faces stand, on average, from their places in the text.
	/// </summary>
	public static float Moved (CubeText button) {
		float moved = 0;
		foreach (GameObject pixel in button.Pixels) {
			Vector3 p = pixel.transform.localPosition;
			// The place is the position with x and y rounded and z set to 0; a face at (2.3, 1, 0)
			// counts 0.3.
			moved += Vector3.Distance (p, new Vector3 (Mathf.RoundToInt (p.x), Mathf.RoundToInt (p.y), 0));
		}
		return button.Pixels.Count == 0 ? 0 : moved / button.Pixels.Count;
	}

	/// <summary>
	/// The lit cells, top row first, as read from the front.
	/// </summary>
	public string DigitCells () {
		string rows = "";
		for (int y = 2; y >= -2; y--) {
			// x runs from 1 down to -1 because the digit is turned half round, so its left as seen
			// from the front is +x.
			for (int x = 1; x >= -1; x--) {
				bool lit = false;
				foreach (Transform face in DigitObject.transform) {
					// A cell is lit when any face with x scale above 0.5 lies within 0.25 of it;
					// the result is five rows of three joined by slashes.
					lit |= face.localScale.x > 0.5f && Vector3.Distance (face.localPosition, new Vector3 (x, y, 0)) < 0.25f;
				}
				rows += lit ? "#" : ".";
			}
			rows += y > -2 ? "/" : "";
		}
		return rows;
	}

	public override string State () {
		string state = "buttons";
		foreach (CubeText button in Buttons) {
			// Skips a button that has been destroyed.
			if (!button) continue;
			state += " " + button.name + (button.GetComponent<Collider> ().enabled ? " ready" : " off")
				+ " moved " + Moved (button).ToString ("F2");
		}
		int flying = 0;
		foreach (GameObject face in faces) {
			// A face counts as flying while a Backface carries it.
			if (face && face.transform.parent && face.transform.parent.GetComponent<Backface> ()) flying++;
		}
		GameObject menuCamera = GameObject.Find ("Menu Camera(Clone)");
		GameObject logo = GameObject.Find ("Logo(Clone)");
		int cubes = 0, landed = 0;
		if (logo) {
			foreach (Transform child in logo.transform) {
				if (!child.GetComponent<CubeManager> ()) continue;
				cubes++;
				if (!child.GetComponent<Glide> ()) landed++;
			}
		}
		// The message object is found by its text, which is taken to be its name.
		GameObject message = LastMessage == null ? null : GameObject.Find (LastMessage);
		// A message whose text failed to build has no faces to show.
		List<GameObject> pixels = message ? message.GetComponent<Message> ().Pixels : null;
		FaceManager shown = pixels != null && pixels.Count > 0 ? pixels [0].GetComponent<FaceManager> () : null;
		return state + " | faces flying " + flying
			+ " | camera " + (menuCamera ? "MenuCamera " : "still ") + Camera.transform.position
			+ " | logo " + (logo ? landed + "/" + cubes + " cubes" : "none")
			+ " | message " + (shown ? "depth " + message.transform.localPosition.z.ToString ("F1") + " " + shown.Status
				+ " alpha " + shown.GetComponent<Renderer> ().materials [0].color.a.ToString ("F2") : "none")
			+ " | digit " + DigitCells ();
	}
}
