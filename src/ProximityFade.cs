/*
 * A face effect with Hidden status that strengthens as its counterpart approaches. Progress is
 * SmoothStart of 1 - d/Threshold, and zero beyond Threshold. It completes when the counterpart is
 * gone or the Deliver message arrives.
 */
using UnityEngine;

public class ProximityFade : FaceEffect {
	GameObject counterpart;
	public GameObject Counterpart {
		get { return counterpart; }
		set { counterpart = value; d = Vector3.Distance(transform.position, counterpart.transform.position); }
	}
	
	public float Threshold = 0.5f;
	
	float d;
	
	void Awake () {
		status = FaceStatus.Hidden;
		d = 0f;
	}
	
	void Update () {
		if (Counterpart) {
			d = Vector3.Distance(transform.position, Counterpart.transform.position);
		}
		else {
			Complete();
		}
	}
	
	public override float Progress () {
		return ManagedTransition.SmoothStart.Invoke(1f - ((d > Threshold) ? 1f : d / Threshold));
	}
	
	//Messages
	public void Deliver (ManagedTransition sender) {
		Complete();
	}
}
