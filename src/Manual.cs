/*
 * A face effect whose status and progress are set by hand; State is returned as the progress.
 */
using UnityEngine;

public class Manual : FaceEffect {
	public void SetStatus (FaceStatus status) {
		this.status = status;
	}
	
	[Range(0f, 1f)]
	public float State;
	
	public override float Progress () {
		return State;
	}
}
