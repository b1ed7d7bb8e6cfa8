using UnityEngine;

/// <summary>
/// Something the pointer acts on through its collider: Activate when the pointer comes onto it,
/// Deactivate when it leaves, and a press there sends "Click" with the point to its object.
/// </summary>
public abstract class InteractiveObject : MonoBehaviour {
	bool active;

	protected abstract void Activate (Vector3 point);

	protected abstract void Deactivate ();

	protected virtual void Click (Vector3 point) {
	}

	void Update () {
		Collider collider = GetComponent<Collider> ();
		RaycastHit hit = new RaycastHit ();
		bool over = collider.enabled && collider.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, float.PositiveInfinity);
		if (over != active) {
			active = over;
			if (over) Activate (hit.point);
			else Deactivate ();
		}
		if (over && Input.GetMouseButtonDown (0)) {
			SendMessage ("Click", hit.point);
		}
	}
}
