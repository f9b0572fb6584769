/*
 * Types a Text's initial content one character every 0.05 seconds, then enables an optional start
 * button half a second after the last character.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroTextAnimation : MonoBehaviour {

	string myString;
	Text myText;

	public bool Forced;
	public Button StartButton;
	static string lastLevelPlayedName = string.Empty;

	void Start () {
		if (StartButton) {
			// The button is locked during typing only for a new scene or when Forced. Replaying
			// the same scene leaves it usable and reports a retry.
			if (SceneManager.GetSceneAt (0).name != lastLevelPlayedName || Forced) {
				lastLevelPlayedName = SceneManager.GetSceneAt (0).name;
				StartButton.interactable = false;
			} else {
				FlurryManager.Instance.UnIntentoMas();
			}
		}

		myText = GetComponent<Text>();
		myString = myText.text;
		myText.text = string.Empty;
		InvokeRepeating("NextChar", 0, 0.05f);
	}

	void NextChar () {
		myText.text += myString[myText.text.Length];
		if (myText.text.Length == myString.Length) {
			CancelInvoke();
			Invoke("ActivateStartButton", 0.5f);
		}
	}

	void ActivateStartButton() {
		if (StartButton) {
			StartButton.interactable = true;
		}

	}
}
