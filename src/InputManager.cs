using UnityEngine;

/// <summary>
/// The controls, in the order in which Control indexes its states.
/// </summary>
public enum ControlValue {
	Forward,
	Left,
	Back,
	Right,
	Drop,
	Clockwise,
	Counterclockwise
}

public delegate void InputHandler (ControlValue value, bool held);

/// <summary>
/// Reads the keyboard: raises OnControl when a control's key goes down or up, and hands the
/// mouse's motion and scroll to the main camera.
/// </summary>
public class InputManager : MonoBehaviour {
	public static InputManager Instance;
	public event InputHandler OnControl;

	/// <summary>
	/// Indexed by ControlValue.
	/// </summary>
	KeyCode[] keys = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.Space, KeyCode.E, KeyCode.Q };
	bool[] held = new bool[7];

	void Awake () {
		Instance = this;
	}

	void Update () {
		for (int i = 0; i < keys.Length; i++) {
			if (Input.GetKey (keys [i]) != held [i]) {
				held [i] = !held [i];
				if (OnControl != null) OnControl ((ControlValue)i, held [i]);
			}
		}
		Camera.main.GetComponent<CameraManager> ().MovePointer (new Vector3 (
			Input.GetAxis ("Mouse X"),
			Input.GetAxis ("Mouse Y"),
			Input.GetAxis ("Mouse ScrollWheel")));
	}

	/// <summary>
	/// A keyboard can't shake, so the acknowledgement is a line in the log.
	/// </summary>
	public void Feedback (ControlValue value) {
		Debug.Log ("Feedback: " + value);
	}
}
