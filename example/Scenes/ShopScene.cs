using System;
using UnityEngine;
using UnityEngine.UI;
using static MainMenuScene;

// The armory as the menu scenes hold it: ShopInterfaceScript and CharacterInfo on the "Scripts" object, a WeaponInfo
// button per weapon, the stat bars, upgrade buttons and their warnings, and the WeaponExpositor turning the selected
// model. The shop's scripts need the world map's WorldsManager beside them, so the "Shop" scene holds the whole menu.
public static class ShopScene
{
	public static void Build()
	{
		MainMenuScene.Build();
	}

	// The armory's panel on the canvas, slid off screen (UITutorialsPack reads its x). The menu wires the scripts.
	public static void AddShop(GameObject scripts, Transform canvas)
	{
		scripts.AddComponent<CharacterInfo>();
		ShopInterfaceScript shop = scripts.AddComponent<ShopInterfaceScript>();
		var armory = SceneWiring.Object("Armory", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
		armory.anchoredPosition = new Vector2(1280, 0);
		scripts.GetComponent<UITutorialsPack>().Armory = armory;
		shop.SelectWeaponPopUp = Popup("SelectWeaponPopUp", canvas);
		shop.NoMoneyWarning = Popup("NoMoneyWarning", canvas);

		// The model stand turning the selected weapon, one model holder per weapon and the prefabs they load.
		var expositor = SceneWiring.Object("WeaponExpositor", null, typeof(WeaponExpositor)).GetComponent<WeaponExpositor>();
		expositor.touchZone = SceneWiring.Object("TouchZone", armory, typeof(Image), typeof(ButtonPressedState)).GetComponent<ButtonPressedState>();
		expositor.ArmoryParticles = SceneWiring.Object("ArmoryParticles", null).transform;
		SceneWiring.Wire(expositor);
		Transform prefabs = Hidden("WeaponPrefabs", null).transform;
		Transform row = SceneWiring.Object("Weapons", armory).transform;
		foreach (WeaponsDatabase.WeaponId id in Enum.GetValues(typeof(WeaponsDatabase.WeaponId)))
		{
			if (id == WeaponsDatabase.WeaponId.None)
				continue;
			var weapon = SceneWiring.Object(id.ToString(), row, typeof(Image), typeof(Button), typeof(WeaponInfo)).GetComponent<WeaponInfo>();
			weapon.WeaponId = id;
			weapon.Model = Hidden(id + "Model", expositor.transform);
			weapon.prefabToInstantiate = SceneWiring.Object(id + "Prefab", prefabs, typeof(MeshRenderer));
			weapon.GetComponent<Button>().onClick.AddListener(weapon.FillInterface);
			Label("Text", weapon.transform);
			SceneWiring.Object("StatusIcon", weapon.transform);
		}

		// The stat bars, and for each upgrade its button and its window, whose Confirm and Close call the shop. An
		// upgrade button is its own label: the shop relabels LevelUpButton while it is hidden.
		shop.showBenefits = SceneWiring.Object("showBenefits", armory, typeof(RectTransform)).GetComponent<RectTransform>();
		foreach (string stat in new[] { "Damage", "Zoom", "Precision", "Recoil", "Frecuency", "Breath", "Health", "BulletsLightness" })
			typeof(ShopInterfaceScript).GetField(stat).SetValue(shop, Bar(stat, armory));
		Transform lightness = SceneWiring.Object("Lightness", armory, typeof(CanvasGroup)).transform;
		foreach (string up in new[] { "LevelUp", "BulletsUp", "SoundSuppressor", "PurchaseWeapon", "BreathUp", "HealthUp", "BulletsLightnessUp" })
		{
			typeof(ShopInterfaceScript).GetField(up + "Warning").SetValue(shop, Warning(up + "Warning", armory, Call(shop, up + "Confirmed") ?? Call(shop, "On" + up + "Confirmed"), shop.WarningExit));
			typeof(ShopInterfaceScript).GetField(up + "Button").SetValue(shop, Btn(up + "Button", up == "BulletsLightnessUp" ? lightness : armory, Call(shop, "On" + up + "Button"), null));
		}
		// The tab buttons only show which panel is chosen (the scripts submit them); the skills tab opens its panel.
		Btn("SkillsTab", armory, shop.FillCharacterInterface);
		Btn("ExitButton", armory, shop.ExitButton);
		shop.MoneyShopButton = SceneWiring.Object("MoneyShopButton", armory, typeof(Image), typeof(Button), typeof(AnimationsScript)).GetComponent<AnimationsScript>();
		shop.MoneyShopButton.GetComponent<Button>().onClick.AddListener(shop.GoToMoneyShop);
		shop.DiamondsPriceOnPanel = Hidden("DiamondsPriceOnPanel", armory);
		shop.loadingPanel = Hidden("loadingPanel", armory);
	}
}
