using UnityEngine;

/// <summary>
/// The menu click sounds, played by the managers on the same object: Click1Sound to close or go
/// on, Click2Sound to open a panel or buy.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
	public AudioClip Click1Sound;
	public AudioClip Click2Sound;
}
