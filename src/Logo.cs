/*
 * A fixed polycube whose slots come from the leaf objects under it. On Start, each leaf's position
 * is taken into local space and rounded to integers, and the resulting slots are requested from
 * Source. Each delivered cube is stored and linked to the neighbors already stored; completing
 * delivery does nothing.
 */
using System.Collections.Generic;

using UnityEngine;

public class Logo : Polycube {
	/// <summary>
	/// The slots are the leaves of the layout under the logo.
	/// </summary>
	void Start () {
		List<GameObject> leaves = new List<GameObject>();
		CubeString.FindLeaves(gameObject, leaves);
		List<IntVector> slots = new List<IntVector>();
		foreach (GameObject leaf in leaves) {
			Vector3 p = transform.InverseTransformPoint(leaf.transform.position);
			slots.Add(new IntVector(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z)));
		}
		Source.Instance.Deliver(this, slots);
	}
	
	public override void Receive (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		base.Receive(Delivery, Courier, Destination);
		
		List<IntVector> neighbors = Destination.Neighbors();
		
		for (int direction = 0; direction < 6; direction++) {
			int neighborIndex = positions.IndexOf(neighbors[direction]);
			// Neighbors are looked up only among the cubes received so far, so an adjacent pair is
			// linked when the second of the two arrives.
			if (neighborIndex != -1) {
				CubeManager.EstablishNeighbors(Delivery, IntVector.IndexToAxis(direction), cubes[neighborIndex]);
			}
		}
	}
	
	public override void CompleteDelivery (ManagedTransition sender) { }
}
