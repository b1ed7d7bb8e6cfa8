using UnityEngine;

public class RigidbodyTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log("v = " + GetComponent<Rigidbody>().velocity);
		Debug.Log("omega = " + GetComponent<Rigidbody>().angularVelocity);
	}
}
