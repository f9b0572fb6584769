/*
 * Builds the menu scene by hand in dependency order. First come the service managers, the music
 * and the Scripts object with the shop parts hung on it. Then every label, button and popup, the
 * top secret mission window and one map page per world. Last, each script on Scripts is wired.
 * Fields are always set by hand before a script's Wire call: Wire fills only references that are
 * still null or destroyed, and it finds other game scripts with FindObjectsOfType, so anything
 * built earlier can be found by what is wired later. The helpers at the bottom make the recurring
 * pieces: hidden objects, Text labels, buttons, popup panels, mission buttons and stat bars.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Unity's part for the "MainMenu" scene (also opened as "MapWorlds"): the world map with its mission buttons, the
// armory (shop), the energy, level and free diamonds bars, the popups, and the object tagged "Scripts" that holds
// the menu's managers. Buttons get the calls the scene's inspector gives them (persistent onClick listeners).
// The armory (ShopScene) and the money shop (MoneyShopScene) are the menu's too: the "Shop" and "MoneyShop" scenes.
// The canvas comes before "Scripts" so the weapon buttons choose the active weapon before WorldsManager wakes, and the
// map's canvas after it, so the farm buttons read the farm tutorial that UITutorialsPack marks as it wakes.
public static class MainMenuScene
{
	public static void Build()
	{
		// Wire fills the serialized CanvasBlocker before it is hidden; the blocker starts
		// inactive.
		SceneWiring.Wire(new GameObject("HeyzapManager").AddComponent<HeyzapManager>()).CanvasBlocker.SetActive(false);
		foreach (Type t in new[] { typeof(FlurryManager), typeof(SavedGamesManager) })
			SceneWiring.Wire((MonoBehaviour)new GameObject(t.Name).AddComponent(t));
		new GameObject("EventSystem", typeof(EventSystem));
		new GameObject("Ambient", typeof(AudioSource)).tag = "Ambient";
		// The music clip is a blank clip with zero samples, so the source loops and reports
		// playing without any sound data.
		AudioSource music = new GameObject("Music", typeof(AudioSource), typeof(MusicSource)).GetComponent<AudioSource>();
		music.clip = AudioClip.Create("MenuMusic", 0, 1, 44100, false);
		music.loop = true;
		music.Play();
		Transform canvas = new GameObject("Canvas", typeof(Canvas)).transform;
		// Program finds this object by its "Scripts" tag to read WorldsManager. The two shop
		// builders below add ShopInterfaceScript and MoneyShopManager here, and GetComponent at
		// the next lines returns null unless they did.
		GameObject scripts = new GameObject("Scripts", typeof(AudioSource), typeof(WorldsManager), typeof(ChangeSceneButtons), typeof(UITutorialsPack), typeof(BackButtonManager));
		scripts.tag = "Scripts";
		ShopScene.AddShop(scripts, canvas);
		MoneyShopScene.AddMoneyShop(scripts, canvas);
		var wm = scripts.GetComponent<WorldsManager>();
		var shop = scripts.GetComponent<ShopInterfaceScript>();
		var money = scripts.GetComponent<MoneyShopManager>();
		var back = scripts.GetComponent<BackButtonManager>();

		// Menus, popups and the top bar.
		var menus = SceneWiring.Object("Menus", canvas, typeof(Animation), typeof(AnimationPlayer)).GetComponent<AnimationPlayer>();
		wm.animationControl = SceneWiring.Wire(menus);
		// Each material gets a new Shader; only its name tells the two apart.
		wm.SelectedLevel = new Material(new Shader()) { name = "SelectedLevel" };
		wm.UnSelectedLevel = new Material(new Shader()) { name = "UnSelectedLevel" };
		// This is the layer every Panel goes under. A panel's default Close hides both the panel
		// and this layer, and OptionsButton shows both.
		Transform popups = Hidden("Popups", canvas).transform;
		wm.EnergyWarning = Popup("EnergyWarning", canvas);
		// The shop and money shop share one Text for coins and one for diamonds, so both managers
		// write the same label; the free diamonds bar reuses the diamonds one too.
		shop.CoinsText = money.CoinsText = Label("CoinsText", canvas);
		shop.DiamondsText = money.DiamondsText = Label("DiamondsText", canvas);
		wm.EnergyShopButton = Btn("EnergyShopButton", canvas, () => menus.SwitchShop(2));
		shop.CoinsShopButton = Btn("CoinsShopButton", canvas, () => menus.SwitchShop(2));
		shop.DiamondsShopButton = money.DiamondsShopButton = Btn("DiamondsShopButton", canvas, () => menus.SwitchShop(2));
		SceneWiring.Wire(SceneWiring.Object("EnergyBar", canvas, typeof(EnergyManager)).GetComponent<EnergyManager>());
		var levelBar = SceneWiring.Object("LevelBar", canvas, typeof(LevelUpInfo)).GetComponent<LevelUpInfo>();
		// Set before Wire so Wire keeps this hidden child instead of making a new one.
		levelBar.LevelUpWarning = Hidden("LevelUpWarning", levelBar.transform);
		SceneWiring.Wire(levelBar);
		var diamonds = SceneWiring.Object("FreeDiamonds", canvas, typeof(DiamondsPerTime)).GetComponent<DiamondsPerTime>();
		diamonds.DiamondsCount = shop.DiamondsText;
		diamonds.ErBoton = Btn("ErBoton", diamonds.transform, diamonds.GetDiamondsPressed);
		SceneWiring.Wire(diamonds);
		var loader = SceneWiring.Object("SceneLoader", null, typeof(SceneLoader)).GetComponent<SceneLoader>();
		loader.LoadingScreen = SceneWiring.Object("LoadingScreen", loader.transform);
		loader.LoadingBar = SceneWiring.Object("LoadingBar", loader.LoadingScreen.transform, typeof(Image)).GetComponent<Image>();
		back.QuitScreen = Hidden("QuitScreen", canvas);
		back.QuitButton = Btn("QuitButton", back.QuitScreen.transform, back.QuitGameButton);
		Btn("StayButton", back.QuitScreen.transform, back.StayInGameButton);

		// This panel's Close button calls ButtonWaitSpecialMission instead of the default hide.
		wm.WarningCancelSpecialMission = Panel(popups, "WarningCancelSpecialMission", wm.ButtonWaitSpecialMission);
		Btn("CancelFarm", wm.WarningCancelSpecialMission.transform, wm.ButtonCancelSpecialMission);
		wm.WarningStartMissionWithoutRecommendations = Panel(popups, "WarningStartMissionWithoutRecommendations");
		// The StartMission button below calls StartMissionButtonNewUI with no argument; this
		// button passes true.
		Btn("StartAnyway", wm.WarningStartMissionWithoutRecommendations.transform, () => wm.StartMissionButtonNewUI(true));
		wm.WarningTopSecretMissionAvailable = Panel(popups, "WarningTopSecretMissionAvailable");
		wm.WarningNewWorldAvailable = Panel(popups, "WarningNewWorldAvailable");
		wm.WarningNewWorldAvailableText = Label("Text", wm.WarningNewWorldAvailable.transform);
		wm.CoinsRewardPanel = Panel(popups, "CoinsRewardPanel", typeof(RewardsAnimation), typeof(CoinsAndDoubleReward));
		var doubleReward = wm.CoinsRewardPanel.GetComponent<CoinsAndDoubleReward>();
		// One label serves three fields: WorldsManager's text, the count-up animation and the
		// double reward script. CollectRewards in Program prints it after stepping, then presses
		// this panel's Close.
		wm.CoinsRewardText = wm.CoinsRewardPanel.GetComponent<RewardsAnimation>().RewardText = doubleReward.CoinsRewardText = Label("Text", wm.CoinsRewardPanel.transform);
		Btn("DoubleReward", wm.CoinsRewardPanel.transform, doubleReward.AdVideoButton);
		wm.ExpRewardPanel = Panel(popups, "ExpRewardPanel");
		wm.ExpRewardText = Label("Text", wm.ExpRewardPanel.transform);
		wm.LevelUpRewardPanel = Panel(popups, "LevelUpRewardPanel", typeof(RewardsAnimation), typeof(RewardsAnimation));
		// GetComponents returns the two animations in the order they were added: index 0 gets the
		// Coins label and index 1 the Diamonds label.
		RewardsAnimation[] levelUpRewards = wm.LevelUpRewardPanel.GetComponents<RewardsAnimation>();
		levelUpRewards[0].RewardText = Label("Coins", wm.LevelUpRewardPanel.transform);
		levelUpRewards[1].RewardText = Label("Diamonds", wm.LevelUpRewardPanel.transform);
		wm.RateUsWarning = Panel(popups, "RateUsWarning");
		Btn("Rate", wm.RateUsWarning.transform, wm.RateUsButton);
		wm.NeverShowRateUsButton = Btn("Never", wm.RateUsWarning.transform, wm.DoNotShowRateUsAgain).gameObject;
		GameObject waiting = Panel(popups, "WaitingWarningNewUI");
		// Listeners run in the order added, so WatchAd first hides the waiting panel and then
		// calls WatchAdWatchedToPlaySpecialLevel.
		Btn("WatchAd", waiting.transform, () => waiting.SetActive(false)).onClick.AddListener(wm.WatchAdWatchedToPlaySpecialLevel);
		PopUp farmWait = Popup("FarmWaitingPopUp", canvas);
		// OptionsMenu is not among the components added at Scripts' creation, so this relies on an
		// earlier call having put one there; otherwise options is null and the next lines throw.
		var options = scripts.GetComponent<OptionsMenu>();
		GameObject optionsPanel = Panel(popups, "OptionsPanel");
		Btn("Music", optionsPanel.transform, options.MusicButton);
		Btn("Effects", optionsPanel.transform, options.FxButton);
		Btn("Notifications", optionsPanel.transform, options.NotificationsButton);
		Btn("OptionsButton", canvas, () => { popups.gameObject.SetActive(true); optionsPanel.SetActive(true); });
		scripts.GetComponent<UITutorialsPack>().FarmMissionHint = Hidden("FarmMissionHint", canvas);

		// The mission panel: level and world steps, start, and the window of the top secret missions.
		wm.SelectWorldAndLevelButtons = new[] { Btn("PreviousLevel", canvas, wm.PreviousLevelButton).gameObject, Btn("NextLevel", canvas, wm.NextLevelButton).gameObject,
			Btn("PreviousWorld", canvas, () => wm.PreviousWorldButton()).gameObject, Btn("NextWorld", canvas, () => wm.NextWorldButton()).gameObject };
		Btn("StartMission", canvas, () => wm.StartMissionButtonNewUI());
		Transform secretWindow = new GameObject("SpecialMissions").transform;
		secretWindow.SetParent(canvas, false);
		// Each entry gets a missionNumber from 0 to 2 and four sprites, one per world.
		wm.mission = new SpecialMissionUIController[3];
		for (int i = 0; i < 3; i++)
		{
			wm.mission[i] = SceneWiring.Object("Mission " + (i + 1), secretWindow, typeof(Animation), typeof(SpecialMissionUIController)).GetComponent<SpecialMissionUIController>();
			wm.mission[i].missionNumber = i;
			wm.mission[i].SpritePerWorld = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
			Transform look = SceneWiring.Object("Look", wm.mission[i].transform, typeof(Image)).transform;
			SceneWiring.Object("Frame", look, typeof(Image));
			Transform current = SceneWiring.Object("Current", look).transform;
			Label("Text", current);
			SceneWiring.Object("Icon", current, typeof(Image));
			Label("Name", look);
			SceneWiring.Object("Stamp", look, typeof(Image));
			// Wired only after its Look children exist; Wire makes a new child only for fields
			// still empty.
			SceneWiring.Wire(wm.mission[i]);
		}
		// A null action leaves this button with no listener.
		wm.SpecialMissionsWindowButton = Btn("SpecialMissionsWindowButton", secretWindow, null);

		// The world pages side by side: child 0 the backdrop, child 1 the level map, child 2 the lock.
		var scroll = SceneWiring.Object("MapScroll", new GameObject("MapCanvas", typeof(Canvas)).transform, typeof(ScrollSnapRect)).GetComponent<ScrollSnapRect>();
		wm.mapScroll = scroll;
		scroll.Content = SceneWiring.Object("Content", scroll.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		// World numbers run from 1, so world w lives at index w - 1 here and in Data's per-world
		// tables.
		wm.WorldsNewUI = new GameObject[Data.GetTotalNumOfWorlds()];
		for (int w = 1; w <= wm.WorldsNewUI.Length; w++)
		{
			GameObject world = wm.WorldsNewUI[w - 1] = SceneWiring.Object("World " + w, scroll.Content, typeof(RectTransform));
			// Pages are laid out one PageWidth apart: world 3 sits at x = 2 * PageWidth.
			world.transform.localPosition = new Vector3((w - 1) * scroll.PageWidth, 0, 0);
			SceneWiring.Object("Backdrop", world.transform, typeof(Image));
			GameObject map = SceneWiring.Object("Map", world.transform, typeof(LevelsMapManager), typeof(SpecialLevelSelection));
			SceneWiring.Object("Lock", world.transform, typeof(Image));
			var levels = map.GetComponent<LevelsMapManager>();
			var farm = map.GetComponent<SpecialLevelSelection>();
			levels.WorldNum = farm.worldNum = w;
			levels.EnergyWarning = wm.EnergyWarning;
			// The farm HP range moves up 150 per world and is 200 wide: world 1 gets 100 to 300,
			// world 3 gets 400 to 600.
			farm.minEnemiesHP = 100 + 150 * (w - 1);
			farm.maxEnemiesHP = farm.minEnemiesHP + 200;
			farm.waitingWarning = farmWait;
			farm.WaitingWarningNewUI = waiting;
			SceneWiring.Object("SecretMissionsDone", map.transform);
			int numLevels = Data.totalLevelsInWorld[w - 1];
			levels.Levels = new Button[numLevels];
			for (int l = 1; l <= numLevels; l++)
			{
				// The recommended damage uses integer division, so it rises by 0.5 every four
				// levels and by 3 per world. World 1 levels 1 to 4 get 1, levels 5 to 8 get 1.5,
				// and world 2 level 9 gets 1 + 3 + 2 * 0.5 = 5.
				levels.Levels[l - 1] = Mission(map.transform, "Level " + l, l, 1 + 3 * (w - 1) + (l - 1) / 4 * 0.5f);
				// Mission already added Stamp, so this label becomes the button's second child and
				// the stamp stays child 0.
				Label("Text", levels.Levels[l - 1].transform);
			}
			// A world with no levels gets no secret buttons. Secret missions get LevelNum 100 + s
			// and damage 2 + 3 * (w - 1) + s, so world 1's first secret recommends 3.
			levels.TopSecretMissions = new Button[numLevels > 0 ? Data.totalSecretLevelsInWorld[w - 1] : 0];
			for (int s = 1; s <= levels.TopSecretMissions.Length; s++)
				levels.TopSecretMissions[s - 1] = Mission(map.transform, "Secret " + s, 100 + s, 2 + 3 * (w - 1) + s);
			levels.SpecialMissionButton = Btn("Farm", map.transform, farm.SpecialLevelButton, "ButtonTitleText");
			levels.SpecialMissionButton.gameObject.AddComponent<LevelButtonAnimation>();
			// This must run before waitingClock and EasyMoney are added. At this point the only
			// Text under the farm button is ButtonTitleText, so that is what
			// GetComponentInChildren returns.
			farm.ButtonTitleText = levels.SpecialMissionButton.GetComponentInChildren<Text>();
			farm.waitingClock = Label("waitingClock", levels.SpecialMissionButton.transform);
			farm.EasyMoney = Label("EasyMoney", levels.SpecialMissionButton.transform);
			SceneWiring.Wire(levels);
			SceneWiring.Wire(farm);
		}

		// Run last so that every object built above, from the energy bar to the map pages, can be
		// found when Wire fills script references. Fields set by hand are kept because Wire fills
		// only empty ones.
		foreach (MonoBehaviour script in scripts.GetComponents<MonoBehaviour>())
			SceneWiring.Wire(script);
	}

	internal static GameObject Hidden(string name, Transform parent)
	{
		GameObject go = SceneWiring.Object(name, parent);
		go.SetActive(false);
		return go;
	}

	internal static Text Label(string name, Transform parent)
	{
		return SceneWiring.Object(name, parent, typeof(Text)).GetComponent<Text>();
	}

	internal static PopUp Popup(string name, Transform parent)
	{
		PopUp popUp = SceneWiring.Object(name, parent, typeof(PopUp)).GetComponent<PopUp>();
		// Deactivated after AddComponent, so the PopUp's Awake has already run on an active
		// object.
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	// A button with its label (the label's name given when a script reads it by name; none: the button's own text).
	internal static Button Btn(string name, Transform parent, UnityAction onClick, string label = "Text")
	{
		Button button = SceneWiring.Object(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		// A null action, as for SpecialMissionsWindowButton, adds no listener.
		if (onClick != null)
			button.onClick.AddListener(onClick);
		// With a null label the Text goes on the button object itself; otherwise it goes on a
		// child named after the label.
		if (label == null)
			button.gameObject.AddComponent<Text>();
		else
			Label(label, button.transform);
		return button;
	}

	// A window over the menu (its parent the popups layer): its close button also answers the back key.
	internal static GameObject Panel(Transform popups, string name, params Type[] scripts)
	{
		// Passing null as close makes the Close button hide the panel and the popups layer.
		return Panel(popups, name, null, scripts);
	}

	static GameObject Panel(Transform popups, string name, UnityAction close, params Type[] scripts)
	{
		// The panel's scripts are added while it is still active and hidden only afterwards.
		GameObject panel = SceneWiring.Object(name, popups, scripts);
		panel.SetActive(false);
		Btn("Close", panel.transform, close ?? (() => { panel.SetActive(false); popups.gameObject.SetActive(false); })).gameObject.AddComponent<IAmAWindowBackButton>();
		return panel;
	}

	// A window closed at the start, with its Confirm and Close buttons (close given the window).
	internal static GameObject Warning(string name, Transform parent, UnityAction confirm, Action<GameObject> close)
	{
		GameObject window = Hidden(name, parent);
		Btn("Confirm", window.transform, confirm);
		// The window is captured, so the close action receives the very window it belongs to.
		Btn("Close", window.transform, () => close(window));
		return window;
	}

	// A mission button (for a sniper), its child 0 the completed stamp.
	static Button Mission(Transform map, string name, int num, float damage)
	{
		Button button = SceneWiring.Object(name, map, typeof(Image), typeof(Button), typeof(LevelButtonAnimation), typeof(LevelInfo)).GetComponent<Button>();
		LevelInfo info = button.GetComponent<LevelInfo>();
		info.LevelNum = num;
		info.recommendedDamage = damage;
		info.recommendedWeaponType = WeaponsDatabase.WeaponType.Sniper;
		// The listener calls LevelInfo on this same button, which holds the LevelNum and
		// recommendations set above.
		button.onClick.AddListener(() => info.OnLevelButtonNewUI());
		SceneWiring.Object("Stamp", button.transform, typeof(Image));
		return button;
	}

	// A stat bar: the background and fill that the shop's upgrade preview copies.
	internal static Slider Bar(string name, Transform parent)
	{
		Slider slider = SceneWiring.Object(name, parent, typeof(Slider)).GetComponent<Slider>();
		SceneWiring.Object("Background", slider.transform, typeof(Image));
		// Background is made first and Fill second; only Fill becomes the slider's fillRect.
		slider.fillRect = SceneWiring.Object("Fill", slider.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
		return slider;
	}

	internal static UnityAction Call(object target, string method)
	{
		// Passing false for ignoreCase and throwOnBindFailure makes this return null when target
		// has no matching instance method of that exact name. Btn then adds no listener for it.
		return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method, false, false);
	}
}
