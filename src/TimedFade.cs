/*
 * Fades over TotalSeconds by passing the elapsed fraction through FadeShape, squared by default,
 * so halfway gives 0.25.
 */
using UnityEngine;

public class TimedFade : FaceEffect
{
	public void SetStatus(FaceStatus Status)
	{
		status = Status;
	}

	public float TotalSeconds = 2;

	private float elapsedSeconds;

	public ShapeFunction FadeShape = delegate(float s) { return s * s; };

	void Update()
	{
		elapsedSeconds += deltaTime;
		if (elapsedSeconds >= TotalSeconds) Complete();
	}

	public void Advance(float seconds)
	{
		elapsedSeconds += seconds;
		if (elapsedSeconds > TotalSeconds) Complete();
	}

	public override float Progress()
	{
		// A negative elapsed time, reachable through Advance, gives zero.
		if (elapsedSeconds < 0) return 0;
		return FadeShape(elapsedSeconds / TotalSeconds);
	}
}
