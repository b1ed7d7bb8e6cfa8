using UnityEngine;

/// <summary>
/// Keeps its object jiggling by simplex noise until FadeOut. StationaryPosition only picks where
/// in the noise the jiggle reads. Like Shift, it moves its object only by the change of its
/// offset, so other transitions still add to the motion.
/// </summary>
public class SimplexJiggle : ManagedTransition {
	public Vector3 StationaryPosition;
	public Vector3 Filter = Vector3.one;
	public float JiggleSpeed = 1;
	public float FadeTime = 0.5f;
	/// <summary>
	/// Units of offset for each unit of magnitude.
	/// </summary>
	const float unitsPerMagnitude = 0.01f;

	float magnitude, startMagnitude, endMagnitude;
	float changeSeconds, changeElapsed;
	bool fadingOut;
	Vector3 offset;

	public void ChangeMagnitude (float magnitude, float seconds) {
		startMagnitude = this.magnitude;
		endMagnitude = magnitude;
		changeSeconds = seconds;
		changeElapsed = 0;
	}

	/// <summary>
	/// Eases the jiggle away, then removes it.
	/// </summary>
	public void FadeOut () {
		ChangeMagnitude (0, FadeTime);
		fadingOut = true;
	}

	void Update () {
		elapsedSeconds += deltaTime;
		changeElapsed += deltaTime;
		float s = changeSeconds > 0 ? Mathf.Min (changeElapsed / changeSeconds, 1) : 1;
		magnitude = Mathf.Lerp (startMagnitude, endMagnitude, SmoothEnds (s));

		Vector4 noise;
		SimplexNoise.Noise (StationaryPosition, JiggleSpeed * elapsedSeconds, out noise);
		Vector3 newOffset = unitsPerMagnitude * magnitude * Vector3.Scale (Filter, new Vector3 (noise.x, noise.y, noise.z));
		transform.localPosition += newOffset - offset;
		offset = newOffset;

		if (fadingOut && s >= 1) {
			Complete (this);
			Destroy (this);
		}
	}
}
