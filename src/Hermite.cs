/*
 * Evaluates a curve as a sum of control vectors weighted by basis functions, along with its first
 * and second derivatives, and estimates its length. Subclasses supply p and the three basis
 * arrays.
 */
using UnityEngine;

public abstract class Hermite {
	protected Vector3[] p;

	protected delegate float Basis(float s);
	protected Basis[] h, hp, hpp;
	
	private float[] gauss = {-Mathf.Sqrt(0.6f), 0f, Mathf.Sqrt(0.6f)};
	private float[] w = {5f/9f, 8f/9f, 5f/9f};
	
	protected Hermite() { }

	public Vector3 InterpolatePosition(float s) {
		Vector3 result = Vector3.zero;
		for (int i = 0; i < p.Length; ++i) {
			result += h[i](s) * p[i];
		}
		return result;
	}

	public Vector3 InterpolateVelocity(float s) {
		Vector3 result = Vector3.zero;
		for (int i = 0; i < p.Length; ++i) {
			result += hp[i](s) * p[i];
		}
		return result;
	}
	
	public Vector3 InterpolateAcceleration(float s) {
		Vector3 result = Vector3.zero;
		for (int i = 0; i < p.Length; ++i) {
			result += hpp[i](s) * p[i];
		}
		return result;
	}
	
	/// <summary>
	/// Applies a three-point Gauss-Legendre rule: nodes on [-1,1] are mapped to [0,1], and the 0.5
	/// factor scales the weights to that interval.
	/// </summary>
	public float ArcLengthQuadrature() {
		float arclength = 0.0f;
		for (int i = 0; i < gauss.Length; ++i) {
			float s = (gauss[i] + 1) / 2f;
			arclength += w[i] * 0.5f * InterpolateVelocity(s).magnitude;
		}
		return arclength;
	}
}
