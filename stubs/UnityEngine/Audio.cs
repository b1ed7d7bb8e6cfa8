// Stand-in for the Unity engine (not Unity's code): blank sound clips and sources that hold their
// settings. Nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }

		/// <summary>Seconds.</summary>
		public float length { get { return (float)samples / frequency; } }

		/// <summary>A blank clip of the given length in samples.</summary>
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		public int timeSamples;
		bool playing;

		public void Play () { playing = clip != null; }
	}
}
