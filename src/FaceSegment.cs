using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A column of faces, Spacing apart; each new face slides into the next place.
/// </summary>
public class FaceSegment : TransitionManager {
	public Vector3 Spacing = Vector3.up;
	public float SlideSeconds = 0.5f;
	List<FaceManager> faces = new List<FaceManager> ();

	public Vector3 Length {
		get { return faces.Count * Spacing; }
	}

	public void AddFace (FaceManager face) {
		face.transform.parent = transform;
		Shift slide = face.AddTransition<Shift> ();
		slide.Displacement = Length - face.transform.localPosition;
		slide.TotalSeconds = SlideSeconds;
		faces.Add (face);
	}
}
