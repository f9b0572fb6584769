// Stand-in for the sniper kit's in-level weapon: the gun of WeaponId, with the stats the player bought
// (WeaponsDatabase bonused stats, saved bullets). When it starts it tells the level how many bullets the player has
// (InLevelManager.SetRealMaxBullets) and the controller which kind of weapon it is.
using UnityEngine;
using UnityEngine.UI;

public class GunInGame : Gun
{
	public WeaponsDatabase.WeaponId WeaponId;

	void Awake()
	{
		WeaponsDatabase.WeaponStats stats = WeaponsDatabase.GetWeaponBonusedStats(WeaponId);
		type = stats.Type;
		// Damage is on the enemies' life scale: LevelInfo.ActiveLevelEnemiesLife is 100 per recommended damage point.
		damage = Mathf.RoundToInt(stats.Damage * 100f);
		zoom = stats.Zoom;
		// Frecuency is shots per second.
		shotInterval = 1f / Mathf.Max(stats.Frecuency, 0.1f);
	}

	void Start()
	{
		InLevelManager level = (InLevelManager)FindObjectOfType(typeof(InLevelManager));
		if (!level)
			return;
		WeaponsDatabase.WeaponStats stats = WeaponsDatabase.GetWeaponBonusedStats(WeaponId);
		// The saved bullet upgrades add to the level's bullets, counted as the shop shows them (WeaponInfo.realBullets).
		int extra = Data.GetWeaponSaveData(WeaponId).Bullets;
		if (type == WeaponsDatabase.WeaponType.MachineGun)
			extra = WeaponsDatabase.MachineGunBulletsMultiplier + extra * WeaponsDatabase.MachineGunBulletsMultiplier;
		myFPSInputController controller = level.Controller;
		controller.WeaponType = type;
		controller.ExtraBullets = extra;
		if (controller.weaponName)
			controller.weaponName.text = stats.WeaponName;
		level.SetRealMaxBullets(level.maxBullets + extra);
	}
}
