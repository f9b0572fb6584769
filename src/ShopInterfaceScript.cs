/*
 * Runs the armory shop screen. It fills sliders, texts and buttons from the chosen WeaponInfo or
 * from the CharacterInfo on the same object, previews upgrades and charges coins and diamonds.
 * Each On...Button handler opens a warning panel, stores it in currentWarning and shows the price.
 * The matching ...Confirmed method calls SpendMoney, which checks funds through CanPurchase,
 * deducts the cost and clears the previews before the upgrade is applied. activeWeapon must be set
 * before Start, because FillWeaponInterface reads its model before replacing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.Storage;

using UnityStandardAssets.ImageEffects;


/// <summary>
/// Maneja y configura toda la interfaz de tienda. Es donde se ven las propiedades de las armas, se gestiona su compresa y se ofrece la posibilidad de mejorarlas.
/// Tambien es desde donde se elige el arma activa en cada mision.
/// </summary>

public class ShopInterfaceScript : MonoBehaviour
{
    /// <summary>
    /// Chooses between two layouts. When true, prices use coin and diamond icons and the panel tabs
    /// are pressed from code. When false, PriceText is shown and hidden as a standalone label.
    /// </summary>
    public bool newUI = true;


	/// <summary>
	/// Weapon currently on display. Every weapon handler and confirm method acts on it, and
	/// FillWeaponInterface replaces it.
	/// </summary>
	private WeaponInfo activeWeapon;
	public WeaponInfo ActiveWeapon
	{
		set {activeWeapon = value; }
		get {return activeWeapon; }
	}

	/// <summary>
	/// Created empty on first access, so the getter never returns null.
	/// </summary>
	private Dictionary<WeaponsDatabase.WeaponId, WeaponInfo> allWeapons;
	public Dictionary<WeaponsDatabase.WeaponId, WeaponInfo> AllWeapons
	{
		get
		{
			if (allWeapons == null)
				allWeapons = new Dictionary<WeaponsDatabase.WeaponId, WeaponInfo>();
			return allWeapons;
		}
	}

    /// <summary>
    /// Taken from the same GameObject in Awake. It supplies the skill slider values and the costs
    /// of character upgrades.
    /// </summary>
    private CharacterInfo characterInfo;


    //Modificables
    public Text WeaponName, WeaponType, LevelNum;
    /// <summary>
    /// Their maxValue and value come from the weapon stats. ShowSingleBenefit clones them to draw
    /// previews.
    /// </summary>
    public Slider Damage, Zoom, Precision, Recoil, Frecuency;
    public Text Bullets;
    public Toggle SoundSuppressor;
    public Slider Breath, Health, BulletsLightness;

    //Warnings
    public GameObject LevelUpWarning, BulletsUpWarning, SoundSuppressorWarning,
                        BreathUpWarning, HealthUpWarning, BulletsLightnessUpWarning, PurchaseWeaponWarning;
    //Botones de mejora
    public Button LevelUpButton, BulletsUpButton, SoundSuppressorButton, BreathUpButton, HealthUpButton, BulletsLightnessUpButton, PurchaseWeaponButton;

    /// <summary>
    /// The two fill methods toggle these so only one panel is active at a time.
    /// </summary>
    public GameObject WeaponInfoPanels, CharacterInfoPanel;
    public Button ShowWeaponPanelButton, ShowSkillsPanelButton;
    public PopUp SelectWeaponPopUp;

	public Text CoinsText, DiamondsText;
	public Text PriceText;
	/// <summary>
	/// Popped up by CanPurchase when the player lacks either currency.
	/// </summary>
	public PopUp NoMoneyWarning;

	public GameObject ImageCoinCost;
	public GameObject ImageDiamondCost;

	public AnimationsScript MoneyShopButton;
	/// <summary>
	/// Holds the translucent slider clones used as previews. ClearAllBenefits empties it.
	/// </summary>
	public RectTransform showBenefits;

	public GameObject loadingPanel;
	/// <summary>
	/// Read when LoadWeaponModel resumes. If the player picks another weapon first, the latest
	/// requested model is shown, not the one the coroutine started with.
	/// </summary>
	private GameObject modelToLoad;

	/// <summary>
	/// Labels in "value/max" form, written by GetAmountProgressFromSlider.
	/// </summary>
	public Text DamageAmountProgress;
	public Text ZoomAmountProgress;
	public Text PrecisionAmountProgress;
	public Text CadenceAmountProgress;
	public Text RecoilAmountProgress;
	public Text ResistenceAmountProgress;
	public Text BreathAmountProgress;
	public Text LightnessAmountProgress;

	/// <summary>
	/// Looked up lazily on the same GameObject the first time it is used.
	/// </summary>
	private WorldsManager _worldsManager;
	public WorldsManager worldsManager{
		get
		{
			if (_worldsManager == null)
				_worldsManager = GetComponent<WorldsManager>();
			return _worldsManager;
		}
	}

	public Sprite SelectedSprite;
	public Sprite UnselectedSprite;

	public Button CoinsShopButton, DiamondsShopButton;
	/// <summary>
	/// The warning panel opened last. Character confirmations and CanPurchase close it through
	/// WarningExit.
	/// </summary>
	GameObject currentWarning;

	/// <summary>
	/// ShowPrice only shows this for diamond-only costs when priceOnWindow is true. WarningExit
	/// hides it.
	/// </summary>
	public GameObject DiamondsPriceOnPanel;
	public Text DiamondsPriceTextOnPanel;

	//PURCHASE WEAPON
	public AudioClip PurchaseSound;
	public AudioClip UpgradeWeaponSound;

    void Awake()
    {
        characterInfo = this.GetComponent<CharacterInfo>();

        // With fewer than 3 unlocked worlds, the CanvasGroup above the bullets-lightness button
        // fades to 0.2 and stops blocking raycasts. Clicks then pass through, so the button cannot
        // be pressed.
        if (Data.GetNumUnlockedWorlds() < 3)
        {
            var bulletsLightnessUpButton_canvasGroup = BulletsLightnessUpButton.GetComponentInParent<CanvasGroup>();
            bulletsLightnessUpButton_canvasGroup.alpha = 0.2f;
            bulletsLightnessUpButton_canvasGroup.blocksRaycasts = false;
        }
    }

	void Start()
	{
        // The character panel is filled first and the weapon panel second, so the weapon panel is
        // the one left active.
        if (this.newUI)
            FillCharacterInterface();
        FillWeaponInterface(activeWeapon);
	}

    /// <summary>
    /// Shows the given weapon: refreshes currencies, stats, button states and price, then loads its
    /// model in a coroutine. The first call passes activeWeapon itself, so it must not be null.
    /// </summary>
    public void FillWeaponInterface(WeaponInfo info)
    {
		// The loading panel stays up until LoadWeaponModel finishes.
		if (!info.IsModelLoaded())
		{
			loadingPanel.SetActive(true);
		}

        //Actualizar monedas
        CoinsText.text = Data.Coins.ToString();
        DiamondsText.text = Data.Diamonds.ToString();


        //Activar lo necesario
        if (WeaponInfoPanels)
            WeaponInfoPanels.SetActive(true);
        if (CharacterInfoPanel)
            CharacterInfoPanel.SetActive(false);

		// Hides the outgoing weapon's model before activeWeapon is reassigned. Re-showing the same
		// weapon hides its model until the coroutine enables it again.
		activeWeapon.Model.SetActive(false);
		modelToLoad = info.Model;
		activeWeapon = info;
        float bonus = info.GetBonus();

        //Actualizar info
        WeaponName.text = info.WeaponName;
        LevelNum.text = AutoLocalizingText.GetText("Home.Level") + " " + info.weaponSaveData.WeaponLevel;
        Damage.maxValue = info.maxDamage;
        Damage.value = info.Damage;
        Zoom.maxValue = info.maxZoom;
        Zoom.value = info.Zoom;
        Precision.maxValue = info.maxPrecision;
        Precision.value = info.Precision;
        Recoil.maxValue = info.maxRecoil;
        Recoil.value = info.Recoil;
        Frecuency.maxValue = info.maxFrecuency;
        Frecuency.value = info.Frecuency;
        Bullets.text = info.realBullets.ToString();
        SoundSuppressor.isOn = info.weaponSaveData.SoundSuppressor;

        //Actualizar estados de botones
        LevelUpButton.interactable = info.weaponSaveData.WeaponLevel < WeaponsDatabase.MaxWeaponLevel;
        LevelUpButton.GetComponentInChildren<Text>().text = LevelUpButton.interactable ? AutoLocalizingText.GetText("Home.LevelUp") : AutoLocalizingText.GetText("Home.Max");
        BulletsUpButton.interactable = info.weaponSaveData.Bullets < WeaponsDatabase.MaxBullets;
        SoundSuppressorButton.interactable = !info.weaponSaveData.SoundSuppressor;
        // The purchase button appears only for unowned weapons. The upgrade buttons below appear
        // only for owned ones.
        PurchaseWeaponButton.gameObject.SetActive(!info.weaponSaveData.Purchased);

        if (this.newUI)
        {
            // The new layout hides only the level-up button. The old one hides the whole upgrade
            // bar.
            LevelUpButton.gameObject.SetActive(info.weaponSaveData.Purchased);
        }
        else
        {
            //Desactivar la barra de mejoras y activar la compra del arma
            LevelUpButton.transform.parent.gameObject.SetActive(info.weaponSaveData.Purchased);
        }
        BulletsUpButton.gameObject.SetActive(info.weaponSaveData.Purchased);
        SoundSuppressorButton.gameObject.SetActive(info.weaponSaveData.Purchased);

        if (this.newUI)
        {
            // The default price is the level-up cost for owned weapons and the purchase cost
            // otherwise.
            if (info.weaponSaveData.Purchased)
                ShowPrice(WeaponsDatabase.GetLevelUpCost(info.WeaponId));
            else
                ShowPrice(WeaponsDatabase.GetWeaponCost(info.WeaponId));

            // Select plus OnSubmit acts like a press on the weapon tab, so its onClick listeners
            // and highlight run.
            ShowWeaponPanelButton.Select();
            ShowWeaponPanelButton.OnSubmit(new BaseEventData(EventSystem.current));

            // Must come after the slider updates, because it reads slider values.
            SetAllAmountProgress();

            this.worldsManager.UpdateCurrentInfoPanel(false);
        }
        

        //Cargar el prefab
        StartCoroutine(LoadWeaponModel(info));
		//Hasta aqui llega FillWeaponInterface
    }

	/// <summary>
	/// Weapon stats use the default multiplier of 2. Character skills pass 1.
	/// </summary>
	private void SetAllAmountProgress()
	{
		DamageAmountProgress.text = GetAmountProgressFromSlider(Damage);
		ZoomAmountProgress.text = GetAmountProgressFromSlider(Zoom);
		PrecisionAmountProgress.text = GetAmountProgressFromSlider(Precision);
		CadenceAmountProgress.text = GetAmountProgressFromSlider(Frecuency);
		RecoilAmountProgress.text = GetAmountProgressFromSlider(Recoil);
		ResistenceAmountProgress.text = GetAmountProgressFromSlider(Health, 1);
		BreathAmountProgress.text = GetAmountProgressFromSlider(Breath, 1);
		LightnessAmountProgress.text = GetAmountProgressFromSlider(BulletsLightness, 1);
	}

	/// <summary>
	/// Truncates the scaled value but not the scaled max. Example: value 3.6, max 5, multiplier 2
	/// gives (int)7.2 = 7, so the text is "7/10".
	/// </summary>
	private string GetAmountProgressFromSlider(Slider mySlider, int multiplier = 2)
	{
		return (((int) (mySlider.value * multiplier))).ToString() + "/" + (mySlider.maxValue * multiplier);
	}

    /// <summary>
    /// Mirrors FillWeaponInterface for the skills panel. Each upgrade button stays interactable
    /// while its saved value is below the maximum.
    /// </summary>
    public void FillCharacterInterface()
    {
        //Actualizar monedas
        CoinsText.text = Data.Coins.ToString();
        DiamondsText.text = Data.Diamonds.ToString();
        //Activar lo necesario
        if (this.WeaponInfoPanels)
            this.WeaponInfoPanels.SetActive(false);
        if (this.CharacterInfoPanel)
            this.CharacterInfoPanel.SetActive(true);
        
        //Actualizar info
        Breath.maxValue = characterInfo.MaxBreathSeconds;
        Breath.value = characterInfo.characterSaveData.BreathSeconds;

        Health.maxValue = characterInfo.MaxHealth;
        Health.value = characterInfo.characterSaveData.Health;

        BulletsLightness.maxValue = characterInfo.MaxBulletsLightness;
        BulletsLightness.value = characterInfo.characterSaveData.BulletsLightness;

        //Actualizar estados de botones
        BreathUpButton.interactable = (characterInfo.characterSaveData.BreathSeconds < characterInfo.MaxBreathSeconds);
        HealthUpButton.interactable = (characterInfo.characterSaveData.Health < characterInfo.MaxHealth);
        BulletsLightnessUpButton.interactable = (characterInfo.characterSaveData.BulletsLightness < characterInfo.MaxBulletsLightness);

        if (this.newUI)
        {
            ShowSkillsPanelButton.Select();
            ShowSkillsPanelButton.OnSubmit(new BaseEventData(EventSystem.current));

            SetAllAmountProgress();
        }
    }

    public void OnLevelUpButton()
    {
        // ShowLevelUpBenefits refills the weapon interface first, so the warning opens over
        // freshly drawn stats and previews.
        ShowLevelUpBenefits();
        LevelUpWarning.SetActive(true);
        currentWarning = LevelUpWarning;
        ShowPrice(WeaponsDatabase.GetLevelUpCost(activeWeapon.WeaponId));
    }
    
    public void OnBulletsUpButton()
    {
        BulletsUpWarning.SetActive(true);
        currentWarning = BulletsUpWarning;
        // Previews one more bullet by parsing the shown text: non-machine guns add 1, machine guns
        // add MachineGunBulletsMultiplier. Example: "5" on a rifle becomes "6". ClearAllBenefits
        // restores it from realBullets.
        Bullets.text = (int.Parse(Bullets.text) + ((activeWeapon.Type != WeaponsDatabase.WeaponType.MachineGun) ? 1 :  activeWeapon.MachineGunBulletsMultiplier)).ToString();
        // priceOnWindow true lets a diamond-only price also appear inside the warning panel.
        ShowPrice(WeaponsDatabase.GetBulletsUpCost(activeWeapon.WeaponId), true);
    }
    
    public void OnSoundSuppressorButton()
    {
        SoundSuppressorWarning.SetActive(true);
        currentWarning = SoundSuppressorWarning;
        if (!this.newUI)
            PriceText.gameObject.SetActive(true);
        // Only a preview; ClearAllBenefits resets the toggle from saved data.
        SoundSuppressor.isOn = true;
        ShowPrice(WeaponsDatabase.GetSoundSuppressorCost(activeWeapon.WeaponId), true);
    }
    
    /// <summary>
    /// Closes a warning: removes previews, hides the panel and the in-panel diamond price, restores
    /// the default price and stops the shop button animation.
    /// </summary>
    public void WarningExit(GameObject warningPanel)
    {
        ClearAllBenefits();
        warningPanel.SetActive(false);

        DiamondsPriceOnPanel.SetActive(false);
		if(!this.newUI)
        	PriceText.gameObject.SetActive(false);
		else
		{
			if (activeWeapon.weaponSaveData.Purchased)
				ShowPrice(WeaponsDatabase.GetLevelUpCost(activeWeapon.WeaponId));
			else
				ShowPrice(WeaponsDatabase.GetWeaponCost(activeWeapon.WeaponId));
		}

		if (MoneyShopButton)
			MoneyShopButton.Playing = false;
    }

    public void LevelUpConfirmed()
    {

        // On failure, CanPurchase has already closed the warning. On success, SpendMoney has
        // already cleared the previews.
        if (!SpendMoney(WeaponsDatabase.GetLevelUpCost(activeWeapon.WeaponId)))
            return;

		activeWeapon.LevelUp();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        // Weapon confirmations hide their panel directly instead of going through WarningExit.
        LevelUpWarning.SetActive(false);
		// Runs after both level-ups and weapon purchases.
		worldsManager.CheckTopSecretMissions(false);
    }

    public void BulletsUpConfirmed()
    {

        if (!SpendMoney(WeaponsDatabase.GetBulletsUpCost(activeWeapon.WeaponId)))
            return;

        activeWeapon.BulletsUp();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        BulletsUpWarning.SetActive(false);
    }

    public void SoundSuppressorConfirmed()
    {
        if (!SpendMoney(WeaponsDatabase.GetSoundSuppressorCost(activeWeapon.WeaponId)))
            return;

        activeWeapon.ActiveSoundSuppressor();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        SoundSuppressorWarning.SetActive(false);
    }

    public void ExitButton()
    {
        //Si la que queremos actualizar esta comprada
		if (activeWeapon.weaponSaveData.Purchased)
		{
			Data.SetActiveWeaponId(activeWeapon.WeaponId); //Cambiar el arma activa a esta
			SceneManager.LoadScene(InLevelManager.WorldName); //Y cargar la escena
		}
            
        //Si no. de alguna forma hay que decirle que no se puede, que la tiene que comprar
        else
        {
            SelectWeaponPopUp.PopItUp();
        }
    }

    //BreathUp
    public void OnBreathUpButton()
    {
        // Previews one extra step on the breath slider, with multiplier 1 to match
        // SetAllAmountProgress.
        ShowSingleBenefit(Breath, 1, BreathAmountProgress, 1);
        BreathUpWarning.SetActive(true);
        currentWarning = BreathUpWarning;
        ShowPrice(characterInfo.GetBreathUpCost(), true);
    }
    public void OnHealthUpButton()
    {
        ShowSingleBenefit(Health, 1, ResistenceAmountProgress, 1);
        HealthUpWarning.SetActive(true);
        currentWarning = HealthUpWarning;
        ShowPrice(characterInfo.GetHealthUpCost(), true);
    }
    public void OnBulletsLightnessUpButton()
    {
        ShowSingleBenefit(BulletsLightness, 1, LightnessAmountProgress, 1);
        BulletsLightnessUpWarning.SetActive(true);
        currentWarning = BulletsLightnessUpWarning;
        ShowPrice(characterInfo.GetBulletsLightnessUpCost(), true);
    }

    
    public void BreathUpConfirmed()
    {

        if (!SpendMoney(characterInfo.GetBreathUpCost()))
            return;

        characterInfo.BreathUp();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        // Relies on currentWarning having been set by OnBreathUpButton. WarningExit closes the
        // panel and restores the default price.
        WarningExit(currentWarning);
    }
    public void HealthUpConfirmed()
    {
        if (!SpendMoney(characterInfo.GetHealthUpCost()))
            return;

        characterInfo.HealthUp();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        WarningExit(currentWarning);
    }

    public void OnBulletsLightnessUpConfirmed()
    {

        if (!SpendMoney(characterInfo.GetBulletsLightnessUpCost()))
            return;

        characterInfo.BulletsLightnessUp();
		GetComponent<AudioSource>().PlayOneShot(UpgradeWeaponSound);
        WarningExit(currentWarning);
    }

    
    // Comprar arma
    
    public void OnPurchaseWeaponButton()
    {
        // Refreshes the weapon display before the warning opens, then overrides the price with the
        // purchase cost.
        FillWeaponInterface(activeWeapon);
        PurchaseWeaponWarning.SetActive(true);
        currentWarning = PurchaseWeaponWarning;
        ShowPrice(WeaponsDatabase.GetWeaponCost(activeWeapon.WeaponId));
    }

    public void PurchaseWeaponConfirmed()
    {
        if (!SpendMoney(WeaponsDatabase.GetWeaponCost(activeWeapon.WeaponId)))
            return;

        activeWeapon.PurchaseWeapon();
		GetComponent<AudioSource>().PlayOneShot(PurchaseSound);
        PurchaseWeaponWarning.SetActive(false);
        worldsManager.CheckTopSecretMissions(false);

		// Handed to the MoneyShopManager on the same GameObject, with the id of the weapon just
		// bought.
		GetComponent<MoneyShopManager>().CheckIfPurchasedWeaponIsInSpecialPack(activeWeapon.WeaponId);
    }

    /// <summary>
    /// Deducts both currencies, since a cost may carry coins and diamonds at once. It returns false
    /// without changing anything when CanPurchase fails.
    /// </summary>
    bool SpendMoney(WeaponsDatabase.Cost cost)
    {
        if (!CanPurchase(cost))
            return false;

        Data.Coins -= cost.coinsCost;
        Data.Diamonds -= cost.diamondsCost;
        ClearAllBenefits();

		if(!this.newUI) PriceText.gameObject.SetActive(false);
        return true;
    }
    
    bool CanPurchase(WeaponsDatabase.Cost cost)
    {
        // Example: 100 coins and 2 diamonds against a cost of 150 coins and 0 diamonds is not
        // eligible, so the coins shop tab is opened.
        var eligible = (Data.Coins >= cost.coinsCost) && (Data.Diamonds >= cost.diamondsCost);
        
        if (!eligible)
        {
            NoMoneyWarning.PopItUp();

			if (MoneyShopButton)
				MoneyShopButton.PlayForEver();

			// Opens the coins shop whenever coins are short, even if diamonds are short too.
			if(Data.Coins < cost.coinsCost)
			{
				CoinsShopButton.Select();
				CoinsShopButton.OnSubmit(new BaseEventData(EventSystem.current));
			}
			else
			{
				DiamondsShopButton.Select();
				DiamondsShopButton.OnSubmit(new BaseEventData(EventSystem.current));
			}
            
            // Closes whichever warning was opened last, which also resets the price shown.
            WarningExit(currentWarning);
        }
        
        return eligible;
        
    }

    
    /// <summary>
    /// Redraws the saved stats, then overlays each stat slider with a clone advanced by
    /// WeaponsDatabase.LevelBonusesValue. The level label shows the next level.
    /// </summary>
    void ShowLevelUpBenefits()
    {
        FillWeaponInterface(activeWeapon);

        ShowSingleBenefit(Damage, WeaponsDatabase.LevelBonusesValue, DamageAmountProgress);
        ShowSingleBenefit(Zoom, WeaponsDatabase.LevelBonusesValue, ZoomAmountProgress);
        ShowSingleBenefit(Precision, WeaponsDatabase.LevelBonusesValue, PrecisionAmountProgress);
        ShowSingleBenefit(Recoil, WeaponsDatabase.LevelBonusesValue, RecoilAmountProgress);
        ShowSingleBenefit(Frecuency, WeaponsDatabase.LevelBonusesValue, CadenceAmountProgress);

        LevelNum.text = AutoLocalizingText.GetText("Home.Level") + " " + (activeWeapon.weaponSaveData.WeaponLevel + 1);

        this.worldsManager.UpdateCurrentInfoPanel(true);
    }

    //Benefits vars
    float benefitsAlpha = 0.5f;

    void ShowSingleBenefit(Slider mySlider, float bonus, Text AmountProgress = null, int AmountProgressMultiplier = 2)
    {
        // Stats at 0 get no preview bar or progress text.
        if (mySlider.value == 0)
            return;
        // The clone's value is raised by the bonus and capped at maxValue by the Slider. Its
        // hidden background and half-transparent fill let the real bar show through. Example:
        // breath 3 of 5 with bonus 1 and multiplier 1 shows "4/5".
        var benefitBar = Instantiate(mySlider.gameObject).GetComponent<Slider>();
        benefitBar.value += bonus;
        benefitBar.transform.SetParent(this.showBenefits.transform);
        benefitBar.transform.position = mySlider.transform.position;
        benefitBar.transform.localScale = mySlider.transform.localScale;
        benefitBar.transform.rotation = mySlider.transform.rotation;
        benefitBar.transform.Find("Background").GetComponent<Image>().enabled = false;
        Image fillImage = benefitBar.fillRect.GetComponent<Image>();
        fillImage.color = new Color(fillImage.color.r,fillImage.color.g,fillImage.color.b,benefitsAlpha);

		if (AmountProgress)
			AmountProgress.text = GetAmountProgressFromSlider(benefitBar, AmountProgressMultiplier);

    }

    void ClearAllBenefits()
    {
        // Always takes child 0 and detaches it first, because Destroy only takes effect at the end
        // of the frame. Without SetParent(null), childCount would never drop and the loop would
        // not end.
        while (showBenefits.childCount>0)
        {
            var currentBenefit = showBenefits.GetChild(0);
            currentBenefit.SetParent(null);
            Destroy(currentBenefit.gameObject);
        }
        
        LevelNum.text = AutoLocalizingText.GetText("Home.Level") + " " + activeWeapon.weaponSaveData.WeaponLevel;
        Bullets.text = activeWeapon.realBullets.ToString();
        SoundSuppressor.isOn = activeWeapon.weaponSaveData.SoundSuppressor;

		SetAllAmountProgress();

		this.worldsManager.UpdateCurrentInfoPanel(false);
    }

	/// <summary>
	/// Coins take priority: when both amounts are above zero, both icons show but the text holds
	/// only the coin amount.
	/// </summary>
	void ShowPrice(WeaponsDatabase.Cost cost, bool priceOnWindow = false)
	{
        if (this.newUI)
        {
            // A cost flagged as already at max level shows no icons and empty text.
            if (cost.alreadyMaxLevel)
            {
                this.ImageCoinCost.SetActive(false);
                this.ImageDiamondCost.SetActive(false);
                this.PriceText.text = string.Empty;
            }
            else
            {
                this.ImageCoinCost.SetActive(cost.coinsCost > 0);
                this.ImageDiamondCost.SetActive(cost.diamondsCost > 0);

                if (cost.coinsCost > 0)
                {
                    this.PriceText.text = cost.coinsCost.ToString();
                }
                else
                {
                    this.PriceText.text = cost.diamondsCost.ToString();

                    if (priceOnWindow)
                    {
                        this.DiamondsPriceOnPanel.SetActive(true);
                        this.DiamondsPriceTextOnPanel.text = cost.diamondsCost.ToString();
                    }
                }
            }
        }
        else
        {
            if (cost.coinsCost > 0)
            {
                // The old layout writes the amount with a Spanish currency word and starts the
                // shop button animation.
                PriceText.text = string.Empty + cost.coinsCost + " monedas";
            }
            else
            {
                PriceText.text = string.Empty + cost.diamondsCost + " diamantes";
            }

            PriceText.gameObject.SetActive(true);

            if (MoneyShopButton)
                MoneyShopButton.Playing = true;
       }
    }

	public void GoToMoneyShop()
	{
		if (activeWeapon.weaponSaveData.Purchased)
			Data.SetActiveWeaponId(activeWeapon.WeaponId);
		
		// Set before the scene change so MoneyShopManager can tell where the player came from.
		MoneyShopManager.ICameHereFromWeaponsShop = true;
		SceneManager.LoadScene("MoneyShop");
	}

	IEnumerator LoadWeaponModel(WeaponInfo info)
	{
		// Waits on whatever InstantiateWeapon returns before hiding the loading panel and enabling
		// modelToLoad.
		yield return info.InstantiateWeapon();
		loadingPanel.SetActive(false);
		modelToLoad.SetActive(true);
	}

    /// <summary>
    /// Revisa si el arma actual esta comprada, asignandola como la actual si es el caso, y devuelve el bool
    /// </summary>
    public bool CheckStartMission()
    {
        // Unlike ExitButton, this only sets the active weapon and loads no scene.
        if (this.activeWeapon.weaponSaveData.Purchased)
        {
            Data.SetActiveWeaponId(this.activeWeapon.WeaponId);
            return true;
        }
        else
        {
            SelectWeaponPopUp.PopItUp();
            return false;
        }
    }
}
