/*
 * Plays the shop scenes end to end. Load builds a scene through its builder when it loads, Press
 * finds an object by its hierarchy path and clicks it, and the assertions then read UI text, the
 * Data store, analytics events and the cloud copy. Several tests call Restart after buying to
 * check the purchase was saved and not only shown. Money flows are asserted as explicit arithmetic
 * so each price stays visible in the test.
 */
using System;
using System.Linq;
using Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The armory, the character skills, the money shop and the daily chest, played on the scenes as built.
public class ShopTests : GameTest
{
	/// <summary>
	/// The handler is removed after three steps so later scene loads in the same test are not built
	/// a second time.
	/// </summary>
	static void Load(string scene, Action build)
	{
		UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoad = (s, m) => build();
		SceneManager.sceneLoaded += onLoad;
		SceneManager.LoadScene(scene);
		EngineHost.Step(3);
		SceneManager.sceneLoaded -= onLoad;
	}

	/// <summary>
	/// One step after each click lets its effects reach the UI before the next press or assertion.
	/// </summary>
	static void Press(string path)
	{
		EngineHost.Press(GameObject.Find(path));
		EngineHost.Step();
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this doubles as a visibility check for
	/// warnings and panels.
	/// </summary>
	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// Looked up on each use, because Load replaces the scene's objects.
	/// </summary>
	static ShopInterfaceScript Shop
	{
		get { return UnityEngine.Object.FindObjectOfType<ShopInterfaceScript>(); }
	}

	[Fact]
	public void ArmoryBuysAndUpgradesAWeaponAndRemembersIt()
	{
		// With 10000 coins, the purchase (3100) and the level-up (2066) leave 4834; the bullets
		// and suppressor upgrades take 1 and 200 diamonds between them, leaving 99.
		Data.Coins = 10000;
		Data.Diamonds = 300;
		Load("Shop", ShopScene.Build);
		Press("KSR29");
		// Selecting the KSR29 entry shows its details under the name TEC404, with its price,
		// damage bar and model, and hides the sniper model.
		Assert.Equal("TEC404", Shop.WeaponName.text);
		Assert.Equal("3100", Shop.PriceText.text);
		Assert.Equal("6/20", Shop.DamageAmountProgress.text);
		Assert.True(Shown("KSR29Model/KSR29Prefab(Clone)"));
		Assert.False(Shown("SniperRifleModel"));

		Press("PurchaseWeaponButton");
		Press("PurchaseWeaponWarning/Confirm");
		Press("LevelUpButton");
		Press("LevelUpWarning/Confirm");
		Press("BulletsUpButton");
		Press("BulletsUpWarning/Confirm");
		Press("SoundSuppressorButton");
		Press("SoundSuppressorWarning/Confirm");
		Assert.Equal("Level 2", Shop.LevelNum.text);
		Assert.Equal("7/20", Shop.DamageAmountProgress.text);
		Assert.Equal("1", Shop.Bullets.text);
		Assert.True(Shop.SoundSuppressor.isOn);
		Assert.Equal((10000 - 3100 - 2066).ToString(), Shop.CoinsText.text);
		Press("ExitButton");

		Restart();
		WeaponInfo.WeaponSaveData saved = Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.KSR29);
		Assert.True(saved.Purchased && saved.SoundSuppressor);
		Assert.Equal(2, saved.WeaponLevel);
		Assert.Equal(1, saved.Bullets);
		Assert.Equal(10000 - 3100 - 2066, Data.Coins);
		Assert.Equal(300 - 1 - 200, Data.Diamonds);
		Assert.Equal(WeaponsDatabase.WeaponId.KSR29, Data.GetActiveWeaponId());
	}

	[Theory]
	[InlineData("KSR29", "PurchaseWeapon")]
	[InlineData("SniperRifle", "LevelUp")]
	[InlineData("SniperRifle", "BulletsUp")]
	[InlineData("SniperRifle", "SoundSuppressor")]
	public void AnUpgradeWithoutTheMoneyIsRefusedWithAWarning(string weapon, string upgrade)
	{
		// No money is set, so every purchase or upgrade is refused: the confirm opens the no-money
		// warning and closes the upgrade's own warning. The sniper rifle starts owned, which is
		// why its upgrades rather than its purchase are tested.
		Load("Shop", ShopScene.Build);
		Press(weapon);
		Press(upgrade + "Button");
		Press(upgrade + "Warning/Confirm");
		Assert.True(Shown("NoMoneyWarning"));
		Assert.False(Shown(upgrade + "Warning"));
		WeaponInfo.WeaponSaveData saved = Data.GetWeaponSaveData((WeaponsDatabase.WeaponId)Enum.Parse(typeof(WeaponsDatabase.WeaponId), weapon));
		Assert.Equal(weapon == "SniperRifle", saved.Purchased);
		Assert.True(saved.WeaponLevel == 1 && saved.Bullets == 0 && !saved.SoundSuppressor);
	}

	// Levels below the last cost coins, the step into the top level diamonds (price / 16), and the top level has none.
	[Theory]
	[InlineData(1, "533", "Home.LevelUp")]
	[InlineData(4, "50", "Home.LevelUp")]
	[InlineData(5, "", "Home.Max")]
	public void TheLevelUpIsPricedInCoinsThenInDiamondsUpToTheMaximum(int level, string price, string label)
	{
		// Level 1 prices the next level at 533 coins, level 4 at 50 diamonds, and level 5 shows no
		// price, the Max label and a disabled button.
		Data.SetWeaponSaveData(WeaponsDatabase.WeaponId.SniperRifle, new WeaponInfo.WeaponSaveData { Purchased = true, WeaponLevel = level });
		Load("Shop", ShopScene.Build);
		Assert.Equal(price, Shop.PriceText.text);
		Assert.Equal(level < 4, Shop.ImageCoinCost.activeSelf);
		Assert.Equal(level == 4, Shop.ImageDiamondCost.activeSelf);
		Assert.Equal(AutoLocalizingText.GetText(label), Text("LevelUpButton"));
		Assert.Equal(level < 5, Shop.LevelUpButton.interactable);
	}

	[Fact]
	public void SkillsAreBoughtWithDiamondsSavedAndShownOnTheirBars()
	{
		Data.Diamonds = 100;
		Load("Shop", ShopScene.Build);
		// Breath costs 10 and health 20 diamonds, so 100 leaves 70; each bar shows its new value
		// over its maximum.
		Press("SkillsTab");
		Press("BreathUpButton");
		Assert.Equal("10", Shop.DiamondsPriceTextOnPanel.text);
		Press("BreathUpWarning/Confirm");
		Press("HealthUpButton");
		Assert.Equal("20", Shop.DiamondsPriceTextOnPanel.text);
		Press("HealthUpWarning/Confirm");
		Assert.Equal("4/8", Shop.BreathAmountProgress.text);
		Assert.Equal("3/6", Shop.ResistenceAmountProgress.text);
		Assert.Equal("70", Shop.DiamondsText.text);

		Restart();
		Assert.Equal(4, Data.GetCharacterSaveData().BreathSeconds);
		Assert.Equal(3, Data.GetCharacterSaveData().Health);
		Assert.Equal(70, Data.Diamonds);
	}

	[Fact]
	public void ASkillAtItsMaximumOrStillLockedCannotBeBought()
	{
		Data.Diamonds = 1000;
		// Breath 8 and health 6 are their bars' maxima, so neither can rise; bullets lightness at
		// 0/5 is still locked, so no warning opens and no diamond is spent.
		Data.SetCharacterSaveData(new CharacterInfo.CharacterSaveData { BreathSeconds = 8, Health = 6 });
		Load("Shop", ShopScene.Build);
		Press("SkillsTab");
		Press("BreathUpButton");
		Press("HealthUpButton");
		Press("BulletsLightnessUpButton");
		Assert.False(Shown("BreathUpWarning") || Shown("HealthUpWarning") || Shown("BulletsLightnessUpWarning"));
		Assert.Equal("8/8", Shop.BreathAmountProgress.text);
		Assert.Equal("0/5", Shop.LightnessAmountProgress.text);
		Assert.Equal(1000, Data.Diamonds);
	}

	[Fact]
	public void MoneyShopTradesDiamondsForCoinsAndEnergyAndAVideoForEnergy()
	{
		// Coins2000 costs 10 diamonds and Energy10 costs 9, leaving 11; energy goes from 10 to 5
		// to 15, past the bar's 10, and the video adds one more for 16.
		Data.Diamonds = 30;
		Data.SpendEnergyPoints(5);
		Load("MoneyShop", MoneyShopScene.Build);
		Press("Coins2000");
		Press("BuyCoinsWarning/Confirm");
		Press("Energy10");
		Press("BuyEnergyWarning/Confirm");
		Assert.Equal("2000", UnityEngine.Object.FindObjectOfType<MoneyShopManager>().CoinsText.text);
		Assert.Equal("11", UnityEngine.Object.FindObjectOfType<MoneyShopManager>().DiamondsText.text);
		Assert.Equal("15/10", UnityEngine.Object.FindObjectOfType<EnergyManager>().energyText.text);

		// The video path runs with the platform set to Android, as in the services tests; ten
		// steps let the reward arrive.
		Application.platform = RuntimePlatform.Android;
		Press("EnergyFromAd");
		EngineHost.Step(10);
		Assert.Equal("16/10", UnityEngine.Object.FindObjectOfType<EnergyManager>().energyText.text);
		Restart();
		Assert.Equal(2000, Data.Coins);
		Assert.Equal(30 - 10 - 9, Data.Diamonds);
		Assert.Equal(16, Data.CheckEnergyPoints());
	}

	[Theory]
	[InlineData("Coins2000", "BuyCoinsWarning/Confirm", "ShopNoMoneyWarning", 9)]
	[InlineData("Energy50", "BuyEnergyWarning/Confirm", "ShopNoMoneyWarning", 34)]
	[InlineData("AllEnergy", null, "MaxEnergyWarning", 100)]
	public void MoneyShopRefusesATradeItCannotMake(string button, string confirm, string warning, int diamonds)
	{
		// Nine diamonds is one short of the 10 the coin trade costs, 34 is too few for the
		// 50-energy trade, and full energy refuses the refill before any confirm even with 100
		// diamonds; in each case nothing changes.
		Data.Diamonds = diamonds;
		Load("MoneyShop", MoneyShopScene.Build);
		Press(button);
		if (confirm != null)
			Press(confirm);
		Assert.True(Shown(warning));
		Assert.Equal(diamonds, Data.Diamonds);
		Assert.Equal(0, Data.Coins);
		Assert.Equal(10, Data.CheckEnergyPoints());
	}

	[Theory]
	[InlineData("DiamondsPack2", false, 0, 0)]
	[InlineData("DiamondsPack2", true, 170, 0)]
	[InlineData("SpecialPack2Button", true, 0, 38000)]
	public void ARealMoneyPackDeliversOnlyWhenTheStorePays(string button, bool paid, int diamonds, int coins)
	{
		// The store's answer decides everything: a refused payment grants nothing and leaves NoAds
		// off, while a paid pack sets NoAds, logs one purchase event and reaches the cloud copy.
		StandInStore.PaymentsAccepted = paid;
		Load("MoneyShop", MoneyShopScene.Build);
		Assert.Equal("$2.99", Text("DiamondsPack2Price"));
		Press(button);
		Assert.Equal(diamonds, Data.Diamonds);
		Assert.Equal(coins, Data.Coins);
		Assert.Equal(paid, Data.NoAds);
		Assert.Equal(coins > 0, Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.Assault08).Purchased);
		// The special pack also grants the Assault08 weapon with its coins, and that weapon's
		// status icon in the armory list is hidden once it is owned.
		Assert.Equal(coins == 0, Shop.AllWeapons[WeaponsDatabase.WeaponId.Assault08].transform.Find("StatusIcon").gameObject.activeSelf);
		Assert.Equal(paid ? 1 : 0, MonoSingleton<Flurry>.Instance.Events.Count(e => e.Name == "Shop IAP Purchase"));
		Assert.Equal(diamonds, JsonUtility.FromJson<Data.JsonData>(SavedGames.CloudSavedGames.Read()).diamonds);
	}

	/// <summary>
	/// Sets yesterday's offer day and a last connection one day back, so loading the shop moves the
	/// day on by one.
	/// </summary>
	static void OfferDayWas(int yesterday)
	{
		Data.GetLocalSavedData().currentSpecialOfferDay = yesterday;
		Data.GetLocalSavedData().lastDateOfConection = DateTime.Now.AddDays(-1);
	}

	// The offer day moves on one a day through 1..8; the even days show their chest until local midnight.
	[Theory]
	[InlineData(1, "Home.Offer1")]
	[InlineData(2, null)]
	[InlineData(7, "Home.Offer4")]
	[InlineData(8, null)]
	public void TheDayOfTheEightDayCycleDecidesWhetherTheChestShows(int yesterday, string title)
	{
		// Yesterday 1 makes today 2, an even day showing the first chest; 7 makes 8, showing the
		// fourth; 2 and 8 lead to odd days with no chest.
		OfferDayWas(yesterday);
		Load("MoneyShop", MoneyShopScene.Build);
		Assert.Equal(title != null, Shown("SpecialOffer"));
		if (title == null)
			return;
		Assert.Equal(AutoLocalizingText.GetText(title), Text("OfferTitle"));
		// The countdown must match the time left to local midnight, allowing 5 seconds of lag and
		// 1 of rounding.
		TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
		Assert.InRange(TimeSpan.Parse(Text("ClockText")).TotalSeconds, left.TotalSeconds - 5, left.TotalSeconds + 1);
	}

	// The first chest holds one of its rewards at random; the second one its second weapon.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OpeningTheChestGrantsItsRewardsOnlyWhenPaid(bool paid)
	{
		OfferDayWas(1);
		StandInStore.PaymentsAccepted = paid;
		Load("MoneyShop", MoneyShopScene.Build);
		Press("OpenChestButton");
		// When paid, exactly one of the four rewards must match, and none when not; counting them
		// works without knowing which one was drawn.
		int rewards = (Data.Coins == 6500 ? 1 : 0) + (Data.Diamonds == 180 ? 1 : 0)
			+ (Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.FuturisticRifle).Purchased ? 1 : 0)
			+ (Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.SuperSniper).Purchased ? 1 : 0);
		Assert.Equal(paid ? 1 : 0, rewards);
		Assert.Equal(paid, Shown("ChestRewards"));

		// A second press must grant the SuperSniper, named Barrot 108 in the weapon panel, only
		// when the store pays.
		Press("OpenChestButton");
		Assert.Equal(paid, Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.SuperSniper).Purchased);
		Assert.Equal(paid ? "Barrot 108" : "", UnityEngine.Object.FindObjectOfType<SpecialOffersManager>().WeaponPanelText.text);
	}
}
