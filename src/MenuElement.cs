/*
 * Registers with its menu on Start. A click dismisses the whole menu, and every element other than
 * the clicked one is sent Discard with the click point.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour {
	public ManagedMenu Owner;
	
	void Start () {
		Owner.RegisterElement(this);
	}
	
	void Click (Vector3 point) {
		Owner.Dismiss(this, point);
	}
	
	public void Dismiss (MenuElement sender, Vector3 point) {
		if (sender == this) { }
		else {
			SendMessage("Discard", point);
		}
	}
}
