/*
 * Stand-in for Unity's audio: AudioSource, AudioListener, AudioRolloffMode. No sound is made;
 * a source counts as playing from Play until Stop, or, unless it loops, until its clip's length
 * has passed on the scaled clock (Time.time). Without a clip it does not play.
 */

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop;
		public float volume = 1f;
		public float minDistance = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		bool on;
		float start;

		public bool isPlaying
		{
			get { return on && clip != null && (loop || Time.time - start < clip.length); }
		}

		public void Play()
		{
			on = true;
			start = Time.time;
		}

		public void Stop() { on = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
