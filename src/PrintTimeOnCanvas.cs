/*
 * Rewrites the Text on this GameObject once a second, starting immediately, with the time from
 * GlobalDateTime.GetOnlineDateTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrintTimeOnCanvas : MonoBehaviour {
	Text myText;
	void Awake () 
	{
		myText = GetComponent<Text> ();
		InvokeRepeating ("Update1Second", 0f, 1f);
	}

	void Update1Second()
	{
		myText.text = GlobalDateTime.GetOnlineDateTime ().ToString ();
	}
}
