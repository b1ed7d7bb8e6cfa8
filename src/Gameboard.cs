/*
 * Builds a board from the leaf positions under three marker objects, keeps ground cells as filled
 * and goal cells as unfilled, pairs each cell with a cube object, and runs the burn, count and
 * freeze effects as pieces land. Awake reads the cells and precomputes a padded grid of proximity
 * values. Start asks the shared cube source to deliver cubes, and each Receive puts a delivered
 * cube in the slot matching its cell. When delivery completes, a burn flash sweeps outward, then
 * CountCubes recalls the goal cubes one by one, leaving ghosts and reporting each to the rules
 * object. Fill, Interference, Recast and Discard keep editing the same index-aligned position and
 * cube lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Local coordinate system of the gameboard. Needed to know the distance
/// from any location to a destination.
/// </summary>
public class Gameboard : Polycube {
	public GameObject StartObject;
	public GameObject GroundObject;
	public GameObject GoalObject;
	/// <summary>
	/// Cells read from the leaf children of StartObject, GroundObject and GoalObject, with each
	/// position rounded to integers and duplicates dropped.
	/// </summary>
	List<IntVector> start;
	List<IntVector> ground;
	List<IntVector> goal;
	/// <summary>
	/// Index-aligned with unfilledCubes and filledCubes: the cube at index i sits at the cell at
	/// index i, so every add or remove must touch both lists of a pair.
	/// </summary>
	List<IntVector> unfilled, filled;
	List<CubeManager> unfilledCubes, filledCubes;
	/// <summary>
	/// Proximity grid over the padded box minX..maxX, minY..maxY, minZ..maxZ; a cell at taxicab
	/// distance d from a goal or start cell holds MaxTaxicabDistance - d, and 0 from
	/// MaxTaxicabDistance steps onward.
	/// </summary>
	int[,,] distance;
	public int MaxTaxicabDistance = 7;
	public int nUnfilled { get { return unfilled.Count; } }
	public ArcadeRules rules;

	/// <summary>
	/// Signature shared by InitialBuild and GameplayBuild, so Receive can switch behaviour by
	/// swapping ReceptionHandler.
	/// </summary>
	delegate void Receiver (CubeManager Delivery, ManagedTransition Courier, IntVector Destination);
	public delegate void CountHandler ();
	Receiver ReceptionHandler;

	public float BurnSeconds = 0.5f,
		BurnResistance = 0.1f,
		CoolSeconds = 0.5f,
		SecondsPerCount = 2f / 60;
	public int Size {
		get { return goal.Count; }
	}
	/// <summary>
	/// Bounds of the distance grid, already widened by MaxTaxicabDistance - 1 on each side once
	/// BuildDistance has run.
	/// </summary>
	public int minX, maxX,
		minY, maxY,
		minZ, maxZ;

	/// <summary>
	/// Initialize the Gameboard and build a distance function.
	/// </summary>
	void Awake () {
		start = new List<IntVector> ();
		ground = new List<IntVector> ();
		goal = new List<IntVector> ();
		// Only leaves contribute cells, so a grouping object with children adds no position of its
		// own.
		RecurseTransform (StartObject.transform, start);
		RecurseTransform (GroundObject.transform, ground);
		RecurseTransform (GoalObject.transform, goal);

		StartObject.SetActive (false);
		GroundObject.SetActive (false);
		GoalObject.SetActive (false);


		filled = new List<IntVector> ();
		unfilled = new List<IntVector> ();
		unfilled.AddRange (goal);
		filled.AddRange (ground);
		// Pre-sized with nulls so that InitialBuild can assign by index as cubes arrive in any
		// order.
		filledCubes = new List<CubeManager> (new CubeManager[filled.Count]);
		unfilledCubes = new List<CubeManager> (new CubeManager[unfilled.Count]);

		BuildDistance (MaxTaxicabDistance);
		ReceptionHandler = InitialBuild;
	}
	/// <summary>
	/// Finds the cell's index in the ground list first, then in the goal list, and stores the cube
	/// in the matching slot; a cell in neither list is only logged.
	/// </summary>
	void InitialBuild (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		int i = filled.IndexOf (Destination);
		if (i < 0) {
			i = unfilled.IndexOf (Destination);
			if (i < 0) {
				Debug.Log ("Unexpected delivery!");
			} else {
				unfilledCubes [i] = Delivery;
			}
		} else {
			filledCubes [i] = Delivery;
		}
	}
	void GameplayBuild (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {

	}
	/// <summary>
	/// The base Polycube handling runs first, then whichever build handler is current.
	/// </summary>
	public override void Receive (CubeManager Delivery, ManagedTransition Courier, IntVector Destination) {
		base.Receive (Delivery, Courier, Destination);
		ReceptionHandler.Invoke (Delivery, Courier, Destination);
	}
	/// <summary>
	/// Starts a burn on every ground cube face and on each goal-cube face whose neighbour is
	/// outside the goal, delayed by BurnResistance times its distance from Origin, and returns the
	/// longest delay. With BurnResistance 0.1, a face 10 units away starts burning after 1 s.
	/// </summary>
	public float Flash (Vector3 Origin) {
		float maxWave = 0;
		foreach (CubeManager c in filledCubes) {
			for (int i = 0; i < 6; i++) {
				FaceManager f = c.GetFace (i);
				float wave = BurnResistance * Vector3.Distance (f.transform.position, Origin);
				if (wave > maxWave) maxWave = wave;
				StartCoroutine (BurnIn (f, wave, FaceStatus.Ground));
			}
		}
		for (int i = 0; i < unfilled.Count; i++) {
			// Neighbor index j is used as the face index too, so the neighbour order and the face
			// order must line up.
			List<IntVector> v = unfilled [i].Neighbors ();
			CubeManager c = unfilledCubes [i];
			for (int j = 0; j < 6; j++) {
				if (!unfilled.Contains (v [j])) {
					FaceManager f = c.GetFace (j);
					float wave = BurnResistance * Vector3.Distance (f.transform.position, Origin);
					if (wave > maxWave) maxWave = wave;
					StartCoroutine (BurnIn (f, wave, FaceStatus.Default));
				}
			}
		}
		return maxWave;
	}
	public override void CompleteDelivery (ManagedTransition sender) {
		float flashFinished;
		// A missing sender makes the flash start from the board's own position.
		if (sender)
			flashFinished = Flash (sender.transform.position);
		else
			flashFinished = Flash (transform.position);

		rules.GameboardAssembled ();
		// Counting waits for the slowest face to finish both its burn and its cooling.
		StartCoroutine (CountCubes (flashFinished + BurnSeconds + CoolSeconds));
	}
	/// <summary>
	/// Moves the goal entries into temporary lists and rebuilds unfilled and unfilledCubes in
	/// random order, with each real cube replaced by a ghost copy while the real cube glides back
	/// to the source.
	/// </summary>
	IEnumerator CountCubes (float delay) {
		yield return new WaitForSeconds (delay);

		List<CubeManager> tempUnfilledCubes = new List<CubeManager> (unfilledCubes);
		List<IntVector> tempUnfilled = new List<IntVector> (unfilled);
		unfilled.Clear ();
		unfilledCubes.Clear ();

		float elapsedSeconds = 0f;
		while (tempUnfilledCubes.Count > 0) {
			elapsedSeconds += Time.deltaTime;
			// A long frame can emit several cubes; with SecondsPerCount 2/60 and a 0.05 s frame,
			// one cube goes and about 0.017 s carries over.
			while (elapsedSeconds > SecondsPerCount && tempUnfilledCubes.Count > 0) {
				int i = Random.Range (0, tempUnfilledCubes.Count);
				CubeManager cube = tempUnfilledCubes [i];
				CubeManager duplicate = Source.Instance.Emit ();
				// The ghost is taken out of the available pool so the source does not hand it out
				// again.
				CubeManager.AvailableCubes.Remove (duplicate);
				duplicate.name = "Ghost";
				duplicate.transform.parent = transform;
				duplicate.transform.position = cube.transform.position;
				duplicate.transform.localRotation = Quaternion.identity;

				ProximityFadeIn ghostFade = duplicate.gameObject.AddComponent<ProximityFadeIn> ();
				ghostFade.Counterpart = cube.gameObject;
				ghostFade.SetStatus (FaceStatus.Ghost);
				ghostFade.Threshold = 2;

				List<IntVector> neighbors = tempUnfilled [i].Neighbors ();
				// Every ghost face starts hidden; only outer faces of the goal get the ghost fade,
				// and faces shared with a still-pending neighbour get a fade between the two real
				// faces.
				for (int j = 0; j < 6; j++) {
					FaceManager face = duplicate.GetFace (j);
					face.Status = FaceStatus.Hidden;

					int index = tempUnfilled.IndexOf (neighbors [j]);
					if (index < 0) {
						// if the boundary is unfilled, don't show the ghost cubes
						if (unfilled.IndexOf (neighbors [j]) < 0) {
							ghostFade.ApplyToFace (face);
						}
					} else {
						FaceManager altFace = tempUnfilledCubes [index].GetFace (IntVector.OppositeIndex (j));
						ProximityFadeIn fade = altFace.gameObject.AddComponent<ProximityFadeIn> ();
						fade.Counterpart = cube.GetFace (j).gameObject;
						fade.SetStatus (FaceStatus.Default);
						fade.ApplyToFace (cube.GetFace (j));
						fade.ApplyToFace (altFace);
					}
				}

				Glide glide = Source.Instance.Recall (cube, 2f);
				// Leftover time from this frame puts the glide ahead, so cubes emitted in one
				// frame stay staggered.
				glide.Advance (elapsedSeconds - SecondsPerCount);
				glide.MotionShape = ManagedTransition.SmoothEnds;
				glide.TotalSeconds = 2f;
				glide.OnComplete += rules.CountCube;
				unfilledCubes.Add (duplicate);
				unfilled.Add (tempUnfilled [i]);
				tempUnfilled.RemoveAt (i);
				tempUnfilledCubes.RemoveAt (i);
				// Only the glide of the last cube also reports that counting has finished.
				if (tempUnfilled.Count == 0) glide.OnComplete += rules.CubesCounted;

				elapsedSeconds -= SecondsPerCount;
			}
			yield return true;
		}
	}
	public void FlashAllowance (int allowance, CountHandler counter) {
		StartCoroutine (flashAllowance (allowance, counter));
	}
	/// <summary>
	/// Every 0.1 s of accumulated frame time, calls counter and flares one random goal cube, until
	/// allowance flares have run; picks come from a copy, so each cube flares at most once and
	/// unfilledCubes stays unchanged.
	/// </summary>
	IEnumerator flashAllowance (int allowance, CountHandler counter) {
		float SecondsPerFlash = 0.1f;
		float elapsedSeconds = 0f;
		List<CubeManager> temp = new List<CubeManager> (unfilledCubes);
		for (int i = 0; i < allowance;) {
			elapsedSeconds += Time.deltaTime;
			while (elapsedSeconds > SecondsPerFlash && i < allowance) {
				counter ();
				int r = Random.Range (0, temp.Count);
				FlareCube (temp [r], elapsedSeconds);
				temp.RemoveAt (r);
				elapsedSeconds -= SecondsPerFlash;
				i++;
			}
			yield return true;
		}
	}
	/// <summary>
	/// Turns all six faces hot over BurnSeconds, then adds a per-face fade back to each face's
	/// current status; with advance 0 and BurnSeconds 0.5, the second fade is advanced by -0.5.
	/// </summary>
	public void FlareCube (CubeManager cube, float advance) {
		TimedFade fade = cube.gameObject.AddComponent<TimedFade> ();
		fade.TotalSeconds = BurnSeconds;
		fade.SetStatus (FaceStatus.Hot);
		fade.Advance (advance);
		for (int j = 0; j < 6; j++) {
			fade.ApplyToFace (cube.GetFace (j));
		}
		for (int j = 0; j < 6; j++) {
			FaceManager face = cube.GetFace (j);
			TimedFade f = face.gameObject.AddComponent<TimedFade> ();
			f.TotalSeconds = CoolSeconds;
			f.Advance (advance - BurnSeconds);
			f.SetStatus (face.Status);
			f.ApplyToFace (face);
		}
	}
	public IEnumerator BurnIn (FaceManager face, float delay, FaceStatus status) {
		yield return new WaitForSeconds (delay);
		// Random.Range with ints excludes 20, so the flame sound plays on about 1 face in 20.
		if (Random.Range (0, 20) == 0)
			SoundLibrary.PlayClip (face.gameObject, SoundLibrary.Flame);
		TimedFade fade = face.gameObject.AddComponent<TimedFade> ();
		fade.TotalSeconds = BurnSeconds;
		fade.SetStatus (FaceStatus.Hot);
		fade.ApplyToFace (face);
		yield return new WaitForSeconds (BurnSeconds);

		fade = face.gameObject.AddComponent<TimedFade> ();
		fade.TotalSeconds = CoolSeconds;
		fade.SetStatus (status);
		fade.ApplyToFace (face);
	}
	void Start () {
		// Cubes for the ground and goal cells arrive later through Receive.
		Source.Instance.Deliver (this, ground, goal);
	}

	void RecurseTransform (Transform t, List<IntVector> list) {
		if (t.childCount > 0) {
			foreach (Transform tr in t) {
				RecurseTransform (tr, list);
			}
		} else {
			AddToSet (list, new IntVector (
				Mathf.RoundToInt (t.localPosition.x),
				Mathf.RoundToInt (t.localPosition.y),
				Mathf.RoundToInt (t.localPosition.z)));
		}
	}
	/// <summary>
	/// Recursively assign a distance value to each integer coordinate.
	/// </summary>
	/// <param name="seed">Points at the last level of recursion</param>
	/// <param name="level">The current depth of recursion</param>
	void DescendDistance (List<IntVector> seed, int level) {
		List<IntVector> newSeed = new List<IntVector> ();
		foreach (IntVector v in seed) {
			distance [v [1] - minX, v [2] - minY, v [3] - minZ] = level;
		}
		level--;
		if (level > 0) {
			foreach (IntVector v in seed) {
				foreach (IntVector w in v.Neighbors()) {
					int x = w [1] - minX;
					int y = w [2] - minY;
					int z = w [3] - minZ;
					if (distance [x, y, z] < level) newSeed.Add (w);
				}
			}
			DescendDistance (newSeed, level);
		}
	}
	/// <summary>
	/// Build a distance function that determines the distance from anywhere in space
	/// to the gameboard pieces.
	/// </summary>
	/// <param name="nLevels">Sets the end case for taxicab distance. Anything further away
	/// than this will be considered to have a distance of zero. This lets us avoid
	/// calculating an infinite distance function.</param>
	void BuildDistance (int nLevels) {
		minX = goal [0] [1]; maxX = goal [0] [1];
		minY = goal [0] [2]; maxY = goal [0] [2];
		minZ = goal [0] [3]; maxZ = goal [0] [3];
		foreach (IntVector v in goal) {
			if (v [1] < minX) minX = v [1];
			if (v [2] < minY) minY = v [2];
			if (v [3] < minZ) minZ = v [3];
			if (v [1] > maxX) maxX = v [1];
			if (v [2] > maxY) maxY = v [2];
			if (v [3] > maxZ) maxZ = v [3];
		}
		foreach (IntVector v in start) {
			if (v [1] < minX) minX = v [1];
			if (v [2] < minY) minY = v [2];
			if (v [3] < minZ) minZ = v [3];
			if (v [1] > maxX) maxX = v [1];
			if (v [2] > maxY) maxY = v [2];
			if (v [3] > maxZ) maxZ = v [3];
		}
		minX -= nLevels - 1;
		maxX += nLevels - 1;
		minY -= nLevels - 1;
		maxY += nLevels - 1;
		minZ -= nLevels - 1;
		maxZ += nLevels - 1;
		distance = new int[maxX - minX + 1, maxY - minY + 1, maxZ - minZ + 1];
		for (int x = 0; x < maxX - minX + 1; x++) {
			for (int y = 0; y < maxY - minY + 1; y++) {
				for (int z = 0; z < maxZ - minZ + 1; z++) {
					distance [x, y, z] = 0;
				}
			}
		}
		DescendDistance (goal, nLevels);
		DescendDistance (start, nLevels);
	}

	// queries on the scale function
	public int GetScale (IntVector c) {
		// Anything outside the padded box is far enough away to count as 0.
		if (c [1] < minX || c [1] > maxX ||
			c [2] < minY || c [2] > maxY ||
			c [3] < minZ || c [3] > maxZ) return 0;
		return distance [c [1] - minX, c [2] - minY, c [3] - minZ];
	}
	/// <summary>
	/// Trilinear interpolation over the eight integer cells around v, divided by MaxTaxicabDistance
	/// so the result lies from 0 to 1; a point on a goal cell gives 7/7 = 1, halfway between cells
	/// holding 7 and 6 gives 6.5/7.
	/// </summary>
	public float GetScale (Vector3 v) {
		IntVector f = new IntVector (
			              Mathf.FloorToInt (v.x),
			              Mathf.FloorToInt (v.y),
			              Mathf.FloorToInt (v.z));
		IntVector fMaxX = f + IntVector.right;
		IntVector fMaxY = f + IntVector.up;
		IntVector fMaxZ = f + IntVector.forward;
		IntVector fMaxXY = fMaxX + IntVector.up;
		IntVector fMaxXZ = fMaxX + IntVector.forward;
		IntVector fMaxYZ = fMaxY + IntVector.forward;
		IntVector fMaxXYZ = fMaxXY + IntVector.forward;
		v -= f.ToVector3 ();
		return Mathf.Lerp (
			Mathf.Lerp (
				Mathf.Lerp (GetScale (f), GetScale (fMaxX), v.x),
				Mathf.Lerp (GetScale (fMaxY), GetScale (fMaxXY), v.x),
				v.y),
			Mathf.Lerp (
				Mathf.Lerp (GetScale (fMaxZ), GetScale (fMaxXZ), v.x),
				Mathf.Lerp (GetScale (fMaxYZ), GetScale (fMaxXYZ), v.x),
				v.y),
			v.z) / MaxTaxicabDistance;
	}
	public bool SpaceFilled (IntVector cube) {
		return filled.Contains (cube);
	}
	public GameObject GetCubeAtPosition (IntVector cube) {
		// Expects a filled cell; SpaceFilled tells whether the index lookup will succeed.
		return filledCubes [filled.IndexOf (cube)].gameObject;
	}
	/// <summary>
	/// Event to be invoked when a gamepiece is collided onto the gameboard.
	/// 
	/// This method consolidates the results of the collision into a FillResult
	/// struct, that can be analyzed later.
	/// </summary>
	/// <param name="gamepiece">The gamepiece that has been added to the gameboard.</param>
	public FillResult Fill (Gamepiece gamepiece) {
		FillResult result = new FillResult ();
		result.gamepiece = gamepiece;

		// All piece cells are added first, so neighbour lookups below also find the piece's own
		// cubes and can skip their internal faces.
		for (int i = 0; i < gamepiece.Size; i++) {
			filled.Add (gamepiece.GetCubePosition (i));
			filledCubes.Add (gamepiece.GetCube (i));
		}
		for (int i = 0; i < gamepiece.Size; i++) {
			// Transform the coordinates from cube-local to gameboard-local.
			IntVector cubePosition = gamepiece.GetCubePosition (i);
			// Taken before any removal; the RemoveAt calls below use this same index on both
			// aligned goal lists.
			int j = unfilled.IndexOf (cubePosition);
			CubeManager cube = gamepiece.GetCube (i);
			cube.axes = cube.axes * gamepiece.Rotation.Inverse ();
			// If the cube intersects with an unfilled goal region, it
			// will swap places. Otherwise, it will flare and be replaced.
			if (j != -1) {
				unfilled.RemoveAt (j);
				Destroy (unfilledCubes [j].gameObject);
				unfilledCubes.RemoveAt (j);
				result.FilledCubes.Add (cube);
			} else {
				FlareCube (cube, 0f);
				result.UnfilledCubes.Add (cube);
			}
			List<IntVector> n = cubePosition.Neighbors ();
			for (int k = 0; k < 6; k++) {
				int m = filled.IndexOf (n [k]);
				if (m != -1 && gamepiece.ContainsCube (filledCubes [m]))
					continue;
				if (m != -1) {
					// Faces are sorted: against ground it is a boundary face; goal cube against
					// goal cube fuses into a gameboard pair; any other filled contact fuses into
					// an outside pair; a goal cube facing an empty non-goal cell is a boundary
					// face; everything else is free.
					if (ground.Contains (n [k])) {
						result.BoundaryFaces.Add (cube.GetFace (k));
					} else if (j != -1 && goal.Contains (n [k])) {
						result.GameboardPairs.Add (new FusedFacePair (
							cube.ReplaceFace (k),
							filledCubes [m].ReplaceFace (IntVector.OppositeIndex (k))));
						CubeManager.EstablishNeighbors (cube, IntVector.IndexToAxis (k), filledCubes [m]);
					} else {
						result.OutsidePairs.Add (new FusedFacePair (
							cube.ReplaceFace (k),
							filledCubes [m].ReplaceFace (IntVector.OppositeIndex (k))));
						CubeManager.EstablishNeighbors (cube, IntVector.IndexToAxis (k), filledCubes [m]);
					}
				} else if (j != -1 && !goal.Contains (n [k])) {
					result.BoundaryFaces.Add (cube.GetFace (k));
				} else {
					result.FreeFaces.Add (cube.GetFace (k));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Appends only if absent, keeping the list free of duplicates; returns whether it appended.
	/// </summary>
	bool AddToSet (List<IntVector> list, IntVector cube) {
		if (!list.Contains (cube)) {
			list.Add (cube);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Determine a valid starting position for a standard gamepiece.
	/// </summary>
	public IntVector RandomStart () {
		// Every start cell is equally likely.
		return start [Random.Range (0, start.Count)];
	}
	/// <summary>
	/// Runs a solution path-finding algorithm. Not currently used, but
	/// could come in handy.
	/// </summary>
	/// <returns>A list of cube positions for a prospective gamepiece.</returns>
	/// <param name="nCubes">The size of the desired gamepiece.</param>
	public List<IntVector> FitGamepiece (int nCubes) {
		List<IntVector> gamepiece = new List<IntVector> ();
		List<IntVector> potentialUnfilled = new List<IntVector> ();
		List<IntVector> potentialFilled = new List<IntVector> ();

		// Grows from a random goal cell, taking candidates around the most recently added cell,
		// and favours unfilled goal cells over empty ones; candidates from earlier steps stay
		// available. It stops early, returning a shorter list, once no candidate remains.
		gamepiece.Add (unfilled [Random.Range (0, unfilled.Count)]);
		while (gamepiece.Count < nCubes) {
			List<IntVector> neighbors = gamepiece [gamepiece.Count - 1].Neighbors ();
			foreach (IntVector v in neighbors) {
				if (!filled.Contains (v) && !gamepiece.Contains (v)) {
					if (unfilled.Contains (v)) {
						AddToSet (potentialUnfilled, v);
					} else {
						AddToSet (potentialFilled, v);
					}
				}
			}
			if (potentialUnfilled.Count > 0) {
				IntVector v = potentialUnfilled [Random.Range (0, potentialUnfilled.Count)];
				potentialUnfilled.Remove (v);
				gamepiece.Add (v);
			} else if (potentialFilled.Count > 0) {
				IntVector w = potentialFilled [Random.Range (0, potentialFilled.Count)];
				potentialFilled.Remove (w);
				gamepiece.Add (w);
			} else {
				return gamepiece;
			}
		}
		return gamepiece;
	}
	/// <summary>
	/// An event to be invoked by the floating helpers when a gamepiece
	/// overlaps with the gameboard.
	/// </summary>
	/// <param name="gamepiece">The helper that's reporting cube interference.</param>
	public void Interference (Gamepiece gamepiece, ManagedTransition transition) {
		// Visual feedback only: the lists of cells and cubes are not changed here.
		for (int i = 0; i < gamepiece.Size; i++) {
			int j = unfilled.IndexOf (gamepiece.GetCubePosition (i));
			// If the helper has intersected an unfilled goal location, tell
			// the gameboard cube in that location that it's about to be neighbors
			// with the helper.
			if (j != -1) {
				Axes axes = gamepiece.Rotation;
				for (int k = 0; k < 6; k++) {
					FaceManager f = unfilledCubes [j].GetFace (k);
					// Each visible goal-cube face fades to hidden and then to ghost, keyed to the
					// matching piece face after mapping the direction through the piece's
					// rotation.
					if (f.Status != FaceStatus.Hidden) {
						TransitoryFade fade = f.gameObject.AddComponent<TransitoryFade> ();
						fade.IntermediateStatus = FaceStatus.Hidden;
						fade.EventualStatus = FaceStatus.Ghost;
						fade.Counterpart = gamepiece.GetCube (i).GetFace (IntVector.AxisToIndex (axes.AxisToIndex (IntVector.IndexToAxis (k)))).gameObject;
						fade.ApplyToFace (f);
						fade.Threshold = 0.7f;
						if (transition == null) {
							// Without a transition the fade is delivered now; otherwise it waits
							// for the transition to complete.
							fade.Deliver (null);
						} else {
							transition.OnComplete += fade.Deliver;
						}
					}
				}
			}
			// If the helper has intersected an empty space or a ground piece,
			// tell the gameboard cube whether the space it would occupy will
			// be filled or not.
			List<IntVector> v = gamepiece.GetCubePosition (i).Neighbors ();
			for (int k = 0; k < 6; k++) {
				j = filled.IndexOf (v [k]);
				// Placed piece cubes next to the helper glow hot and then cool back to default;
				// ground neighbours are left out.
				if (j != -1 && !ground.Contains (v [k])) {
					FaceManager filledFace = filledCubes [j].GetFace (IntVector.OppositeIndex (k));
					FaceManager pieceFace = gamepiece.GetCube (i).GetFace (IntVector.AxisToIndex (gamepiece.Rotation.AxisToIndex (IntVector.IndexToAxis (k))));
					CoolingFade fade = filledFace.gameObject.AddComponent<CoolingFade> ();
					fade.IntermediateStatus = FaceStatus.Hot;
					fade.EventualStatus = FaceStatus.Default;
					fade.Counterpart = pieceFace.gameObject;
					fade.Threshold = 1;
					fade.MaxIntensity = 0.75f;
					fade.ApplyToFace (filledFace);
					fade.ApplyToFace (pieceFace);
					if (transition == null) {
						fade.Deliver (null);
					} else {
						transition.OnComplete += fade.Deliver;
					}
				}
			}
		}
	}
	/// <summary>
	/// React to the completion of a solution on this gameboard.
	/// </summary>
	public void Recast () {
		StartCoroutine (recast ());
	}
	/// <summary>
	/// Freezes each goal cube into ground with shrinking pauses of 0.75, 0.70, 0.65 s and so on,
	/// then turns every non-ground filled cell, meaning the placed piece cubes, into the new goal,
	/// and counts those cubes at once.
	/// </summary>
	IEnumerator recast () {
		float secondsPerFreeze = 0.75f;
		float acceleration = 0.05f;
		for (int i = 0; i < unfilledCubes.Count; i++) {
			ground.Add (unfilled [i]);
			filled.Add (unfilled [i]);
			filledCubes.Add (unfilledCubes [i]);
			FreezeCube (unfilledCubes [i], i);
			yield return new WaitForSeconds (secondsPerFreeze);
			secondsPerFreeze -= acceleration;
		}
		unfilled.Clear ();
		goal.Clear ();
		unfilledCubes.Clear ();
		// i advances only when a cell is kept, because RemoveAt shifts the next cell into index i.
		for (int i = 0; i < filled.Count; ) {
			if (ground.Contains (filled [i]))
				i++;
			else {
				unfilled.Add (filled [i]);
				unfilledCubes.Add (filledCubes [i]);
				goal.Add (filled [i]);
				filled.RemoveAt (i);
				filledCubes.RemoveAt (i);
			}
		}
		StartCoroutine (CountCubes (0));
	}
	void FreezeCube (CubeManager cube, int i) {
		AudioSource source = SoundLibrary.PlayClip (cube.gameObject, SoundLibrary.Freeze);
		source.pitch = 0.5f;
		Pulsation blink = cube.gameObject.AddComponent<Pulsation> ();
		blink.SetStatus (FaceStatus.Hot);
		blink.ChangeFrequency (2);
		// The blink uses unscaled time, so it keeps running if the time scale changes.
		blink.SetUnscaledTime ();
		TimedFade fade = cube.gameObject.AddComponent<TimedFade> ();
		fade.SetStatus (FaceStatus.Ground);
		fade.TotalSeconds = BurnSeconds + CoolSeconds;
		for (int j = 0; j < 6; j++) {
			blink.ApplyToFace (cube.GetFace (j));
			fade.ApplyToFace (cube.GetFace (j));
		}

	}
	/// <summary>
	/// React to the successful completion of the game.
	/// </summary>
	void Discard () {
		// Takes goal cubes from the front; a face toward a filled cell ghosts toward it, and a
		// face toward a still-unfilled cube gets a spring joint at the face centre, so each
		// adjacent goal pair is joined once, by whichever cube is removed first.
		while (unfilled.Count > 0) {
			CubeManager cube = unfilledCubes [0];
			cube.Jettison ();
			List<IntVector> v = unfilled [0].Neighbors ();
			for (int i = 0; i < 6; i++) {
				int j = unfilled.IndexOf (v [i]);
				if (j < 0) {
					j = filled.IndexOf (v [i]);
					if (j != -1) {
						FaceManager f = cube.GetFace (i);
						ProximityFadeIn fade = f.gameObject.AddComponent<ProximityFadeIn> ();
						fade.SetStatus (FaceStatus.Ghost);
						FaceManager x = filledCubes [j].GetFace (IntVector.OppositeIndex (i));
						fade.Counterpart = x.gameObject;
						fade.ApplyToFace (f);
					}
				} else {
					FaceManager f = cube.GetFace (i);
					ProximityFadeIn fade = f.gameObject.AddComponent<ProximityFadeIn> ();
					fade.SetStatus (FaceStatus.Ghost);
					SpringJoint joint = cube.gameObject.AddComponent<SpringJoint> ();
					joint.anchor = 0.5f * Axes.AxisToVector (IntVector.IndexToAxis (i)).ToVector3 ();
					joint.connectedBody = unfilledCubes [j].GetComponent<Rigidbody> ();
					joint.enableCollision = true;
					joint.spring = 2000;
					joint.breakForce = 200;
					joint.damper = 90;
					FaceManager x = unfilledCubes [j].GetFace (IntVector.OppositeIndex (i));
					fade.Counterpart = x.gameObject;
					fade.ApplyToFace (f);
					fade.ApplyToFace (x);
				}
			}
			unfilled.RemoveAt (0);
			unfilledCubes.RemoveAt (0);
			cube.Jettison ();
		}
	}
	/// <summary>
	/// Mean position of the goal cells still unfilled.
	/// </summary>
	public Vector3 UnfilledBarycenter () {
		Vector3 result = Vector3.zero;
		foreach (IntVector v in unfilled) {
			result += v.ToVector3 ();
		}
		return result / unfilled.Count;
	}

}
