using UnityEngine;

/// <summary>
/// Completes the cube's courier early, as soon as the cube reaches Target.
/// </summary>
public class CollisionTrigger : MonoBehaviour {
	public GameObject Target;
	public ManagedTransition ActiveTransition;
	public float Threshold = 1;

	void Update () {
		if (Vector3.Distance (transform.position, Target.transform.position) < Threshold) {
			ActiveTransition.Complete (ActiveTransition);
			Destroy (this);
		}
	}
}
