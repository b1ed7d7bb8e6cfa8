using UnityEngine;

public class GlideTest : MonoBehaviour {
	GameObject source;
	// Use this for initialization
	void Start () {
		source = GameObject.Find("Source");
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKey) {
			GameObject cube = (GameObject)Instantiate(Resources.Load("Cube"));
			
			cube.transform.localPosition = source.transform.localPosition;
			cube.transform.localRotation = source.transform.localRotation;
			
			cube.AddComponent<Glide>();
			// Sent by message so Glide gets its end state right after it is added.
			cube.SendMessage("SetEndState", transform);
		}
	}
}
