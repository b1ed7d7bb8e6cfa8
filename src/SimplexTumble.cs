/*
 * Makes an object drift and tumble through a simplex noise field in unscaled time. Each frame it
 * samples the noise gradient at its position, rotates by the turn from the last gradient to the
 * new one, and steps 0.01 along the gradient.
 */
using UnityEngine;

public class SimplexTumble : MonoBehaviour {
	Vector3 lastGradient;
	float elapsedSeconds = 0f;
	
	void Start () {
		Vector4 noise;
		SimplexNoise.Noise(transform.localPosition, 0f, out noise);
		lastGradient = new Vector3(noise.x, noise.y, noise.z);
	}
	
	void Update () {
		elapsedSeconds += Time.unscaledDeltaTime;
		
		Vector4 noise;
		SimplexNoise.Noise(transform.localPosition, 0.25f * elapsedSeconds, out noise);
		Vector3 gradient = new Vector3(noise.x, noise.y, noise.z);
		
		Quaternion turn = Quaternion.FromToRotation(lastGradient, gradient);
		lastGradient = gradient;
		
		transform.localRotation *= turn;
		transform.localPosition += gradient * 0.01f;
	}
}
