/*
 * Base class for effects applied to FaceManager faces. It keeps the faces it was applied to and
 * exposes a status and a Progress value that subclasses define. Frame time is read through a
 * swappable function, which SetUnscaledTime replaces so the effect ignores time scale. Complete
 * notifies every face, then destroys the component.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class FaceEffect : MonoBehaviour {
	protected FaceStatus status;
	public FaceStatus Status {
		get { return status; }
	}
	
	protected List<FaceManager> faces = new List<FaceManager>();
	
	delegate float DeltaTime ();
	DeltaTime deltaTimeFunction = delegate () { return Time.deltaTime; };
	
	protected float deltaTime {
		get { return deltaTimeFunction.Invoke(); }
	}
	
	public void SetUnscaledTime () {
		deltaTimeFunction = delegate () { return Time.unscaledDeltaTime; };
	}
	
	public void ApplyToFace (FaceManager Face) {
		faces.Add(Face);
		Face.AddEffect(this);
	}
	
	public void RemoveFromFace (FaceManager Face) {
		faces.Remove(Face);
	}
	
	public virtual void Complete () {
		foreach (FaceManager face in faces) {
			face.CompleteEffect(this);
		}
		
		Destroy(this);
	}
	
	public abstract float Progress ();
}
