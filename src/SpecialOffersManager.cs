/*
 * Shows the daily special-offer chest in the shop and grants its reward. Start picks the chest
 * sprite, reward panel, title and two weapons for offer days 2, 4, 6 and 8, reading the weapon
 * sprites from that day's panel, and hides the chest on any other day. Update counts down to local
 * midnight on the clock. OpenChestConfirmed picks a reward from the chest count or at random,
 * turns an already owned weapon into diamonds, applies coins or diamonds, shows the matching panel
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpecialOffersManager : MonoBehaviour {

  public static string ChestName;
	public Image ChestImage;
	public Text ClockText;
	public Text OfferTitle;
	public Sprite ChestDay2Green, ChestDay4Yellow, ChestDay6Blue, ChestDay8Red;
	public GameObject PanelRewardsDay2, PanelRewardsDay4, PanelRewardsDay6, PanelRewardsDay8;
	private float timeWhenSceneWasLoaded, remainingTimeToWaitWhenLoaded;
	/// <summary>
	/// Zero or less makes Start ask Data for today's offer day; a positive value set on the
	/// component overrides it.
	/// </summary>
	public int specialOfferDay = -1;
	private string titleOfferDay2 = "Home.Offer1";
	private string titleOfferDay4 = "Home.Offer2";
	private string titleOfferDay6 = "Home.Offer3";
	private string titleOfferDay8 = "Home.Offer4";
	private float currentRemainingTime = 9999999;

	private WeaponsDatabase.WeaponId weapon1, weapon2;
	private Sprite spriteWeapon1, spriteWeapon2;

	/// <summary>
	/// Chances for weapon 1, weapon 2, coins and diamonds; GetRandomRewardNumber adds them up into
	/// thresholds, and they sum to 1.
	/// </summary>
	private float item1percentage = 0.1f, item2percentage = 0.05f, item3percentage = 0.6f, item4percentage = 0.25f;
	private int CoinsReward = 6500;
	private int DiamondsReward = 180;

	public GameObject DiamondsPanel;
	public Text DiamondsPanelText;
	public GameObject CoinsPanel;
	public Text CoinsPanelText;
	public GameObject WeaponPanel;
	public Text WeaponPanelText;
	public Image WeaponPanelImage;
	public AudioClip OpenChestSound;

	void Start () {
		if (specialOfferDay <= 0) {
			specialOfferDay = Data.WhichSpecialOfferDayIsToday();
		}

		// First initialize the scene according to which day it is
		switch (specialOfferDay) {
		case 2:
			ChestName = "Sniper";
			ChestImage.sprite = ChestDay2Green;
			PanelRewardsDay2.SetActive(true);
			OfferTitle.text = AutoLocalizingText.GetText(titleOfferDay2);
			weapon1 = WeaponsDatabase.WeaponId.FuturisticRifle;
			weapon2 = WeaponsDatabase.WeaponId.SuperSniper;
			// Each panel holds the two weapons as children 0 and 1 of its first child, with each
			// weapon's Image at child index 1.
			spriteWeapon1 = PanelRewardsDay2.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite;
			spriteWeapon2 = PanelRewardsDay2.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>().sprite;
			break;
		case 4:
			ChestName = "Semi";
			ChestImage.sprite = ChestDay4Yellow;
			PanelRewardsDay4.SetActive(true);
			OfferTitle.text = AutoLocalizingText.GetText(titleOfferDay4);
			weapon1 = WeaponsDatabase.WeaponId.Assault09;
			weapon2 = WeaponsDatabase.WeaponId.SuperRailGun;
			spriteWeapon1 = PanelRewardsDay4.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite;
			spriteWeapon2 = PanelRewardsDay4.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>().sprite;
			break;
		case 6:
			ChestName = "Automatic";
			ChestImage.sprite = ChestDay6Blue;
			PanelRewardsDay6.SetActive(true);
			OfferTitle.text = AutoLocalizingText.GetText(titleOfferDay6);
			weapon1 = WeaponsDatabase.WeaponId.Assault07;
			weapon2 = WeaponsDatabase.WeaponId.SuperMachine;
			spriteWeapon1 = PanelRewardsDay6.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite;
			spriteWeapon2 = PanelRewardsDay6.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>().sprite;
			break;
		case 8:
			ChestName = "Shotgun";
			ChestImage.sprite = ChestDay8Red;
			PanelRewardsDay8.SetActive(true);
			OfferTitle.text = AutoLocalizingText.GetText(titleOfferDay8);
			weapon1 = WeaponsDatabase.WeaponId.Shotgun_5;
			weapon2 = WeaponsDatabase.WeaponId.Shotgun_6;
			spriteWeapon1 = PanelRewardsDay8.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite;
			spriteWeapon2 = PanelRewardsDay8.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>().sprite;
			break;
		default:
			// Deactivate all the images and the panel
			ChestImage.transform.parent.gameObject.SetActive(false);
			break;
		}

		if (ClockText.gameObject.activeInHierarchy) {
			DateTime time = GlobalDateTime.GetLocalDateTime();
			// Midnight at the start of the next local day; for example, at 21:30:00 the wait is
			// 9000 seconds, shown as "02:30:00".
			DateTime nextDay = (new DateTime(time.Year, time.Month, time.Day)).AddDays(1);

			timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
			remainingTimeToWaitWhenLoaded = (float)((nextDay - time).TotalSeconds);
		}
	}
	
	void Update () {
		if (ClockText.gameObject.activeInHierarchy) {
			// The remaining time is the wait measured at load minus the real time elapsed since
			// load.
			currentRemainingTime = (remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup - timeWhenSceneWasLoaded));
			TimeSpan timeToShow = TimeSpan.FromSeconds(currentRemainingTime);
			string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", timeToShow.Hours, timeToShow.Minutes, timeToShow.Seconds);
			ClockText.text = formattedTime;
			if (currentRemainingTime <= 0) {
				// Hiding the clock's parent makes activeInHierarchy false, which stops this
				// countdown.
				ClockText.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	public void OpenChestButton () {
		// When PurchaseForFree is set, Android and iPhone grant the chest directly and other
		// platforms go through BuyChest; otherwise every platform buys it.
		if (MoneyShopManager.PurchaseForFree) {
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				OpenChestConfirmed();

			} else {
				this.GetComponent<Purchaser>().BuyChest();
			}
		} else {
			GetComponent<Purchaser>().BuyChest();
		}
	}

	public void OpenChestConfirmed () {
		// Data counts this chest too, so one less is the number opened before it: the second chest
		// always tries weapon 2 and the third weapon 1.
		int numberOfChestOpenedToday = Data.OpenChestAndGetNumberOfOpenedChests() - 1;

		int rewardNumber;
		if (numberOfChestOpenedToday == 1) { // second chest
			rewardNumber = 2; // second weapon
		}else if (numberOfChestOpenedToday == 2) { // third chest
			rewardNumber = 1; // first weapon
		}else {
			rewardNumber = GetRandomRewardNumber();
		}

		// The checks run in order 1 to 4, so an owned weapon switched to 4 falls through to the
		// diamonds block below.
		if (rewardNumber == 1) {
			if (Data.GetWeaponSaveData(weapon1).Purchased) {
				rewardNumber = 4; // diamonds
			} else {
				// Unlocks the weapon through the shop's entry, then shows its name and the sprite
				// read in Start.
				var weaponToUnlock = GetComponent<ShopInterfaceScript>().AllWeapons[weapon1];
				weaponToUnlock.PurchaseWeapon();
				WeaponPanelText.text = weaponToUnlock.WeaponName;
				WeaponPanelImage.sprite = spriteWeapon1;
				WeaponPanel.transform.parent.gameObject.SetActive(true);
				WeaponPanel.SetActive(true);
			}
		}

		if (rewardNumber == 2) {
			if (Data.GetWeaponSaveData(weapon2).Purchased) {
				rewardNumber = 4; // diamonds
			} else {
				var weaponToUnlock = GetComponent<ShopInterfaceScript>().AllWeapons[weapon2];
				weaponToUnlock.PurchaseWeapon();
				WeaponPanelText.text = weaponToUnlock.WeaponName;
				WeaponPanelImage.sprite = spriteWeapon2;
				WeaponPanel.transform.parent.gameObject.SetActive(true);
				WeaponPanel.SetActive(true);
			}
		}

		if (rewardNumber == 3) {
			// Updates both the saved coins and the shop's coin counter.
			Data.Coins += CoinsReward;
			GetComponent<ShopInterfaceScript>().CoinsText.text = Data.Coins.ToString();
			CoinsPanelText.text = "+" + CoinsReward;
			CoinsPanel.transform.parent.gameObject.SetActive(true);
			CoinsPanel.SetActive(true);
		}

		if (rewardNumber == 4) {
			Data.Diamonds += DiamondsReward;
			GetComponent<ShopInterfaceScript>().DiamondsText.text = Data.Diamonds.ToString();
			DiamondsPanelText.text = "+" + DiamondsReward;
			DiamondsPanel.transform.parent.gameObject.SetActive(true);
			DiamondsPanel.SetActive(true);
		}

		GetComponent<AudioSource>().PlayOneShot(OpenChestSound);

		// Saves after the reward has been applied.
		SavedGamesManager.Instance.LoadDataAndSaveIfNecessary();
	}



	/// <summary>
	/// Uses cumulative thresholds 0.1, 0.15 and 0.75: for example, 0.12 gives 2, 0.5 gives 3, and
	/// anything above 0.75 gives diamonds.
	/// </summary>
	private int GetRandomRewardNumber () {
		float value = UnityEngine.Random.value;
		if (value <= item1percentage) {
			return 1;
		} else if (value <= item1percentage + item2percentage) {
			return 2;
		} else if (value <= item1percentage + item2percentage + item3percentage) {
			return 3;
		} else {
			return 4;
		}
	}

}
