using UnityEngine;
using UnityEngine.SceneManagement;

// Unity's part at each scene load the game asks for: the builder of the scene of that name makes its objects.
public static class Scenes
{
	public static void BuildOnLoad()
	{
		SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
	}

	public static void Build(string name)
	{
		switch (name)
		{
			case "Splash": SplashScene.Build(); break;
			case "MainMenu": case "MapWorlds": MainMenuScene.Build(); break;
			case "Shop": ShopScene.Build(); break;
			case "MoneyShop": MoneyShopScene.Build(); break;
			case "Intro": IntroScene.Build(); break;
			case MultiplayerScene.Name: MultiplayerScene.Build(); break;
			default:
				if (name.StartsWith("W"))
					MissionScene.Build(name);
				else
					Debug.LogError("No scene named " + name);
				break;
		}
	}
}
