/*
 * Two timed transitions driven by ManagedTransition's elapsed time. Delay waits out TotalSeconds,
 * then enables a held transition and passes on the overshoot. Glide moves an object along a cubic
 * Hermite spline while turning it to follow the path.
 */
using UnityEngine;

public class Delay : ManagedTransition {
	public ManagedTransition DelayedTransition;

	void Start() {
		OnComplete += DelayedTransition.Enable;
		OnComplete += this.Destroy;
	}

	void Update() {
		elapsedSeconds += deltaTime;

		if (elapsedSeconds > TotalSeconds) {
			Complete(this);
			// Handing over the time past TotalSeconds keeps chained timing exact: with 0.5 s total
			// and 0.52 s elapsed, the next transition starts 0.02 s in.
			DelayedTransition.Advance(elapsedSeconds - TotalSeconds);
		}
	}
}

public class Glide : ManagedTransition {
	Hermite spline;
	Quaternion startTwist;
	Quaternion endTwist;
	int twirls;

	Vector3 startPosition;
	Quaternion startRotation;
	Quaternion endRotation;

	public Quaternion StartDirection;
	public Quaternion EndDirection;
	public Vector3 EndPosition;
	public float forwardSpeed = 40;
	public float secondsPerUnitArc = 0.1f;
	public int maxTwirls = 3;
	public ShapeFunction MotionShape = ManagedTransition.SmoothFinish;
	public ShapeFunction SpinShape = ManagedTransition.SmoothEnds;

	void Start () {
		startPosition = transform.localPosition;
		startRotation = transform.localRotation;

		spline = new CubicHermite(startPosition, StartDirection * Vector3.forward * forwardSpeed, EndPosition, EndDirection * Vector3.forward * forwardSpeed);
		// These twists turn the path's own frame, forward along velocity and up toward
		// acceleration, into the requested start and end directions; blending between them matches
		// both ends.
		startTwist = Quaternion.Inverse( InterpolateRotation(0) ) * StartDirection;
		endTwist = Quaternion.Inverse( InterpolateRotation(1) ) * EndDirection;
		// The integer Range excludes its upper bound, so the default of 3 gives -3 to 3 turns.
		twirls = Random.Range(-1 * maxTwirls, maxTwirls + 1);
		OnComplete += this.Destroy;
	}
	
	void Update () {
		elapsedSeconds += deltaTime;
		if (elapsedSeconds < 0) {
			return;
		}
		
		float s = Mathf.Min(elapsedSeconds, TotalSeconds) / TotalSeconds;
		Interpolate(transform, s);
		
		if (elapsedSeconds >= TotalSeconds) {
			Complete(this);
		}
	}

	/// <summary>
	/// Received by message: the glide ends at the end transform's local pose, starting from the
	/// object's own.
	/// </summary>
	void SetEndState (Transform end) {
		StartDirection = transform.localRotation;
		EndPosition = end.localPosition;
		EndDirection = end.localRotation;
	}

	public override bool IsRotation {
		get {
			return true;
		}
	}

	Quaternion InterpolateRotation(float s) {
		return Quaternion.LookRotation( spline.InterpolateVelocity(s), spline.InterpolateAcceleration(s) );
	}

	void Interpolate(Transform transform, float s) {
		s = MotionShape(s);
		float sp = SpinShape(s);
		transform.localRotation = InterpolateRotation(s) * Quaternion.Slerp(startTwist, endTwist, s) * Quaternion.AngleAxis(sp * twirls * 360f, Vector3.forward) * Quaternion.Inverse(StartDirection) * startRotation;
		
		transform.localPosition = spline.InterpolatePosition(s);
	}
}
