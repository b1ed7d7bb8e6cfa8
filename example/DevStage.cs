/*
 * Builds one development scene, chosen by the name given at construction: a main camera at (0, 0,
 * -10) looking at the origin, a Subject object holding that scene's test behaviour and, for some
 * scenes, an Other object that the test works on. The name is kept from construction through Build
 * to State, which switch on the same names; axes and tumble add only their behaviour and fall to
 * State's default report of Subject's position and rotation.
 */
using UnityEngine;

/// <summary>
/// The development scenes, each around one of the test behaviours: axes (L turns the axes),
/// glide (any key sends a cube from Source to the end), rigidbody, stack, substack, tumble and
/// prefs. Commands: wait S, hold KEYS S.
/// </summary>
public class DevStage : Stage {
	string name;
	public GameObject Subject, Other;

	public DevStage (string name) {
		this.name = name;
	}

	protected override void Build () {
		MainCamera (new Vector3 (0, 0, -10), Vector3.zero);
		Subject = new GameObject (name);
		switch (name) {
		case "axes":
			Subject.AddComponent<AxesTest> ();
			break;
		case "glide":
			// The object called Source is a bare GameObject named so, placed 10 units left of the
			// subject's x.
			Other = new GameObject ("Source");
			Other.transform.position = new Vector3 (-5, 0, 0);
			Subject.transform.position = new Vector3 (5, 2, 3);
			Subject.transform.rotation = Quaternion.AngleAxis (90, Vector3.up);
			Subject.AddComponent<GlideTest> ();
			break;
		case "rigidbody":
			Subject.AddComponent<Rigidbody> ();
			Subject.AddComponent<RigidbodyTest> ();
			break;
		case "stack":
			Other = new GameObject ("Segment");
			Other.transform.position = new Vector3 (0, -2, 0);
			StackTest stack = Subject.AddComponent<StackTest> ();
			stack.segment = Other.AddComponent<FaceSegment> ();
			stack.FacePrototype = Assets.Pixel;
			break;
		case "substack":
			Other = new GameObject ("Composite");
			FaceSegment first = new GameObject ("First Segment").AddComponent<FaceSegment> ();
			first.transform.parent = Other.transform;
			// The first segment gets two faces and joins the composite; the second gets one face,
			// stands 4 units along x outside the composite, and is handed to the test beside it.
			first.AddFace (Object.Instantiate (Assets.Pixel).GetComponent<FaceManager> ());
			first.AddFace (Object.Instantiate (Assets.Pixel).GetComponent<FaceManager> ());
			FaceSegment second = new GameObject ("Second Segment").AddComponent<FaceSegment> ();
			second.transform.position = new Vector3 (4, 0, 0);
			second.AddFace (Object.Instantiate (Assets.Pixel).GetComponent<FaceManager> ());
			CompositeSegment composite = Other.AddComponent<CompositeSegment> ();
			composite.AddSegment (first);
			SubstackTest substack = Subject.AddComponent<SubstackTest> ();
			substack.composite = composite;
			substack.face = second;
			break;
		case "tumble":
			Subject.transform.position = new Vector3 (0.3f, 0.6f, 0.9f);
			Subject.AddComponent<SimplexTumble> ();
			break;
		case "prefs":
			// The key is set before ClearPlayerPrefs is added, so State's kept or gone shows
			// whether it was cleared.
			PlayerPrefs.SetInt ("Saved", 1);
			Subject.AddComponent<ClearPlayerPrefs> ();
			break;
		}
	}

	public override string State () {
		switch (name) {
		case "glide":
			// Unity names an instantiated prefab after it with "(Clone)"; the cube reads as landed
			// once its Glide component has gone.
			GameObject cube = GameObject.Find ("Cube(Clone)");
			return cube ? "cube at " + cube.transform.position + " turned " + cube.transform.rotation
				+ (cube.GetComponent<Glide> () ? " gliding" : " landed") : "no cube";
		case "rigidbody":
			Rigidbody body = Subject.GetComponent<Rigidbody> ();
			return "position " + body.position + " velocity " + body.velocity;
		case "stack":
		case "substack":
			string state = "";
			// Only direct children are listed: the faces for stack, the segments added to the
			// composite for substack.
			foreach (Transform t in Other.transform) {
				state += " " + t.name + " " + t.localPosition;
			}
			return Other.name + ":" + state;
		case "prefs":
			return "saved pref " + (PlayerPrefs.HasKey ("Saved") ? "kept" : "gone");
		default:
			return "position " + Subject.transform.position + " rotation " + Subject.transform.rotation;
		}
	}
}
