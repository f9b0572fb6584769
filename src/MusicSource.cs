using UnityEngine;

/// <summary>
/// Keeps this object's AudioSource switched on or off in line with the Data.MusicOn setting,
/// fetching and caching the component the first time it is needed.
/// </summary>
public class MusicSource : MonoBehaviour
{
    AudioSource audio;

    void OnEnable()
    {
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
        audio.enabled = Data.MusicOn;
    }

    /// <summary>
    /// Call after the music setting changes, so the source picks up the new value while the object
    /// stays enabled.
    /// </summary>
    public void Changed()
    {
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
        audio.enabled = Data.MusicOn;
    }

    /// <summary>
    /// Silences the source whatever the setting is; a later Changed or OnEnable switches it back on
    /// if music is on.
    /// </summary>
    public void Disable()
    {
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
        audio.enabled = false;
    }
}
