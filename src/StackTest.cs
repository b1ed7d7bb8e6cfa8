/*
 * Test that, while both segment and FacePrototype are set, spawns a face every half second of
 * scaled time and adds it to the segment. It also nests a second prototype copy under the face,
 * turned 180 degrees about up.
 */
using UnityEngine;

public class StackTest : MonoBehaviour {
	public FaceSegment segment;
	public GameObject FacePrototype;
	
	public int dummy;
	
	float elapsedSeconds = 0f;
	float secondsPerFace = 0.5f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (segment && FacePrototype) {
			elapsedSeconds += Time.deltaTime;
			if (elapsedSeconds > secondsPerFace) {
				FaceManager face = Instantiate<GameObject>(FacePrototype).GetComponent<FaceManager>();
				face.transform.parent = transform;
				face.transform.localPosition = Vector3.zero;
				
				segment.AddFace(face);
				
				GameObject model = Instantiate<GameObject>(FacePrototype);
				model.transform.parent = face.transform;
				model.transform.localPosition = Vector3.zero;
				model.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
				
				// Subtracting instead of resetting keeps the leftover time, so a 1.2 s frame
				// spawns one face now and another on the next frame.
				elapsedSeconds -= secondsPerFace;
			}
		}
	}
}
