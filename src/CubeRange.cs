/*
 * Renders text and digits as grids of cube faces, with each glyph a 3-by-5 block of cells read
 * from a font texture. CubeFont holds the glyph bitmaps and the face prefab, which LoadFont
 * installs in Awake. CubeChar and CubeString turn a string into a hierarchy of face instances, and
 * CubeText and Message build and own those hierarchies, while CubeDigit builds its own fixed grid
 * of faces. The button, flip-in and sheen behaviours read CubeText.Pixels and queue transitions or
 * pulsations on each face, so they act only once CubeText has built its text. CubeDigit instead
 * morphs between digits by swapping faces between cells and easing them toward per-cell targets
 * each time its Update is called.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// For each of the 3-by-5 cells, keeps a DigitPixel holding the cell's target pose and a face
/// object that eases toward that pose. Faces move between cells, but DigitPixels never do.
/// </summary>
public class CubeDigit {
	GameObject gameObject;
	DigitPixel[,] pixels = new DigitPixel[3,5];
	GameObject[,] faces = new GameObject[3,5];

	/// <summary>
	/// Flattens the current cell-to-face arrangement column by column, so cell (x,y) lands at index
	/// 5*x+y; (2,4) is index 14. ChangeDigit swaps faces between cells, so the same face can sit at
	/// a different index after a digit change.
	/// </summary>
	public FaceManager[] GetFaces() {
		FaceManager[] result = new FaceManager[15];
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				result[5*x + y] = faces[x,y].GetComponent<FaceManager>();
			}
		}
		return result;
	}
	

	/// <summary>
	/// The owner must call this every frame with its frame time. It is the only place faces move,
	/// so target changes made by ChangeDigit show up gradually here.
	/// </summary>
	public void Update(float dt) {
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				pixels[x,y].Update(faces[x,y].transform, dt);
			}
		}
	}
	
	/// <summary>
	/// Must run before Update, ChangeDigit or GetFaces, which all index the arrays filled here.
	/// Every pixel starts inactive and every face starts at zero scale, so a new digit stays
	/// invisible until ChangeDigit lights cells.
	/// </summary>
	public GameObject CreateGameObject(GameObject parent) {
		gameObject = new GameObject("Digit");
		gameObject.transform.parent = parent.transform;
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				// The target column is 1-x while the face starts at column x-1, so for x=0 the
				// face starts at -1 and Update eases it to 1. Rows map to y-2 in both.
				pixels[x,y] = new DigitPixel(1-x, y-2, 0);
				faces[x,y] = GameObject.Instantiate(CubeFont.Pixel);
				faces[x,y].transform.parent = gameObject.transform;
				faces[x,y].transform.localPosition = new Vector3(x-1, y-2, 0);
				faces[x,y].transform.localRotation = Quaternion.identity;
				faces[x,y].transform.localScale = new Vector3(0, 0, 0);
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Only the first character of the number's text is drawn, so 12 shows as '1' and -3 as '-'.
	/// </summary>
	public void ChangeDigit(int Digit) {
		// fill marks cells whose face is currently lit; space marks cells the new glyph needs.
		bool[,] fill = new bool[3,5];
		bool[,] space = CubeFont.GetChar(Digit.ToString()[0]);
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				fill[x,y] = pixels[x,y].IsActive();
			}
		}

		//subtract off excess
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				// A cell that is both lit and needed already shows the right face, so it drops out
				// of both sets. Afterwards space holds only cells still to light, and fill holds
				// only lit cells the new glyph does not use.
				if (space[x,y] && pixels[x,y].IsActive()) {
					space[x,y] = false;
					fill[x,y] = false;
				}
			}
		}

		//generate traversal order of cube
		List<int> mylist = new List<int>();
		for (int i = 0; i < 15; ++i) {
			mylist.Add(i);
		}
		int[] order = new int[15];
		// Removing from the end each time stores mylist[i], which equals i, so order runs 0..14
		// and cells are visited column by column with y varying fastest.
		for (int i = 14; i >= 0; --i) {
			order[i] = mylist[i];
			mylist.RemoveAt(i);
		}
		
		//move pixels to their stations
		for (int loop = 0; loop < 15; ++loop) {
			int x = order[loop] / 5;
			int y = order[loop] % 5;
			if (space[x,y]) {
				// A needed cell takes over a surplus lit neighbour, trying left, right, lower
				// index, then higher index. Swapping the face objects moves the lit face into this
				// cell's slot, where Update eases it to this cell's target. The neighbour keeps
				// the swapped-in face and is deactivated so it shrinks. For example, if (1,2) is
				// needed and (0,2) is surplus, the lit face slides across one column.
				if (x-1 >= 0 && fill[x-1,y]) {
					fill[x-1, y] = false;
					GameObject temp = faces[x,y];
					faces[x,y] = faces[x-1,y];
					faces[x-1, y] = temp;
					pixels[x-1, y].Deactivate();
				} else if (x+1 < 3 && fill[x+1,y]) {
					fill[x+1, y] = false;
					GameObject temp = faces[x,y];
					faces[x,y] = faces[x+1,y];
					faces[x+1,y] = temp;
					pixels[x+1, y].Deactivate();
				} else if (y-1 >= 0 && fill[x,y-1]) {
					fill[x, y-1] = false;
					GameObject temp = faces[x,y];
					faces[x,y] = faces[x,y-1];
					faces[x,y-1] = temp;
					pixels[x, y-1].Deactivate();
				} else if (y+1 < 5 && fill[x,y+1]) {
					fill[x, y+1] = false;
					GameObject temp = faces[x,y];
					faces[x,y] = faces[x,y+1];
					faces[x,y+1] = temp;
					pixels[x, y+1].Deactivate();
				}
				// With no surplus neighbour, the cell's own face grows from zero in place. Either
				// way the cell leaves both sets, so a later cell cannot claim it as surplus.
				space[x,y] = false;
				fill[x,y] = false;
				pixels[x,y].Activate();
			}
		}
		
		//clear excess pixels
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				// Surplus faces with no needed neighbour stay where they are and shrink to zero.
				if (fill[x,y]) {
					pixels[x,y].Deactivate();
				}
			}
		}
	}

}

/// <summary>
/// Holds one font shared by every text object: a glyph table indexed by character minus firstChar,
/// and the face prefab that the text builders instantiate.
/// </summary>
static public class CubeFont {
	static bool[,,] characters;
	static char firstChar;
	static GameObject pixel;

	public static GameObject Pixel {
		get {
			return pixel;
		}
		// Can be assigned only while unset; a second assignment throws.
		set {
			if (pixel == null) {
				pixel = value;
			} else {
				throw new System.Exception();
			}
		}
	}

	/// <summary>
	/// Each glyph takes a four-texel-wide strip of the texture, three columns of cells and a
	/// one-column gap, so a 384-texel-wide texture yields 96 glyphs. A cell is on only when its
	/// texel equals Color.black exactly; near-black reads as off.
	/// </summary>
	public static void SetData(Texture2D Data, char FirstChar) {
		firstChar = FirstChar;
		characters = new bool[Data.width/4,3,5];
		for (int z = 0; z < Data.width/4; ++z) {
			for (int x = 0; x < 3; ++x) {
				for (int y = 0; y < 5; ++y) {
					// Unity's GetPixel counts y up from the texture's bottom row.
					characters[z,x,y] = Data.GetPixel(4*z+x,y) == Color.black;
				}
			}
		}
	}

	/// <summary>
	/// Returns a fresh copy, which ChangeDigit alters freely. With firstChar ' ', '!' maps to glyph
	/// 1; a character below firstChar or past the table gives an index out of range and throws.
	/// </summary>
	public static bool[,] GetChar(char c) {
		bool[,] result = new bool[3,5];
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				result[x,y] = characters[c-firstChar,x,y];
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a new fixed pattern of alternating on and off cells on each read.
	/// </summary>
	public static bool[,] Test {
		get {
			return new bool[,] { {true, false, true, false, true }, {false,true,false,true,false}, {true,false,true,false,true}};
		}
	}
}

/// <summary>
/// Copies the glyph at construction, so CubeFont must already hold its data.
/// </summary>
public class CubeChar {
	bool[,] pixels;
	char _c;

	public CubeChar(char c) {
		_c = c;
		pixels = CubeFont.GetChar(c);
	}

	public bool IsSpace {
		get { return _c == ' '; }
	}

	/// <summary>
	/// Adds one prefab instance per lit cell, centred so the glyph spans columns -1..1 and rows
	/// -2..2, with row index 0 placed at +2. A glyph with no lit cells yields an object with no
	/// children, which CubeString treats as a gap.
	/// </summary>
	public GameObject CreateGameObject(GameObject prototypeFace) {
		GameObject gameObject = new GameObject(_c.ToString());
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				if (pixels[x,y]) {
					GameObject face = GameObject.Instantiate(prototypeFace);
					face.transform.parent = gameObject.transform;
					face.transform.localPosition = new Vector3(x-1, 2-y, 0);
					face.transform.localRotation = Quaternion.identity;
				}
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Uses the same layout as CreateGameObject, but places empty "Leaf" objects instead of faces.
	/// </summary>
	public GameObject CreateEmptyGameObject() {
		GameObject gameObject = new GameObject(_c.ToString());
		for (int x = 0; x < 3; ++x) {
			for (int y = 0; y < 5; ++y) {
				if (pixels[x,y]) {
					GameObject face = new GameObject("Leaf");
					face.transform.parent = gameObject.transform;
					face.transform.localPosition = new Vector3(x-1, 2-y, 0);
					face.transform.localRotation = Quaternion.identity;
				}
			}
		}
		return gameObject;
	}
}

public class CubeString {
	CubeChar[] chars;

	public CubeString(string s) {
		chars = new CubeChar[s.Length];
		for (int x = 0; x < s.Length; ++x) {
			chars[x] = new CubeChar(s[x]);
		}
	}

	public Vector3 Size {
		get {
			// Four units per character and two per space, as CreateGameObject lays them out, minus
			// the trailing gap; "A B" gives width 9.
			int width = -1;
			foreach (CubeChar c in chars) {
				width += c.IsSpace ? 2 : 4;
			}
			return new Vector3(width, 5, 1);
		}
	}

	/// <summary>
	/// Advances four units after a glyph with faces and two after one without, so "A B" places A at
	/// 0 and B at 6. A gap is decided by the built object having no children, not by IsSpace, and
	/// that empty object is destroyed.
	/// </summary>
	public GameObject CreateGameObject(GameObject prototypeFace) {
		GameObject gameObject = new GameObject("Text Object");
		int pos = 0;
		for (int x = 0; x < chars.Length; ++x) {
			GameObject go = chars[x].CreateGameObject(prototypeFace);
			if (go.transform.childCount == 0) {
				pos += 2;
				GameObject.Destroy(go);
			} else {
				// Prefixing the index keeps child names distinct when a character repeats, for
				// example "0A" and "2A".
				go.name = x + go.name;
				go.transform.parent = gameObject.transform;
				go.transform.localPosition = new Vector3(pos, 0, 0);
				pos += 4;
			}
		}
		return gameObject;
	}

	public GameObject CreateEmptyGameObject() {
		GameObject gameObject = new GameObject("Empty Text Object");
		for (int x = 0; x < chars.Length; ++x) {
			GameObject go = chars[x].CreateEmptyGameObject();
			go.transform.parent = gameObject.transform;
			// Unlike CreateGameObject, every character, spaces included, gets a slot at a flat
			// four-unit spacing.
			go.transform.localPosition = new Vector3(4*x, 0, 0);
		}
		return gameObject;
	}

	/// <summary>
	/// Collects childless objects depth first in child order, so the leaves of a built text come
	/// glyph by glyph in creation order. A root with no children is itself added.
	/// </summary>
	public static void FindLeaves(GameObject gameObject, List<GameObject> leaves) {
		if (gameObject.transform.childCount == 0) {
			leaves.Add(gameObject);
		} else {
			foreach (Transform child in gameObject.transform) {
				FindLeaves(child.gameObject, leaves);
			}
		}
	}
}

/// <summary>
/// Builds its text in Start and exposes the resulting faces through Pixels, which stays empty until
/// then. Requires a BoxCollider on the same object and a prefab that carries a FaceManager.
/// </summary>
public class CubeText : MonoBehaviour {
	public string Text;
	public FaceStatus Status;
	CubeString cubeString;
	GameObject textObject;
	public Backface BackfacePrefab;

	List<GameObject> pixels = new List<GameObject>();

	public List<GameObject> Pixels {
		get {
			return pixels;
		}
	}

	void Start() {
		BuildText();
	}

	void BuildText() {
		cubeString = new CubeString(Text);
		textObject = cubeString.CreateGameObject(CubeFont.Pixel);
		textObject.transform.parent = transform;
		textObject.transform.localPosition = Vector3.zero;
		textObject.transform.localRotation = Quaternion.identity;
		textObject.transform.localScale = Vector3.one;
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		collider.size = cubeString.Size;
		// Glyph cells are unit-sized around centres -1..1, so the first glyph starts at -1.5. For
		// "AB" the width is 7, and the centre 0.5*7-1.5 = 2 lies midway between -1.5 and 5.5.
		collider.center = new Vector3(0.5f*collider.size.x-1.5f, 0, 0);
		CubeString.FindLeaves(textObject, pixels);
		for (int x = 0; x < pixels.Count; ++x) {
			// Each face is flipped half a turn about its local x axis, given the configured
			// status, and moved to this object's layer.
			pixels[x].transform.Rotate(180f, 0, 0);
			pixels[x].GetComponent<FaceManager>().Status = Status;
			pixels[x].layer = gameObject.layer;
		}

	}

	/// <summary>
	/// Outlines a 3-by-5 box for each non-space character with the same advance rule as CubeString,
	/// so the layout shows in the editor before the text exists. west is the object's local right
	/// axis.
	/// </summary>
	void OnDrawGizmos() {
		int pos = 0;
		Vector3 west = transform.TransformDirection(Vector3.right);
		Vector3 north = 2.5f * transform.TransformDirection(Vector3.up);
		for (int x = 0; x < Text.Length; ++x) {
			if (Text[x] == ' ') {
				pos += 2;
			} else {
				Gizmos.DrawLine(transform.position + (pos-1.5f)*west + north, transform.position + (pos+1.5f)*west + north);
				Gizmos.DrawLine(transform.position + (pos-1.5f)*west - north, transform.position + (pos+1.5f)*west - north);
				Gizmos.DrawLine(transform.position + (pos-1.5f)*west + north, transform.position + (pos-1.5f)*west - north);
				Gizmos.DrawLine(transform.position + (pos+1.5f)*west + north, transform.position + (pos+1.5f)*west - north);
				pos += 4;
			}
		}
	}

	/// <summary>
	/// Matches CubeString.Size.x: four per character and two per space, less the trailing gap. An
	/// empty Text gives -1.
	/// </summary>
	public int Width() {
		int pos = 0;
		for (int x = 0; x < Text.Length; ++x) {
			if (Text[x] == ' ') {
				pos += 2;
			} else {
				pos += 4;
			}
		}
		return pos-1;
	}

	/// <summary>
	/// Hands each face to a new Backface placed at the face's position and facing the face's back,
	/// then destroys this object. The faces are reparented first so they outlive it. The collider
	/// is disabled at once because Destroy takes effect only after the current frame's updates.
	/// </summary>
	void Discard(Vector3 point) {
		GetComponent<Collider>().enabled = false;
		foreach (GameObject pixel in pixels) {
			Backface backface = GameObject.Instantiate(BackfacePrefab);
			backface.Epicenter = point;
			backface.transform.position = pixel.transform.position;
			backface.transform.rotation = Quaternion.LookRotation(pixel.transform.rotation * Vector3.back, pixel.transform.rotation * Vector3.down);
			pixel.transform.parent = backface.transform;
		}
		GameObject.Destroy(this.gameObject);
	}
}

/// <summary>
/// Animates the text's faces through their TransitionManager components on hover and click.
/// raycastHit is shared: Activate and Click store the pointer's hit on the collider, and Deactivate
/// reuses the last stored hit as its ripple origin.
/// </summary>
public class CubeTextButton : InteractiveObject {
	CubeText cubeText;
	public bool BumpTowardsCamera;
	public float BumpTime = 0.25f;
	public float BumpDistance = 5f;
	public float WaveTime = 0.01f;
	public float TimeNoise = 0.01f;
	RaycastHit raycastHit = new RaycastHit();

	// Use this for initialization
	void Start () {
		// Without a CubeText, the component removes itself.
		cubeText = GetComponent<CubeText>();
		if (!cubeText) {
			Destroy(this);
		}
	}
	
	override protected void Activate (Vector3 point) {
		// Re-casts the mouse ray against this collider to get a world-space hit point; the point
		// argument is not used. Faces bump by BumpDistance, either toward the camera from the
		// collider's centre in local space or along local forward.
		GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, float.PositiveInfinity);
		Vector3 direction;
		if (BumpTowardsCamera) {
			direction = transform.InverseTransformPoint(Camera.main.transform.position) - GetComponent<BoxCollider>().center;
			direction.Normalize();
		} else {
			direction = Vector3.forward;
		}
		direction *= BumpDistance;
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			TransitionManager manager = cubeText.Pixels[x].GetComponent<TransitionManager>();
			// Each face starts after a delay that grows with its world distance from the hit, so
			// the bump spreads as a ripple. With WaveTime 0.01, a face 20 units away waits 0.2 s
			// plus up to TimeNoise of jitter.
			Shift bump = manager.AddDelayedTransition<Shift>(WaveTime * (raycastHit.point - cubeText.Pixels[x].transform.position).magnitude + TimeNoise * UnityEngine.Random.value);
			bump.TotalSeconds = BumpTime;
			bump.Displacement = direction;
			bump.SetUnscaledTime();
		}
		SoundLibrary.PlayClip(gameObject, SoundLibrary.CubeTextMouseOver);
	}
	
	/// <summary>
	/// Applies the opposite displacement with the same timing rule, which undoes Activate's bump as
	/// long as the direction has not changed in between.
	/// </summary>
	override protected void Deactivate() {
		Vector3 direction;
		if (BumpTowardsCamera) {
			direction = GetComponent<Collider>().transform.InverseTransformPoint(Camera.main.transform.position) - GetComponent<BoxCollider>().center;
			direction.Normalize();
		} else {
			direction = Vector3.forward;
		}
		direction *= -BumpDistance;
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			TransitionManager manager = cubeText.Pixels[x].GetComponent<TransitionManager>();
			Shift bump = manager.AddDelayedTransition<Shift>(WaveTime * (raycastHit.point - cubeText.Pixels[x].transform.position).magnitude + TimeNoise * UnityEngine.Random.value);
			bump.TotalSeconds = BumpTime;
			bump.Displacement = direction;
			bump.SetUnscaledTime();
		}
	}

	/// <summary>
	/// Each face spins for 0.5 s after waiting 1 s, plus 0.05 s per unit of distance from the hit,
	/// plus up to 0.1 s of jitter. With no faces, no spin completes, so nothing destroys the
	/// button.
	/// </summary>
	override protected void Click (Vector3 point) {
		GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, float.PositiveInfinity);
		// Counts the spins still running; every completion handler shares and decrements this one
		// variable.
		int spinning = cubeText.Pixels.Count;
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			TransitionManager manager = cubeText.Pixels[x].GetComponent<TransitionManager>();
			Spin spin = manager.AddDelayedTransition<Spin>(1f + 0.05f * (raycastHit.point - cubeText.Pixels[x].transform.position).magnitude + 0.1f * UnityEngine.Random.value);
			spin.TotalSeconds = 0.5f;
			spin.SetUnscaledTime();
			// Whichever spin ends last destroys the button, as distance and jitter order them.
			spin.OnComplete += sender => { if (--spinning == 0) DestroyObject(sender); };
		}
		// With its collider off the button takes no more input, and it moves under the menu
		// manager's transform.
		GetComponent<Collider>().enabled = false;
		transform.parent = MenuManager.Instance.transform;
	}

	void DestroyObject(ManagedTransition sender) {
		GameObject.Destroy(this.gameObject);
	}
}

/// <summary>
/// Starts a simplex jiggle on every face while hovered and fades them all out on leave. Deactivate
/// walks the list built by the most recent Activate, so Activate must have run first.
/// </summary>
public class CubeTextButtonJiggle : InteractiveObject {
	CubeText cubeText;
	List<SimplexJiggle> jiggles;
	public float JiggleSpeed = 1;
	public float JiggleMagnitude = 5;

	void Start () {
		cubeText = GetComponent<CubeText>();
		if (!cubeText) {
			Destroy(this);
		}
	}

	override protected void Activate (Vector3 point) {
		jiggles = new List<SimplexJiggle>();
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			TransitionManager manager = cubeText.Pixels[x].GetComponent<TransitionManager>();
			SimplexJiggle jiggle = manager.AddTransition<SimplexJiggle>();
			jiggle.JiggleSpeed = JiggleSpeed;
			// The rest position is the face's position in this object's local space, taken at
			// hover time.
			jiggle.StationaryPosition = transform.InverseTransformPoint(manager.transform.position);
			jiggle.ChangeMagnitude(JiggleMagnitude, jiggle.FadeTime);
			jiggle.SetUnscaledTime();
			jiggles.Add(jiggle);
		}
	}

	override protected void Deactivate() {
		foreach (SimplexJiggle jiggle in jiggles) {
			jiggle.FadeOut();
		}
	}
}
/// <summary>
/// Flips every face in once, staggered along the Pixels order. It then re-enables this object's
/// collider and removes itself when the last face's flip ends.
/// </summary>
public class CubeTextFlipIn : MonoBehaviour {
	public int PixelsToDelay;
	CubeText cubeText;
	public MonoBehaviour NextFocus;
	public float FlipTime = 2f;
	public float SecondsPerPixel = 0.005f;
	public float TimeNoise = 0.1f;

	void Update () {
		cubeText = GetComponent<CubeText>();
		if (!cubeText) {
			Destroy(this);
			return;
		}
		// Faces are queued only in a frame where CubeText has already built them; afterwards this
		// component disables itself, so the flips are queued once.
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			GameObject pixel = cubeText.Pixels[x];
			TransitionManager manager = pixel.GetComponent<FaceManager>();
			if (!manager) {
				continue;
			}
			// Face x waits SecondsPerPixel*(PixelsToDelay+x) plus up to TimeNoise of jitter. With
			// the defaults and PixelsToDelay 0, face 10 waits 0.05 s plus up to 0.1 s.
			Spin flip = manager.AddDelayedTransition<Spin>(SecondsPerPixel * (PixelsToDelay + x) + TimeNoise * UnityEngine.Random.value);
			flip.TotalSeconds = FlipTime;
			flip.SetUnscaledTime();
			flip.f = ManagedTransition.SmoothFinish;
			// Only the last face in Pixels carries the completion handler.
			if (x == cubeText.Pixels.Count-1) {
				flip.OnComplete += this.PassFocus;
			}
		}
		if (cubeText.Pixels.Count > 0) {
			enabled = false;
		}
	}
	
	public void PassFocus(ManagedTransition sender) {
		if (GetComponent<Collider>()) {
			GetComponent<Collider>().enabled = true;
		}
		GameObject.Destroy(this);
	}
}

/// <summary>
/// Adds a pulsation to every face once, once CubeText has built them. Each face's phase comes from
/// its position along the line from the last face to the first.
/// </summary>
public class CubeTextSheen : MonoBehaviour {
	CubeText cubeText;
	public float Frequency = 1f;

	void Update() {
		cubeText = GetComponent<CubeText>();
		if (!cubeText) {
			Destroy(this);
			return;
		}
		if (cubeText.Pixels.Count == 0) {
			return;
		}
		Vector3 first = cubeText.Pixels[cubeText.Pixels.Count-1].transform.position;
		Vector3 vector = cubeText.Pixels[0].transform.position - first;
		for (int x = 0; x < cubeText.Pixels.Count; ++x) {
			GameObject pixel = cubeText.Pixels[x];
			Pulsation pulse = pixel.AddComponent<Pulsation>();
			pulse.SetStatus(FaceStatus.Hot);
			pulse.MaxIntensity = 0.75f;
			pulse.MinIntensity = 0.25f;
			// Projects the face onto that line, giving 0 at the last face and 1 at the first; a
			// face halfway between gets 0.5.
			pulse.Advance(Vector3.Dot(pixel.transform.position - first, vector) / vector.sqrMagnitude);
			pulse.ChangeFrequency(Frequency);
			pulse.ApplyToFace(pixel.GetComponent<FaceManager>());
		}
		if (cubeText.Pixels.Count > 0) {
			enabled = false;
		}
	}

}

/// <summary>
/// Target state for one CubeDigit cell: a grid position, plus a scale that is 1 when lit and 0 when
/// not.
/// </summary>
public class DigitPixel {
	int x;
	int y;
	int scale;
	public float Speed = 12f;

	public DigitPixel(int _x, int _y, int _scale) {
		x = _x;
		y = _y;
		scale = _scale;
	}

	public void Move(int X, int Y) {
		x = X;
		y = Y;
	}

	public void Activate() {
		scale = 1;
	}

	public void Deactivate() {
		scale = 0;
	}

	public bool IsActive() {
		return scale == 1;
	}

	public void Update(Transform transform, float dt) {
		// Each call closes the fraction Speed*dt of the remaining gap, so motion eases out. At
		// Speed 12 and dt 1/60, a fifth of the gap closes per frame. Lerp clamps the fraction at
		// 1, so when Speed*dt is 1 or more the face snaps to its target.
		transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(x,y,0), Speed * dt);
		transform.localScale = Vector3.Lerp(transform.localScale, scale * Vector3.one, Speed * dt);
	}
}
/// <summary>
/// Installs the font in Awake, with glyph z of the texture standing for the character ' '+z. A
/// second LoadFont throws when it assigns CubeFont.Pixel.
/// </summary>
public class LoadFont : MonoBehaviour {
	public Texture2D PixelFont;
	public GameObject Pixel;


	void Awake () {
		CubeFont.SetData(PixelFont, ' ');
		CubeFont.Pixel = Pixel;
	}

	void Start () {
	}

	void Update () {
	}
}
/// <summary>
/// Shows a short-lived text that fades in hot, cools to hidden, drifts back and turns slightly,
/// then destroys itself when the spin ends. Text, Depth and Scale must be set before Start, as
/// BackgroundMessage does.
/// </summary>
public class Message : TransitionManager {
	public string Text;
	CubeString cubeString;
	GameObject textObject;
	public float Depth = 50f;
	public float Scale = 2f;
	public float HotSeconds = 1f;
	public float CoolSeconds = 3f;

	List<GameObject> pixels = new List<GameObject>();
	
	public List<GameObject> Pixels {
		get {
			return pixels;
		}
	}
	
	void Start() {
		BuildText();

		// Slerping 5% of the way toward a random rotation gives a small twist. The starting pose
		// carries its inverse, and the spin rotates by twice the twist.
		Quaternion randomTwist = Quaternion.Slerp(Quaternion.identity, Random.rotationUniform, 0.05f);
		transform.localPosition = Depth * Vector3.forward;
		transform.localRotation = Quaternion.Inverse(randomTwist) * Quaternion.AngleAxis(180, Vector3.right);
		// Shifts the text left by its scaled half-width less the first glyph's 1.5 offset, which
		// centres it: for "AB" at Scale 2, that is 2*(3.5-1.5) = 4 units.
		textObject.transform.localPosition = Scale * (cubeString.Size.x / 2f - 1.5f) * Vector3.left;
		textObject.transform.localScale = Scale * Vector3.one;

		TimedFade FadeIn = gameObject.AddComponent<TimedFade>();
		FadeIn.SetStatus(FaceStatus.Hot);
		FadeIn.TotalSeconds = HotSeconds;

		TimedFade FadeOut = gameObject.AddComponent<TimedFade>();
		FadeOut.FadeShape = ManagedTransition.Linear;
		FadeOut.SetStatus(FaceStatus.Hidden);
		FadeOut.TotalSeconds = CoolSeconds;
		// Setting the fade-out back by HotSeconds delays it until the fade-in ends.
		FadeOut.Advance(-HotSeconds);

		Shift moveBack = AddTransition<Shift>();
		moveBack.Displacement = 10 * Vector3.forward;
		moveBack.TotalSeconds = HotSeconds + CoolSeconds;

		Spin spin = AddTransition<Spin>();
		spin.Rotation = randomTwist * randomTwist;
		spin.TotalSeconds = HotSeconds + CoolSeconds;
		spin.OnComplete += this.DestroyObject;
		foreach (GameObject pixel in pixels) {
			FaceManager face = pixel.GetComponent<FaceManager>();
			face.Status = FaceStatus.Hidden;
			FadeIn.ApplyToFace(face);
			FadeOut.ApplyToFace(face);
		}
	}

	void BuildText() {
		cubeString = new CubeString(Text);
		textObject = cubeString.CreateGameObject(CubeFont.Pixel);
		textObject.transform.parent = transform;
		textObject.transform.localPosition = Vector3.zero;
		textObject.transform.localRotation = Quaternion.identity;
		textObject.transform.localScale = Vector3.one;
		CubeString.FindLeaves(textObject, pixels);
	}

	/// <summary>
	/// Scales text inversely to its length, so five characters give Scale 4. Empty text creates
	/// nothing.
	/// </summary>
	public static void BackgroundMessage(string text) {
		if (text.Length == 0) {
			return;
		}
		GameObject go = new GameObject(text);
		go.transform.parent = Camera.main.transform;
		Message message = go.AddComponent<Message>();
		message.Text = text;
		message.Depth = 60f;
		message.Scale = 20f / text.Length;
	}

	void DestroyObject(ManagedTransition sender) {
		GameObject.Destroy(this.gameObject);
	}
}
