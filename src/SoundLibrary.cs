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
	/// Plays the clip from an AudioSource on an object of its own at the target's position, so the
	/// target keeps only its own sources; the object goes once the clip has played.
	/// </summary>
	public static AudioSource PlayClip (GameObject target, AudioClip clip) {
		GameObject player = new GameObject (clip.name);
		player.transform.position = target.transform.position;
		AudioSource source = player.AddComponent<AudioSource> ();
		source.clip = clip;
		source.Play ();
		player.AddComponent<OneShot> ();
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

/// <summary>
/// Destroys its object once its AudioSource has played the clip through, at the pitch that the
/// caller gave it.
/// </summary>
public class OneShot : MonoBehaviour {
	float played;

	void Update () {
		AudioSource source = GetComponent<AudioSource> ();
		played += source.pitch * Time.unscaledDeltaTime;
		if (played >= source.clip.length) Destroy (gameObject);
	}
}
