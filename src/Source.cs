using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Where cubes come from and go back to. Cubes are delivered to a Polycube one slot at a time:
/// each glides from here into its slot, and the Polycube is told as it sets off and once the last
/// one lands.
/// </summary>
public class Source : MonoBehaviour {
	public static Source Instance;
	public CubeManager CubePrefab;
	public float SecondsPerCube = 0.1f;
	public float GlideSeconds = 1f;

	void Awake () {
		Instance = this;
	}

	public CubeManager Emit () {
		CubeManager cube = Instantiate (CubePrefab);
		cube.transform.position = transform.position;
		cube.transform.rotation = transform.rotation;
		return cube;
	}

	/// <summary>
	/// Glides the cube back in, where it is absorbed.
	/// </summary>
	public Glide Recall (CubeManager cube, float seconds) {
		cube.transform.parent = transform;
		Glide glide = Launch (cube, Vector3.zero, Quaternion.LookRotation (Vector3.back));
		glide.TotalSeconds = seconds;
		glide.OnComplete += Absorb;
		return glide;
	}

	void Absorb (ManagedTransition sender) {
		Destroy (sender.gameObject);
	}

	/// <summary>
	/// The glide leaves along the cube's facing and ends with EndDirection's turn of it.
	/// </summary>
	Glide Launch (CubeManager cube, Vector3 end, Quaternion endDirection) {
		Glide glide = cube.AddTransition<Glide> ();
		glide.StartDirection = cube.transform.localRotation;
		glide.EndPosition = end;
		glide.EndDirection = endDirection;
		return glide;
	}

	/// <summary>
	/// Delivers to the slots of each list in turn.
	/// </summary>
	public void Deliver (Polycube polycube, params List<IntVector>[] slots) {
		List<IntVector> all = new List<IntVector> ();
		foreach (List<IntVector> list in slots) {
			all.AddRange (list);
		}
		StartCoroutine (deliver (polycube, all));
	}

	IEnumerator deliver (Polycube polycube, List<IntVector> slots) {
		if (slots.Count == 0) polycube.CompleteDelivery (null);
		int gliding = slots.Count;
		for (int i = 0; i < slots.Count && polycube; i++) {
			CubeManager cube = Emit ();
			cube.transform.parent = polycube.transform;
			// Landing with no turn of its own, the cube takes the polycube's orientation.
			Glide glide = Launch (cube, slots [i].ToVector3 (), Quaternion.identity);
			glide.TotalSeconds = GlideSeconds;
			polycube.Receive (cube, glide, slots [i]);
			// A glide may end early, so the polycube is told when the last of them ends.
			glide.OnComplete += sender => { if (--gliding == 0) polycube.CompleteDelivery (sender); };
			yield return new WaitForSeconds (SecondsPerCube);
		}
	}
}
