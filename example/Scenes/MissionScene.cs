/*
 * Turns a mission scene's name into its whole object tree in one call of Build. The name is parsed
 * once into world, level and kind. The level number sets the weather, the clock and what happens
 * when the clock runs out. The kind picks the humans and the mission goal, and EnemyDistance
 * places them. Objects come from SceneWiring.Object, with the UI helper adding a RectTransform
 * first, and scripts get their fields before SceneWiring.Wire is called on them. Human, Helicopter
 * and HitBox build the shootable bodies so that their boxes line up with EyeHeight.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

// Unity's part for a mission scene: "W{w} L{l}" (a normal mission), "W{w} Secret{n}" (top secret) or "W{w} SL {Close|Medium|
// Far}" (a farm mission). The player stands at the origin looking along +z; the targets stand on a floor in front of him,
// EnemyDistance(...) metres away, their heads at the height of his eyes. A normal mission has one target and a citizen beside
// it; from level 2 on the clock starts at the first shot and what happens when it runs out goes round the ways to lose
// (ReceiveShots: the target shoots back; TargetEscapes: the target runs for a way out; Invasion; Discovered; TimeOver). The
// first level holds the step by step tutorial. A top secret mission has two targets, a farm mission five humans to thin out.
public static class MissionScene
{
	/// <summary>
	/// Shared by the player's view height and the head hit box. A human on the same floor therefore
	/// has its head box, spanning 1.45 to 1.75 m, around the line of sight.
	/// </summary>
	public const float EyeHeight = 1.6f;
	/// <summary>
	/// Used only by levels above 1, the only ones that set a clock, so level 1 and the secret and
	/// farm missions (level 0) never use it.
	/// </summary>
	public const int TimeLimitSeconds = 20;

	// The first weapon (a sniper rifle of zoom 3) reaches the first targets comfortably; later levels move them away.
	public static float EnemyDistance(string sceneName)
	{
		// Only the matching alternative's group succeeds, so the checks go in order. "W1 L3" gives
		// 50 + 10·3 = 80 m and "W2 Secret2" gives 120 + 20·2 = 160 m. A farm word gives 25 m for
		// Close, 80 m for Medium and 200 m for any other word.
		Match m = Regex.Match(sceneName, @"L(\d+)$|Secret(\d+)$|SL (\w+)$");
		if (m.Groups[1].Success)
			return 50f + 10f * int.Parse(m.Groups[1].Value);
		if (m.Groups[2].Success)
			return 120f + 20f * int.Parse(m.Groups[2].Value);
		return m.Groups[3].Value == "Close" ? 25f : m.Groups[3].Value == "Medium" ? 80f : 200f;
	}

	/// <summary>
	/// Builds in a fixed order: service objects and floor, hidden prefabs, weather, UI, player,
	/// humans, level manager, button hooks, then the tutorial. Later steps hand earlier objects to
	/// scripts, so a new object must exist before the script that receives it is wired.
	/// </summary>
	public static void Build(string sceneName)
	{
		// Anchored at both ends, so the name must be exactly one of the three forms. Group 1 is
		// the world, group 2 a normal level, group 3 a secret number and group 4 the farm range.
		// For "W2 Secret1", groups 1 and 3 succeed with "2" and "1".
		Match m = Regex.Match(sceneName, @"^W(\d+) (?:L(\d+)|Secret(\d+)|SL (Close|Medium|Far))$");
		if (!m.Success)
			throw new ArgumentException("not a mission scene: " + sceneName);
		// Secret and farm missions get level 0. This gives them weather 1 below and keeps them off
		// the clock (level > 1) and off the helicopter (level 20).
		int level = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
		bool secret = m.Groups[3].Success, farm = m.Groups[4].Success;
		// Computed once; the humans, the helicopter, its waypoints and the way out all take this
		// z.
		float distance = EnemyDistance(sceneName);

		SceneWiring.Object("FlurryManager", null, typeof(FlurryManager));
		SceneWiring.Wire(SceneWiring.Object("HeyzapManager", null, typeof(HeyzapManager)).GetComponent<HeyzapManager>());
		SceneWiring.Object("Ambient", null, typeof(AudioSource)).tag = "Ambient";
		SceneWiring.Object("Environment", null, typeof(AS_Environment));
		GameObject floor = SceneWiring.Object("Floor", null, typeof(BoxCollider));
		floor.GetComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
		// A box 1 m thick, centred at y = -0.5, has its top face at y = 0, where the humans'
		// CharacterControllers stand. At 1000 m square it reaches past even the 200 m farm
		// distance.
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		GameObject actionCam = SceneWiring.Object("ActionCamera", null, typeof(Camera), typeof(AS_ActionCamera), typeof(myActionCameraPreset));

		// The prefabs: the cinematic camera, one in-level gun for each weapon, a bullet.
		GameObject prefabs = SceneWiring.Object("Prefabs", null);
		// Deactivated before its children are made, so the cinematic camera, the guns, the bullet,
		// the rain and the helicopter wreck all stay inactive in the scene while scripts hold
		// references to them.
		prefabs.SetActive(false);
		GameObject cinematic = SceneWiring.Object("CinematicCamera", prefabs.transform, typeof(Camera), typeof(CinematicCamera));
		// The camera is switched off on top of its holder being inactive; the manager receives it
		// as cinematicCameraPrefab.
		cinematic.GetComponent<Camera>().enabled = false;
		cinematic.tag = "CinematicCamera";
		var guns = new List<GunInGame>();
		// One GunInGame for each WeaponId value, in the enum's order, each also inactive on its
		// own. The list becomes InGameWeaponInvocation.guns in the same order.
		foreach (WeaponsDatabase.WeaponId id in Enum.GetValues(typeof(WeaponsDatabase.WeaponId)))
		{
			GunInGame gun = SceneWiring.Object("Gun " + id, prefabs.transform, typeof(GunInGame)).GetComponent<GunInGame>();
			gun.WeaponId = id;
			gun.gameObject.SetActive(false);
			guns.Add(gun);
		}
		GameObject bullet = SceneWiring.Object("Bullet", prefabs.transform, typeof(AS_Bullet));
		bullet.SetActive(false);

		// The weather, as each level's inspector sets it (W1 L1 rains), its sun and sea, and the scene's sounds.
		IntroScene.Sounds();
		SceneWiring.Object("Sun", null, typeof(Light)).tag = "Light";
		SceneWiring.Object("Sea", null, typeof(MeshRenderer), typeof(AnimateSea)).GetComponent<MeshRenderer>().material = new Material(new Shader()) { name = "Sea" };
		Atmosphere atmosphere = SceneWiring.Object("Atmosphere", null, typeof(Atmosphere)).GetComponent<Atmosphere>();
		// Cycles through three weather values by level: level 1 gives 2, level 2 gives 3, level 3
		// gives 1, and level 0 (secret and farm) gives 1.
		atmosphere.weather = (Atmosphere.Weather)(1 + level % 3);
		atmosphere.RainPrefab = SceneWiring.Object("Rain", prefabs.transform);
		SceneWiring.Wire(atmosphere);

		// The player's HUD and the level's panels.
		GameObject ui = UI("UI", null, typeof(Canvas));
		GameObject hud = UI("PlayerCanvas", ui, typeof(Canvas), typeof(AudioSource));
		GameObject shoot = UI("ShootButton", hud, typeof(Image), typeof(Button), typeof(ButtonPressedState));
		UI("BulletIcon", shoot, typeof(Image));
		Image bulletsFiller = UI("BulletsFiller", shoot, typeof(Image)).GetComponent<Image>();
		Text bulletsText = UI("BulletsText", shoot, typeof(Text)).GetComponent<Text>();
		Slider zoom = UI("ZoomSlider", hud, typeof(Slider)).GetComponent<Slider>();
		Image zoomHandle = UI("Handle", zoom.gameObject, typeof(Image)).GetComponent<Image>();
		Button breathButton = UI("HoldBreathButton", hud, typeof(Image), typeof(Button)).GetComponent<Button>();
		GameObject breathInterface = UI("BreathInterface", hud);
		Slider breathBar = UI("BreathBar", breathInterface, typeof(Slider)).GetComponent<Slider>();
		UI("Fill", UI("Fill Area", breathBar.gameObject), typeof(Image));
		GameObject zoomInterface = UI("ZoomInterface", hud);
		ZoomDistanceChecker distanceChecker = UI("DistanceText", zoomInterface, typeof(Text), typeof(ZoomDistanceChecker)).GetComponent<ZoomDistanceChecker>();
		// The cast holds because UI always gives the object it makes a RectTransform.
		distanceChecker.RedPoint = (RectTransform)UI("RedPoint", zoomInterface, typeof(Image)).transform;
		GameObject wind = UI("Wind", hud);
		UI("WindText", wind, typeof(Text));
		Button pause = UI("PauseButton", hud, typeof(Image), typeof(Button)).GetComponent<Button>();
		Button switchWeapon = UI("SwitchWeaponButton", hud, typeof(Image), typeof(Button)).GetComponent<Button>();
		GameObject soundWarning = UI("SoundWarning", hud, typeof(Text));
		GameObject aliveWarning = UI("EnemyAliveWarning", hud, typeof(Text), typeof(PopUp));
		soundWarning.SetActive(false);
		aliveWarning.SetActive(false);

		GameObject missionPanel = UI("MissionPanel", ui, typeof(Image));
		Text intro = UI("IntroText", missionPanel, typeof(Text)).GetComponent<Text>();
		Button start = UI("StartButton", missionPanel, typeof(Image), typeof(Button)).GetComponent<Button>();
		GameObject pauseMenu = UI("PauseMenu", ui, typeof(Image));
		Button resume = UI("ContinueButton", pauseMenu, typeof(Button)).GetComponent<Button>();
		Button restart = UI("RestartButton", pauseMenu, typeof(Button)).GetComponent<Button>();
		Button home = UI("HomeButton", pauseMenu, typeof(Button)).GetComponent<Button>();
		GameObject victory = UI("VictoryPanel", ui, typeof(Image));
		UI("VictoryText", victory, typeof(Text));
		Button victoryNext = UI("NextButton", victory, typeof(Button)).GetComponent<Button>();
		GameObject fail = UI("FailPanel", ui, typeof(Image));
		UI("FailText", fail, typeof(Text));
		Text energyCost = UI("EnergyCost", fail, typeof(Text)).GetComponent<Text>();
		Button failRestart = UI("RestartButton", fail, typeof(Button)).GetComponent<Button>();
		Button failNext = UI("NextButton", fail, typeof(Button)).GetComponent<Button>();
		GameObject rewards = UI("RewardsPanel", ui);
		Text rewardsMoney = UI("RewardsMoney", rewards, typeof(Text)).GetComponent<Text>();
		GameObject headshot = UI("HeadshotAnim", ui);
		UI("Label", headshot, typeof(Text));
		UI("Distance", headshot, typeof(Text));
		UI("Text", UI("Coins", headshot, typeof(Image)), typeof(Text));
		GameObject bodyshot = UI("BodyshotAnim", ui, typeof(Text));
		GameObject energyWarning = UI("EnergyWarning", ui, typeof(Text), typeof(PopUp));
		GameObject recover = UI("RecoverEnergyPanel", ui);
		Text diamonds = UI("DiamondsText", UI("Diamonds", recover, typeof(Image)), typeof(Text)).GetComponent<Text>();
		Button spendDiamonds = UI("SpendDiamondsButton", recover, typeof(Button)).GetComponent<Button>();
		Button watchVideo = UI("WatchVideoButton", recover, typeof(Button)).GetComponent<Button>();
		Image blackFade = UI("BlackFade", ui, typeof(Image)).GetComponent<Image>();
		Image blood = UI("PlayerBlood", ui, typeof(Image)).GetComponent<Image>();
		// Alpha 0 keeps the overlay invisible while it stays active; the controller receives it as
		// PlayerBloodImage.
		blood.color = new Color(1f, 1f, 1f, 0f);
		// These start hidden, while the HUD and MissionPanel stay active. Hiding VictoryPanel here
		// is why the Text lookup further down has to include inactive objects.
		foreach (GameObject hidden in new[] { pauseMenu, victory, fail, rewards, headshot, bodyshot, energyWarning, recover, blackFade.gameObject })
			hidden.SetActive(false);

		// The player: yaw turns him, pitch turns the view (FPSmain) holding the cameras and the gun.
		GameObject player = SceneWiring.Object("Player", null, typeof(myFPSInputController), typeof(GunHanddle),
			typeof(FPSController), typeof(InGameWeaponInvocation), typeof(BulletsPacker), typeof(PlayerExtras));
		player.tag = "Player";
		GameObject view = SceneWiring.Object("FPSmain", player.transform);
		// The eyes sit 1.6 m above the player's feet at the origin, and both cameras under FPSmain
		// inherit this height.
		view.transform.localPosition = new Vector3(0f, EyeHeight, 0f);
		GameObject normal = SceneWiring.Object("MainCamera", view.transform, typeof(Camera), typeof(AudioSource));
		normal.tag = "MainCamera";
		SceneWiring.Object("GunView", view.transform, typeof(Camera));
		myFPSInputController controller = player.GetComponent<myFPSInputController>();
		controller.ZoomSlider = zoom;
		controller.normalCamera = normal.GetComponent<Camera>();
		controller.shootButton = shoot.GetComponent<ButtonPressedState>();
		controller.BreathBar = breathBar;
		controller.playerCanvas = hud.GetComponent<Canvas>();
		// One Text serves both bullet fields.
		controller.numBulletsText = controller.bulletsInfoText = bulletsText;
		controller.bulletsInfoFiller = bulletsFiller;
		controller.weaponName = UI("WeaponName", hud, typeof(Text)).GetComponent<Text>();
		controller.soundWarning = soundWarning;
		controller.enemyAliveWarning = aliveWarning.GetComponent<PopUp>();
		controller.PlayerBloodImage = blood;
		controller.WindArrowImage = (RectTransform)UI("WindArrow", wind, typeof(Image)).transform;
		SceneWiring.Wire(controller);
		GunHanddle hand = player.GetComponent<GunHanddle>();
		hand.breathInterface = breathInterface;
		hand.zoomDistanceChecker = distanceChecker;
		InGameWeaponInvocation invocation = player.GetComponent<InGameWeaponInvocation>();
		// Keeps the enum order of the inactive guns built under Prefabs.
		invocation.guns = guns.ToArray();
		invocation.bulletsPacker = player.GetComponent<BulletsPacker>();
		// The only bullet is the inactive prefab under Prefabs.
		invocation.bulletsPacker.BulletsList = new[] { bullet };
		SceneWiring.Wire(distanceChecker);

		// The humans.
		GameObject enemies = SceneWiring.Object("Enemies", null);
		// targets feeds InLevelManager.TargetEnemies. target is set only for a normal human target
		// and decides below whether a way out is built.
		var targets = new List<GameObject>();
		HumanMecanim target = null;
		if (farm)
		{
			// Five enemies in a staggered row. x = (i - 2)·6 gives -12, -6, 0, 6 and 12 m, and odd
			// i stand 5 m further away, so at Close (25 m) their z values are 25, 30, 25, 30 and
			// 25. None is added to targets, so a farm's TargetEnemies is empty.
			for (int i = 0; i < 5; i++)
				Human("Enemy " + (i + 1), enemies.transform, new Vector3((i - 2) * 6f, 0f, distance + (i % 2) * 5f), true);
		}
		else if (secret)
		{
			// The agent stands straight ahead, and the bodyguard 8 m to the left and 10 m further
			// away.
			targets.Add(Human("Agent", enemies.transform, new Vector3(0f, 0f, distance), true).gameObject);
			targets.Add(Human("Bodyguard", enemies.transform, new Vector3(-8f, 0f, distance + 10f), true).gameObject);
		}
		else if (level == 20)
		{
			// On level 20 the helicopter replaces the human target, and target stays null.
			targets.Add(Helicopter(enemies.transform, distance, prefabs.transform));
		}
		else
		{
			target = Human("Target", enemies.transform, new Vector3(0f, 0f, distance), true);
			targets.Add(target.gameObject);
			// The citizen is parented at the root, not under Enemies, which SpecialLevelManager
			// receives as enemiesParent. Its action is changed after Human has set it to Idle.
			Human("Citizen", null, new Vector3(8f, 0f, distance), false).action = HumanMecanim.Actions.WalkInsideArea;
		}

		// The level: its goal and its clock.
		GameObject levelObject = SceneWiring.Object("Level", null, typeof(AudioSource), typeof(InLevelManager), typeof(SpecialLevelManager),
			typeof(ChangeSceneButtons), typeof(OptionsMenu));
		InLevelManager manager = levelObject.GetComponent<InLevelManager>();
		manager.TargetEnemies = targets.ToArray();
		// Normal and helicopter levels keep KillSpecificEnemies; farm and secret missions switch
		// to a kill count.
		manager.missionType = InLevelManager.MissionType.KillSpecificEnemies;
		if (farm || secret)
			manager.missionType = InLevelManager.MissionType.KillNumberOfEnemies;
		if (farm)
			manager.enemiesToKill = 1000;
		if (level > 1)
		{
			manager.timeLimit = InLevelManager.TimeLimit.FromFirstShot;
			manager.timeLimitInSeconds = TimeLimitSeconds;
			// Steps through the AfterTimeLimit values by level: level 2 gives 0, level 3 gives 1,
			// up to level 6 giving 4, and level 7 starts again at 0. Levels up to 1 keep the
			// manager's own value.
			manager.afterTimeLimit = (InLevelManager.AfterTimeLimit)((level - 2) % 5);
		}
		// The Unity null test on target leaves the secret, farm and helicopter levels without a
		// way out, even where the level number picks TargetEscapes.
		if (manager.afterTimeLimit == InLevelManager.AfterTimeLimit.TargetEscapes && target)
		{
			target.whenRunAway = HumanMecanim.WhenRunAway.AfterFirstShoot;
			target.PlaceToRunAway = SceneWiring.Object("WayOut", null, typeof(BoxCollider), typeof(TriggerEndMission)).transform;
			// The exit is a 4 m trigger cube carrying TriggerEndMission, placed 40 m to the right
			// of the player's line at the target's distance, 1 m up.
			target.PlaceToRunAway.position = new Vector3(40f, 1f, distance);
			target.PlaceToRunAway.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			target.PlaceToRunAway.GetComponent<BoxCollider>().isTrigger = true;
		}
		manager.missionPanel = missionPanel;
		manager.victoryPanel = victory;
		manager.failPanel = fail;
		manager.rewardsPanel = rewards;
		manager.pauseMenu = pauseMenu;
		manager.rewardsMoneyText = rewardsMoney;
		manager.EnergyWarning = energyWarning.GetComponent<PopUp>();
		manager.EnergyBar = SceneWiring.Wire(UI("EnergyBar", ui, typeof(EnergyManager)).GetComponent<EnergyManager>()).gameObject;
		manager.cinematicCameraPrefab = cinematic;
		manager.BlackFade = blackFade;
		manager.HeadshotAnim = headshot;
		manager.BodyshotAnim = bodyshot;
		manager.RecoverEnergyPanel = recover;
		manager.DiamondsText = diamonds;
		manager.SpendDiamondsButton = spendDiamonds;
		manager.EnergyCost = energyCost;
		SceneWiring.Wire(manager);
		SpecialLevelManager special = levelObject.GetComponent<SpecialLevelManager>();
		// Only a farm mission is marked special.
		special.isSpecialLevel = farm;
		special.enemiesParent = enemies.transform;
		special.missionPanelText = intro;
		// includeInactive is needed because VictoryPanel was deactivated above. The Text found is
		// VictoryText, the first child created under a panel that has no Text of its own.
		special.endPanelText = victory.GetComponentInChildren<Text>(true);
		special.numInScreen = UI("NumInScreen", hud, typeof(Text)).GetComponent<Text>();
		special.numInScreenLabel = UI("NumInScreenLabel", hud, typeof(Text)).GetComponent<Text>();
		special.numInScreen.gameObject.SetActive(false);
		SceneWiring.Wire(special);
		SceneWiring.Wire(levelObject.GetComponent<OptionsMenu>());
		if (!farm)
		{
			// Builds the intro key from the name: "W1 L3" reads "W1.L3.Intro" and "W2 Secret1"
			// reads "W2.Secret1.Intro". Farm missions skip this and get no typing animation.
			intro.text = AutoLocalizingText.GetText(secret ? "W" + m.Groups[1].Value + ".Secret" + m.Groups[3].Value + ".Intro" : "W" + m.Groups[1].Value + ".L" + level + ".Intro");
			IntroTextAnimation typing = intro.gameObject.AddComponent<IntroTextAnimation>();
			typing.StartButton = start;
		}

		// The buttons.
		start.onClick.AddListener(manager.StartButton);
		// UnityEvent calls listeners in the order they were added. Start therefore runs
		// manager.StartButton first, then ThisIsTopSecret on a secret mission, and last the
		// tutorial's StartButton on W1 L1.
		if (secret)
			start.onClick.AddListener(manager.ThisIsTopSecret);
		shoot.GetComponent<Button>().onClick.AddListener(() => controller.ShootButton());
		// The slider's new value is not passed on, because the handler takes no argument; the
		// controller holds the slider as ZoomSlider.
		zoom.onValueChanged.AddListener(value => controller.OnZoomSliderValueChanged());
		breathButton.onClick.AddListener(controller.HoldBreathButton);
		pause.onClick.AddListener(controller.PauseButton);
		switchWeapon.onClick.AddListener(controller.SwitchWeaponButton);
		resume.onClick.AddListener(manager.ContinueButton);
		restart.onClick.AddListener(manager.RestartButton);
		failRestart.onClick.AddListener(manager.RestartButton);
		// The pause menu's Home button and both Next buttons all call NextButton; on W1 L1 the
		// tutorial also receives the Home button.
		foreach (Button next in new[] { home, victoryNext, failNext })
			next.onClick.AddListener(manager.NextButton);
		spendDiamonds.onClick.AddListener(manager.SpendDiamondsForEnergyButton);
		watchVideo.onClick.AddListener(manager.WatchVideoForEnergyButton);

		// This is an exact name match, so only the first level of world 1 gets the tutorial.
		if (sceneName == "W1 L1")
		{
			// The tutorial: look around, zoom in, hold the breath, then shoot. Each step's panel has a "try it" button, the
			// "nice job" panel a "next" one.
			TutorialNEW tutorial = SceneWiring.Object("Tutorial", null, typeof(TutorialNEW)).GetComponent<TutorialNEW>();
			tutorial.playerView = player.transform;
			tutorial.ShootButton = shoot.GetComponent<Button>();
			tutorial.HoldBreathButton = breathButton;
			tutorial.zoomHandleImage = zoomHandle;
			tutorial.HomeButton = home;
			GameObject niceJob = UI("NiceJobPanel", ui, typeof(Image));
			UI("NextButton", niceJob, typeof(Button)).GetComponent<Button>().onClick.AddListener(tutorial.TutorialNextButton);
			tutorial.NiceJobPanel = niceJob;
			string[] steps = { "LookAround", "Zoom", "HoldBreath", "Shoot" };
			tutorial.TutorialPanels = new GameObject[steps.Length];
			// One panel per step, in step order, each hidden, and each TryIt button calls the same
			// TutorialTryItButton.
			for (int i = 0; i < steps.Length; i++)
			{
				tutorial.TutorialPanels[i] = UI("Tutorial" + steps[i], ui, typeof(Image));
				UI("TryItButton", tutorial.TutorialPanels[i], typeof(Button)).GetComponent<Button>().onClick.AddListener(tutorial.TutorialTryItButton);
				tutorial.TutorialPanels[i].SetActive(false);
			}
			foreach (string hint in new[] { "HandSlide", "HandZoom", "arrowForBreathButton", "arrowForShootButton" })
				UI(hint, ui, typeof(Image)).SetActive(false);
			SceneWiring.Wire(tutorial);
			// The NiceJob panel is hidden only after Wire, so the tutorial is wired while the
			// panel is still active.
			niceJob.SetActive(false);
			start.onClick.AddListener(tutorial.StartButton);
		}
	}

	// A human standing at position on the floor, facing the player: its CharacterController stands on the floor, its hit
	// boxes are a body and a head at the player's eye height.
	static HumanMecanim Human(string name, Transform parent, Vector3 position, bool enemy)
	{
		// Every human gets the attack and animation scripts and the Human tag, whether or not it
		// is an enemy.
		GameObject go = SceneWiring.Object(name, parent, typeof(HumanMecanim), typeof(EnemyAttackMecanim), typeof(Animator), typeof(AudioSource));
		go.tag = "Human";
		go.transform.position = position;
		// The flat vector back to the origin turns the human toward the player; for example, one
		// at (0, 0, 60) faces along -z. Zeroing y keeps it upright.
		go.transform.rotation = Quaternion.LookRotation(new Vector3(-position.x, 0f, -position.z));
		CharacterController body = go.GetComponent<CharacterController>();
		// A centre of 0.9 and a height of 1.8 span y 0 to 1.8, so the controller's bottom meets
		// the floor's top at y 0.
		body.center = new Vector3(0f, 0.9f, 0f);
		body.height = 1.8f;
		body.radius = 0.4f;
		// The body box spans y 0.55 to 1.45 and the head box 1.45 to 1.75, so the two boxes meet
		// with neither gap nor overlap.
		HitBox("Body", go, new Vector3(0f, 1f, 0f), new Vector3(0.5f, 0.9f, 0.3f));
		HitBox("Head", go, new Vector3(0f, EyeHeight, 0f), new Vector3(0.25f, 0.3f, 0.25f));
		HumanMecanim human = go.GetComponent<HumanMecanim>();
		human.isEnemy = enemy;
		human.action = HumanMecanim.Actions.Idle;
		human.pausedAt = HumanMecanim.PausedAt.Beginning;
		if (!enemy)
		{
			// Only a non-enemy gets this 6 m by 6 m, 0.1 m thick trigger, created as its child at
			// its position and handed over as areaMov.
			human.areaMov = SceneWiring.Object("Area", go.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
			human.areaMov.isTrigger = true;
			((BoxCollider)human.areaMov).size = new Vector3(6f, 0.1f, 6f);
			// Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts using the default mask
			// pass through the area.
			human.areaMov.gameObject.layer = 2;
		}
		SceneWiring.Wire(go.GetComponent<EnemyAttackMecanim>());
		return human;
	}

	// A helicopter flying to and fro across the player's view.
	static GameObject Helicopter(Transform parent, float distance, Transform prefabs)
	{
		// Placed 20 m up at the target distance; its single hit box is 3 × 3 × 10 m around its
		// origin.
		GameObject go = SceneWiring.Object("Helicopter", parent, typeof(Helicopter), typeof(DamageManager));
		go.transform.position = new Vector3(0f, 20f, distance);
		SceneWiring.Object("Propellor_Large", go.transform);
		SceneWiring.Object("Propellor_Small", go.transform);
		HitBox("Body", go, Vector3.zero, new Vector3(3f, 3f, 10f));
		Helicopter helicopter = go.GetComponent<Helicopter>();
		helicopter.crashedPrefab = SceneWiring.Object("Wreck", prefabs);
		// The route sits at the root, not under the helicopter, so its two waypoints (x = ±30, 60
		// m apart) stay put while the helicopter moves.
		helicopter.waypointsParent = SceneWiring.Object("Route", null).transform;
		foreach (float x in new[] { 30f, -30f })
			SceneWiring.Object("Waypoint", helicopter.waypointsParent).transform.position = new Vector3(x, 20f, distance);
		return go;
	}

	/// <summary>
	/// Places the box by the child's local position, so each collider is centred on its own child,
	/// which also carries AS_BulletHiter.
	/// </summary>
	static void HitBox(string name, GameObject human, Vector3 center, Vector3 size)
	{
		GameObject box = SceneWiring.Object(name, human.transform, typeof(BoxCollider), typeof(AS_BulletHiter));
		box.transform.localPosition = center;
		box.GetComponent<BoxCollider>().size = size;
	}

	/// <summary>
	/// Every UI object gets a RectTransform when it is created and then the listed components in
	/// the given order; a null parent puts it at the scene root.
	/// </summary>
	static GameObject UI(string name, GameObject parent, params Type[] components)
	{
		GameObject go = SceneWiring.Object(name, parent ? parent.transform : null, typeof(RectTransform));
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}
}
