/*
 * Builds the duel level in one call of Build. A hidden PlayerObserved prefab is registered for the
 * host, followed by the local player with its HUD, the opponent's shootable body and two spawn
 * paths. The level's scripts all sit on one object tagged "Scripts", with their panels beneath it.
 * Panel makes each panel hidden with a Text child, and the PopUp and end-panel helpers build on
 * it. Scripts are wired after their fields are set, and the level's scripts at the very end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The multiplayer level, a one-against-one duel: the level's scripts on the object tagged "Scripts" (InLevelManager,
// MultiplayerInterface, MultiplayerButtons...), the search/ready interface, the end panels with the rematch, search and
// exit buttons, the player, the opponent's body and two paths of spawn spots facing each other 100 m apart. The
// PlayerObserved prefab is registered for PhotonNetwork.Instantiate.
public static class MultiplayerScene
{
	public const string Name = "Multiplayer";

	public static void Build()
	{
		GameObject prefabs = SceneWiring.Object("Prefabs", null);
		// Deactivated first, so PlayerObserved stays inactive in the scene.
		prefabs.SetActive(false);
		GameObject observed = SceneWiring.Object("PlayerObserved", prefabs.transform, typeof(PlayerObserved));
		// Registered as soon as it exists; MultiplayerInterface later receives it as
		// MultiplayerLocalControllerPrefab.
		PhotonNetwork.RegisterPrefabForHost(observed);

		// The player: the view (FPSmain) holds the cameras and the gun.
		GameObject player = SceneWiring.Object("Player", null, typeof(FPSController), typeof(GunHanddle), typeof(myFPSInputController));
		player.tag = "Player";
		Transform view = SceneWiring.Object("FPSmain", player.transform).transform;
		// The eyes sit 1.5 m up, lower than the 1.6 m EyeHeight of the mission scenes.
		view.localPosition = new Vector3(0f, 1.5f, 0f);
		GameObject normalCamera = SceneWiring.Object("NormalCamera", view, typeof(Camera), typeof(AudioSource));
		normalCamera.tag = "MainCamera";
		SceneWiring.Object("GunView", view, typeof(Camera));
		// The duel has only one gun, the sniper rifle.
		SceneWiring.Object("Gun", view, typeof(GunInGame)).GetComponent<GunInGame>().WeaponId = WeaponsDatabase.WeaponId.SniperRifle;
		GameObject canvas = SceneWiring.Object("PlayerCanvas", null, typeof(Canvas), typeof(AudioSource));
		GameObject breathBar = new GameObject("BreathBar", typeof(RectTransform), typeof(Slider));
		// With worldPositionStays false, the RectTransform keeps its local values under the canvas
		// instead of having them recomputed.
		breathBar.transform.SetParent(canvas.transform, false);
		SceneWiring.Object("Fill Area", breathBar.transform, typeof(Image));
		GameObject shoot = SceneWiring.Object("ShootButton", canvas.transform, typeof(Button), typeof(ButtonPressedState));
		Transform distanceHolder = SceneWiring.Object("Distance", canvas.transform).transform;
		ZoomDistanceChecker distance = SceneWiring.Object("DistanceText", distanceHolder, typeof(Text), typeof(ZoomDistanceChecker)).GetComponent<ZoomDistanceChecker>();
		// RedPoint is parented directly to the canvas, not to the Distance holder.
		distance.RedPoint = new GameObject("RedPoint", typeof(RectTransform)).GetComponent<RectTransform>();
		distance.RedPoint.SetParent(canvas.transform, false);
		Transform wind = SceneWiring.Object("Wind", canvas.transform, typeof(Text)).transform;
		myFPSInputController controller = player.GetComponent<myFPSInputController>();
		controller.normalCamera = normalCamera.GetComponent<Camera>();
		controller.playerCanvas = canvas.GetComponent<Canvas>();
		controller.BreathBar = breathBar.GetComponent<Slider>();
		controller.WindArrowImage = new GameObject("WindArrow", typeof(RectTransform)).GetComponent<RectTransform>();
		controller.WindArrowImage.SetParent(wind, false);
		controller.enemyAliveWarning = Popup("EnemyAliveWarning", canvas.transform);
		controller.PlayerBloodImage = SceneWiring.Object("Blood", canvas.transform, typeof(Image)).GetComponent<Image>();
		// Alpha 0 keeps the blood overlay invisible while it stays active.
		controller.PlayerBloodImage.color = new Color(1f, 1f, 1f, 0f);
		shoot.GetComponent<Button>().onClick.AddListener(() => controller.ShootButton());
		player.GetComponent<GunHanddle>().zoomDistanceChecker = distance;
		SceneWiring.Wire(distance);
		SceneWiring.Wire(controller);
		SceneWiring.Wire(player.GetComponent<GunHanddle>());

		// The opponent's body, with a body and a head to hit.
		GameObject opponent = SceneWiring.Object("Opponent", null, typeof(HumanMecanim), typeof(EnemyAttackMecanim), typeof(Animator), typeof(AudioSource));
		opponent.tag = "Human";
		opponent.GetComponent<HumanMecanim>().action = HumanMecanim.Actions.Multiplayer;
		// The body box spans y 0.4 to 1.6 and the head box 1.65 to 1.95, both centred through the
		// collider's center.
		HitBox("Body", opponent.transform, new Vector3(0f, 1f, 0f), new Vector3(0.6f, 1.2f, 0.4f));
		HitBox("Head", opponent.transform, new Vector3(0f, 1.8f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
		SceneWiring.Wire(opponent.GetComponent<HumanMecanim>());
		SceneWiring.Wire(opponent.GetComponent<EnemyAttackMecanim>());

		// Spawn spots: each path holds two, facing each other.
		Transform positions = SceneWiring.Object("Positions", null).transform;
		// Path p sits at x = 50·p, so path 0 has spots at z 0 and z 100 and path 1 the same at x
		// 50. The far spot turns 180° to face -z, back toward the near spot, which faces +z.
		for (int p = 0; p < 2; p++)
		{
			Transform path = SceneWiring.Object("Path" + p, positions).transform;
			SceneWiring.Object("Spot", path).transform.position = new Vector3(p * 50f, 0f, 0f);
			Transform far = SceneWiring.Object("Spot", path).transform;
			far.position = new Vector3(p * 50f, 0f, 100f);
			far.eulerAngles = new Vector3(0f, 180f, 0f);
		}
		SceneWiring.Object("Ambient", null, typeof(AudioSource)).tag = "Ambient";
		SceneWiring.Object("ActionCamera", null, typeof(AS_ActionCamera));
		SceneWiring.Object("Environment", null, typeof(AS_Environment));
		SceneWiring.Object("FlurryManager", null, typeof(FlurryManager));

		// The level's scripts and interface.
		GameObject scripts = SceneWiring.Object("Scripts", null, typeof(AudioSource), typeof(InLevelManager), typeof(SpecialLevelManager),
			typeof(ChangeSceneButtons), typeof(OptionsMenu), typeof(PhotonView), typeof(MultiplayerInterface), typeof(MultiplayerButtons));
		scripts.tag = "Scripts";
		InLevelManager level = scripts.GetComponent<InLevelManager>();
		level.missionType = InLevelManager.MissionType.KillNumberOfEnemies;
		// A single kill, the one opponent, meets the goal.
		level.enemiesToKill = 1;
		level.maxBullets = 6666;
		level.EnergyWarning = Popup("EnergyWarning", scripts.transform);
		// The headshot animation shows the distance (child 1) and the coins (under child 2).
		level.HeadshotAnim = SceneWiring.Object("HeadshotAnim", scripts.transform);
		// Created in this order so that Icon, Distance and Coins are children 0, 1 and 2; a child
		// added before them would shift those indices.
		SceneWiring.Object("Icon", level.HeadshotAnim.transform);
		SceneWiring.Object("Distance", level.HeadshotAnim.transform, typeof(Text));
		SceneWiring.Object("Text", SceneWiring.Object("Coins", level.HeadshotAnim.transform).transform, typeof(Text));
		level.HeadshotAnim.SetActive(false);
		// Fetched before the panels because EndPanel and the Exit buttons hook its methods.
		MultiplayerButtons buttons = scripts.GetComponent<MultiplayerButtons>();
		buttons.RematchErrorPopup = Popup("RematchErrorPopup", scripts.transform);
		buttons.ProcessingScreen = Panel("ProcessingScreen", scripts.transform);
		level.victoryPanel = EndPanel("VictoryPanel", scripts.transform, buttons);
		level.failPanel = EndPanel("FailPanel", scripts.transform, buttons);

		MultiplayerInterface multiplayer = scripts.GetComponent<MultiplayerInterface>();
		multiplayer.MultiplayerLocalControllerPrefab = observed;
		multiplayer.PositionsParent = positions;
		multiplayer.EnemyBody = opponent.transform;
		multiplayer.ConectionErrorPanel = Panel("ConectionErrorPanel", scripts.transform);
		// The connection error panel offers only Exit.
		Button("Exit", multiplayer.ConectionErrorPanel.transform, buttons.OnExitButton);
		Transform initial = SceneWiring.Object("InitialInterface", scripts.transform).transform;
		multiplayer.StateInfo = SceneWiring.Object("StateInfo", initial, typeof(Text)).GetComponent<Text>();
		// The player's toggle carries its own PhotonView and OnReadyToggle. The enemy's toggle is
		// a bare Toggle, handed to OnReadyToggle as enemyToggle.
		multiplayer.PlayerReady = SceneWiring.Object("PlayerReady", initial, typeof(Toggle), typeof(PhotonView), typeof(OnReadyToggle)).GetComponent<Toggle>();
		multiplayer.EnemyReady = SceneWiring.Object("EnemyReady", initial, typeof(Toggle)).GetComponent<Toggle>();
		OnReadyToggle ready = multiplayer.PlayerReady.GetComponent<OnReadyToggle>();
		ready.enemyToggle = multiplayer.EnemyReady;
		// The toggle's bool is not passed on, because OnValueChanged takes no argument.
		multiplayer.PlayerReady.onValueChanged.AddListener(on => ready.OnValueChanged());
		Button("Exit", initial, buttons.OnExitButton);

		// Wired last, once every field, panel and listener above is in place.
		SceneWiring.Wire(level);
		SceneWiring.Wire(scripts.GetComponent<SpecialLevelManager>());
		SceneWiring.Wire(scripts.GetComponent<OptionsMenu>());
		SceneWiring.Wire(multiplayer);
		SceneWiring.Wire(buttons);
		SceneWiring.Wire(ready);
	}

	/// <summary>
	/// Sets the collider's center rather than moving the child, so every hit box object stays at
	/// the body's origin.
	/// </summary>
	static void HitBox(string name, Transform body, Vector3 center, Vector3 size)
	{
		BoxCollider box = SceneWiring.Object(name, body, typeof(BoxCollider), typeof(AS_BulletHiter)).GetComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	// A hidden panel with its message.
	static GameObject Panel(string name, Transform parent)
	{
		// Each panel starts inactive with one Text child named "Text". Buttons or a PopUp added
		// afterwards by the callers are hidden with it.
		GameObject panel = SceneWiring.Object(name, parent);
		SceneWiring.Object("Text", panel.transform, typeof(Text));
		panel.SetActive(false);
		return panel;
	}

	static PopUp Popup(string name, Transform parent)
	{
		// The PopUp is added to a panel that Panel has already hidden.
		return Panel(name, parent).AddComponent<PopUp>();
	}

	static GameObject EndPanel(string name, Transform parent, MultiplayerButtons buttons)
	{
		// The victory and fail panels get the same three buttons, all calling MultiplayerButtons.
		GameObject panel = Panel(name, parent);
		Button("Rematch", panel.transform, buttons.OnRematchButton);
		Button("Search", panel.transform, buttons.OnSearchButton);
		Button("Exit", panel.transform, buttons.OnExitButton);
		return panel;
	}

	static void Button(string name, Transform parent, Action onClick)
	{
		// An Action can't be passed where a UnityAction is expected, so the lambda wraps it to fit
		// AddListener.
		SceneWiring.Object(name, parent, typeof(Button)).GetComponent<Button>().onClick.AddListener(() => onClick());
	}
}
