/*
 * A player-controlled polycube on the gameboard. On Awake it picks a size, asks the board for a
 * shape, centers it and orients it randomly; on Start it requests a cube for each slot from
 * Source. Each incoming cube either joins and is linked to its neighbors, or, if its board space
 * is already filled, collides and is lost. Moves and turns update the logical position and
 * rotation and retune each cube's jiggle and rattle by its board scale. positions, cubes and
 * jiggles are parallel lists that are removed from together as size shrinks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public delegate void AssemblyHandler (Gamepiece reporter);

public class Gamepiece : Polycube
{
	int size;
	
	public int Size {
		get { return size; }
	}
	
	/// <summary>
	/// Maps piece-local slot offsets to board offsets in GetCubePosition; TumbleAxes replaces it on
	/// Awake.
	/// </summary>
	Axes rotation = new Axes(Axes.X, Axes.Y, Axes.Z);
	
	public Axes Rotation {
		get { return rotation; }
	}
	
	IntVector position;
	
	public IntVector Position {
		get { return position; }
	}
	
	public Gameboard gameboard;
	public float MoveSeconds = 0.2f;
	
	public AudioClip RattleSound;
	
	List<SimplexJiggle> jiggles;
	
	public CubeManager GetCube (int index) {
		return cubes[index];
	}
	
	public bool ContainsCube (CubeManager cube) {
		return cubes.Contains(cube);
	}
	
	public void SetSize (int n) {
		size = n;
	}
	
	public event AssemblyHandler OnAssembly;
	
	/// <summary>
	/// Calls SeparateNeighbors on each remaining cube. A piece that lost every cube reports its
	/// destruction; otherwise OnAssembly listeners are told it is ready.
	/// </summary>
	public override void CompleteDelivery (ManagedTransition sender) {
		for (int i = 0; i < size; i++) {
			cubes[i].SeparateNeighbors(FaceStatus.Default);
		}
		
		if (size == 0) {
			gameboard.rules.GamepieceDestroyed();
		}
		else if (OnAssembly != null) OnAssembly(this);
	}
	
	public override void Receive (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		// Destination is a piece-local slot, so its index selects the matching entry in all three
		// parallel lists.
		int index = positions.IndexOf(Destination);
		
		if (index < 0) {
			Debug.Log("Unexpected delivery in gamepiece!");
		}
		else if (gameboard.SpaceFilled(GetCubePosition(index))) {
			// The slot's board space is already taken. The arriving cube gets a CollisionTrigger
			// aimed at the occupant, and when its courier completes it is counted pending,
			// jettisoned and reported lost.
			CollisionTrigger trigger = Delivery.gameObject.AddComponent<CollisionTrigger>();
			trigger.Target = gameboard.GetCubeAtPosition(GetCubePosition(index));
			trigger.ActiveTransition = Courier;
			
			Courier.OnComplete += gameboard.rules.progress.AddPending;
			Courier.OnComplete += Delivery.Jettison;
			Courier.OnComplete += gameboard.rules.CubeLost;
			
			// The slot is removed from all three lists and size shrinks so they stay aligned;
			// later slots shift down one index.
			cubes.RemoveAt(index);
			positions.RemoveAt(index);
			jiggles.RemoveAt(index);
			size--;
		}
		else {
			// Fills the null placeholder and links the cube to each of its six neighbors that has
			// already arrived; slots that are still null have cubes in flight.
			cubes[index] = Delivery;
			List<IntVector> neighbor = Destination.Neighbors();
			
			for (int direction = 0; direction < 6; direction++) {
				int neighborIndex = positions.IndexOf(neighbor[direction]);
				if (neighborIndex != -1 && cubes[neighborIndex] != null) {
					CubeManager.EstablishNeighbors(Delivery, IntVector.IndexToAxis(direction), cubes[neighborIndex]);
				}
			}
			
			// AddJiggle runs after the courier completes, so the rest position it records is where
			// the cube ended up.
			Courier.OnComplete += AddJiggle;
			Courier.OnComplete += gameboard.rules.progress.AddPending;
		}
		
		//Decrement counter
		gameboard.rules.counter.Decrement(Courier);
		
		//Sound effect
		AudioSource source = SoundLibrary.PlayClip(Delivery.gameObject, SoundLibrary.CubePop);
		// Pitch steps along a major chord with the count of filled slots; the first cube to land
		// uses step 0.
		int cubeMembers = 0;
		for (int i = 0; i < cubes.Count; i++) {
			if (cubes[i] != null) cubeMembers++;
		}
		source.pitch = SoundLibrary.MajorChord(cubeMembers - 1);
	}
	
	public void Settle () {
		foreach (SimplexJiggle jiggle in jiggles) {
			jiggle.FadeOut();
		}
	}
	
	public void Silence () {
		foreach (SimplexJiggle jiggle in jiggles) {
			UnityEngine.Object.Destroy(jiggle.GetComponent<AudioSource>());
		}
	}
	
	/// <summary>
	/// Finds the slot holding the courier's cube; if no slot matches, index stays 0.
	/// </summary>
	void AddJiggle (ManagedTransition sender) {
		int index = 0;
		
		for (int i = 0; i < size; i++) {
			if (sender.Manager == cubes[i]) {
				index = i;
				break;
			}
		}
		
		SimplexJiggle newJiggle = sender.Manager.AddTransition<SimplexJiggle>();
		newJiggle.Filter = Vector3.one;
		newJiggle.StationaryPosition = transform.InverseTransformPoint(sender.transform.position);
		newJiggle.JiggleSpeed = 3f;
		
		newJiggle.gameObject.AddComponent<AudioSource>();
		newJiggle.GetComponent<AudioSource>().clip = RattleSound;
		newJiggle.GetComponent<AudioSource>().loop = true;
		newJiggle.GetComponent<AudioSource>().volume = 0f;
		// Volume starts at zero and playback begins at a random sample, so the cubes' rattles are
		// out of step; Move and Rotate set the volume later.
		newJiggle.GetComponent<AudioSource>().timeSamples = UnityEngine.Random.Range(0, RattleSound.samples);
		newJiggle.GetComponent<AudioSource>().Play();
		
		// Stored at the cube's slot so that Settle, Silence, Move, Rotate and CheckBoundary reach
		// it through the same index.
		jiggles[index] = newJiggle;
	}

	void Start () {
		Source.Instance.Deliver(this, positions);
	}

	void Awake () {
		// A nonzero size is kept; otherwise 1 to 7 is chosen, because the int upper bound of
		// Random.Range is exclusive.
		if (size == 0) {
			size = 1 + UnityEngine.Random.Range(0, 6 + 1);
		}
		
		positions = gameboard.FitGamepiece(size);
		// The board may return a different number of positions than asked for, so size follows the
		// actual count.
		size = positions.Count;
		
		AdjustBarycenter();
		TumbleAxes();
		
		foreach (IntVector space in positions) {
			GameObject view = GameObject.CreatePrimitive(PrimitiveType.Cube);
			view.transform.parent = gameObject.transform;
			view.transform.localPosition = space.ToVector3();
			view.SetActive(false);
		}
		
		// The lists start as null placeholders so that Receive and AddJiggle can assign by index
		// as cubes arrive.
		cubes = new List<CubeManager>(new CubeManager[size]);
		jiggles = new List<SimplexJiggle>(new SimplexJiggle[size]);
	}
	
	/// <summary>
	/// Shifts every slot by the negated mean of the slots, rounded per component, so the shape sits
	/// near the origin. Slots at 0, 1 and 2 along one component average to 1 and become -1, 0 and
	/// 1.
	/// </summary>
	public IntVector AdjustBarycenter () {
		Vector3 barycenter = Vector3.zero;
		
		for (int i = 0; i < size; i++) {
			barycenter += new Vector3(positions[i][1], positions[i][2], positions[i][3]);
		}
		
		barycenter /= size;
		IntVector adjustment = new IntVector(-Mathf.RoundToInt(barycenter.x), -Mathf.RoundToInt(barycenter.y), -Mathf.RoundToInt(barycenter.z));
		
		for (int i = 0; i < size; i++) {
			positions[i] += adjustment;
		}
		
		return adjustment;
	}
	
	/// <summary>
	/// Sets the position and local transform directly, without the jiggle retuning that Move
	/// performs.
	/// </summary>
	public void ForceMove (IntVector Destination) {
		position = Destination;
		transform.localPosition = Destination.ToVector3();
	}
	
	/// <summary>
	/// Updates only the logical board position and retunes each jiggle; the return value is null.
	/// </summary>
	public Shift Move (IntVector Displacement) {
		position += Displacement;
		
		for (int i = 0; i < jiggles.Count; i++) {
			// scale is the squared gap between MaxTaxicabDistance and the cube's board scale. A
			// gap of 6 gives 36, which means volume 1, pitch 0.75 and magnitude 36/7.
			float scale = Mathf.Pow(gameboard.MaxTaxicabDistance - gameboard.GetScale(GetCubePosition(i)), 2);
			jiggles[i].GetComponent<AudioSource>().volume = scale / 36;
			jiggles[i].GetComponent<AudioSource>().pitch = Mathf.Lerp(0.25f, 0.75f, Mathf.Sqrt(scale) / 6f);
			jiggles[i].ChangeMagnitude(scale / 7f, MoveSeconds);
		}
		
		return null; 
	}
	
	/// <summary>
	/// Applies rotation.Rotate(Axis) and then retunes jiggles at the new pose. It returns a Spin
	/// that animates a 90 degree turn about that axis over MoveSeconds.
	/// </summary>
	public Spin Rotate (int Axis) {
		rotation.Rotate(Axis);
		
		for (int i = 0; i < jiggles.Count; i++) {
			float scale = Mathf.Pow(gameboard.MaxTaxicabDistance - gameboard.GetScale(GetCubePosition(i)), 2);
			jiggles[i].GetComponent<AudioSource>().volume = scale / 36;
			jiggles[i].GetComponent<AudioSource>().pitch = Mathf.Lerp(0.25f, 0.75f, Mathf.Sqrt(scale) / 6f);
			jiggles[i].ChangeMagnitude(scale / 7f, MoveSeconds);
		}
		
		Spin spin = AddTransition<Spin>();
		spin.Rotation = Quaternion.AngleAxis(90f, Axes.AxisToVector(Axis).ToVector3());
		spin.TotalSeconds = MoveSeconds;
		
		return spin;
	}
	
	/// <summary>
	/// Sets the transform to a random orientation and stores that orientation's inverse as the
	/// rotation GetCubePosition uses.
	/// </summary>
	public void TumbleAxes () {
		Axes newRotation = Axes.Randomize();
		
		rotation = newRotation.Inverse();
		transform.localRotation = newRotation.Q;
	}
	
	public void CheckBoundary () {
		List<CubeManager> removedCubes = new List<CubeManager>();
		
		// The index advances only when nothing is removed, because RemoveAt shifts the next slot
		// into i.
		for (int i = 0; i < size; ) {
			if (gameboard.GetScale(GetCubePosition(i)) == 0) {
				removedCubes.Add(cubes[i]);
				
				cubes.RemoveAt(i);
				positions.RemoveAt(i);
				jiggles[i].FadeOut();
				jiggles.RemoveAt(i);
				size--;
			}
			else {
				i++;
			}
		}
		
		// Each lost cube gets a hot pulsation with frequency 4, in unscaled time, on all six
		// faces. It is then jettisoned, counted lost and plays the break sound.
		foreach (CubeManager removed in removedCubes) {
			Pulsation pulse = gameObject.AddComponent<Pulsation>();
			pulse.SetStatus(FaceStatus.Hot);
			pulse.ChangeFrequency(4f);
			pulse.SetUnscaledTime();
			
			for (int face = 0; face < 6; face++) {
				pulse.ApplyToFace(removed.GetFace(face));
			}
			
			removed.Jettison(null);
			gameboard.rules.CubeLost(null);
			SoundLibrary.PlayClip(removed.gameObject, SoundLibrary.CubeBreak);
		}
		
		if (size == 0) {
			gameboard.rules.GamepieceDestroyed();
		}
	}
	
	/// <summary>
	/// Gives the board space of a slot: the piece's position plus the current rotation applied to
	/// the slot offset.
	/// </summary>
	public IntVector GetCubePosition (int index) {
		return position + rotation * positions[index];
	}
	
	public IntVector GetCubePosition (int index, IntVector newPosition, Axes newRotation) {
		return newPosition + newRotation * positions[index];
	}
	
	/// <summary>
	/// Tests a combined move and turn: returns false if any slot's new board space is filled. Every
	/// slot is checked, with no early exit.
	/// </summary>
	public bool OperationAllowed (IntVector Displacement, int Axis, Gameboard gameboard) {
		bool allowed = true;
		
		for (int i = 0; i < size; i++) {
			Axes newRotation = rotation;
			newRotation.Rotate(Axis);
			
			if (gameboard.SpaceFilled(GetCubePosition(i, position + Displacement, newRotation))) {
				allowed = false;
			}
		}
		
		return allowed;
	}
	
	/// <summary>
	/// Same test for a pure translation; the gameboard parameter shadows the field of that name.
	/// </summary>
	public bool MoveAllowed (IntVector Displacement, Gameboard gameboard) {
		bool allowed = true;
		
		for (int i = 0; i < size; i++) {
			if (gameboard.SpaceFilled(GetCubePosition(i) + Displacement)) {
				allowed = false;
			}
		}
		
		return allowed;
	}
	
	/// <summary>
	/// Same test for a turn in place at the current position.
	/// </summary>
	public bool TurnAllowed (int Axis, Gameboard gameboard) {
		bool allowed = true;
		
		for (int i = 0; i < size; i++) {
			Axes newRotation = rotation;
			newRotation.Rotate(Axis);
			
			if (gameboard.SpaceFilled(GetCubePosition(i, position, newRotation))) {
				allowed = false;
			}
		}
		
		return allowed;
	}
}
