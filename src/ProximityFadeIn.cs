/*
 * A face effect that weakens as its counterpart comes close and ends once they separate. Progress
 * is d/Threshold, and the effect completes when the distance exceeds Threshold or the counterpart
 * is gone.
 */
using UnityEngine;

public class ProximityFadeIn : FaceEffect {
	GameObject counterpart;
	public float d;
	public float Threshold = 0.5f;
	
	public GameObject Counterpart {
		get { return counterpart; }
		set { counterpart = value; d = Vector3.Distance(transform.position, counterpart.transform.position); }
	}
	
	public void SetStatus (FaceStatus Status) {
		status = Status;
	}
	
	/// <summary>
	/// counterpart must already be set here, because its transform is read directly.
	/// </summary>
	void Start () {
		d = Vector3.Distance(transform.position, counterpart.transform.position);
	}
	
	void Update () {
		if (Counterpart) {
			d = Vector3.Distance(transform.position, Counterpart.transform.position);
			
			if (d > Threshold) {
				Complete();
			}
		}
		else {
			Complete();
		}
	}
	
	public override float Progress () {
		float progress = d / Threshold;
		// Ratios at or below 1/256 snap to zero: at d = 0.001 with Threshold 0.5, the ratio 0.002
		// becomes 0.
		return (progress > 0.00390625f) ? progress : 0f;
	}
}
