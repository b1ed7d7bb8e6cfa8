/*
 * Glows as the counterpart approaches within Threshold, reaching MaxIntensity when they touch.
 * After Deliver is called, the counterpart moving beyond Threshold switches to EventualStatus and
 * completes the effect.
 */
using UnityEngine;

public class TransitoryFade : FaceEffect
{
	private GameObject counterpart;

	public GameObject Counterpart
	{
		get { return counterpart; }
		set
		{
			counterpart = value;
			// Setting recomputes the distance, so the counterpart must not be null.
			d = Vector3.Distance(transform.position, counterpart.transform.position);
		}
	}
	public float Threshold = 0.5f;
	public float MaxIntensity = 1;

	public FaceStatus IntermediateStatus = FaceStatus.Hidden;
	public FaceStatus EventualStatus;

	private bool delivered;

	private float d;

	void Start()
	{
		status = IntermediateStatus;
		d = Vector3.Distance(transform.position, Counterpart.transform.position);
	}

	void Update()
	{
		d = Vector3.Distance(transform.position, Counterpart.transform.position);
		if (delivered && d > Threshold) {
			status = EventualStatus;
			Complete();
		}
	}

	public override float Progress()
	{
		// Distances beyond Threshold give 0; with Threshold 0.5, a distance of 0.25 gives
		// SmoothStart(0.5).
		return MaxIntensity * ManagedTransition.SmoothStart(1 - (d > Threshold ? 1 : d / Threshold));
	}

	public void Deliver(ManagedTransition sender)
	{
		delivered = true;
	}
}
