using UnityEngine;
using System.Collections;

/// <summary>
/// A short warning that shows itself and hides again after a few seconds. Popping it while shown
/// restarts the wait. The wait is in real time, so bullet time does not stretch it.
/// </summary>
public class PopUp : MonoBehaviour
{
	public float SecondsVisible = 2f;

	public void PopItUp()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(HideAfterWait());
	}

	IEnumerator HideAfterWait()
	{
		yield return new WaitForSecondsRealtime(SecondsVisible);
		gameObject.SetActive(false);
	}
}
