using UnityEngine;
using UnityEngine.UI;
using static MainMenuScene;

// The money shop as the menu scenes hold it, on the "Scripts" object beside the armory (its scripts use the
// armory's sounds and weapons): MoneyShopManager with its coin, energy and pack buttons, the store's prices
// (AutoFetchingPrice), Purchaser, the click sounds (OptionsMenu) and the daily chest (SpecialOffersManager).
// The "MoneyShop" scene holds the same menu as the "Shop" scene.
public static class MoneyShopScene
{
	public static void Build()
	{
		MainMenuScene.Build();
	}

	// The money shop's panel on the canvas. The menu wires the scripts and gives them the top bar's texts.
	public static void AddMoneyShop(GameObject scripts, Transform canvas)
	{
		Transform t = SceneWiring.Object("MoneyShopUI", canvas).transform;
		scripts.AddComponent<OptionsMenu>();
		scripts.AddComponent<Purchaser>();
		MoneyShopManager money = scripts.AddComponent<MoneyShopManager>();
		money.NoMoneyWarning = Popup("ShopNoMoneyWarning", t);
		money.MaxEnergyWarning = Popup("MaxEnergyWarning", t);
		money.SpecialPack1Button = Btn("SpecialPack1Button", t, money.ButtonBuySpecialPack1);
		money.SpecialPack2Button = Btn("SpecialPack2Button", t, money.ButtonBuySpecialPack2);
		money.SpecialPack3Button = Btn("SpecialPack3Button", t, money.ButtonBuySpecialPack3);
		money.BuyCoinsWarning = Warning("BuyCoinsWarning", t, money.BuyCoinsConfirmed, w => w.SetActive(false));
		money.BuyEnergyWarning = Warning("BuyEnergyWarning", t, money.BuyEnergyConfirmed, w => w.SetActive(false));
		Btn("Coins2000", t, () => money.BuyCoinsButton("2000 10"));
		Btn("Coins12000", t, () => money.BuyCoinsButton("12000 50"));
		Btn("DiamondsPack1", t, money.BuyDiamondsPack1Button);
		Btn("DiamondsPack2", t, money.BuyDiamondsPack2Button);
		Btn("DiamondsPack3", t, money.BuyDiamondsPack3Button);
		Btn("DiamondsPack4", t, money.BuyDiamondsPack4Button);
		Btn("AllEnergy", t, money.BuyAllEnergy);
		Btn("Energy10", t, money.Buy10Energy);
		Btn("Energy50", t, money.Buy50Energy);
		Btn("EnergyFromAd", t, money.EnergyFromAdButton);
		Btn("ExitMoneyShop", t, money.ExitButton);
		foreach (AutoFetchingPrice.Product p in System.Enum.GetValues(typeof(AutoFetchingPrice.Product)))
			if (p != AutoFetchingPrice.Product.Nothing)
				SceneWiring.Object(p + "Price", t, typeof(Text), typeof(AutoFetchingPrice)).GetComponent<AutoFetchingPrice>().product = p;

		// The daily chest: its area (hidden on days without an offer) holds the chest, title, clock and the button
		// opening it; each day's rewards panel holds two weapon cards whose child 1 is the weapon's image.
		SpecialOffersManager offers = scripts.AddComponent<SpecialOffersManager>();
		Transform chest = SceneWiring.Object("SpecialOffer", t).transform;
		offers.ChestImage = SceneWiring.Object("ChestImage", chest, typeof(Image)).GetComponent<Image>();
		offers.OfferTitle = Label("OfferTitle", chest);
		offers.ClockText = Label("ClockText", SceneWiring.Object("Clock", chest).transform);
		Btn("OpenChestButton", chest, offers.OpenChestButton);
		for (int day = 2; day <= 8; day += 2)
		{
			GameObject panel = Hidden("PanelRewardsDay" + day, chest);
			typeof(SpecialOffersManager).GetField(panel.name).SetValue(offers, panel);
			Transform cards = SceneWiring.Object("Cards", panel.transform).transform;
			for (int c = 1; c <= 2; c++)
			{
				Transform card = SceneWiring.Object("Card " + c, cards).transform;
				Label("Name", card);
				SceneWiring.Object("Image", card, typeof(Image)).GetComponent<Image>().sprite = new Sprite { name = panel.name + " card " + c };
			}
		}
		// The rewards the chest gives, each in its window over the menu.
		Transform rewards = Hidden("ChestRewards", t).transform;
		offers.CoinsPanel = Panel(rewards, "CoinsPanel");
		offers.CoinsPanelText = Label("Text", offers.CoinsPanel.transform);
		offers.DiamondsPanel = Panel(rewards, "DiamondsPanel");
		offers.DiamondsPanelText = Label("Text", offers.DiamondsPanel.transform);
		offers.WeaponPanel = Panel(rewards, "WeaponPanel");
		offers.WeaponPanelText = Label("Text", offers.WeaponPanel.transform);
	}
}
