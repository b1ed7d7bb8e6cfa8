/*
 * Menu root that MenuElements register with; a Global menu also registers with MenuManager on
 * Start. Dismiss passes the sender and point to every registered element, then destroys the menu.
 */
using System.Collections.Generic;

using UnityEngine;

public class ManagedMenu : MonoBehaviour {
	public bool Global = true;
	
	List<MenuElement> elements = new List<MenuElement>();
	
	void Start () {
		if (Global) {
			MenuManager.Instance.ChangeMenu(this);
		}
	}
	
	public void Dismiss (MenuElement sender, Vector3 point) {
		foreach (MenuElement element in elements) {
			element.Dismiss(sender, point);
		}
		
		Destroy(gameObject);
	}
	
	public void RegisterElement (MenuElement element) {
		elements.Add(element);
	}
}
