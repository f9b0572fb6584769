/*
 * Mirrors this component's enabled state onto OtherItem, activating or deactivating it; with
 * OnlyForIOS set, only iPhone and macOS players do this.
 */
using UnityEngine;

public class EnableIfIAmEnabled : MonoBehaviour {

	public GameObject OtherItem;
	public bool OnlyForIOS;

	void OnEnable()
	{
		if (OnlyForIOS && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
			return;

		OtherItem.SetActive(true);
	}

	void OnDisable()
	{
		if (OnlyForIOS && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
			return;

		OtherItem.SetActive(false);
	}
}
