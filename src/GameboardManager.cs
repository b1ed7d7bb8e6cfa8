using UnityEngine;

/// <summary>
/// Holds the one gameboard in play; a new one dismisses the one before.
/// </summary>
public static class GameboardManager {
	static ManagedGameboard gameboard;

	public static void ChangeGameboard (ManagedGameboard board) {
		if (gameboard) gameboard.Dismiss ();
		gameboard = board;
	}

	public static GameObject GetGameboard () {
		return gameboard.gameObject;
	}
}
