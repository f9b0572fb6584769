/*
 * Backs one weapon button in the shop. Initialize registers the button with the shop script under
 * its WeaponId, loads the saved weapon record and, for the currently active weapon, marks it
 * purchased and selected. Each upgrade method edits the saved record, writes it back through Data
 * and then calls FillInterface. FillInterface swaps the selected sprite onto this button,
 * refreshes the bonused stats and asks the shop script to redraw its panel. Awake and OnEnable
 * both call Initialize, which runs only once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class WeaponInfo : MonoBehaviour
{
	#region Private Fields

	private bool _modelLoaded;

	#endregion

	public WeaponsDatabase.WeaponId WeaponId;

	public GameObject Model;
	public GameObject prefabToInstantiate;

	[HideInInspector]
	public WeaponSaveData weaponSaveData;

	/// <summary>
	/// Shots available to the player: the saved bullet count, or for machine guns multiplier plus
	/// count times multiplier. With multiplier 5 and 2 saved bullets that is 5 + 10 = 15.
	/// </summary>
	[HideInInspector]
	public int realBullets;

	[HideInInspector]
	public string WeaponName;
	[HideInInspector]
	public WeaponsDatabase.WeaponType Type;
	[HideInInspector]
	public float Damage;
	[HideInInspector]
	public int maxDamage;
	[HideInInspector]
	public float Zoom;
	[HideInInspector]
	public int maxZoom;
	[HideInInspector]
	public float Precision;
	[HideInInspector]
	public int maxPrecision;
	[HideInInspector]
	public float Recoil;
	[HideInInspector]
	public int maxRecoil;
	[HideInInspector]
	public float Frecuency;
	[HideInInspector]
	public int maxFrecuency;

	private bool initialized = false;
	private ShopInterfaceScript shopInterfaceScript;

	private Image buttonImage;
	/// <summary>
	/// Write-only; the field is also filled from the button's own Image in Initialize.
	/// </summary>
	public Image ButtonImage
	{
		set
		{
			this.buttonImage = value;
		}
	}

	public int MachineGunBulletsMultiplier
	{
		get { return WeaponsDatabase.MachineGunBulletsMultiplier; }
	}

	void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Order matters for the active weapon. ActiveWeapon and buttonImage must be set before
	/// PurchaseWeapon, because its FillInterface call dereferences ActiveWeapon.buttonImage.
	/// </summary>
	public void Initialize()
	{
		if (this.initialized)
			return;
		
		initialized = true;

		shopInterfaceScript = GameObject.FindGameObjectWithTag("Scripts").GetComponent<ShopInterfaceScript>();
		shopInterfaceScript.AllWeapons[WeaponId] = this;
		buttonImage = GetComponent<Image>();

		_modelLoaded = false;
        weaponSaveData = Data.GetWeaponSaveData(WeaponId);

		if (WeaponId == Data.GetActiveWeaponId())
		{
			shopInterfaceScript.ActiveWeapon = this;
			PurchaseWeapon();
			buttonImage.sprite = shopInterfaceScript.SelectedSprite;
		}

		// The status icon is shown only for weapons not yet purchased.
		transform.Find("StatusIcon").gameObject.SetActive(!weaponSaveData.Purchased);

		Type = WeaponsDatabase.GetWeaponBonusedStats(WeaponId).Type;
		realBullets = weaponSaveData.Bullets;

		if (Type == WeaponsDatabase.WeaponType.MachineGun)
		{
			realBullets = MachineGunBulletsMultiplier + (realBullets * MachineGunBulletsMultiplier);
		}

		// Max values for the slides
		maxDamage = WeaponsDatabase.MaxStatValue;
		maxZoom = WeaponsDatabase.MaxStatValue;
		maxPrecision = WeaponsDatabase.MaxStatValue;
		maxRecoil = WeaponsDatabase.MaxStatValue;
		maxFrecuency = WeaponsDatabase.MaxStatValue;

		transform.GetComponentInChildren<Text>().text = WeaponsDatabase.GetWeaponBaseStats(WeaponId).WeaponName;

	}

	internal bool IsModelLoaded()
	{
		return _modelLoaded;
	}

	public void FillInterface()
	{
		// Unselects whichever button was active, then selects this one. When this is the active
		// weapon, the second line leaves it selected.
		shopInterfaceScript.ActiveWeapon.buttonImage.sprite = shopInterfaceScript.UnselectedSprite;
		this.buttonImage.sprite = shopInterfaceScript.SelectedSprite;
		GetBonusedStats();

		shopInterfaceScript.FillWeaponInterface(this);

		// If it's just been purchased and the missions has not been updated, do it.        
		if (weaponSaveData.Purchased)
			shopInterfaceScript.worldsManager.CheckTopSecretMissions(false);
	}

	/// <summary>
	/// Level rises without a cap here; limits are expected to be checked against GetLevelUpCost
	/// before calling.
	/// </summary>
	public void LevelUp()
	{
		weaponSaveData.WeaponLevel++;
        Data.SetWeaponSaveData(WeaponId, weaponSaveData);
		FillInterface();
	}

	/// <summary>
	/// realBullets is recomputed from the saved count with the same machine-gun formula as
	/// Initialize, so the two stay consistent.
	/// </summary>
	public void BulletsUp()
	{
		weaponSaveData.Bullets++;
        Data.SetWeaponSaveData(WeaponId, weaponSaveData);
		realBullets = weaponSaveData.Bullets;

		if (Type == WeaponsDatabase.WeaponType.MachineGun)
		{
			realBullets = MachineGunBulletsMultiplier + (realBullets * MachineGunBulletsMultiplier);
		}

		FillInterface();
	}

	public void ActiveSoundSuppressor()
	{
		weaponSaveData.SoundSuppressor = true;
        Data.SetWeaponSaveData(WeaponId, weaponSaveData);
		FillInterface();
	}


	public float GetBonus()
	{
		return WeaponsDatabase.GetBonus(WeaponId);
	}

	public void PurchaseWeapon()
	{
		weaponSaveData.Purchased = true;
        Data.SetWeaponSaveData(WeaponId, weaponSaveData);

		transform.Find("StatusIcon").gameObject.SetActive(!weaponSaveData.Purchased);

		FillInterface();
	}

	void GetBonusedStats()
	{
		WeaponsDatabase.WeaponStats stats = WeaponsDatabase.GetWeaponBonusedStats(WeaponId);
		WeaponName = stats.WeaponName;
		Type = stats.Type;
		Damage = stats.Damage;
		Zoom = stats.Zoom;
		Precision = stats.Precision;
		Recoil = stats.Recoil;
		Frecuency = stats.Frecuency;
	}


    /// <summary>
    /// Waits one frame, then spawns the 3D prefab under Model at most once per button; repeated
    /// calls after loading do nothing.
    /// </summary>
    public IEnumerator InstantiateWeapon()
    {
        yield return new WaitForEndOfFrame();

        if (!this._modelLoaded)
        {
            Instantiate(prefabToInstantiate, this.Model.transform);

        }
        this._modelLoaded = true;
    }

    #region JuiceShop 

    private void OnEnable()
    {

        if (!initialized)
            Initialize();

        // For the active weapon, shifts the parent row so its x is minus (this button's x plus
        // 200). A button at x 400 puts the parent at -600.
        if (shopInterfaceScript.ActiveWeapon == this)
            transform.parent.localPosition = new Vector3(-(transform.localPosition.x + 200), transform.parent.localPosition.y, transform.parent.localPosition.z);

    }
    #endregion

	[System.Serializable]
	public class WeaponSaveData
	{
		public int Bullets;
		public bool SoundSuppressor;
		public bool Purchased;
		/// <summary>
		/// Saved levels start at 1, which gives zero bonus in WeaponsDatabase.GetBonus.
		/// </summary>
		public int WeaponLevel = 1;
	}

}
