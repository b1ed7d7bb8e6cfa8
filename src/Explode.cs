/*
 * Pushes a rigidbody piece away from Epicenter on each physics step. The push is a Gaussian in
 * distance whose width grows as ExplosionSpeed times elapsed time, minus the current velocity,
 * plus simplex-noise wind. The body is torqued about the axis between that push and its forward
 * face, and pushed along its face.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Explode : Backface {
	float elapsedSeconds = 0f;
	
	void FixedUpdate () {
		elapsedSeconds += Time.fixedDeltaTime;
		
		Vector4 noise;
		SimplexNoise.Noise(NoiseScale * GetComponent<Rigidbody>().position, Time.time, out noise);
		
		Vector3 separation = transform.position - Epicenter;
		
		float t = ExplosionSpeed * elapsedSeconds;
		
		// With ExplosionSpeed 50, after 0.02 s t is 1, so a piece 1 unit away gets
		// exp(-0.5)/sqrt(2π), about 0.24.
		float gaussian = Mathf.Exp(-separation.sqrMagnitude / (2f * t * t)) / (t * Mathf.Sqrt(2 * Mathf.PI));
		Vector3 explodeForce = ExplosionStrength * gaussian * separation - GetComponent<Rigidbody>().velocity + WindScale * new Vector3(noise.x, noise.y, noise.z);
		
		Vector3 currentFace = GetComponent<Rigidbody>().rotation * Vector3.forward;
		Vector3 currentTorque = Vector3.Cross(explodeForce, currentFace);
		
		float alignment = Vector3.Dot(explodeForce, currentFace);
		
		GetComponent<Rigidbody>().AddTorque(-alignment * currentTorque);
		// The force along the face scales with alignment times push strength, so a face turned
		// away from the push is driven backward.
		GetComponent<Rigidbody>().AddForce(alignment * explodeForce.magnitude * currentFace);
	}
	
	public float NoiseScale = 0.25f;
	public float WindScale = 1f;
	public float ExplosionStrength = 100f;
	public float ExplosionSpeed = 50f;
}
