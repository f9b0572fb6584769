using UnityEngine;

// The splash scene: its loader starts the texts and opens the intro after a short wait.
public static class SplashScene
{
	public static void Build()
	{
		var loader = SceneWiring.Object("SplashLoader", null, typeof(MidevanSpalshSceneLoader)).GetComponent<MidevanSpalshSceneLoader>();
		loader.MainScene = "Intro";
		loader.TimeToWait = 2;
	}
}
