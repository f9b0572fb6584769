using UnityEngine;
using System.Collections;

/// <summary>
/// Sound effects of the scene: one-shot effects by SoundType, and one looping ambient sound that a
/// new one replaces, on the scene's "Ambient" source (the one bullet time mutes) where there is
/// one, else on its own. Both play only with Data.FxOn. Clips are set in Sounds and Ambients, in the
/// order of their enums; a missing clip is not played. When no object holds one, the first use of
/// Instance creates it for the current scene.
/// The Fade… coroutines change any AudioSource over a duration in real time (bullet time does not
/// slow them); callers start them with StartCoroutine.
/// </summary>
public class SFX : MonoBehaviour
{
	public enum SoundType
	{
		IMPACT_1,
		IMPACT_2,
		IMPACT_3,
		IMPACT_FINAL,
		FEMALE_SCREAM,
		RADIO_POLICE,
		HOLD_BREATH,
		BULLET_TIME
	}

	public enum AmbientSound
	{
		CITY,
		RAIN,
		NIGHT,
		TOP_BUILDING
	}

	private static SFX instance;

	public static SFX Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<SFX>();
			}
			if (instance == null)
			{
				instance = new GameObject("SFX").AddComponent<SFX>();
			}
			return instance;
		}
	}

	public AudioClip[] Sounds = new AudioClip[0];
	public AudioClip[] Ambients = new AudioClip[0];

	private AudioSource soundsSource;
	private AudioSource ambientSource;

	void Awake()
	{
		instance = this;
		soundsSource = gameObject.AddComponent<AudioSource>();
		GameObject ambient = GameObject.FindGameObjectWithTag("Ambient");
		ambientSource = ambient ? ambient.GetComponent<AudioSource>() : gameObject.AddComponent<AudioSource>();
		ambientSource.loop = true;
	}

	public void PlaySound(SoundType sound)
	{
		AudioClip clip = ClipAt(Sounds, (int)sound);
		if (!Data.FxOn || clip == null)
		{
			return;
		}
		soundsSource.PlayOneShot(clip);
	}

	/// <summary>
	/// Replaces the ambient sound. With effects off the new one is kept but not started.
	/// </summary>
	public void PlayAmbient(AmbientSound ambient)
	{
		ambientSource.Stop();
		ambientSource.clip = ClipAt(Ambients, (int)ambient);
		if (Data.FxOn && ambientSource.clip != null)
		{
			ambientSource.Play();
		}
	}

	/// <summary>
	/// Stops the effects being played and the ambient sound.
	/// </summary>
	public void StopSFX()
	{
		soundsSource.Stop();
		ambientSource.Stop();
	}

	/// <summary>
	/// Starts the source from silence and raises its volume to targetVolume.
	/// </summary>
	public IEnumerator FadeSourceToPlay(AudioSource source, float duration, float targetVolume)
	{
		source.volume = 0f;
		source.Play();
		yield return FadeVolume(source, duration, targetVolume);
	}

	/// <summary>
	/// Lowers the volume to silence, then pauses the source.
	/// </summary>
	public IEnumerator FadeSourceToPause(AudioSource source, float duration)
	{
		yield return FadeVolume(source, duration, 0f);
		source.Pause();
	}

	/// <summary>
	/// Resumes a paused source from silence and raises its volume to targetVolume.
	/// </summary>
	public IEnumerator FadeSourceToUnpause(AudioSource source, float duration, float targetVolume)
	{
		source.volume = 0f;
		source.UnPause();
		yield return FadeVolume(source, duration, targetVolume);
	}

	public IEnumerator FadeSourceToVolume(AudioSource source, float duration, float targetVolume)
	{
		yield return FadeVolume(source, duration, targetVolume);
	}

	public IEnumerator FadeToPitch(AudioSource source, float duration, float targetPitch)
	{
		return Fade(source.pitch, targetPitch, duration, value => source.pitch = value);
	}

	IEnumerator FadeVolume(AudioSource source, float duration, float targetVolume)
	{
		return Fade(source.volume, targetVolume, duration, value => source.volume = value);
	}

	// From one value to another over duration seconds of real time, one step a frame.
	static IEnumerator Fade(float from, float to, float duration, System.Action<float> set)
	{
		float time = 0f;
		while (time < duration)
		{
			yield return null;
			time += Time.unscaledDeltaTime;
			set(Mathf.Lerp(from, to, time / duration));
		}
		set(to);
	}

	static AudioClip ClipAt(AudioClip[] clips, int index)
	{
		return index < clips.Length ? clips[index] : null;
	}
}
