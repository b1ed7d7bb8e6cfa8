using UnityEngine;

public delegate void TransitionHandler (ManagedTransition sender);

/// <summary>
/// A timed change of its object, added through a TransitionManager. A negative Advance delays it;
/// OnComplete tells its handlers when it is done.
/// </summary>
public class ManagedTransition : MonoBehaviour {
	public float TotalSeconds = 1;
	protected float elapsedSeconds;
	public ShapeFunction f = SmoothEnds;
	public TransitionManager Manager;

	public event TransitionHandler OnComplete;

	delegate float DeltaTime ();
	DeltaTime deltaTimeFunction = delegate () { return Time.deltaTime; };

	protected float deltaTime {
		get { return deltaTimeFunction.Invoke (); }
	}

	/// <summary>
	/// Switches to unscaled time so the transition keeps running while game time is scaled.
	/// </summary>
	public void SetUnscaledTime () {
		deltaTimeFunction = delegate () { return Time.unscaledDeltaTime; };
	}

	public void Advance (float seconds) {
		elapsedSeconds += seconds;
	}

	public void Complete (ManagedTransition sender) {
		if (OnComplete != null) OnComplete (sender);
	}

	public void Enable (ManagedTransition sender) {
		enabled = true;
	}

	public void Destroy (ManagedTransition sender) {
		UnityEngine.Object.Destroy (this);
	}

	public virtual bool IsRotation {
		get { return false; }
	}

	public static ShapeFunction Linear = s => s;
	public static ShapeFunction SmoothStart = s => s * s;
	public static ShapeFunction SmoothFinish = s => s * (2 - s);
	public static ShapeFunction SmoothEnds = s => s * s * (3 - 2 * s);
}
