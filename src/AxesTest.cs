/*
 * Test component that builds a random Axes, logs it beside its inverse and their products, and
 * sets the object's rotation from it. Each frame it draws the rotated right, up and forward unit
 * vectors as red, green and blue lines from the object's position.
 */
using UnityEngine;

public class AxesTest : MonoBehaviour {
	private Axes axes;
	// Use this for initialization
	void Start () {
		axes = Axes.Randomize();
		
		Axes inv = axes.Inverse();
		
		Debug.Log(axes.x + " " + axes.y + " " + axes.z);
		Debug.Log(inv.x + " " + inv.y + " " + inv.z);
		
		Debug.Log(axes.Q * axes.Inverse().Q);
		
		Axes test = axes * axes.Inverse();
		
		Debug.Log(test.x + " " + test.y + " " + test.z);
		
		transform.rotation = axes.Q;
	}
	
	// Update is called once per frame
	void Update () {
		Quaternion basis = Quaternion.identity;
		Axes rotation = axes;
		
		Debug.DrawLine(transform.position, transform.position + basis * (rotation * IntVector.right).ToVector3(), Color.red);
		Debug.DrawLine(transform.position, transform.position + basis * (rotation * IntVector.up).ToVector3(), Color.green);
		Debug.DrawLine(transform.position, transform.position + basis * (rotation * IntVector.forward).ToVector3(), Color.blue);
		
		Debug.Log(axes.x + " " + axes.y + " " + axes.z);
		
		if (Input.GetKeyDown(KeyCode.L)) {
			// Right-multiplies by the Axes built from X, Z and -Y, so each press stacks that same
			// change onto the current axes.
			axes = axes * new Axes(Axes.X, Axes.Z, -Axes.Y);
		}
	}
}
