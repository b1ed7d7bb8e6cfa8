/*
 * Turns seven on/off control states into grid moves and rotations of the active game piece,
 * relative to the camera's view. Input events set the states, and per-button Action objects make
 * each press fire once and then repeat while held. Each frame Update converts fired buttons into a
 * motion vector and rotation axis, checks them against the board, animates the gizmo that carries
 * the piece, and sends feedback. An automatic drop moves the piece down every SecondsPerDrop and
 * grounds it when it cannot fall. A new piece only becomes controllable once its OnAssembly event
 * calls AttachGamepiece.
 */
using UnityEngine;

public class Control : MonoBehaviour {

	public Gameboard gameboard;
	public Gamepiece GamepiecePrefab;
	private Gamepiece activeGamepiece;
	
	public Gizmo GizmoPrefab;
	private Gizmo gizmo;
	
	public float SecondsPerDrop = 1.5f;
	public float MoveSeconds = 0.3f;
	
	private float elapsedSeconds;
	
	// -v-v-v-v-v- INPUT HANDLING -v-v-v-v-v-

	private bool[] states = new bool[7];

	delegate bool Command();
	/// <summary>
	/// Key repeat: a press fires at once, then fires again each time held time passes 0.2 seconds.
	/// Fire events are latched until read through Keyed, and at most one is set per Update even on
	/// a long frame.
	/// </summary>
	class Action
	{
		private Command command;
		private bool active;
		private float elapsedSeconds;
		private static float secondsToRepeat = 0.2f;
		
		public Action(Command c)
		{ command = c; }
		
		private bool triggered;
		
		public void Update(float dt)
		{
			if (active)
			{
				if (command())
				{
					elapsedSeconds += dt;
					if (elapsedSeconds > secondsToRepeat)
					{
						// Subtracting keeps the remainder, so a 0.25 second frame leaves 0.05
						// toward the next repeat.
						elapsedSeconds -= secondsToRepeat;
						triggered = true;
					}
				}
				else
				{
					active = false;
				}
			}
			else
			{
				if (command())
				{
					active = true;
					elapsedSeconds = 0;
					triggered = true;
				}
			}
		}

		public bool Keyed 
		{ 
			get
			{
				// Reading clears the latch, so each fire is consumed by exactly one read.
				if (triggered)
				{
					triggered = false;
					return true;
				}
				return false;
			}
		}
	}

	private Action forward;
	private Action left;
	private Action back;
	private Action right;
	private Action drop;
	private Action clockwise;
	private Action counterclockwise;
	
	void Start()
	{
		forward = new Action(() => states[0]);
		left = new Action(() => states[1]);
		back = new Action(() => states[2]);
		right = new Action(() => states[3]);
		drop = new Action(() => states[4]);
		
		clockwise = new Action(() => states[5]);
		counterclockwise = new Action(() => states[6]);

		InputManager.Instance.OnControl += new InputHandler(ReceiveControl);
		
		gizmo = Gizmo.Instantiate(GizmoPrefab);
		gizmo.transform.parent = transform.parent;
	}
	
	void OnDestroy()
	{
		InputManager.Instance.OnControl -= new InputHandler(ReceiveControl);
	}
	
	public void ReceiveControl(ControlValue value, bool state)
	{
		states[(int)value] = state;
	}
	
	private Gamepiece gizmoGamepiece = null;
	
	public void CreateGamepiece(int size)
	{
		// The previous piece stays under the gizmo until the next attach reparents it to the
		// board.
		if (activeGamepiece != null) gizmoGamepiece = activeGamepiece;
		
		activeGamepiece = Gamepiece.Instantiate(GamepiecePrefab);
		activeGamepiece.gameboard = gameboard;
		activeGamepiece.transform.parent = gameboard.transform;
		activeGamepiece.ForceMove(gameboard.RandomStart());
		activeGamepiece.SetSize(size);
		activeGamepiece.gameObject.SetActive(true);
		activeGamepiece.OnAssembly += new AssemblyHandler(AttachGamepiece);
		
		gizmo.Explode();
		// Cleared so no piece is steered until the new one's OnAssembly calls AttachGamepiece.
		activeGamepiece = null;
	}
	
	public void HaltControl()
	{
		gizmo.Explode();
		
		if (activeGamepiece)
			activeGamepiece.Silence();
			
		activeGamepiece = null;
	}
	
	public Gamepiece Pause()
	{
		Gamepiece g = activeGamepiece;
		activeGamepiece = null;
		return g;
	}
	public void Resume(Gamepiece gamepiece)
	{
		activeGamepiece = gamepiece;		
	}
	
	public void AttachGamepiece(Gamepiece gamepiece)
	{
		// Parenting the piece under the gizmo makes the gizmo's Shift transitions carry it
		// visually; the shape 1-(s-1)^8 moves fast at first and settles slowly.
		activeGamepiece = gamepiece;
		gameboard.Interference(activeGamepiece, null);
		
		if (gizmoGamepiece)
		{
			gizmoGamepiece.transform.parent = gameboard.transform;
			gizmoGamepiece = null;
		}
		
		gizmo.transform.position = gamepiece.transform.position;
		
		activeGamepiece.transform.parent = gizmo.transform;
		gizmo.Adjust(activeGamepiece,
			PrimaryAxis(Camera.main.transform.rotation * Vector3.forward),
			ForwardAxis(Camera.main.transform.rotation),
			s => 1 - Mathf.Pow(s - 1, 8));
		// Resets the drop timer so the new piece gets a full interval before falling.
		elapsedSeconds = 0;
	}
	
	public void Update()
	{
		float dt = Time.deltaTime;
		forward.Update(dt);
		left.Update(dt);
		back.Update(dt);
		right.Update(dt);
		drop.Update(dt);
		counterclockwise.Update(dt);
		clockwise.Update(dt);
		
		// Built from raw held states, not the latched fires, so feedback reflects every button
		// currently held.
		Operation op = new Operation(states[0], states[1], states[2],
			states[3], states[4], states[5], states[6]);

		// Motion and Rotation read Keyed and consume the fires, so each must be called once per
		// frame after the Actions update.
		IntVector motion = Motion(Camera.main.transform.rotation);
		int rotation = Rotation(Camera.main.transform.rotation);
		
		if (activeGamepiece)
		{
			gizmo.Adjust(activeGamepiece,
				PrimaryAxis(Camera.main.transform.rotation * Vector3.forward),
				ForwardAxis(Camera.main.transform.rotation),
				ManagedTransition.SmoothEnds);
			if (activeGamepiece.OperationAllowed(motion, rotation, gameboard))
			{
				ManagedTransition transition = null;
				if (motion != IntVector.zero)
				{
					transition = activeGamepiece.Move(motion);
					Shift shift = gizmo.AddTransition<Shift>();
					// The gizmo shift, not the piece's own return value, is what is passed on as
					// the transition.
					shift.Displacement = motion.ToVector3();
					shift.TotalSeconds = MoveSeconds;
					transition = shift;
				}

				if  (rotation != 0)
				{
					transition = activeGamepiece.Rotate(rotation);
					gizmo.SpinWheel((states[5] ? 1 : 0) - (states[6] ? 1 : 0));
				}

					// Notify objects of movements. If change were made, it indicates
					//	 a transition
				if (transition != null)
				{
					SoundLibrary.PlayClip(activeGamepiece.gameObject, SoundLibrary.Move);
					gameboard.Interference(activeGamepiece, transition);
					activeGamepiece.CheckBoundary();
					if ((op & Operation.Drop) != Operation.None)
					{
						// A manual drop restarts the automatic drop timer so the two don't add up.
						elapsedSeconds = 0;
					}
					
					if ((op & Operation.Left) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Left);
					if ((op & Operation.Forward) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Forward);
					if ((op & Operation.Right) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Right);
					if ((op & Operation.Back) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Back);
					if ((op & Operation.Drop) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Drop);
					if ((op & Operation.Clockwise) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Clockwise);
					if ((op & Operation.Counterclockwise) != Operation.None)
						InputManager.Instance.Feedback(ControlValue.Counterclockwise);
				}
			}
			else if (op == Operation.Drop)
			{
				SoundLibrary.PlayClip(activeGamepiece.gameObject, SoundLibrary.Ground);
				gameboard.rules.GamepieceGrounded(activeGamepiece);
				InputManager.Instance.Feedback(ControlValue.Drop);
			}
			
			elapsedSeconds += dt;
		}
		
		if (activeGamepiece && elapsedSeconds > SecondsPerDrop) // Do perpetual drop
		{
			InputManager.Instance.Feedback(ControlValue.Drop);
			
			if (activeGamepiece.OperationAllowed(IntVector.down, 0, gameboard))
			{				
				SoundLibrary.PlayClip(activeGamepiece.gameObject, SoundLibrary.Drop);
				activeGamepiece.Move(IntVector.down);
				Shift transition = gizmo.AddTransition<Shift>();
				transition.Displacement = Vector3.down;
				transition.TotalSeconds = MoveSeconds;
				gameboard.Interference(activeGamepiece, transition);
				activeGamepiece.CheckBoundary();
				
				// Subtracting keeps the cadence: a frame at 1.52 seconds with a 1.5 interval
				// leaves 0.02.
				elapsedSeconds -= SecondsPerDrop;
			}
			else
			{
				SoundLibrary.PlayClip(activeGamepiece.gameObject, SoundLibrary.Ground);
				gameboard.rules.GamepieceGrounded(activeGamepiece);
			}
		}
	}
	
		// Convert between vectors and integers for motion and rotation
	private int ForwardAxis(Quaternion View)
	{
		// Looking straight down or up gives no horizontal forward, so the camera's up (or down)
		// vector, flattened onto the ground plane, is used instead; this keeps movement
		// horizontal.
		int axis = PrimaryAxis(View * Vector3.forward);
		if (axis == -Axes.Y)
			axis = PrimaryAxis(Vector3.ProjectOnPlane(View * Vector3.up, Vector3.up));
		else if (axis == Axes.Y)
			axis = PrimaryAxis(Vector3.ProjectOnPlane(View * Vector3.down, Vector3.down));
		
		return axis;
	}
	private IntVector Motion(Quaternion View)
	{		
		IntVector Near = Axes.AxisToVector(ForwardAxis(View));
		// Right is taken perpendicular to Near and straight down, so both stay horizontal.
		IntVector Right = Near.Cross(IntVector.down);
		IntVector direction = IntVector.zero;
		if (forward.Keyed)		direction += Near;
		if (left.Keyed)			direction += -Right;
		if (back.Keyed)			direction += -Near;
		if (right.Keyed)		direction += Right;
		if (drop.Keyed)			direction += IntVector.down;
		return direction;
	}
	
	public int Rotation(Quaternion View)
	{
		Vector3 near = View * Vector3.forward;
		int axis = PrimaryAxis(near);
		// Counterclockwise gives the view axis and clockwise its negation; both together cancel to
		// 0.
		return (counterclockwise.Keyed ? axis : 0) - (clockwise.Keyed ? axis : 0);
	}
	
	private IntVector PrimaryDirection(Vector3 v)
	{
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
		{
			if (Mathf.Abs(v.x) > Mathf.Abs(v.z))
				return new IntVector(v.x > 0 ? 1 : -1, 0, 0);
			else
				return new IntVector(0, 0, v.z > 0 ? 1 : -1);
		}
		else
		{
			if (Mathf.Abs(v.y) > Mathf.Abs(v.z))
				return new IntVector(0, v.y > 0 ? 1 : -1, 0);
			else
				return new IntVector(0, 0, v.z > 0 ? 1 : -1);
		}
	}

	/// <summary>
	/// Picks the largest-magnitude component with its sign, e.g. (0.3, -0.8, 0.5) gives -Axes.Y;
	/// ties fall to z.
	/// </summary>
	private int PrimaryAxis(Vector3 v)
	{
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
		{
			if (Mathf.Abs(v.x) > Mathf.Abs(v.z))
				return v.x > 0 ? Axes.X : -Axes.X;
			else
				return v.z > 0 ? Axes.Z : -Axes.Z;
		}
		else
		{
			if (Mathf.Abs(v.y) > Mathf.Abs(v.z))
				return v.y > 0 ? Axes.Y : -Axes.Y;
			else
				return v.z > 0 ? Axes.Z : -Axes.Z;
		}
	}
}
