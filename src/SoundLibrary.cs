using UnityEngine;

/// <summary>
/// The game's clips, handed in by the scene, and the way they are played.
/// </summary>
public class SoundLibrary : MonoBehaviour {
	public AudioClip FlameSound, CubeBreakSound, FreezeSound, CubePopSound,
		MoveSound, GroundSound, DropSound, CubeTextMouseOverSound;

	public static AudioClip Flame, CubeBreak, Freeze, CubePop, Move, Ground, Drop, CubeTextMouseOver;

	void Awake () {
		Flame = FlameSound;
		CubeBreak = CubeBreakSound;
		Freeze = FreezeSound;
		CubePop = CubePopSound;
		Move = MoveSound;
		Ground = GroundSound;
		Drop = DropSound;
		CubeTextMouseOver = CubeTextMouseOverSound;
	}

	/// <summary>
	/// Plays the clip from a new AudioSource on the object.
	/// </summary>
	public static AudioSource PlayClip (GameObject target, AudioClip clip) {
		AudioSource source = target.AddComponent<AudioSource> ();
		source.clip = clip;
		source.Play ();
		return source;
	}

	static readonly int[] arpeggio = { 0, 4, 7 };

	/// <summary>
	/// The pitch of the n-th note of a rising major arpeggio; 1 for n = 0.
	/// </summary>
	public static float MajorChord (int n) {
		int octave = Mathf.FloorToInt (n / 3f);
		return Mathf.Pow (2, octave + arpeggio [n - 3 * octave] / 12f);
	}
}
