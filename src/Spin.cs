using UnityEngine;

/// <summary>
/// Turns its object by Rotation, in its parent's frame, over TotalSeconds along f, a step each
/// frame as Shift does. Unless set, Rotation flips the object half a turn about x.
/// </summary>
public class Spin : ManagedTransition {
	public Quaternion Rotation = Quaternion.AngleAxis (180, Vector3.right);
	float shown;

	void Start () {
		OnComplete += this.Destroy;
	}

	void Update () {
		elapsedSeconds += deltaTime;
		if (elapsedSeconds < 0) return;
		float s = f (Mathf.Min (elapsedSeconds, TotalSeconds) / TotalSeconds);
		Quaternion step = Quaternion.Slerp (Quaternion.identity, Rotation, s) * Quaternion.Inverse (Quaternion.Slerp (Quaternion.identity, Rotation, shown));
		transform.localRotation = step * transform.localRotation;
		shown = s;
		if (elapsedSeconds >= TotalSeconds) Complete (this);
	}
}
