/*
 * Runs the currency shop. It trades diamonds for coins and energy through confirmation panels,
 * sells diamond packs and three weapon special packs through Purchaser, and grants one energy
 * point per rewarded video. The BuyCoinsButton and Buy10Energy or Buy50Energy handlers store a
 * pending reward and price in fields and open a panel. The matching Confirmed method reads those
 * fields, so it must follow its own button. When diamonds fall short, NoMoneyWarning appears and
 * DiamondsShopButton is submitted. When PurchaseForFree is set on Android or iPhone, pack buttons
 * grant their contents directly instead of going through Purchaser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class MoneyShopManager : MonoBehaviour {
	/// <summary>
	/// When set, Start hides the exit button and ExitButton returns to the "Shop" scene, clearing
	/// the flag.
	/// </summary>
	public static bool ICameHereFromWeaponsShop;
	public Text CoinsText, DiamondsText;
	public PopUp NoMoneyWarning;
	public PopUp MaxEnergyWarning;
	Purchaser purchaser;
	EnergyManager energyManager;
	public GameObject ExitButtonGameobject;
	public Button DiamondsShopButton;
	#region SpecialPacks
	/// <summary>
	/// The weapons bundled in packs 1 to 3. Start disables each pack's button once its weapon is
	/// already purchased.
	/// </summary>
	WeaponsDatabase.WeaponId weaponSpecialPack1 = WeaponsDatabase.WeaponId.L11A3;
	WeaponsDatabase.WeaponId weaponSpecialPack2 = WeaponsDatabase.WeaponId.Assault08;
	WeaponsDatabase.WeaponId weaponSpecialPack3 = WeaponsDatabase.WeaponId.AssaultWA;
	public Button SpecialPack1Button, SpecialPack2Button, SpecialPack3Button;
	public static bool PurchaseForFree = false;
	#endregion
	public GameObject BuyCoinsWarning;
	public GameObject BuyEnergyWarning;
	/// <summary>
	/// Pending values written by the buy buttons and read by the matching confirm methods.
	/// </summary>
	int CoinsReward;
	int DiamondsPrice;
	int energyToObtain;
	int energyDiamondsPrice;
	void Start () {
		purchaser = GetComponent<Purchaser>();
		energyManager = (EnergyManager)FindObjectOfType(typeof(EnergyManager));
		if(ICameHereFromWeaponsShop) {
			ExitButtonGameobject.SetActive(false);
		}
		UpdateCurrency();
		SpecialPack1Button.interactable = !Data.GetWeaponSaveData(weaponSpecialPack1).Purchased;
		SpecialPack2Button.interactable = !Data.GetWeaponSaveData(weaponSpecialPack2).Purchased;
		SpecialPack3Button.interactable = !Data.GetWeaponSaveData(weaponSpecialPack3).Purchased;
	}
	public void UpdateCurrency() {
		CoinsText.text = Data.Coins.ToString();
		DiamondsText.text = Data.Diamonds.ToString();
	}
	public void BuyCoinsButton(string coinsRewardSpaceDiamondsPrice) {
		// The argument is "coins price": "5000 10" gives CoinsReward 5000 and DiamondsPrice 10.
		// Extra spaces are dropped, while fewer than two numbers or non-numeric text throws.
		CoinsReward = int.Parse(coinsRewardSpaceDiamondsPrice.Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries)[0]);
		DiamondsPrice = int.Parse(coinsRewardSpaceDiamondsPrice.Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries)[1]);
		BuyCoinsWarning.SetActive(true);
		GetComponent<AudioSource>().PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
	}
	public void BuyCoinsConfirmed() {
		BuyCoinsWarning.SetActive(false);
		if(Data.Diamonds < DiamondsPrice) {
			NoMoneyWarning.PopItUp();
			// Selects the diamonds button and submits it as if the player had pressed it.
			DiamondsShopButton.Select();
			DiamondsShopButton.OnSubmit(new BaseEventData(EventSystem.current));
			return;
		}
		Data.Coins += CoinsReward;
		Data.Diamonds -= DiamondsPrice;
		UpdateCurrency();
		GetComponent<AudioSource>().PlayOneShot(GetComponent<ShopInterfaceScript>().PurchaseSound);
	}
	public void BuyDiamondsPack1Button() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuyDiamondsPackConfirmed(1);
		}else {
			purchaser.BuyDiamondsPack1();
		}
	}
	public void BuyDiamondsPack2Button() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuyDiamondsPackConfirmed(2);
		}else {
			purchaser.BuyDiamondsPack2();
		}
	}
	public void BuyDiamondsPack3Button() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuyDiamondsPackConfirmed(3);
		}else {
			purchaser.BuyDiamondsPack3();
		}
	}
	public void BuyDiamondsPack4Button() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuyDiamondsPackConfirmed(4);
		}else {
			purchaser.BuyDiamondsPack4();
		}
	}
	/// <summary>
	/// Pack numbers 1 to 4 map to 50, 170, 460 and 5000 diamonds. Any other number adds 0 but still
	/// sets NoAds and saves.
	/// </summary>
	public void BuyDiamondsPackConfirmed(int packNumber) {
		int diamondsToBuy = 0;
		switch(packNumber) {
		case 1:
			diamondsToBuy = 50;
			break;
		case 2:
			diamondsToBuy = 170;
			break;
		case 3:
			diamondsToBuy = 460;
			break;
		case 4:
			diamondsToBuy = 5000;
			break;
		}
		Data.Diamonds += diamondsToBuy;
		UpdateCurrency();
		// Every diamond pack, paid or granted directly, sets NoAds.
		Data.NoAds = true;
		GetComponent<AudioSource>().PlayOneShot(GetComponent<ShopInterfaceScript>().PurchaseSound);
		SavedGamesManager.Instance.LoadDataAndSaveIfNecessary ();
	}
	public void BuyAllEnergy() {
		// With energy already full, the warning is shown and no diamonds are taken.
		if(Data.IHaveAllEnergyPoints()) {
			MaxEnergyWarning.PopItUp();
			return;
		}
		int priceInDiamonds = 3;
		if(Data.Diamonds < priceInDiamonds) {
			NoMoneyWarning.PopItUp();
			DiamondsShopButton.Select();
			DiamondsShopButton.OnSubmit(new BaseEventData(EventSystem.current));
			return;
		}
		Data.RecoverAllEnergyPoints();
		Data.Diamonds -= priceInDiamonds;
		DiamondsText.text = string.Empty + Data.Diamonds;
		energyManager.CheckEnergyPoints();
	}
	public void EnergyFromAdButton() {
		// On other platforms the point is granted at once without a video.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			HeyzapManager.Instance.ShowRewardedVideo(HeyzapManager.RewardedVideoReward.GetEnergyPoint);
		}else {
			VideoAdWatchedForEnergyPoint();
		}
	}
	public void VideoAdWatchedForEnergyPoint() {
		Data.RecoverNumberOfEnergyPoints(1);
		energyManager.CheckEnergyPoints();
		GetComponent<AudioSource>().PlayOneShot(GetComponent<ShopInterfaceScript>().UpgradeWeaponSound);
	}
	public void Buy10Energy() {
		energyToObtain = 10;
		// 10 energy for 9 diamonds here, and 50 for 35 in Buy50Energy.
		energyDiamondsPrice = 9;
		BuyEnergyWarning.SetActive(true);
		GetComponent<AudioSource>().PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
	}
	public void Buy50Energy() {
		energyToObtain = 50;
		energyDiamondsPrice = 35;
		BuyEnergyWarning.SetActive(true);
		GetComponent<AudioSource>().PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
	}
	public void BuyEnergyConfirmed() {
		BuyEnergyWarning.SetActive(false);
		if(Data.Diamonds < energyDiamondsPrice) {
			NoMoneyWarning.PopItUp();
			DiamondsShopButton.Select();
			DiamondsShopButton.OnSubmit(new BaseEventData(EventSystem.current));
			return;
		}
		Data.RecoverNumberOfEnergyPoints(energyToObtain);
		Data.Diamonds -= energyDiamondsPrice;
		DiamondsText.text = string.Empty + Data.Diamonds;
		energyManager.CheckEnergyPoints();
		GetComponent<AudioSource>().PlayOneShot(GetComponent<ShopInterfaceScript>().PurchaseSound);
	}
	public void ExitButton() {
		ChangeSceneButtons buttons = (ChangeSceneButtons)FindObjectOfType(typeof(ChangeSceneButtons));
		if(ICameHereFromWeaponsShop) {
			ICameHereFromWeaponsShop = false;
			buttons.ChangeSceneWithLoadingScreen("Shop");
		}else {
			buttons.GoToPreviousMap();
		}
	}
	public void ButtonBuySpecialPack1() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuySpecialPackConfirmed(1);
		}else {
			purchaser.BuyWeaponPack1();
		}
	}
	public void ButtonBuySpecialPack2() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuySpecialPackConfirmed(2);
		}else {
			purchaser.BuyWeaponPack2();
		}
	}
	public void ButtonBuySpecialPack3() {
		if(PurchaseForFree && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			BuySpecialPackConfirmed(3);
		}else {
			purchaser.BuyWeaponPack3();
		}
	}
	public void BuySpecialPackConfirmed(int packNumber) {
		// Pack 1 is the default: weaponSpecialPack1 plus 350 diamonds. Pack 2 gives 38000 coins
		// and pack 3 gives 40000 coins and 400 diamonds. Any other number falls back to pack 1's
		// contents.
		WeaponsDatabase.WeaponId weaponToBuy = weaponSpecialPack1;
		int coinsReward = 0;
		int diamondsReward = 350;
		if(packNumber == 2) {
			weaponToBuy = weaponSpecialPack2;
			coinsReward = 38000;
			diamondsReward = 0;
		}
		if(packNumber == 3) {
			weaponToBuy = weaponSpecialPack3;
			coinsReward = 40000;
			diamondsReward = 400;
		}
		// An already owned weapon means the whole pack is skipped, with no coins or diamonds
		// added.
		if(Data.GetWeaponSaveData(weaponToBuy).Purchased) {
			return;
		}
		WeaponInfo weapon = GetComponent<ShopInterfaceScript>().AllWeapons[weaponToBuy];
		weapon.PurchaseWeapon();
		Data.Coins += coinsReward;
		Data.Diamonds += diamondsReward;
		UpdateCurrency();
		Data.NoAds = true;
		GetComponent<AudioSource>().PlayOneShot(GetComponent<ShopInterfaceScript>().PurchaseSound);
		// With more than one level unlocked in world 1, the pack button is disabled, the armory
		// animation is forced, top-secret missions are rechecked and the game is saved. Otherwise
		// only the SniperRifle shop entry is refreshed.
		if(Data.GetNumUnlockedLevelsInWorld(1) > 1) {
			CheckIfPurchasedWeaponIsInSpecialPack(weaponToBuy);
			AnimationPlayer animator = (AnimationPlayer)FindObjectOfType(typeof(AnimationPlayer));
			animator.ForceFromShopToArmory();
			GetComponent<WorldsManager>().CheckTopSecretMissions(true);
			SavedGamesManager.Instance.LoadDataAndSaveIfNecessary ();
		} else {
			GetComponent<ShopInterfaceScript>().AllWeapons[WeaponsDatabase.WeaponId.SniperRifle].FillInterface();
		}
	}
	/// <summary>
	/// Disables only the button whose pack weapon matches the id, and leaves any other id with no
	/// effect.
	/// </summary>
	public void CheckIfPurchasedWeaponIsInSpecialPack(WeaponsDatabase.WeaponId weaponId) {
		if(weaponId == weaponSpecialPack1) {
			SpecialPack1Button.interactable = false;
		}else if(weaponId == weaponSpecialPack2) {
			SpecialPack2Button.interactable = false;
		}else if(weaponId == weaponSpecialPack3) {
			SpecialPack3Button.interactable = false;
		}
	}
}
