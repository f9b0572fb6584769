/*
 * Makes the lightmapped island scene, or its void variant, active while keeping the current
 * skybox; the non-void case also persists across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IslandInScene : MonoBehaviour {

	public bool VoidScene;

	void Start () {
		Material skybox = RenderSettings.skybox;
		if (!VoidScene) {
			SceneManager.SetActiveScene(SceneManager.GetSceneByName("IslandLightmapped"));
			DontDestroyOnLoad(gameObject);
		}
		else {
			SceneManager.SetActiveScene(SceneManager.GetSceneByName("IslandLightmappedVoid"));
		}
		RenderSettings.skybox = skybox;
	}
}
