using UnityEngine;

public class SubstackTest : MonoBehaviour {
	public CompositeSegment composite;
	public FaceSegment face;
	
	// Update is called once per frame
	void Update () {
		// face is cleared so the segment is added only once.
		if (composite && face) {
			composite.AddSegment(face);
			face = null;
		}
	}
}
