using UnityEngine;
using UnityEngine.UI;

// The money shop as the menu scenes hold it, on the "Scripts" object beside the armory (its scripts use the
// armory's sounds and weapons): MoneyShopManager with its coin, energy and pack buttons, the store's prices
// (AutoFetchingPrice), Purchaser, the click sounds (OptionsMenu), the energy bar and the daily chest
// (SpecialOffersManager). The "MoneyShop" scene holds the same objects as the "Shop" scene.
public static class MoneyShopScene
{
	public static void Build()
	{
		GameObject scripts = ShopScene.MenuBase();
		ShopScene.AddShop(scripts);
		AddMoneyShop(scripts);
	}

	public static void AddMoneyShop(GameObject scripts)
	{
		Transform t = SceneWiring.Object("MoneyShopUI", scripts.transform).transform;
		if (!scripts.GetComponent<AudioSource>())
			scripts.AddComponent<AudioSource>();
		if (!scripts.GetComponent<ChangeSceneButtons>())
			scripts.AddComponent<ChangeSceneButtons>();
		scripts.AddComponent<OptionsMenu>();
		scripts.AddComponent<Purchaser>();
		MoneyShopManager money = scripts.AddComponent<MoneyShopManager>();
		money.NoMoneyWarning = ShopScene.Popup("ShopNoMoneyWarning", t);
		money.MaxEnergyWarning = ShopScene.Popup("MaxEnergyWarning", t);
		money.SpecialPack1Button = ShopScene.Btn("SpecialPack1Button", t, money.ButtonBuySpecialPack1);
		money.SpecialPack2Button = ShopScene.Btn("SpecialPack2Button", t, money.ButtonBuySpecialPack2);
		money.SpecialPack3Button = ShopScene.Btn("SpecialPack3Button", t, money.ButtonBuySpecialPack3);
		money.BuyCoinsWarning = Warning("BuyCoinsWarning", t, money.BuyCoinsConfirmed);
		money.BuyEnergyWarning = Warning("BuyEnergyWarning", t, money.BuyEnergyConfirmed);
		ShopScene.Btn("Coins2000", t, () => money.BuyCoinsButton("2000 10"));
		ShopScene.Btn("Coins12000", t, () => money.BuyCoinsButton("12000 50"));
		ShopScene.Btn("DiamondsPack1", t, money.BuyDiamondsPack1Button);
		ShopScene.Btn("DiamondsPack2", t, money.BuyDiamondsPack2Button);
		ShopScene.Btn("DiamondsPack3", t, money.BuyDiamondsPack3Button);
		ShopScene.Btn("DiamondsPack4", t, money.BuyDiamondsPack4Button);
		ShopScene.Btn("AllEnergy", t, money.BuyAllEnergy);
		ShopScene.Btn("Energy10", t, money.Buy10Energy);
		ShopScene.Btn("Energy50", t, money.Buy50Energy);
		ShopScene.Btn("EnergyFromAd", t, money.EnergyFromAdButton);
		ShopScene.Btn("ExitMoneyShop", t, money.ExitButton);
		foreach (AutoFetchingPrice.Product p in System.Enum.GetValues(typeof(AutoFetchingPrice.Product)))
			if (p != AutoFetchingPrice.Product.Nothing)
				SceneWiring.Object(p + "Price", t, typeof(Text), typeof(AutoFetchingPrice)).GetComponent<AutoFetchingPrice>().product = p;
		SceneWiring.Wire(money);
		SceneWiring.Wire(scripts.GetComponent<OptionsMenu>());

		if (!Object.FindObjectOfType<EnergyManager>())
			SceneWiring.Wire(SceneWiring.Object("Energy", t, typeof(EnergyManager)).GetComponent<EnergyManager>());

		// The daily chest: its area (hidden on days without an offer) holds the chest, title, clock and the
		// button opening it; each day's rewards panel shows two weapons at child (0, n, 1).
		SpecialOffersManager offers = scripts.AddComponent<SpecialOffersManager>();
		Transform chest = SceneWiring.Object("SpecialOffer", t).transform;
		offers.ChestImage = SceneWiring.Object("ChestImage", chest, typeof(Image)).GetComponent<Image>();
		offers.OfferTitle = SceneWiring.Object("OfferTitle", chest, typeof(Text)).GetComponent<Text>();
		offers.ClockText = SceneWiring.Object("ClockText", SceneWiring.Object("Clock", chest).transform, typeof(Text)).GetComponent<Text>();
		ShopScene.Btn("OpenChestButton", chest, offers.OpenChestButton);
		offers.PanelRewardsDay2 = RewardsPanel("PanelRewardsDay2", chest);
		offers.PanelRewardsDay4 = RewardsPanel("PanelRewardsDay4", chest);
		offers.PanelRewardsDay6 = RewardsPanel("PanelRewardsDay6", chest);
		offers.PanelRewardsDay8 = RewardsPanel("PanelRewardsDay8", chest);
		Transform rewards = SceneWiring.Object("ChestRewards", t).transform;
		foreach (string panel in new[] { "DiamondsPanel", "CoinsPanel", "WeaponPanel" })
		{
			GameObject shown = SceneWiring.Object(panel, rewards);
			ShopScene.Btn("Close", shown.transform, () => rewards.gameObject.SetActive(false));
			shown.SetActive(false);
		}
		rewards.gameObject.SetActive(false);
		offers.DiamondsPanel = rewards.Find("DiamondsPanel").gameObject;
		offers.CoinsPanel = rewards.Find("CoinsPanel").gameObject;
		offers.WeaponPanel = rewards.Find("WeaponPanel").gameObject;
		SceneWiring.Wire(offers);
	}

	static GameObject Warning(string name, Transform parent, UnityEngine.Events.UnityAction confirm)
	{
		GameObject panel = SceneWiring.Object(name, parent);
		ShopScene.Btn("Confirm", panel.transform, confirm);
		ShopScene.Btn("Cancel", panel.transform, () => panel.SetActive(false));
		panel.SetActive(false);
		return panel;
	}

	static GameObject RewardsPanel(string name, Transform parent)
	{
		GameObject panel = SceneWiring.Object(name, parent);
		Transform items = SceneWiring.Object("Items", panel.transform).transform;
		for (int i = 0; i < 2; i++)
		{
			Transform item = SceneWiring.Object("Weapon" + (i + 1), items).transform;
			SceneWiring.Object("Frame", item, typeof(Image));
			SceneWiring.Object("Picture", item, typeof(Image)).GetComponent<Image>().sprite = new Sprite { name = name + "Weapon" + (i + 1) };
		}
		panel.SetActive(false);
		return panel;
	}
}
