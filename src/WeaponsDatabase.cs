/*
 * Holds a static table of base weapon stats and prices, built on first use. It derives
 * level-bonused stats and upgrade costs from the table and the per-weapon save data read through
 * Data. Bonused stats add 0.5 per level above 1 to every non-zero stat, capped at 10. Costs come
 * back as a Cost record in coins or diamonds.
 */
using UnityEngine;
using System.Collections.Generic;


public class WeaponsDatabase 
{
	public enum WeaponType { Sniper, Semi, MachineGun, ShotGun }



	public enum WeaponId
	{
		None,
		SniperRifle,
		KSR29,
		FuturisticRifle,
		SuperSniper,
		L11A3,
		Assault05,
		NoName,
		Assault09,
		SuperRailGun,
		Assault08,
		Assault01,
		Assault03,
		Assault07,
		SuperMachine,
		AssaultWA,
		Shotgun_4,
		Shotgun_8,
		Shotgun_5,
		Shotgun_6,
		Shotgun_7
	}

	[System.Serializable]
	public class WeaponStats
	{
		public string WeaponName;
		public WeaponType Type;
		public float Damage;
		public float Zoom;
		public float Precision;
		public float Recoil;
		public float Frecuency;
		public int Price;

		public WeaponStats(string WeaponName, WeaponType Type, float Damage, float Zoom, float Precision, float Recoil, float Frecuency, int Price)
		{
			this.WeaponName = WeaponName;
			this.Type = Type;
			this.Damage = Damage;
			this.Zoom = Zoom;
			this.Precision = Precision;
			this.Recoil = Recoil;
			this.Frecuency = Frecuency;
			this.Price = Price;
		}
	}

	public class Cost
	{
		public int coinsCost;
		public int diamondsCost;
		public bool alreadyMaxLevel;
	}

	#region Private Fields

	/// <summary>
	/// Null until the first GetWeaponBaseStats or GetWeaponBonusedStats call fills it.
	/// </summary>
	private static Dictionary<WeaponId, WeaponStats> weapons;

	private static int maxStatValue                  = 10;
	private static int maxWeaponLevel                = 5;
	private static int maxBullets                    = 5;
	private static float levelBonusesValue           = 0.5f;
	private static int machineGunBulletsMultiplier   = 5;

	#endregion

	public static int MaxStatValue
	{
		get { return maxStatValue; }
	}

	public static int MaxWeaponLevel
	{
		get { return maxWeaponLevel; }
	}

	public static int MaxBullets
	{
		get {return maxBullets; }
	}

	public static float LevelBonusesValue
	{
		get {return levelBonusesValue; }
	}

	public static int MachineGunBulletsMultiplier
	{
		get { return machineGunBulletsMultiplier;}
	}

	/// <summary>
	/// Stat columns are damage, zoom, precision, recoil and frequency on a 0..10 scale, followed by
	/// the coin price; shotguns have zoom 0, which the bonus logic keeps at 0.
	/// </summary>
	static void Initialice()
	{
		weapons = new Dictionary<WeaponId, WeaponStats>();

		weapons[WeaponId.None]					= new WeaponStats("Debug", WeaponType.Sniper,    1   , 1   , 1    , 1  , 1  , 1);

		// Semi's
		weapons[WeaponId.Assault05]              = new WeaponStats("ACC89 702", WeaponType.Semi,    1   , 2   , 7  , 4  , 4  , 900);
		weapons[WeaponId.NoName]                = new WeaponStats("ML65H", WeaponType.Semi, 2.5f, 3.5f, 8  , 4.5f,  3  , 3000);
		weapons[WeaponId.Assault09]             = new WeaponStats("Killer 1314", WeaponType.Semi,  3.5f, 4   , 7.5f, 5,  6  , 6500);
		weapons[WeaponId.SuperRailGun]          = new WeaponStats("M90", WeaponType.Semi,  5   , 4   , 8  , 6  ,  7  , 12400);
		weapons[WeaponId.Assault08]             = new WeaponStats("A808 Pro", WeaponType.Semi,   7   , 7   , 9  , 7  , 6.5f, 30000);

		// Machine guns
		weapons[WeaponId.Assault01]             = new WeaponStats("M1 Mini", WeaponType.MachineGun, 1   , 1   , 2  , 2  ,   8 ,  850);
		weapons[WeaponId.Assault03]             = new WeaponStats("111K", WeaponType.MachineGun, 2.5f, 2   , 2  , 2  ,   8 , 3300);  
		weapons[WeaponId.Assault07]             = new WeaponStats("Bambington 44", WeaponType.MachineGun, 4  , 2.50f, 5  , 2  ,   8 , 6300);
		weapons[WeaponId.SuperMachine]         = new WeaponStats("Berette Xtrem", WeaponType.MachineGun, 6  , 2.5f , 5  , 7  ,   9 , 12100);
		weapons[WeaponId.AssaultWA]             = new WeaponStats("Vesp-12", WeaponType.MachineGun, 8  , 5   , 8.5f, 8.5f,  10 , 30000);

		// ShotGuns
		weapons[WeaponId.Shotgun_4]				= new WeaponStats("SPA57", WeaponType.ShotGun,   3 ,    0 ,   1,   1,   1,		  950);
		weapons[WeaponId.Shotgun_8]				= new WeaponStats("LightDeath", WeaponType.ShotGun, 4.5f,   0 ,   3,   2,   2,	 3200);
		weapons[WeaponId.Shotgun_5]				= new WeaponStats("TX9", WeaponType.ShotGun,   6 ,   0,    4,   4,   3.5f,     6200);
		weapons[WeaponId.Shotgun_6]				= new WeaponStats("HK66", WeaponType.ShotGun, 7.5f,  0,  4.5f, 5.5f, 5,    12700);
		weapons[WeaponId.Shotgun_7]				= new WeaponStats("SuperShot A31", WeaponType.ShotGun, 9 , 	0 ,  6.5f, 7,   7,	 30000);

		// Snipers
		weapons[WeaponId.SniperRifle]           = new WeaponStats("L23A6", WeaponType.Sniper,  1f, 3   , 10 , 2  ,   1 ,  800);
		weapons[WeaponId.KSR29]                 = new WeaponStats("TEC404", WeaponType.Sniper,  3f,  3.5f, 10 , 2  , 1.5f , 3100); 
		weapons[WeaponId.FuturisticRifle]       = new WeaponStats("M980", WeaponType.Sniper,  4.5f,  4.5f, 10 , 4f , 2.5f ,  6400);
		weapons[WeaponId.SuperSniper]           = new WeaponStats("Barrot 108", WeaponType.Sniper,  6.5f,  6  , 10 , 6  , 5   ,  13000);
		weapons[WeaponId.L11A3]           		= new WeaponStats("M22 A1", WeaponType.Sniper,  7.5f,  9f, 10 , 7f  ,    4 ,   30000);

	}


	/// <summary>
	/// Returns the shared table entry itself, not a copy, so changes to the returned object affect
	/// every later lookup. An id without an entry gives null.
	/// </summary>
	public static WeaponStats GetWeaponBaseStats(WeaponId weaponId)
	{
		if (weapons == null)
			Initialice();

		if (weapons.ContainsKey(weaponId))
		{
			return weapons[weaponId];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Builds a new stats object, leaving the table entry untouched.
	/// </summary>
	public static WeaponStats GetWeaponBonusedStats(WeaponId weaponId)
	{
		if (weapons == null)
			Initialice();

		if (weapons.ContainsKey(weaponId))
		{
			WeaponStats initialStats = weapons[weaponId];
			float weaponBonus = GetBonus(weaponId);
			// Each stat follows one rule: 0 stays 0; otherwise add the bonus and cap at
			// maxStatValue. At level 5 the bonus is 2, so damage 7 becomes 9, damage 9 becomes 10
			// instead of 11, and zoom 0 stays 0.
			WeaponStats bonusedWeaponStats = new WeaponStats (
				initialStats.WeaponName, initialStats.Type,
				initialStats.Damage     == 0 ? 0 : initialStats.Damage     + weaponBonus < maxStatValue ? initialStats.Damage     + weaponBonus : maxStatValue,
				initialStats.Zoom       == 0 ? 0 : initialStats.Zoom       + weaponBonus < maxStatValue ? initialStats.Zoom       + weaponBonus : maxStatValue,
				initialStats.Precision  == 0 ? 0 : initialStats.Precision  + weaponBonus < maxStatValue ? initialStats.Precision  + weaponBonus : maxStatValue,
				initialStats.Recoil     == 0 ? 0 : initialStats.Recoil     + weaponBonus < maxStatValue ? initialStats.Recoil     + weaponBonus : maxStatValue,
				initialStats.Frecuency == 0 ? 0 : initialStats.Frecuency + weaponBonus < maxStatValue ? initialStats.Frecuency + weaponBonus : maxStatValue,
				initialStats.Price);

			return bonusedWeaponStats;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// levelBonusesValue times (level - 1): level 1 gives 0, level 3 gives 1.0.
	/// </summary>
	public static float GetBonus(WeaponId weaponId)
	{
		return levelBonusesValue * (Data.GetWeaponSaveData(weaponId).WeaponLevel - 1);
	}


	/// <summary>
	/// Only coinsCost is filled; diamondsCost stays 0.
	/// </summary>
	public static Cost GetWeaponCost (WeaponId weaponId)
	{
		Cost cost  = new Cost();
		cost.coinsCost = GetWeaponBaseStats(weaponId).Price;
		return cost;
	}

	/// <summary>
	/// The step up to the last level costs diamonds, price / 16 with integer division, and earlier
	/// steps cost coins. A price of 30000 at level 4 gives 1875 diamonds. A price of 900 at level 1
	/// gives 900 * 2/3 * 1 = 600 coins.
	/// </summary>
	public static Cost GetLevelUpCost (WeaponId weaponId)
	{
		Cost cost = new Cost();

		int weaponlevel =  Data.GetWeaponSaveData(weaponId).WeaponLevel;
		int price       = GetWeaponBaseStats(weaponId).Price;

		if (weaponlevel + 1 == maxWeaponLevel)
		{
			cost.diamondsCost = price / 16;
		}
		else 
		{
			cost.coinsCost = (int) (price * (2/3f) * weaponlevel );
		}

		// At or past maxWeaponLevel the cost is flagged as maxed; the coin amount computed above
		// is still filled in.
		if (weaponlevel >= maxWeaponLevel)
		{
			cost.alreadyMaxLevel  = true; 
		}

		return cost;
	}

	public static Cost GetBulletsUpCost (WeaponId weaponId)
	{
		Cost cost = new Cost();

		int bullets = Data.GetWeaponSaveData(weaponId).Bullets;
		int price       = GetWeaponBaseStats(weaponId).Price;

		// Cost grows as 5 to the power of bullets already bought: 0 bullets cost 1 diamond, 1
		// costs 5, 2 cost 25.
		cost.diamondsCost =  (int) Mathf.Pow(5, bullets);


		return cost;
	}

	/// <summary>
	/// Flat 200 diamonds for every weapon.
	/// </summary>
	public static Cost GetSoundSuppressorCost (WeaponId weaponId)
	{
		Cost cost = new Cost();
		cost.diamondsCost = 200;
		return cost;
	}

}
