/*
 * Pulses intensity between MinIntensity and MaxIntensity as a raised cosine, starting at the
 * minimum and reaching the maximum after half a period.
 */
using UnityEngine;

public class Pulsation : FaceEffect
{
	public void SetStatus(FaceStatus Status)
	{
		status = Status;
	}

	private float elapsedSeconds;
	
	private float frequency = 1;
	public float MinIntensity = 0;
	public float MaxIntensity = 1;
	public void Advance(float seconds)
	{
		elapsedSeconds += seconds;
	}
	public void ChangeFrequency(float Frequency)
	{
		// Rescales time so the phase is kept: at 0.3 seconds, going from 1 to 2 Hz makes it 0.15
		// seconds.
		elapsedSeconds *= frequency / Frequency;
		frequency = Frequency;
	}

	void Update()
	{
		elapsedSeconds += deltaTime;
	}

	public override float Progress()
	{
		return MinIntensity + (MaxIntensity - MinIntensity) * 0.5f *
					 (1 - Mathf.Cos(2 * Mathf.PI * frequency * elapsedSeconds));
	}
}
