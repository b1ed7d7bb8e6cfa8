using UnityEngine;

/// <summary>
/// Adds transitions to its object and hands them itself as their Manager.
/// </summary>
public class TransitionManager : MonoBehaviour {
	public T AddTransition<T> () where T : ManagedTransition {
		T transition = gameObject.AddComponent<T> ();
		transition.Manager = this;
		return transition;
	}

	/// <summary>
	/// The transition waits, disabled, behind a Delay of that many seconds.
	/// </summary>
	public T AddDelayedTransition<T> (float seconds) where T : ManagedTransition {
		T transition = AddTransition<T> ();
		transition.enabled = false;
		Delay delay = AddTransition<Delay> ();
		delay.TotalSeconds = seconds;
		delay.DelayedTransition = transition;
		return transition;
	}

	/// <summary>
	/// Hands the object to physics, so it falls.
	/// </summary>
	public void EnablePhysics () {
		Rigidbody body = GetComponent<Rigidbody> ();
		if (body == null) body = gameObject.AddComponent<Rigidbody> ();
		body.isKinematic = false;
		body.useGravity = true;
	}
}
