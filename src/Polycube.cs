/*
 * Base for shapes built from delivered cubes, holding parallel lists of slot positions and cubes.
 * The default Receive appends each delivery in arrival order.
 */
using System.Collections.Generic;

public abstract class Polycube : TransitionManager {
	protected List<IntVector> positions = new List<IntVector>();
	protected List<CubeManager> cubes = new List<CubeManager>();
	
	public abstract void CompleteDelivery (ManagedTransition sender);
	
	public virtual void Receive (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		positions.Add(Destination);
		cubes.Add(Delivery);
	}
}
