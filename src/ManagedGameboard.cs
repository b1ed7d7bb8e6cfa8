/*
 * Registers itself with GameboardManager on Awake. Dismiss dismisses each HUD element, broadcasts
 * Discard to the object and its children, and destroys the board.
 */
using UnityEngine;

public class ManagedGameboard : MonoBehaviour {
	public HUDElement[] HUDElements;
	
	void Awake () {
		GameboardManager.ChangeGameboard(this);
	}
	
	public void Dismiss () {
		for (int i = 0; i < HUDElements.Length; i++) {
			HUDElements[i].Dismiss();
		}
		
		BroadcastMessage("Discard", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
