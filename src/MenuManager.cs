using UnityEngine;

/// <summary>
/// Holds the global menu; buttons clicked away from a menu stand under it while they go.
/// </summary>
public class MenuManager : MonoBehaviour {
	public static MenuManager Instance;
	ManagedMenu menu;

	void Awake () {
		Instance = this;
	}

	public void ChangeMenu (ManagedMenu menu) {
		this.menu = menu;
	}
}
