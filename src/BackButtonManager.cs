using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Routes the device back key: the newest window back button first, then the screen back button,
/// otherwise the quit screen.
/// </summary>
public class BackButtonManager : MonoBehaviour {
	public static bool blockBackButton = false; 
	public static Button BackButton = null;
	public static List<Button> WindowBackButtons = new List<Button>();

	public GameObject QuitScreen;
	public Button QuitButton;

	/// <summary>
	/// The lists are static, so they are reset on each Awake to drop buttons from a previous scene.
	/// </summary>
	void Awake()
	{
		blockBackButton = false;
		BackButton = null;
		WindowBackButtons = new List<Button> ();
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && !blockBackButton) {

			//If there are none Back Button at screen
			if (BackButton == null && WindowBackButtons.Count == 0) {
				QuitScreen.SetActive (true);
			}
			else if(WindowBackButtons.Count > 0){ //Select The last Window of stack
				// Windows are a stack; the last one added is closed first.
				WindowBackButtons [WindowBackButtons.Count - 1].Select ();
				WindowBackButtons [WindowBackButtons.Count - 1].OnSubmit (new BaseEventData (EventSystem.current));
			}
			else if (BackButton != null) {
				BackButton.Select ();
				BackButton.OnSubmit (new BaseEventData (EventSystem.current));
			}
		}
	}

	//Called normally from Window After SetActive(false)
	public void SetNullBackButton()
	{
		StaticSetBackButton (null);
	}

	//Called after SetActive(true) and in Awake()
	public void SetBackButton(Button backButton)
	{
		StaticSetBackButton (backButton);
	}

	public static void StaticSetBackButton(Button backButton)
	{
		BackButton = backButton;
	}


	//Even windows can use their BackButton. When inside window, Background Back Button won't work.
	public static void AddWindowBackButton(Button windowBackButton)
	{
		WindowBackButtons.Add (windowBackButton);
	}

	public static void RemoveWindowBackButton(Button windowBackButton)
	{
		WindowBackButtons.Remove (windowBackButton);
	}


	//After Button is Pressed.
	public void QuitGameButton()
	{
		Application.Quit ();
	}

	public void StayInGameButton()
	{
		QuitScreen.gameObject.SetActive (false);
	}
}
