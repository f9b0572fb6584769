using UnityEngine;

/// <summary>
/// Scene changes asked for by the menu and level buttons. Every change goes through SceneLoader,
/// which shows the loading screen.
/// </summary>
public class ChangeSceneButtons : MonoBehaviour
{
	/// <summary>
	/// Spends the selected normal mission's energy (LevelInfo.EnergyCost, 0 for W1 L1) and loads
	/// its scene, e.g. world 2 level 5 loads "W2 L5". Without enough energy nothing is loaded.
	/// </summary>
	public void PlaySelectedLevel()
	{
		if (!Data.SpendEnergyPoints(LevelInfo.EnergyCost))
		{
			return;
		}
		ChangeSceneWithLoadingScreen(string.Format(LevelInfo.levelsSceneName, LevelInfo.ActiveWorldNum, LevelInfo.ActiveLevelNum));
	}

	public void ChangeSceneWithLoadingScreen(string sceneName)
	{
		SceneLoader.Instance.LoadScene(sceneName);
	}

	/// <summary>
	/// Back to the map scene last opened (InLevelManager.WorldName, "MapWorlds" by default).
	/// </summary>
	public void GoToPreviousMap()
	{
		ChangeSceneWithLoadingScreen(InLevelManager.WorldName);
	}
}
