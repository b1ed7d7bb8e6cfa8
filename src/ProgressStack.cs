using UnityEngine;

/// <summary>
/// Stacks a face on its segment for each cube that reaches a piece.
/// </summary>
public class ProgressStack : HUDElement {
	public FaceSegment Segment;
	public GameObject FacePrefab;

	/// <summary>
	/// The face starts where the courier ended and slides into the stack.
	/// </summary>
	public void AddPending (ManagedTransition courier) {
		FaceManager face = Instantiate (FacePrefab).GetComponent<FaceManager> ();
		face.transform.position = courier.transform.position;
		face.Status = FaceStatus.Default;
		Segment.AddFace (face);
	}
}
