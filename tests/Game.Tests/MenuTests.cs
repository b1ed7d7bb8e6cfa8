/*
 * These tests run the menu scene and check the pieces it is built from. Counts of lit font pixels
 * are compared with the faces the text classes build. Button hover and click, the background
 * message and the digit morph are driven through typed commands and timed waits. Face effects are
 * stepped by single Host frames, and Hermite curves are checked at their ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene, run from its start on typed commands, and the text, faces and curves it is
/// made of.
/// </summary>
public class MenuTests {
	/// <summary>
	/// Each lit pixel of a glyph becomes one face, so this sum is the face count expected for the
	/// text.
	/// </summary>
	static int Lit (string text) {
		int lit = 0;
		foreach (char c in text) {
			foreach (bool pixel in CubeFont.GetChar (c)) lit += pixel ? 1 : 0;
		}
		return lit;
	}

	[Fact]
	public void Buttons_AreBuiltFromTheFont_FlipIn_AndAnswerThePointer () {
		MenuStage stage = Play.Load<MenuStage> ("menu");
		stage.Run ("wait 0.02");
		CubeText play = stage.Buttons [0], help = stage.Buttons [1];
		Assert.Equal (Lit ("PLAY"), play.Pixels.Count);
		// Pixels start turned away and the collider is off until the flip-in ends. Clicks cannot
		// land during the animation.
		Play.Near (Vector3.back, play.Pixels [0].transform.rotation * Vector3.forward);
		Assert.False (play.GetComponent<Collider> ().enabled);
		stage.Run ("wait 3");
		foreach (GameObject pixel in play.Pixels) Play.Near (Vector3.forward, pixel.transform.rotation * Vector3.forward);
		Assert.True (play.GetComponent<Collider> ().enabled);

		// The pointer over Play pushes it out by about 5 units. Moving away brings it back to 0.
		stage.Run ("point 400 405");
		stage.Run ("wait 0.5");
		Assert.Equal (5, MenuStage.Moved (play), 3);
		stage.Run ("point 10 10");
		stage.Run ("wait 0.5");
		Assert.Equal (0, MenuStage.Moved (play), 3);

		stage.Run ("point 400 300");
		stage.Run ("wait 0.5");
		// Help has moved some but less than a unit by the time of this check.
		Assert.InRange (MenuStage.Moved (help), 0.01f, 1);
		stage.Run ("point 10 10");
		stage.Run ("wait 1");
		Assert.Equal (0, MenuStage.Moved (help), 3);
	}

	[Fact]
	public void Click_DismissesTheMenu_AndBringsTheLogoAndTheMenuCamera () {
		MenuStage stage = Play.Load<MenuStage> ("menu");
		stage.Run ("wait 3");
		List<GameObject> faces = new List<GameObject> (stage.Buttons [1].Pixels);
		faces.AddRange (stage.Buttons [2].Pixels);
		List<Vector3> before = faces.ConvertAll (face => face.transform.position);
		stage.Run ("point 400 405");
		// Clicking Play destroys the other two buttons at once and disables Play's collider. Their
		// faces survive the destruction under Backface effects, Flutter for the first face of Help
		// and Explode for the last face of the third button.
		stage.Run ("click");
		Assert.True (stage.Buttons [1] == null && stage.Buttons [2] == null);
		Assert.False (stage.Buttons [0].GetComponent<Collider> ().enabled);
		Assert.IsType<Flutter> (faces [0].transform.parent.GetComponent<Backface> ());
		Assert.IsType<Explode> (faces [faces.Count - 1].transform.parent.GetComponent<Backface> ());
		stage.Run ("wait 1.5");
		for (int i = 0; i < faces.Count; i++) {
			Assert.True (Vector3.Distance (before [i], faces [i].transform.position) > 0.05f);
		}
		stage.Run ("wait 3");
		// About 4.5 s after the click, Play and every face taken from the other buttons are gone.
		Assert.True (stage.Buttons [0] == null && faces.TrueForAll (face => face == null));

		stage.Run ("wait 1");
		GameObject logo = GameObject.Find ("Logo(Clone)");
		List<GameObject> slots = new List<GameObject> ();
		// The logo's first child holds the slots, one leaf per lit pixel of "CUBE". Each cube must
		// have settled on one of them, with its Glide removed.
		CubeString.FindLeaves (Play.Child (logo.transform, 0).gameObject, slots);
		Assert.Equal (Lit ("CUBE"), slots.Count);
		int cubes = 0;
		foreach (Transform child in logo.transform) {
			if (!child.GetComponent<CubeManager> ()) continue;
			cubes++;
			Assert.Null (child.GetComponent<Glide> ());
			Assert.Contains (slots, slot => Vector3.Distance (slot.transform.position, child.position) < 1e-3f);
		}
		Assert.Equal (slots.Count, cubes);

		Vector3 offset = new Vector3 (4.2f, -0.5f, -10.2f);
		Play.Near (stage.Board.transform.position + offset, stage.Camera.transform.position);
		Play.Near (-offset.normalized, stage.Camera.transform.rotation * Vector3.forward);
	}

	[Fact]
	public void BackgroundMessage_IsBuiltInCubes_GlowsDriftsBackFadesAndGoes () {
		MenuStage stage = Play.Load<MenuStage> ("menu");
		stage.Run ("message HI");
		Message message = GameObject.Find ("HI").GetComponent<Message> ();
		Assert.Equal (Lit ("HI"), message.Pixels.Count);
		// The message starts 60 units deep.
		Assert.Equal (60, message.transform.localPosition.z, 1);
		stage.Run ("wait 1.1");
		FaceManager face = message.Pixels [0].GetComponent<FaceManager> ();
		Assert.Equal (FaceStatus.Hot, face.Status);
		stage.Run ("wait 2");
		// By 3.1 s it glows hot, has drifted back to between 65 and 70, and is partly transparent.
		// By 4.1 s it is destroyed.
		Assert.InRange (message.transform.localPosition.z, 65, 70);
		Assert.InRange (face.GetComponent<Renderer> ().materials [0].color.a, 0.01f, 0.5f);
		stage.Run ("wait 1");
		Assert.True (message == null);
	}

	[Fact]
	public void Digit_MorphsByMovingItsLitFaces () {
		MenuStage stage = Play.Load<MenuStage> ("menu");
		List<Transform> faces = new List<Transform> ();
		foreach (Transform face in stage.DigitObject.transform) faces.Add (face);
		foreach (char digit in "71") {
			stage.Run ("digit " + digit);
			stage.Run ("wait 1");
			bool[,] glyph = CubeFont.GetChar (digit);
			string rows = "";
			// Rows are written top first, from y = 4 down to 0, with '#' for lit, '.' for unlit
			// and '/' between rows. This is the format DigitCells is compared in.
			for (int y = 4; y >= 0; y--) {
				for (int x = 0; x < 3; x++) rows += glyph [x, y] ? "#" : ".";
				rows += y > 0 ? "/" : "";
			}
			Assert.Equal (rows, stage.DigitCells ());
		}
		List<Transform> after = new List<Transform> ();
		foreach (Transform face in stage.DigitObject.transform) after.Add (face);
		// The morph reuses the same face objects in the same order, moving them rather than
		// building new ones.
		Assert.Equal (faces, after);
	}

	[Fact]
	public void CubeString_SpacesHalfWidthInTextAndSizeButFullWidthInTargets () {
		Play.Load<MenuStage> ("menu");
		CubeString text = new CubeString ("A B");
		// Glyphs step 4 units in targets. In text a space takes half of that: A at 0, space 2, B
		// at 4 + 2 = 6, so the width is 6 + 3 = 9.
		Play.Near (new Vector3 (9, 5, 1), text.Size);
		GameObject built = text.CreateGameObject (CubeFont.Pixel);
		Assert.Equal (2, built.transform.childCount);
		Play.Near (new Vector3 (6, 0, 0), Play.Child (built.transform, 1).localPosition);
		GameObject targets = text.CreateEmptyGameObject ();
		// The built text has no object for the space. The targets do, so B sits at 0 + 4 + 4 = 8.
		Assert.Equal (3, targets.transform.childCount);
		Play.Near (new Vector3 (8, 0, 0), Play.Child (targets.transform, 2).localPosition);
		CubeText cubeText = new GameObject ("Text").AddComponent<CubeText> ();
		cubeText.Text = "A B";
		Assert.Equal (9, cubeText.Width ());
	}

	[Fact]
	public void CubeFont_ReadsGlyphsFromTheTexture () {
		Play.Load<MenuStage> ("menu");
		bool[,] dash = CubeFont.GetChar ('-');
		for (int x = 0; x < 3; x++) {
			// The dash lights only the middle row, y = 2, across all three columns.
			for (int y = 0; y < 5; y++) Assert.Equal (y == 2, dash [x, y]);
		}
		// '[' falls outside the characters the font indexes, and the lookup throws.
		Assert.Throws<System.IndexOutOfRangeException> (() => CubeFont.GetChar ('['));
	}

	[Fact]
	public void FaceManager_BlendsItsEffects_AndCompletingOneDropsThoseBefore () {
		Play.Load<MenuStage> ("menu");
		FaceManager face = Object.Instantiate (Assets.Face).GetComponent<FaceManager> ();
		Manual hot = face.AddEffect<Manual> ();
		hot.SetStatus (FaceStatus.Hot);
		hot.State = 0.5f;
		Host.Frame (Stage.FrameSeconds);
		Renderer renderer = face.GetComponent<Renderer> ();
		// At state 0.5 the Hot effect blends the hidden and hot colours halfway.
		Assert.Equal (Color.Lerp (face.HiddenFace.color, face.HotFace.color, 0.5f), renderer.materials [0].color);
		Manual ground = face.AddEffect<Manual> ();
		ground.SetStatus (FaceStatus.Ground);
		ground.State = 1;
		Assert.Equal (FaceStatus.Ground, face.EventualStatus);
		// Completing the later Ground effect drops the Hot effect added before it, leaving only
		// the ground material.
		face.CompleteEffect (ground);
		Host.Frame (Stage.FrameSeconds);
		Assert.Equal (FaceStatus.Ground, face.Status);
		Assert.Equal (new[] { face.GroundFace }, renderer.materials);
		Assert.Contains ("does not affect", Play.Log (() => face.CompleteEffect (hot)));
		Assert.Equal (FaceStatus.Hot, face.Status);
		// A face given another's status no longer hears from the effects it had.
		Manual stale = face.gameObject.AddComponent<Manual> ();
		stale.SetStatus (FaceStatus.Ghost);
		stale.ApplyToFace (face);
		FaceManager other = Object.Instantiate (Assets.Face).GetComponent<FaceManager> ();
		other.Status = FaceStatus.Ground;
		// CloneStatus writes other's Ground onto face. After that, stale's completion no longer
		// changes face.
		other.CloneStatus (face);
		stale.Complete ();
		Assert.Equal (FaceStatus.Ground, face.Status);
	}

	[Fact]
	public void HermiteCurves_MeetTheirEndsAndTangents () {
		Vector3 p0 = new Vector3 (1, 2, 3), p1 = new Vector3 (4, -2, 0), v0 = new Vector3 (0, 5, 0), v1 = new Vector3 (1, 0, 2);
		CubicHermite cubic = new CubicHermite (p0, v0, p1, v1);
		Play.Near (p0, cubic.InterpolatePosition (0));
		Play.Near (p1, cubic.InterpolatePosition (1));
		Play.Near (v0, cubic.InterpolateVelocity (0));
		Play.Near (v1, cubic.InterpolateVelocity (1));
		// Over a step of 1e-3, the change in velocity should be about 1e-3 times the acceleration
		// there.
		Play.Near (cubic.InterpolateVelocity (0.5f) - cubic.InterpolateVelocity (0.5f - 1e-3f), 1e-3f * cubic.InterpolateAcceleration (0.5f), 1e-3f);
		// A straight path from 0 to 3 with tangent 3 at both ends has arc length 3.
		Assert.Equal (3, new CubicHermite (Vector3.zero, 3 * Vector3.right, 3 * Vector3.right, 3 * Vector3.right).ArcLengthQuadrature (), 4);

		Quaternion r0 = Quaternion.AngleAxis (30, Vector3.up), r1 = Quaternion.AngleAxis (-60, Vector3.right);
		QuinticHermite quintic = new QuinticHermite (p0, r0, p1, r1);
		Play.Near (p0, quintic.InterpolatePosition (0));
		Play.Near (p1, quintic.InterpolatePosition (1));
		// The quintic leaves along each end rotation's forward at speed 20, with acceleration 400
		// along its up.
		Play.Near (20 * (r0 * Vector3.forward), quintic.InterpolateVelocity (0));
		Play.Near (20 * (r1 * Vector3.forward), quintic.InterpolateVelocity (1));
		Play.Near (400 * (r0 * Vector3.up), quintic.InterpolateAcceleration (0), 1e-2f);
		Play.Near (400 * (r1 * Vector3.up), quintic.InterpolateAcceleration (1), 1e-2f);
	}
}
