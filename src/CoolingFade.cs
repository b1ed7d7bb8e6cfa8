/*
 * A face effect whose intensity follows a temperature that rises while its counterpart object is
 * near and falls once the counterpart drifts away. Its status starts as IntermediateStatus. After
 * the Deliver message arrives and the temperature drops below zero, it switches to EventualStatus
 * and completes. Losing the counterpart completes it at once.
 */
using UnityEngine;

public class CoolingFade : FaceEffect {
	public FaceStatus EventualStatus;
	public FaceStatus IntermediateStatus = FaceStatus.Hidden;
	
	public float Threshold = 0.5f;
	public float MaxIntensity = 1f;
	
	public float HeatingPerSecond = 3f;
	public float CoolingPerSecond = 1f;
	
	GameObject counterpart;
	public GameObject Counterpart {
		get { return counterpart; }
		set { counterpart = value; d = Vector3.Distance(transform.position, counterpart.transform.position); }
	}
	
	float d;
	bool delivered = false;
	float temperature = 0f;
	
	void Start () {
		status = IntermediateStatus;
		// Counterpart must be assigned before Start runs, because its transform is read here.
		d = Vector3.Distance(transform.position, Counterpart.transform.position);
	}
	
	void Update () {
		if (Counterpart) {
			d = Vector3.Distance(transform.position, Counterpart.transform.position);
			
			if (temperature < Threshold - d) {
				// Heats at HeatingPerSecond * Threshold per second, capped at Threshold minus the
				// clamped distance. With the defaults and d = 0.1, it climbs 1.5 per second up to
				// 0.4.
				temperature = Mathf.Min(temperature + HeatingPerSecond * Threshold * deltaTime, Threshold - Mathf.Min(d, Threshold));
			}
			else {
				temperature -= CoolingPerSecond * Threshold * deltaTime;
			}
			
			if (delivered && temperature < 0f) {
				status = EventualStatus;
				Complete();
			}
		}
		else {
			Complete();
		}
	}
	
	public override float Progress () {
		return MaxIntensity * ManagedTransition.SmoothStart.Invoke(temperature / Threshold);
	}
	
	//Messages
	public void Deliver (ManagedTransition sender) {
		delivered = true;
	}
}
