using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Unity's part for the "MainMenu" scene (also opened as "MapWorlds"): the world map with its mission buttons, the
// armory (shop), the energy, level and free diamonds bars, the popups, and the object tagged "Scripts" that holds
// the menu's managers. Buttons get the calls the scene's inspector gives them (persistent onClick listeners).
// The canvas comes before "Scripts" so the weapon buttons choose the active weapon before WorldsManager wakes.
public static class MainMenuScene
{
	public static void Build()
	{
		foreach (Type t in new[] { typeof(HeyzapManager), typeof(FlurryManager), typeof(SavedGamesManager) })
			SceneWiring.Wire((MonoBehaviour)new GameObject(t.Name).AddComponent(t));
		new GameObject("EventSystem", typeof(EventSystem));
		new GameObject("Ambient", typeof(AudioSource)).tag = "Ambient";
		Transform canvas = new GameObject("Canvas", typeof(Canvas)).transform;
		Transform prefabs = Hidden("Prefabs", null).transform;

		GameObject scripts = new GameObject("Scripts", typeof(AudioSource), typeof(WorldsManager), typeof(ShopInterfaceScript), typeof(CharacterInfo),
			typeof(MoneyShopManager), typeof(SpecialOffersManager), typeof(Purchaser), typeof(OptionsMenu), typeof(ChangeSceneButtons),
			typeof(UITutorialsPack), typeof(BackButtonManager));
		scripts.tag = "Scripts";
		var wm = scripts.GetComponent<WorldsManager>();
		var shop = scripts.GetComponent<ShopInterfaceScript>();
		var money = scripts.GetComponent<MoneyShopManager>();
		var offers = scripts.GetComponent<SpecialOffersManager>();
		var tutorials = scripts.GetComponent<UITutorialsPack>();
		var back = scripts.GetComponent<BackButtonManager>();

		// Menus, popups and the top bar.
		var menus = SceneWiring.Object("Menus", canvas, typeof(Animation), typeof(AnimationPlayer)).GetComponent<AnimationPlayer>();
		wm.animationControl = SceneWiring.Wire(menus);
		wm.SelectedLevel = new Material(new Shader()) { name = "SelectedLevel" };
		wm.UnSelectedLevel = new Material(new Shader()) { name = "UnSelectedLevel" };
		Transform popups = Hidden("Popups", canvas).transform;
		wm.EnergyWarning = PopUp("EnergyWarning", canvas);
		shop.SelectWeaponPopUp = PopUp("SelectWeaponPopUp", canvas);
		shop.NoMoneyWarning = money.NoMoneyWarning = PopUp("NoMoneyWarning", canvas);
		money.MaxEnergyWarning = PopUp("MaxEnergyWarning", canvas);
		shop.CoinsText = money.CoinsText = Label("CoinsText", canvas);
		shop.DiamondsText = money.DiamondsText = Label("DiamondsText", canvas);
		wm.EnergyShopButton = Btn("EnergyShopButton", canvas, () => menus.SwitchShop(2));
		shop.CoinsShopButton = Btn("CoinsShopButton", canvas, () => menus.SwitchShop(2));
		shop.DiamondsShopButton = money.DiamondsShopButton = Btn("DiamondsShopButton", canvas, () => menus.SwitchShop(2));
		SceneWiring.Wire(SceneWiring.Object("EnergyBar", canvas, typeof(EnergyManager)).GetComponent<EnergyManager>());
		SceneWiring.Wire(SceneWiring.Object("LevelBar", canvas, typeof(LevelUpInfo)).GetComponent<LevelUpInfo>());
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

		wm.WarningCancelSpecialMission = Panel(popups, "WarningCancelSpecialMission", wm.ButtonWaitSpecialMission);
		Btn("CancelFarm", wm.WarningCancelSpecialMission.transform, wm.ButtonCancelSpecialMission);
		wm.WarningStartMissionWithoutRecommendations = Panel(popups, "WarningStartMissionWithoutRecommendations");
		Btn("StartAnyway", wm.WarningStartMissionWithoutRecommendations.transform, () => wm.StartMissionButtonNewUI(true));
		wm.WarningTopSecretMissionAvailable = Panel(popups, "WarningTopSecretMissionAvailable");
		wm.WarningNewWorldAvailable = Panel(popups, "WarningNewWorldAvailable");
		wm.WarningNewWorldAvailableText = Label("Text", wm.WarningNewWorldAvailable.transform);
		wm.CoinsRewardPanel = Panel(popups, "CoinsRewardPanel", typeof(RewardsAnimation));
		wm.CoinsRewardText = wm.CoinsRewardPanel.GetComponent<RewardsAnimation>().RewardText = Label("Text", wm.CoinsRewardPanel.transform);
		wm.ExpRewardPanel = Panel(popups, "ExpRewardPanel");
		wm.ExpRewardText = Label("Text", wm.ExpRewardPanel.transform);
		wm.LevelUpRewardPanel = Panel(popups, "LevelUpRewardPanel", typeof(RewardsAnimation), typeof(RewardsAnimation));
		RewardsAnimation[] levelUpRewards = wm.LevelUpRewardPanel.GetComponents<RewardsAnimation>();
		levelUpRewards[0].RewardText = Label("Coins", wm.LevelUpRewardPanel.transform);
		levelUpRewards[1].RewardText = Label("Diamonds", wm.LevelUpRewardPanel.transform);
		wm.RateUsWarning = Panel(popups, "RateUsWarning");
		Btn("Rate", wm.RateUsWarning.transform, wm.RateUsButton);
		wm.NeverShowRateUsButton = Btn("Never", wm.RateUsWarning.transform, wm.DoNotShowRateUsAgain).gameObject;
		GameObject waiting = Panel(popups, "WaitingWarningNewUI");
		Btn("WatchAd", waiting.transform, () => waiting.SetActive(false)).onClick.AddListener(wm.WatchAdWatchedToPlaySpecialLevel);
		PopUp farmWait = PopUp("FarmWaitingPopUp", canvas);
		offers.CoinsPanel = Panel(popups, "CoinsPanel");
		offers.CoinsPanelText = Label("Text", offers.CoinsPanel.transform);
		offers.DiamondsPanel = Panel(popups, "DiamondsPanel");
		offers.DiamondsPanelText = Label("Text", offers.DiamondsPanel.transform);
		offers.WeaponPanel = Panel(popups, "WeaponPanel");
		offers.WeaponPanelText = Label("Text", offers.WeaponPanel.transform);
		money.BuyCoinsWarning = Hidden("BuyCoinsWarning", canvas);
		money.BuyEnergyWarning = Hidden("BuyEnergyWarning", canvas);

		// The mission panel: level and world steps, start, and the window of the top secret missions.
		wm.SelectWorldAndLevelButtons = new[] { Btn("PreviousLevel", canvas, wm.PreviousLevelButton).gameObject, Btn("NextLevel", canvas, wm.NextLevelButton).gameObject,
			Btn("PreviousWorld", canvas, () => wm.PreviousWorldButton()).gameObject, Btn("NextWorld", canvas, () => wm.NextWorldButton()).gameObject };
		Btn("StartMission", canvas, () => wm.StartMissionButtonNewUI());
		Transform secretWindow = new GameObject("SpecialMissions").transform;
		secretWindow.SetParent(canvas, false);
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
			SceneWiring.Wire(wm.mission[i]);
		}
		wm.SpecialMissionsWindowButton = Btn("SpecialMissionsWindowButton", secretWindow, null);

		// The world pages side by side: child 0 the backdrop, child 1 the level map, child 2 the lock.
		var scroll = SceneWiring.Object("MapScroll", canvas, typeof(ScrollSnapRect)).GetComponent<ScrollSnapRect>();
		wm.mapScroll = scroll;
		scroll.Content = SceneWiring.Object("Content", scroll.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		wm.WorldsNewUI = new GameObject[Data.GetTotalNumOfWorlds()];
		for (int w = 1; w <= wm.WorldsNewUI.Length; w++)
		{
			GameObject world = wm.WorldsNewUI[w - 1] = SceneWiring.Object("World " + w, scroll.Content, typeof(RectTransform));
			world.transform.localPosition = new Vector3((w - 1) * scroll.PageWidth, 0, 0);
			SceneWiring.Object("Backdrop", world.transform, typeof(Image));
			GameObject map = SceneWiring.Object("Map", world.transform, typeof(LevelsMapManager), typeof(SpecialLevelSelection));
			SceneWiring.Object("Lock", world.transform, typeof(Image));
			var levels = map.GetComponent<LevelsMapManager>();
			var farm = map.GetComponent<SpecialLevelSelection>();
			levels.WorldNum = farm.worldNum = w;
			levels.EnergyWarning = wm.EnergyWarning;
			farm.minEnemiesHP = 100 + 150 * (w - 1);
			farm.maxEnemiesHP = farm.minEnemiesHP + 200;
			farm.waitingWarning = farmWait;
			farm.WaitingWarningNewUI = waiting;
			SceneWiring.Object("SecretMissionsDone", map.transform);
			int numLevels = Data.totalLevelsInWorld[w - 1];
			levels.Levels = new Button[numLevels];
			for (int l = 1; l <= numLevels; l++)
			{
				levels.Levels[l - 1] = Mission(map.transform, "Level " + l, l, 1 + 3 * (w - 1) + (l - 1) / 4 * 0.5f);
				Label("Text", levels.Levels[l - 1].transform);
			}
			levels.TopSecretMissions = new Button[numLevels > 0 ? Data.totalSecretLevelsInWorld[w - 1] : 0];
			for (int s = 1; s <= levels.TopSecretMissions.Length; s++)
				levels.TopSecretMissions[s - 1] = Mission(map.transform, "Secret " + s, 100 + s, 2 + 3 * (w - 1) + s);
			levels.SpecialMissionButton = Btn("Farm", map.transform, farm.SpecialLevelButton, "ButtonTitleText");
			levels.SpecialMissionButton.gameObject.AddComponent<LevelButtonAnimation>();
			farm.ButtonTitleText = levels.SpecialMissionButton.GetComponentInChildren<Text>();
			farm.waitingClock = Label("waitingClock", levels.SpecialMissionButton.transform);
			farm.EasyMoney = Label("EasyMoney", levels.SpecialMissionButton.transform);
			SceneWiring.Wire(levels);
			SceneWiring.Wire(farm);
		}

		// The armory: a button per weapon, the stats and upgrades of the shown one, and their confirmations.
		var armory = SceneWiring.Object("Armory", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
		armory.anchoredPosition = new Vector2(1280, 0);
		tutorials.Armory = armory;
		Transform row = SceneWiring.Object("Weapons", armory).transform;
		Transform models = SceneWiring.Object("Models", null).transform;
		foreach (WeaponsDatabase.WeaponId id in Enum.GetValues(typeof(WeaponsDatabase.WeaponId)))
		{
			if (id == WeaponsDatabase.WeaponId.None)
				continue;
			var weapon = SceneWiring.Object(id.ToString(), row, typeof(Image), typeof(Button), typeof(WeaponInfo)).GetComponent<WeaponInfo>();
			weapon.WeaponId = id;
			weapon.Model = Hidden("Model " + id, models);
			weapon.prefabToInstantiate = SceneWiring.Object(id + " model", prefabs);
			weapon.GetComponent<Button>().onClick.AddListener(weapon.FillInterface);
			Label("Text", weapon.transform);
			SceneWiring.Object("StatusIcon", weapon.transform);
		}
		shop.showBenefits = SceneWiring.Object("showBenefits", armory, typeof(RectTransform)).GetComponent<RectTransform>();
		// The stat bars, and for each upgrade its button and its window, whose Confirm and Close call the shop.
		foreach (string stat in new[] { "Damage", "Zoom", "Precision", "Recoil", "Frecuency", "Breath", "Health", "BulletsLightness" })
			typeof(ShopInterfaceScript).GetField(stat).SetValue(shop, Bar(stat, armory));
		Transform lightness = SceneWiring.Object("Lightness", armory, typeof(CanvasGroup)).transform;
		foreach (string up in new[] { "LevelUp", "BulletsUp", "SoundSuppressor", "PurchaseWeapon", "BreathUp", "HealthUp", "BulletsLightnessUp" })
		{
			GameObject warning = Hidden(up + "Warning", armory);
			typeof(ShopInterfaceScript).GetField(up + "Warning").SetValue(shop, warning);
			typeof(ShopInterfaceScript).GetField(up + "Button").SetValue(shop, Btn(up + "Button", up == "BulletsLightnessUp" ? lightness : armory, Call(shop, "On" + up + "Button")));
			Btn("Confirm", warning.transform, Call(shop, up + "Confirmed") ?? Call(shop, "On" + up + "Confirmed"));
			Btn("Close", warning.transform, () => shop.WarningExit(warning));
		}
		shop.MoneyShopButton = SceneWiring.Object("MoneyShopButton", armory, typeof(Image), typeof(Button), typeof(AnimationsScript)).GetComponent<AnimationsScript>();
		shop.MoneyShopButton.GetComponent<Button>().onClick.AddListener(shop.GoToMoneyShop);
		shop.DiamondsPriceOnPanel = Hidden("DiamondsPriceOnPanel", armory);
		Btn("Exit", armory, shop.ExitButton);

		// The daily chest: each day's panel holds two weapon cards whose child 1 is the weapon's image.
		offers.ChestImage = SceneWiring.Object("Chest", SceneWiring.Object("Offer", canvas).transform, typeof(Image)).GetComponent<Image>();
		offers.ClockText = Label("ClockText", offers.ChestImage.transform.parent);
		GameObject[] days = new GameObject[4];
		for (int d = 0; d < 4; d++)
		{
			days[d] = Hidden("PanelRewardsDay" + (2 * d + 2), offers.ChestImage.transform.parent);
			Transform cards = SceneWiring.Object("Cards", days[d].transform).transform;
			for (int c = 0; c < 2; c++)
			{
				Transform card = SceneWiring.Object("Card " + (c + 1), cards).transform;
				Label("Name", card);
				SceneWiring.Object("Image", card, typeof(Image)).GetComponent<Image>().sprite = new Sprite();
			}
		}
		offers.PanelRewardsDay2 = days[0];
		offers.PanelRewardsDay4 = days[1];
		offers.PanelRewardsDay6 = days[2];
		offers.PanelRewardsDay8 = days[3];
		Btn("OpenChest", offers.ChestImage.transform.parent, offers.OpenChestButton);

		foreach (MonoBehaviour script in scripts.GetComponents<MonoBehaviour>())
			SceneWiring.Wire(script);
	}

	static GameObject Hidden(string name, Transform parent)
	{
		GameObject go = SceneWiring.Object(name, parent);
		go.SetActive(false);
		return go;
	}

	static Text Label(string name, Transform parent)
	{
		return SceneWiring.Object(name, parent, typeof(Text)).GetComponent<Text>();
	}

	static PopUp PopUp(string name, Transform parent)
	{
		PopUp popUp = SceneWiring.Object(name, parent, typeof(PopUp)).GetComponent<PopUp>();
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	// A button with its label (the label's name given when a script reads it by name).
	static Button Btn(string name, Transform parent, UnityAction onClick, string label = "Text")
	{
		Button button = SceneWiring.Object(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		Label(label, button.transform);
		return button;
	}

	// A window over the menu (its parent the popups layer): its close button also answers the back key.
	static GameObject Panel(Transform popups, string name, params Type[] scripts)
	{
		return Panel(popups, name, null, scripts);
	}

	static GameObject Panel(Transform popups, string name, UnityAction close, params Type[] scripts)
	{
		GameObject panel = SceneWiring.Object(name, popups, scripts);
		panel.SetActive(false);
		Btn("Close", panel.transform, close ?? (() => { panel.SetActive(false); popups.gameObject.SetActive(false); })).gameObject.AddComponent<IAmAWindowBackButton>();
		return panel;
	}

	// A mission button (for a sniper), its child 0 the completed stamp.
	static Button Mission(Transform map, string name, int num, float damage)
	{
		Button button = SceneWiring.Object(name, map, typeof(Image), typeof(Button), typeof(LevelButtonAnimation), typeof(LevelInfo)).GetComponent<Button>();
		LevelInfo info = button.GetComponent<LevelInfo>();
		info.LevelNum = num;
		info.recommendedDamage = damage;
		info.recommendedWeaponType = WeaponsDatabase.WeaponType.Sniper;
		button.onClick.AddListener(() => info.OnLevelButtonNewUI());
		SceneWiring.Object("Stamp", button.transform, typeof(Image));
		return button;
	}

	// A stat bar: the background and fill that the shop's upgrade preview copies.
	static Slider Bar(string name, Transform parent)
	{
		Slider slider = SceneWiring.Object(name, parent, typeof(Slider)).GetComponent<Slider>();
		SceneWiring.Object("Background", slider.transform, typeof(Image));
		slider.fillRect = SceneWiring.Object("Fill", slider.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
		return slider;
	}

	static UnityAction Call(object target, string method)
	{
		return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method, false, false);
	}
}
