using System.Collections.Generic;

public class Logo : Polycube {
	/// <summary>
	/// Unlike Gamepiece, every delivered cube is appended, and it links to each neighbour already
	/// received.
	/// </summary>
	public override void Receive (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		base.Receive(Delivery, Courier, Destination);
		
		List<IntVector> neighbors = Destination.Neighbors();
		
		for (int direction = 0; direction < 6; direction++) {
			int neighborIndex = positions.IndexOf(neighbors[direction]);
			if (neighborIndex != -1) {
				CubeManager.EstablishNeighbors(Delivery, IntVector.IndexToAxis(direction), cubes[neighborIndex]);
			}
		}
	}
	
	/// <summary>
	/// No completion step is needed.
	/// </summary>
	public override void CompleteDelivery (ManagedTransition sender) { }
}
