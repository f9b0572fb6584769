// Stand-in for Unity's AudioSource and AudioClip: plain state, no sound. A source plays from Play until
// Stop or Pause, or until its clip (when it has a length) has run out, counted in unscaled time as real
// audio is. A disabled or inactive source does not play. PlayOneShot calls are kept in oneShots.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		// The only way Unity's scripts make a clip; its length is lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		// Not Unity's: every clip given to PlayOneShot while the source could play, in order.
		public List<AudioClip> oneShots = new List<AudioClip>();

		bool playing, paused;
		float startedAt, pausedAfter;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused || !isActiveAndEnabled)
					return false;
				bool ends = !loop && clip != null && clip.length > 0f;
				return !ends || Time.unscaledTime - startedAt < clip.length;
			}
		}

		public void Play()
		{
			if (!isActiveAndEnabled)
				return;
			playing = true;
			paused = false;
			startedAt = Time.unscaledTime;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			paused = true;
			pausedAfter = Time.unscaledTime - startedAt;
		}

		public void UnPause()
		{
			if (!paused)
				return;
			paused = false;
			startedAt = Time.unscaledTime - pausedAfter;
		}

		public void Stop()
		{
			playing = paused = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (isActiveAndEnabled)
				oneShots.Add(clip);
		}
	}
}
