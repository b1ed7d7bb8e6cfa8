using UnityEngine;

/// <summary>
/// A part of the heads-up display that goes with its gameboard.
/// </summary>
public class HUDElement : MonoBehaviour {
	public void Dismiss () {
		Destroy (gameObject);
	}
}
