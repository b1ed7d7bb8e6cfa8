/*
 * Builds the on-screen gizmo around the active piece: four arrows on a gimbal and a wheel on
 * another gimbal. Adjust rotates the arrow gimbal so the first arrow matches the player's forward
 * axis, turns the wheel to face the camera, and slides each arrow and the wheel to just outside
 * the piece along its axis. Every change is an animated Shift or Spin, and the remembered axes and
 * distances are the state those animations start from. Explode pushes everything back out to
 * ExplodeDistance.
 */
using UnityEngine;

public class Gizmo : TransitionManager
{	
	public GizmoComponent WheelPrefab;
	private GizmoComponent wheel;

	public GizmoComponent[] ArrowPrefabs = new GizmoComponent[4];

	private GizmoComponent[] arrows = new GizmoComponent[4];
	private IntVector[] arrowVectors = {
		IntVector.forward, IntVector.left,    IntVector.back,    IntVector.right
	};
	private static readonly int[] arrowAxes = {
		Axes.Z, -Axes.X, -Axes.Z,  Axes.X
	};

	private GizmoComponent wheelGimbal;
	private GizmoComponent arrowGimbal;
	private int arrowAxis = Axes.Z;
	private int wheelAxis = Axes.Z;

	private int wheelDistance;
	private int[] arrowDistance;

	public int ExplodeDistance = 100;
	public float TransitionSeconds = 0.2f;
	
	void Start()
	{
		// Everything starts exploded, so the first Adjust pulls the parts in from far away.
		arrowDistance = new int[] { ExplodeDistance, ExplodeDistance, ExplodeDistance, ExplodeDistance };
		wheelDistance = ExplodeDistance;

			// Initialize wheel and gimbals
		wheelGimbal = new GameObject("Wheel Gimbal").AddComponent<GizmoComponent>();
		wheel = Instantiate(WheelPrefab);
		wheelGimbal.transform.parent = transform;
		wheel.transform.parent = wheelGimbal.transform;
		wheelGimbal.transform.localRotation = Quaternion.LookRotation(Axes.AxisToVector(wheelAxis).ToVector3());
		wheel.transform.localPosition = (wheelDistance - 0.25f) * Axes.AxisToVector(wheelAxis).ToVector3();

		arrowGimbal = new GameObject("Arrow Gimbal").AddComponent<GizmoComponent>();
		arrowGimbal.transform.parent = transform;
		arrowGimbal.transform.localPosition = Vector3.zero;
		arrowGimbal.transform.localRotation = Quaternion.LookRotation(Axes.AxisToVector(arrowAxis).ToVector3(), Vector3.up);
		for (int i = 0; i < 4; i++)
		{
			arrows[i] = Instantiate(ArrowPrefabs[i]);
			arrows[i].transform.parent = arrowGimbal.transform;
			arrows[i].transform.localPosition = arrowVectors[i].ToVector3() * arrowDistance[i];
			arrows[i].transform.localRotation = Quaternion.LookRotation(arrowVectors[i].ToVector3());
		}
	}

	public void Adjust(Gamepiece gamepiece, int viewAxis, int forwardAxis, ShapeFunction f)
	{	
		// Gamepiece offsets
		IntVector[] offsets = new IntVector[gamepiece.Size];
		for (int i = 0; i < gamepiece.Size; i++)
			offsets[i] = gamepiece.GetCubePosition(i) + -gamepiece.Position;
		
			// Adjust the arrow gimbal, by rotating so that the arrows always start pointing inward.
		if (forwardAxis != arrowAxis)
		{
			// Rotates by the difference between the old and new facing, so the spin is relative to
			// the gimbal's current pose.
			Spin spin = arrowGimbal.AddTransition<Spin>();
				// Rotation is final rotation times the inverse of initial rotation
			spin.Rotation = Quaternion.LookRotation(Axes.AxisToVector(forwardAxis).ToVector3(), Vector3.up)
				* Quaternion.Inverse(Quaternion.LookRotation(Axes.AxisToVector(arrowAxis).ToVector3(), Vector3.up));
			spin.TotalSeconds = TransitionSeconds;
			spin.f = f;
			arrowAxis = forwardAxis;
		}
		
			// Determine the index of the arrow initially pointing forward relative to the player
		int arrowIndex = 0;
		// If forwardAxis is not horizontal, no entry matches and the index stays 0.
		for (int i = 0; i < 4; i++)
		{
			if (arrowAxes[i] == forwardAxis)
			{
				arrowIndex = i;
				break;
			}
		}
		
		for (int i = 0; i < 4; i++)
		{
			// Arrow i now points along the world axis i steps after forward, so its boundary is
			// measured on that axis.
			int newDistance = AxisBoundary(arrowAxes[(arrowIndex + i) % 4], gamepiece);
			if (newDistance != arrowDistance[i])
			{
				Shift shift = arrows[i].AddTransition<Shift>();
				// Moves by the change in distance, because the shift is relative to the arrow's
				// current place.
				shift.Displacement = (newDistance - arrowDistance[i]) * arrowVectors[i].ToVector3();
				shift.TotalSeconds = TransitionSeconds;
				shift.f = f;
				arrowDistance[i] = newDistance;
			}
		}

			// Adjust the wheel to always be pointing backward
		if (wheelAxis != -viewAxis)
		{
			Spin rotate = wheelGimbal.AddTransition<Spin>();
			rotate.Rotation = Quaternion.FromToRotation(Axes.AxisToVector(wheelAxis).ToVector3(), Axes.AxisToVector(-viewAxis).ToVector3());
			rotate.TotalSeconds = TransitionSeconds;
			rotate.f = f;
			wheelAxis = -viewAxis;
		}
		
		int newWheelDistance = AxisBoundary(-viewAxis, gamepiece);
		if (wheelDistance != newWheelDistance)
		{
			Shift shift = wheel.AddTransition<Shift>();
			shift.Displacement = (newWheelDistance - wheelDistance) * Vector3.forward;
			shift.TotalSeconds = TransitionSeconds;
			shift.f = f;
			wheelDistance = newWheelDistance;
		}
	}
	
	public void SpinWheel(int QuarterTurns)
	{
		Spin spin = wheel.AddTransition<Spin>();
		spin.Rotation = Quaternion.AngleAxis(90 * QuarterTurns, Vector3.forward);
		spin.TotalSeconds = 0.3f;
		spin.f = ManagedTransition.SmoothEnds;
	}
	
	private int AxisBoundary(int axis, Gamepiece gamepiece)
	{
		// Starts one cell past half the piece size and walks inward along the axis line through
		// the piece position, returning one more than the first occupied offset found, or 1 if
		// none. With Size 5: d is 3, offset 2 is empty so d becomes 2, offset 1 is occupied, so 2
		// is returned.
		int d = gamepiece.Size / 2 + 1;
		bool checkNext = true;
		
		while (checkNext && d > 1)
		{
			IntVector check = (d - 1) * Axes.AxisToVector(axis);
			
			for (int i = 0; i < gamepiece.Size; i++)
				if (gamepiece.GetCubePosition(i) + -gamepiece.Position == check)
				{
					checkNext = false;
					// Cancels the d-- below, so d stays one beyond the occupied cell.
					d++;
					break;
				}

			d--;
		}
		
		return d;
	}
	
	public void Explode()
	{
		// s^8 starts slowly and then accelerates away.
		ShapeFunction explode = s => Mathf.Pow(s, 8);
		
		for (int i = 0; i < 4; i++)
		{
			Shift shift = arrows[i].AddTransition<Shift>();
			shift.Displacement = (ExplodeDistance - arrowDistance[i]) * arrowVectors[i].ToVector3();
			shift.TotalSeconds = TransitionSeconds;
			shift.f = explode;
			arrowDistance[i] = ExplodeDistance;
		}
		
		Shift wheelShift = wheel.AddTransition<Shift>();
		wheelShift.Displacement = (ExplodeDistance - wheelDistance) * Vector3.forward;
		wheelShift.TotalSeconds = TransitionSeconds;
		wheelShift.f = explode;
		wheelDistance = ExplodeDistance;
	}
	
	void LateUpdate()
	{
	}
}
