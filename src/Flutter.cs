/*
 * Pushes a falling rigid body like a leaf in the wind: each physics step it samples simplex noise
 * at its scaled position and time, compares the wanted drift-plus-wind velocity with its actual
 * velocity, and applies torque and force along its own forward axis. The effect ramps from zero to
 * full over FadeTime through the FadeIn coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class Flutter : Backface
{
	private float scale;

	public float NoiseScale = 0.25f;
	public float WindScale = 1;
	public Vector3 Drift = new Vector3(0, -5, 0);
	public float FadeTime = 1;

	void Start()
	{
		StartCoroutine(FadeIn());
		StartCoroutine(FadeOut());
	}

	void FixedUpdate()
	{
		Vector4 n;
		SimplexNoise.Noise(NoiseScale * GetComponent<Rigidbody>().position, Time.time, out n);
		Vector3 motion = scale * (Drift + WindScale * new Vector3(n.x, n.y, n.z)) - GetComponent<Rigidbody>().velocity;
		Vector3 axis = GetComponent<Rigidbody>().rotation * Vector3.forward;
		Vector3 twist = Vector3.Cross(motion, axis);
		// Torque scaled by the alignment of motion with the body axis twists the body against that
		// alignment.
		GetComponent<Rigidbody>().AddTorque(
			-Vector3.Dot(motion, axis) * twist
		);
		GetComponent<Rigidbody>().AddForce(
			Vector3.Dot(motion, axis) * motion.magnitude * axis
		);
		
	}

	public IEnumerator FadeIn()
	{
		float startTime = Time.time;
		while (Time.time < startTime + FadeTime)
		{
			scale = ManagedTransition.Linear((Time.time - startTime) / FadeTime);
			yield return true;
		}
		scale = 1;
	}
}
