using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Loads scenes in the background, showing the loading screen and its bar meanwhile. It survives
/// the load, so the screen stays up until the new scene is active. When no scene holds one, the
/// first use of Instance creates it (without a loading screen).
/// </summary>
public class SceneLoader : MonoBehaviour
{
	private static SceneLoader instance;

	public static SceneLoader Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<SceneLoader>();
			}
			if (instance == null)
			{
				instance = new GameObject("SceneLoader").AddComponent<SceneLoader>();
			}
			return instance;
		}
	}

	public GameObject LoadingScreen;
	public Image LoadingBar;

	void Awake()
	{
		// Only one loader lives at a time; a second one coming with a scene removes itself.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (LoadingScreen)
		{
			LoadingScreen.SetActive(false);
		}
	}

	public void LoadScene(string sceneName)
	{
		StartCoroutine(Load(sceneName));
	}

	IEnumerator Load(string sceneName)
	{
		if (LoadingScreen)
		{
			LoadingScreen.SetActive(true);
		}
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
		while (!operation.isDone)
		{
			// Unity reports 0.9 once loaded and waiting to activate, so the bar is scaled to it.
			if (LoadingBar)
			{
				LoadingBar.fillAmount = Mathf.Clamp01(operation.progress / 0.9f);
			}
			yield return null;
		}
		if (LoadingBar)
		{
			LoadingBar.fillAmount = 1f;
		}
		if (LoadingScreen)
		{
			LoadingScreen.SetActive(false);
		}
	}
}
