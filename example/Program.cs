using System;
using System.Globalization;

/// <summary>
/// Starts a scene of the game and runs it on commands typed on standard input, one a line.
/// </summary>
public static class Program {
	public static int Main (string[] args) {
		int seed = 0;
		string name = null;
		for (int i = 0; i < args.Length; i++) {
			if (args [i] == "--seed" && i + 1 < args.Length) seed = int.Parse (args [++i], CultureInfo.InvariantCulture);
			else name = args [i];
		}
		if (Array.IndexOf (Stage.Names, name) < 0) {
			Console.Error.WriteLine ("usage: Example <" + string.Join ("|", Stage.Names) + "> [--seed N] < commands");
			return 2;
		}
		Stage stage = Stage.Load (name, seed);
		Console.WriteLine (stage.State ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Console.WriteLine (stage.Run (line));
		}
		return 0;
	}
}
