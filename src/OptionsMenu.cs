using UnityEngine;

/// <summary>
/// The menu click sounds, played by the managers on the same object: Click1Sound to close or go
/// on, Click2Sound to open a panel or buy. The options buttons turn the saved music, effects and
/// notifications settings on or off.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
	public AudioClip Click1Sound;
	public AudioClip Click2Sound;

	public void MusicButton()
	{
		Data.MusicOn = !Data.MusicOn;
		FindObjectOfType<MusicSource>().Changed();
		GetComponent<AudioSource>().PlayOneShot(Click1Sound);
	}

	public void FxButton()
	{
		Data.FxOn = !Data.FxOn;
		GetComponent<AudioSource>().PlayOneShot(Click1Sound);
	}

	public void NotificationsButton()
	{
		Data.ShowNotifications = !Data.ShowNotifications;
		GetComponent<AudioSource>().PlayOneShot(Click1Sound);
	}
}
