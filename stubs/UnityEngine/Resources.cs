// Stand-in for the Unity engine (not Unity's code): the resources that the host registered, and
// player preferences kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		/// <summary>What the host registered under that path, or null.</summary>
		public static Object Load (string path) {
			Object asset;
			return assets.TryGetValue (path, out asset) ? asset : null;
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs = new Dictionary<string, int> ();

		public static void SetInt (string key, int value) { prefs [key] = value; }
		public static bool HasKey (string key) { return prefs.ContainsKey (key); }
		public static void DeleteAll () { prefs.Clear (); }
	}
}
