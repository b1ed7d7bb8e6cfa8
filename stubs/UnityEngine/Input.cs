// Stand-in for the Unity engine (not Unity's code): time, and the keyboard, mouse and screen as the
// host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode { None, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode> (), heldBefore = new HashSet<KeyCode> ();
		static bool buttonBefore;
		static Vector3 motion;

		public static Vector3 mousePosition { get; internal set; }
		internal static bool mouseButton;

		internal static void Hold (params KeyCode[] keys) { held = new HashSet<KeyCode> (keys); }

		internal static void Move (float x, float y, float scroll) { motion = new Vector3 (x, y, scroll); }

		/// <summary>What was held this frame is what the next frame compares with.</summary>
		internal static void EndFrame () {
			heldBefore = new HashSet<KeyCode> (held);
			buttonBefore = mouseButton;
			motion = Vector3.zero;
		}

		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return held.Contains (key) && !heldBefore.Contains (key); }
		public static bool anyKey { get { return held.Count > 0 || mouseButton; } }
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseButton && !buttonBefore; }

		/// <summary>"Mouse X", "Mouse Y" and "Mouse ScrollWheel": this frame's motion.</summary>
		public static float GetAxis (string axisName) {
			switch (axisName) {
			case "Mouse X": return motion.x;
			case "Mouse Y": return motion.y;
			case "Mouse ScrollWheel": return motion.z;
			default: return 0;
			}
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}
}
