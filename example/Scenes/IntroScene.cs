using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The "Intro" scene: the cutscene camera (SpecialIntroCamera with its Animator, whose clips call FadeTransition),
// its title and shoot interface, the scene's sounds (SFX), and the guided first shot's minimum mission: the player
// with its gun and cameras, the level (InLevelManager), the action camera and one enemy straight ahead.
public static class IntroScene
{
	public static void Build()
	{
		SFX sfx = Sounds();
		SceneWiring.Object("Ambient", null, typeof(AudioSource)).tag = "Ambient";
		SceneWiring.Object("Environment", null, typeof(AS_Environment));
		SceneWiring.Object("ActionCamera", null, typeof(AS_ActionCamera), typeof(myActionCameraPreset));

		// The enemy of the first shot: 60 m ahead of the player's view, its head a hit box.
		GameObject enemy = SceneWiring.Object("Enemy", null, typeof(DamageManager));
		enemy.tag = "Human";
		enemy.transform.position = new Vector3(0f, 0f, 60f);
		SceneWiring.Object("Head", enemy.transform, typeof(BoxCollider), typeof(AS_BulletHiter));

		// The player: cameras and gun under its view; its HUD canvas holds the zoom slider and the distance checker.
		GameObject player = SceneWiring.Object("Player", null);
		player.tag = "Player";
		Transform view = SceneWiring.Object("View", player.transform).transform;
		GameObject normal = SceneWiring.Object("Main Camera", view, typeof(Camera), typeof(AudioSource));
		normal.tag = "MainCamera";
		Camera gunView = SceneWiring.Object("GunView", view, typeof(Camera)).GetComponent<Camera>();
		SceneWiring.Object("Skybox", normal.transform, typeof(Camera), typeof(SkyboxChild));
		SceneWiring.Object("Gun", view, typeof(GunInGame)).GetComponent<GunInGame>().WeaponId = WeaponsDatabase.WeaponId.SniperRifle;
		GameObject canvas = SceneWiring.Object("PlayerCanvas", player.transform, typeof(Canvas), typeof(AudioSource));
		Slider zoom = SceneWiring.Object("ZoomSlider", canvas.transform, typeof(Slider)).GetComponent<Slider>();
		zoom.maxValue = 100f;
		Slider breath = SceneWiring.Object("BreathBar", canvas.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
		SceneWiring.Object("Fill", SceneWiring.Object("Fill Area", breath.transform).transform, typeof(Image));
		GameObject distance = SceneWiring.Object("Distance", canvas.transform);
		ZoomDistanceChecker checker = SceneWiring.Object("DistanceText", distance.transform, typeof(Text), typeof(ZoomDistanceChecker)).GetComponent<ZoomDistanceChecker>();
		checker.RedPoint = Rect("RedPoint", distance.transform);
		SceneWiring.Object("WindText", SceneWiring.Object("Wind", canvas.transform).transform, typeof(Text));

		myFPSInputController controller = player.AddComponent<myFPSInputController>();
		controller.normalCamera = normal.GetComponent<Camera>();
		controller.playerCanvas = canvas.GetComponent<Canvas>();
		controller.ZoomSlider = zoom;
		controller.BreathBar = breath;
		controller.WindArrowImage = Rect("WindArrow", canvas.transform.Find("Wind"));
		GunHanddle hand = player.AddComponent<GunHanddle>();
		hand.zoomDistanceChecker = checker;
		player.AddComponent<FPSController>();

		// The level, with the enemy as its one target; the headshot animation shows the distance and coins in its
		// second and third children.
		GameObject level = SceneWiring.Object("Level", null, typeof(AudioSource), typeof(InLevelManager), typeof(SpecialLevelManager));
		InLevelManager manager = level.GetComponent<InLevelManager>();
		manager.TargetEnemies = new[] { enemy };
		manager.HeadshotAnim = SceneWiring.Object("HeadshotAnim", level.transform);
		SceneWiring.Object("Label", manager.HeadshotAnim.transform, typeof(Text));
		SceneWiring.Object("Distance", manager.HeadshotAnim.transform, typeof(Text));
		SceneWiring.Object("Text", SceneWiring.Object("Coins", manager.HeadshotAnim.transform).transform, typeof(Text));

		// The cutscene camera: its own camera and animator; the shoot interface's button fires the player's gun, the
		// skip button goes to the title. The sirens loop from the start.
		GameObject intro = SceneWiring.Object("IntroCamera", null, typeof(Camera), typeof(Animator), typeof(SpecialIntroCamera));
		SpecialIntroCamera camera = intro.GetComponent<SpecialIntroCamera>();
		camera.fadeSpeed = 2f;
		camera.sceneCamera = normal.GetComponent<Camera>();
		camera.playerCamera = gunView;
		camera.shootInterface = SceneWiring.Object("ShootInterface", intro.transform, typeof(Canvas));
		camera.shootButton = Rect("ShootButton", camera.shootInterface.transform);
		camera.shootButton.gameObject.AddComponent<Image>();
		camera.shootButton.gameObject.AddComponent<Button>().onClick.AddListener(() => controller.ShootButton());
		camera.skipButton = SceneWiring.Object("SkipButton", intro.transform, typeof(Image), typeof(Button));
		camera.skipButton.GetComponent<Button>().onClick.AddListener(camera.SkipToTitle);
		camera.skipButton.SetActive(false);
		camera.HandSlide = SceneWiring.Object("HandSlide", intro.transform);
		camera.HandZoom = SceneWiring.Object("HandZoom", intro.transform);
		camera.HandSlide.SetActive(false);
		camera.HandZoom.SetActive(false);
		camera.sirens = SceneWiring.Object("Sirens", intro.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		camera.sirens.loop = true;
		camera.sirens.Play();

		foreach (MonoBehaviour script in new MonoBehaviour[] { sfx, checker, controller, hand, manager, level.GetComponent<SpecialLevelManager>(), camera, player.GetComponent<FPSController>() })
			SceneWiring.Wire(script);
		foreach (Image logo in new[] { camera.gameLogoImg1, camera.gameLogoImg2, camera.gameLogoImg3, camera.fader })
			logo.color = new Color(1f, 1f, 1f, 0f);
		camera.tap.color = new Color(1f, 1f, 1f, 0f);
		camera.tap.text = "Tap to start";
	}

	// The scene's sound effects object, a clip for each sound named after it (the weather of a mission plays its
	// ambients through one too).
	public static SFX Sounds()
	{
		SFX sfx = SceneWiring.Object("SFX", null, typeof(SFX)).GetComponent<SFX>();
		sfx.Sounds = Clips(typeof(SFX.SoundType));
		sfx.Ambients = Clips(typeof(SFX.AmbientSound));
		return sfx;
	}

	static AudioClip[] Clips(Type names)
	{
		return Enum.GetNames(names).Select(n => AudioClip.Create(n, 0, 1, 44100, false)).ToArray();
	}

	static RectTransform Rect(string name, Transform parent)
	{
		return SceneWiring.Object(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
	}
}
