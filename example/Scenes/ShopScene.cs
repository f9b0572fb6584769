using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The armory as the menu scenes hold it: ShopInterfaceScript, CharacterInfo and a WeaponInfo button per weapon on
// the "Scripts" object, the stat sliders, upgrade buttons and their warnings, and the WeaponExpositor turning the
// selected model. The scripts need each other (a purchase updates the world map's WorldsManager and the money
// shop's packs), so the "Shop" scene holds them all, as the "MoneyShop" scene does.
public static class ShopScene
{
	public static void Build()
	{
		GameObject scripts = MenuBase();
		AddShop(scripts);
		MoneyShopScene.AddMoneyShop(scripts);
	}

	// The Scripts object with the managers kept from the splash and the smallest world map WorldsManager needs.
	internal static GameObject MenuBase()
	{
		foreach (Type t in new[] { typeof(SavedGamesManager), typeof(HeyzapManager), typeof(FlurryManager) })
			SceneWiring.Wire((MonoBehaviour)SceneWiring.Object(t.Name, null, t).GetComponent(t));
		SceneWiring.Object("Ambient", null, typeof(AudioSource)).tag = "Ambient";
		GameObject scripts = SceneWiring.Object("Scripts", null, typeof(AudioSource), typeof(UITutorialsPack), typeof(AnimationPlayer), typeof(Animation));
		scripts.tag = "Scripts";
		scripts.GetComponent<UITutorialsPack>().Armory = Rect("Armory", scripts.transform);
		SceneWiring.Wire(scripts.GetComponent<AnimationPlayer>());

		WorldsManager worlds = scripts.AddComponent<WorldsManager>();
		worlds.animationControl = scripts.GetComponent<AnimationPlayer>();
		worlds.mapScroll = SceneWiring.Object("Map", scripts.transform, typeof(ScrollSnapRect)).GetComponent<ScrollSnapRect>();
		worlds.mapScroll.Content = Rect("Content", worlds.mapScroll.transform);
		GameObject world = SceneWiring.Object("World1", worlds.mapScroll.Content);
		SceneWiring.Object("Title", world.transform);
		LevelsMapManager map = SceneWiring.Object("Levels", world.transform, typeof(LevelsMapManager)).GetComponent<LevelsMapManager>();
		SceneWiring.Object("Lock", world.transform);
		SceneWiring.Object("SecretsDone", map.transform);
		map.WorldNum = 1;
		map.Levels = new Button[Data.totalLevelsInWorld[0]];
		for (int i = 0; i < map.Levels.Length; i++)
			map.Levels[i] = LevelButton("Level" + (i + 1), map.transform, i + 1);
		map.TopSecretMissions = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			map.TopSecretMissions[i] = LevelButton("Secret" + (i + 1), map.transform, 101 + i);
			GameObject squares = SceneWiring.Object("Squares", map.TopSecretMissions[i].transform);
			for (int s = 0; s < 3; s++)
				SceneWiring.Object("Square", squares.transform, typeof(Image));
		}
		map.SpecialMissionButton = LevelButton("Farm", map.transform, 0);
		SceneWiring.Wire(map);
		worlds.WorldsNewUI = new[] { world };
		worlds.SelectWorldAndLevelButtons = new GameObject[4];
		for (int i = 0; i < 4; i++)
			worlds.SelectWorldAndLevelButtons[i] = SceneWiring.Object("Select" + i, scripts.transform);
		worlds.EnergyWarning = Popup("EnergyWarning", scripts.transform);
		worlds.SelectedLevel = new Material((Shader)null);
		worlds.UnSelectedLevel = new Material((Shader)null);
		SceneWiring.Wire(worlds);
		return scripts;
	}

	static Button LevelButton(string name, Transform parent, int levelNum)
	{
		Button b = SceneWiring.Object(name, parent, typeof(Image), typeof(Button), typeof(LevelInfo), typeof(LevelButtonAnimation)).GetComponent<Button>();
		SceneWiring.Object("Stamp", b.transform, typeof(Image));
		SceneWiring.Object("Label", b.transform, typeof(Text));
		b.GetComponent<LevelInfo>().LevelNum = levelNum;
		b.onClick.AddListener(() => b.GetComponent<LevelInfo>().OnLevelButtonNewUI());
		return b;
	}

	public static void AddShop(GameObject scripts)
	{
		Transform t = scripts.transform;
		if (!scripts.GetComponent<AudioSource>())
			scripts.AddComponent<AudioSource>();
		scripts.AddComponent<CharacterInfo>();
		ShopInterfaceScript shop = scripts.AddComponent<ShopInterfaceScript>();
		Transform armory = SceneWiring.Object("ArmoryUI", t).transform;

		shop.Damage = StatSlider("Damage", armory);
		shop.Zoom = StatSlider("Zoom", armory);
		shop.Precision = StatSlider("Precision", armory);
		shop.Recoil = StatSlider("Recoil", armory);
		shop.Frecuency = StatSlider("Frecuency", armory);
		shop.Breath = StatSlider("Breath", armory);
		shop.Health = StatSlider("Health", armory);
		shop.BulletsLightness = StatSlider("BulletsLightness", armory);
		shop.showBenefits = Rect("Benefits", armory);
		shop.SoundSuppressor = SceneWiring.Object("SoundSuppressor", armory, typeof(Toggle)).GetComponent<Toggle>();
		shop.SelectWeaponPopUp = Popup("SelectWeaponPopUp", armory);
		shop.NoMoneyWarning = Popup("NoMoneyWarning", armory);

		shop.PurchaseWeaponButton = Btn("PurchaseWeaponButton", armory, shop.OnPurchaseWeaponButton);
		shop.LevelUpButton = Btn("LevelUpButton", armory, shop.OnLevelUpButton);
		shop.BulletsUpButton = Btn("BulletsUpButton", armory, shop.OnBulletsUpButton);
		shop.SoundSuppressorButton = Btn("SoundSuppressorButton", armory, shop.OnSoundSuppressorButton);
		shop.BreathUpButton = Btn("BreathUpButton", armory, shop.OnBreathUpButton);
		shop.HealthUpButton = Btn("HealthUpButton", armory, shop.OnHealthUpButton);
		shop.BulletsLightnessUpButton = Btn("BulletsLightnessUpButton", SceneWiring.Object("Lightness", armory, typeof(CanvasGroup)).transform, shop.OnBulletsLightnessUpButton);
		shop.PurchaseWeaponWarning = Warning("PurchaseWeaponWarning", armory, shop, shop.PurchaseWeaponConfirmed);
		shop.LevelUpWarning = Warning("LevelUpWarning", armory, shop, shop.LevelUpConfirmed);
		shop.BulletsUpWarning = Warning("BulletsUpWarning", armory, shop, shop.BulletsUpConfirmed);
		shop.SoundSuppressorWarning = Warning("SoundSuppressorWarning", armory, shop, shop.SoundSuppressorConfirmed);
		shop.BreathUpWarning = Warning("BreathUpWarning", armory, shop, shop.BreathUpConfirmed);
		shop.HealthUpWarning = Warning("HealthUpWarning", armory, shop, shop.HealthUpConfirmed);
		shop.BulletsLightnessUpWarning = Warning("BulletsLightnessUpWarning", armory, shop, shop.OnBulletsLightnessUpConfirmed);
		// The tab buttons only show which panel is chosen (the scripts submit them); these open the panels.
		Btn("SkillsTab", armory, shop.FillCharacterInterface);
		Btn("ExitButton", armory, shop.ExitButton);
		Btn("MoneyShopButton", armory, shop.GoToMoneyShop);
		shop.loadingPanel = SceneWiring.Object("loadingPanel", armory);
		shop.loadingPanel.SetActive(false);
		SceneWiring.Wire(shop);

		// The model stand turning the selected weapon, one model holder per weapon and the prefabs they load.
		WeaponExpositor expositor = SceneWiring.Object("WeaponExpositor", null, typeof(WeaponExpositor)).GetComponent<WeaponExpositor>();
		expositor.touchZone = SceneWiring.Object("TouchZone", armory, typeof(Image), typeof(ButtonPressedState)).GetComponent<ButtonPressedState>();
		expositor.ArmoryParticles = SceneWiring.Object("ArmoryParticles", null).transform;
		GameObject prefabs = SceneWiring.Object("WeaponPrefabs", null);
		prefabs.SetActive(false);
		Transform row = SceneWiring.Object("WeaponButtons", armory).transform;
		foreach (WeaponsDatabase.WeaponId id in Enum.GetValues(typeof(WeaponsDatabase.WeaponId)))
		{
			if (id == WeaponsDatabase.WeaponId.None)
				continue;
			GameObject button = SceneWiring.Object(id.ToString(), row, typeof(Image), typeof(Button));
			SceneWiring.Object("StatusIcon", button.transform);
			SceneWiring.Object("Label", button.transform, typeof(Text));
			WeaponInfo info = button.AddComponent<WeaponInfo>();
			info.WeaponId = id;
			info.Model = SceneWiring.Object(id + "Model", expositor.transform);
			info.Model.SetActive(false);
			info.prefabToInstantiate = SceneWiring.Object(id + "Prefab", prefabs.transform, typeof(MeshRenderer));
			button.GetComponent<Button>().onClick.AddListener(info.FillInterface);
		}
		SceneWiring.Wire(expositor);
	}

	internal static Button Btn(string name, Transform parent, UnityAction onClick)
	{
		// A text button: its label is its own graphic, its background a child.
		Button b = SceneWiring.Object(name, parent, typeof(Text), typeof(Button)).GetComponent<Button>();
		SceneWiring.Object("Background", b.transform, typeof(Image));
		b.onClick.AddListener(onClick);
		return b;
	}

	// A warning panel, closed at the start, with its confirm and cancel buttons.
	internal static GameObject Warning(string name, Transform parent, ShopInterfaceScript shop, UnityAction confirm)
	{
		GameObject panel = SceneWiring.Object(name, parent);
		Btn("Confirm", panel.transform, confirm);
		Btn("Cancel", panel.transform, () => shop.WarningExit(panel));
		panel.SetActive(false);
		return panel;
	}

	internal static PopUp Popup(string name, Transform parent)
	{
		GameObject go = SceneWiring.Object(name, parent, typeof(PopUp));
		go.SetActive(false);
		return go.GetComponent<PopUp>();
	}

	internal static RectTransform Rect(string name, Transform parent)
	{
		return SceneWiring.Object(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
	}

	// A bar as Unity's slider holds it: a background and a fill image.
	static Slider StatSlider(string name, Transform parent)
	{
		Slider slider = SceneWiring.Object(name, parent, typeof(Slider)).GetComponent<Slider>();
		SceneWiring.Object("Background", slider.transform, typeof(Image));
		slider.fillRect = Rect("Fill", slider.transform);
		slider.fillRect.gameObject.AddComponent<Image>();
		return slider;
	}
}
