/*
 * These tests load development scenes with Play.Load, drive them with typed commands, and then
 * read the result. They read it from the log that Play.Log captures, from the state string, or
 * from the poses of the scene's objects. The axes scene's log is parsed back into Axes values, so
 * its lines can be compared with Axes arithmetic.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The development scenes whose code computes a result, run from their start.
/// </summary>
public class DevSceneTests {
	static Axes Logged (string line) {
		// Each checked log line holds three space-separated axis codes, such as "1 2 3".
		int[] a = Array.ConvertAll (line.Split (' '), int.Parse);
		return new Axes (a [0], a [1], a [2]);
	}

	[Fact]
	public void Axes_LogsTheAxesTheirInverseAndProduct_AndLTurnsThem () {
		DevStage stage = null;
		string[] log = Play.Log (() => {
			stage = Play.Load<DevStage> ("axes", 5);
			stage.Run ("wait 0.02");
			stage.Run ("hold L 0.02");
		}).Split (Environment.NewLine);
		Axes axes = Logged (log [0]);
		Assert.Equal (axes.Inverse (), Logged (log [1]));
		Assert.Contains (log [2], new[] { "(0.0, 0.0, 0.0, 1.0)", "(0.0, 0.0, 0.0, -1.0)" });
		Assert.Equal ("1 2 3", log [3]);
		Play.Near (axes.Q * Vector3.forward, stage.Subject.transform.rotation * Vector3.forward);
		// Splitting on the trailing newline leaves an empty last element, so Length − 2 is the
		// last logged line. It is the axes turned by L.
		Assert.Equal (axes * new Axes (1, 3, -2), Logged (log [log.Length - 2]));
	}

	[Fact]
	public void Glide_LandsTheCubeOnTheEndObjectsPose () {
		DevStage stage = Play.Load<DevStage> ("glide");
		stage.Run ("hold X 0.01");
		Assert.Contains ("gliding", stage.State ());
		// 1.2 s is long enough for the glide to finish and remove its Glide component.
		stage.Run ("wait 1.2");
		GameObject cube = GameObject.Find ("Cube(Clone)");
		Assert.Null (cube.GetComponent<Glide> ());
		Play.Near (stage.Subject.transform.position, cube.transform.position);
		Play.Near (stage.Subject.transform.rotation * Vector3.forward, cube.transform.rotation * Vector3.forward);
		// The cube must also end upright, not only pointing where the end object points.
		Play.Near (Vector3.up, cube.transform.rotation * Vector3.up);
	}

	[Fact]
	public void Stack_AddsAFaceEveryHalfSecond_EachSlidingToTheNextPlace () {
		DevStage stage = Play.Load<DevStage> ("stack");
		stage.Run ("wait 2.2");
		Assert.Equal (4, stage.Other.transform.childCount);
		// Only the first three faces are checked, as those have reached their places one unit
		// apart up the stack.
		for (int i = 0; i < 3; i++) Play.Near (i * Vector3.up, Play.Child (stage.Other.transform, i).localPosition);
	}

	[Fact]
	public void Substack_SlidesTheSegmentToStandAfterTheOther () {
		DevStage stage = Play.Load<DevStage> ("substack");
		stage.Run ("wait 1");
		// The first segment holds two faces, one unit apart.
		Play.Near (2 * Vector3.up, GameObject.Find ("Second Segment").transform.localPosition);
	}

	[Fact]
	public void Tumble_TurnsAndDriftsTheObject () {
		DevStage stage = Play.Load<DevStage> ("tumble");
		Transform t = stage.Subject.transform;
		Vector3 start = t.localPosition, forward = t.localRotation * Vector3.forward, up = t.localRotation * Vector3.up;
		stage.Run ("wait 1");
		Assert.True (Vector3.Distance (start, t.localPosition) > 0.01f);
		// The two changes are summed, so a turn about any axis, which moves forward, up or both,
		// passes.
		Assert.True (Vector3.Distance (forward, t.localRotation * Vector3.forward) + Vector3.Distance (up, t.localRotation * Vector3.up) > 0.01f);
	}
}
