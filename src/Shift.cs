using UnityEngine;

/// <summary>
/// Moves its object by Displacement, in its parent's frame, over TotalSeconds along f. Each frame
/// moves only by the step since the last, so Shifts on one object add up.
/// </summary>
public class Shift : ManagedTransition {
	public Vector3 Displacement;
	float shown;

	void Start () {
		OnComplete += this.Destroy;
	}

	void Update () {
		elapsedSeconds += deltaTime;
		if (elapsedSeconds < 0) return;
		float s = f (Mathf.Min (elapsedSeconds, TotalSeconds) / TotalSeconds);
		transform.localPosition += (s - shown) * Displacement;
		shown = s;
		if (elapsedSeconds >= TotalSeconds) Complete (this);
	}
}
