using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A column of FaceSegments; each new segment slides to stand after the ones already there.
/// </summary>
public class CompositeSegment : MonoBehaviour {
	public float SlideSeconds = 0.5f;
	List<FaceSegment> segments = new List<FaceSegment> ();

	public void AddSegment (FaceSegment segment) {
		Vector3 end = Vector3.zero;
		foreach (FaceSegment s in segments) {
			end += s.Length;
		}
		segment.transform.parent = transform;
		Shift slide = segment.AddTransition<Shift> ();
		slide.Displacement = end - segment.transform.localPosition;
		slide.TotalSeconds = SlideSeconds;
		segments.Add (segment);
	}
}
