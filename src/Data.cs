/*
 * Keeps the player's saved state in one lazily created JsonData instance and exposes it through
 * static properties and methods. The first read of myData builds defaults, overwrites them from
 * the encrypted string stored under the "data" PlayerPrefs key when one exists, and pads the
 * per-world unlock array to the current world count. Most setters write a field and then call
 * SaveData, which serializes with JsonUtility, encrypts, stores and flushes PlayerPrefs. Level and
 * world unlocking, experience levels, energy regeneration measured against online time, and the
 * daily special-offer counter are all derived from these fields. Cloud code can swap in a whole
 * instance with RewriteData.
 */
using UnityEngine;
using GaldeDor;
using System;

public static class Data
{
	/// <summary>
	/// Container written and read by JsonUtility. Dates are kept as long binary fields behind
	/// DateTime wrapper properties, and the weapon dictionary is mirrored into two lists by the
	/// callbacks below, because JsonUtility handles neither DateTime nor Dictionary directly.
	/// </summary>
	[Serializable]
	public class JsonData : ISerializationCallbackReceiver
	{
        // Diamons
        public int diamonds = 0;
        // Coins
        public int coins = 0;
		// ExpPoints
		public int expPoints = 0;

        // Idioma
        public string language = "English"; //default language

        public bool introAlreadyShown = false;
		
		/// <summary>
		/// Counts secret missions passed in the highest unlocked world. The Data property setter
		/// resets it to 0 once a new world opens.
		/// </summary>
		public int numSecretMissionsPassedInCurrentWorld = 0;
		public bool secretMissionCurrentlyVisible = false;

        /// <summary>
        /// A zero value reads back as tick 0, which is DateTime.MinValue, so a fresh save behaves
        /// as if the event happened long ago.
        /// </summary>
        public long lastSpecialMissionTimeBinary = 0;
        public DateTime lastSpecialMissionTime
        {
            get
            {
                return DateTime.FromBinary(lastSpecialMissionTimeBinary);
            }
            set
            {
                lastSpecialMissionTimeBinary = value.ToBinary();
            }
        }

        public bool firstTimePlaying = true;

        /// <summary>
        /// A new save starts with a full energy bar.
        /// </summary>
        public int energyPoints = Data.maxEnergyPoints;

        /// <summary>
        /// The moment from which the next energy point's regeneration is counted. SpendEnergyPoints
        /// sets it when spending from full, and CheckEnergyPoints advances it by whole intervals.
        /// </summary>
        public long lastEnergyPointRecoveredTimeBinary = 0;
        public DateTime lastEnergyPointRecoveredTime
        {
            get
            {
                return DateTime.FromBinary(lastEnergyPointRecoveredTimeBinary);
            }
            set
            {
                lastEnergyPointRecoveredTimeBinary = value.ToBinary();
            }
        }

        public int camSensibility = 4;

        public bool musicOn = true;
        public bool fxOn = true;
        /// <summary>
        /// One entry per world, holding the highest unlocked level. 0 means the world is locked,
        /// and total+1 (set by UnlockNewLevel) means the world is completed. A new save opens only
        /// level 1 of world 1.
        /// </summary>
        public int[] unlokedLevelsInWorlds = new int[]{ 1, 0, 0, 0 };
        /// <summary>
        /// Not written by JsonUtility itself. It is rebuilt from _weaponsDataKeys and
        /// _weaponsDataValues.
        /// </summary>
        public System.Collections.Generic.Dictionary<WeaponsDatabase.WeaponId, WeaponInfo.WeaponSaveData> weaponsData = new System.Collections.Generic.Dictionary<WeaponsDatabase.WeaponId, WeaponInfo.WeaponSaveData>();
        public WeaponsDatabase.WeaponId ActiveWeaponId = WeaponsDatabase.WeaponId.SniperRifle;

        public CharacterInfo.CharacterSaveData characterData = new CharacterInfo.CharacterSaveData();

        public int coinsRewardToShow = 0;
        public int expRewardToShow = 0;
        public bool coinsAlreadyDoubled = false;

        /// <summary>
        /// -1 means the daily offer was never shown. After the first call it cycles from 1 to 8.
        /// </summary>
        public int currentSpecialOfferDay = -1;
        /// <summary>
        /// The last local date seen by WhichSpecialOfferDayIsToday. Only its DayOfYear is compared.
        /// </summary>
        public long lastDateOfConectionBinary = 0;
        public DateTime lastDateOfConection
        {
            get
            {
                return DateTime.FromBinary(lastDateOfConectionBinary);
            }
            set
            {
                lastDateOfConectionBinary = value.ToBinary();
            }
        }
        public int numberOfPurchasedSpecialOffers = 0;
        public bool firstFarmMission = true;
        public bool noAds = false;

        public bool showNotifications = true;

		public bool diamondsTutorialShown = false;
		public bool farmTutorialShown = false;
        public bool noAdsTutorialShown = false; 

		public int showNewWorldUnlockedNum = -1;
        public bool showTopSecretCompleted = false;

		/// <summary>
		/// LoadData compares this with Application.version to detect an update.
		/// </summary>
		public string appVersion = string.Empty;
		/// <summary>
		/// Stays 0 until the first call of WhichSpecialOfferDayIsToday sets it to 1.
		/// </summary>
		public int daysPlaying;
		public int sessions = 1;

        public bool firstRateUsShown = false;
        public bool showRateUsDaily = false;
        public bool doNotShowRateUsAgain = false;

        public long lastDiamondsRewardTimeBinary = 0;
        public DateTime lastDiamondsRewardTime
        {
            get
            {
                return DateTime.FromBinary(lastDiamondsRewardTimeBinary);
            }
            set
            {
                lastDiamondsRewardTimeBinary = value.ToBinary();
            }
        }

        /// <summary>
        /// Parallel lists that stand in for weaponsData in JSON. Index i of the keys pairs with
        /// index i of the values.
        /// </summary>
        [SerializeField]
        public System.Collections.Generic.List<WeaponsDatabase.WeaponId> _weaponsDataKeys = new System.Collections.Generic.List<WeaponsDatabase.WeaponId>();
        [SerializeField]
        public System.Collections.Generic.List<WeaponInfo.WeaponSaveData> _weaponsDataValues = new System.Collections.Generic.List<WeaponInfo.WeaponSaveData>();

        /// <summary>
        /// Refills both lists from one enumeration of the dictionary, so each key and value land at
        /// the same index.
        /// </summary>
        public void OnBeforeSerialize()
        {
            _weaponsDataKeys.Clear();
            _weaponsDataValues.Clear();
            foreach (System.Collections.Generic.KeyValuePair<WeaponsDatabase.WeaponId, WeaponInfo.WeaponSaveData> kvp in weaponsData)
            {
                _weaponsDataKeys.Add(kvp.Key);
                _weaponsDataValues.Add(kvp.Value);
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the lists. Min protects against lists of unequal length,
        /// and extra trailing entries are ignored. The keys come from a dictionary, so they are
        /// unique when written; Add throws on a repeated key.
        /// </summary>
        public void OnAfterDeserialize()
        {
            weaponsData = new System.Collections.Generic.Dictionary<WeaponsDatabase.WeaponId, WeaponInfo.WeaponSaveData>();
            int n = System.Math.Min(_weaponsDataKeys.Count, _weaponsDataValues.Count);
            for (int i = 0; i != n; ++i)
            {
                weaponsData.Add(_weaponsDataKeys[i], _weaponsDataValues[i]);
            }
        }
    }

    /// <summary>
    /// Level count per world; its length defines how many worlds exist. A 0 entry marks a world
    /// that cannot be played: GetNumUnlockedWorlds stops there and UnlockNewWorld refuses to open
    /// it.
    /// </summary>
    public static int[] totalLevelsInWorld = new int[] { 20, 20, 20, 0 };
	/// <summary>
	/// Secret missions needed in each world before the next world opens. It is indexed by the
	/// unlocked world count minus one.
	/// </summary>
	public static int[] totalSecretLevelsInWorld = new int[] { 3, 3, 3, 3 };

    /// <summary>
    /// Also the starting energy of a new save, and the cap the energy methods compare against.
    /// </summary>
    public static int maxEnergyPoints = 10; // si lo cambio, que sea mínimo 5, si no, no me molesta la notificación de puntos de energía
    /// <summary>
    /// Regeneration interval. From 7 of 10 points, the bar is full after (10-7)*15 = 45 minutes.
    /// </summary>
    public static int minutesToRecoverEnergyPoint = 15;


	/// <summary>
	/// The PlayerPrefs key holding the encrypted JSON of JsonData.
	/// </summary>
	private static string playerPrefsKey = "data";

    /// <summary>
    /// Each level needs this much more experience than the one before it: 1000, 1500, 2000 and so
    /// on.
    /// </summary>
    private static int incrementOfNeededExp = 500;

	/// <summary>
	/// Grows a saved unlock array that is shorter than totalLevelsInWorld, keeping the saved values
	/// and filling new worlds with 0. For example, {5,0} with four worlds becomes {5,0,0,0}. The
	/// first slot gets 1 only if nothing was saved for it. A longer array is left as it is.
	/// </summary>
	public static void UpdateNumWorlds()
	{
		int totalWorlds = Data.totalLevelsInWorld.Length;
		int numSavedWorlds = myData.unlokedLevelsInWorlds.Length;
		if(numSavedWorlds < totalWorlds)
		{
			int[] newUnlockedLevelsInWorlds = new int[totalWorlds];
			for(int i = 0; i < totalWorlds; i++)
			{
				if(i==0)
				{
					newUnlockedLevelsInWorlds[i] = 1;
				}
				else
				{
					newUnlockedLevelsInWorlds[i] = 0;
				}
			}
			
			for(int i = 0; i < numSavedWorlds; i++)
			{
				newUnlockedLevelsInWorlds[i] = myData.unlokedLevelsInWorlds[i];
			}
			
			myData.unlokedLevelsInWorlds = newUnlockedLevelsInWorlds;
		}

		// Writing the stored count back through the property re-runs its threshold check, which
		// may open the next world, and it also saves.
		NumSecretMissionsPassedInCurrentWorld = myData.numSecretMissionsPassedInCurrentWorld;
	}
	/// <summary>
	/// Sets each world to exactly its total, not total+1, so GetIfWorldHasBeenFullyCompleted stays
	/// false. Nothing is saved here; the change is stored when a later call runs SaveData.
	/// </summary>
	public static void UnlockAllLevelsForDebug()
	{
		myData.unlokedLevelsInWorlds = (int[])totalLevelsInWorld.Clone();
	}

    private static Data.JsonData _myData;
	private static Data.JsonData myData
	{
        get
        {
            if (_myData == null)
            {
                // Assigns the instance before LoadData and UpdateNumWorlds run. Both of them read
                // myData again, and they must see a non-null instance rather than re-enter this
                // branch.
                myData = new Data.JsonData();
                LoadData();
                UpdateNumWorlds();
            }
            return _myData;
        }
        set
        {
            _myData = value;
        }
	}

	/// <summary>
	/// FromJsonOverwrite only replaces fields present in the stored JSON. Fields added after a save
	/// was written keep the defaults from the new instance.
	/// </summary>
	private static void LoadData()
	{
		if (PlayerPrefs.HasKey(playerPrefsKey))//si ya hay datos guardados, cargarlos, sino, dejar los (nuevos) por defecto
		{
			string dataAsJson = PlayerPrefs.GetString(playerPrefsKey);

			// The stored string is encrypted by SaveData, so it must be decrypted before parsing.
			dataAsJson = GaldeDor.Encrypter.Decrypt(dataAsJson);

            JsonUtility.FromJsonOverwrite(dataAsJson, myData);

			// After an app update, record the new version and allow the rate-us prompt again.
			if(myData.appVersion != Application.version)
			{
				myData.appVersion = Application.version;
				myData.doNotShowRateUsAgain = false;
				SaveData();
			}
		}
		else//si no hay datos guardados, guardo los de por defecto
		{
			// On first launch the language is the system language's enum name, which replaces the
			// "English" default.
			myData.language = Application.systemLanguage.ToString();
			myData.appVersion = Application.version;
			SaveData();
		}
	}
	/// <summary>
	/// When writeToDisk is false, the value is set in PlayerPrefs but not flushed. Every call in
	/// this class uses the default true.
	/// </summary>
	private static void SaveData(bool writeToDisk = true)
	{
        string dataAsJson = JsonUtility.ToJson(myData);

        dataAsJson = GaldeDor.Encrypter.Encrypt(dataAsJson);

		PlayerPrefs.SetString(playerPrefsKey, dataAsJson);
		if(writeToDisk)
		{
            PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// DeleteAll removes every PlayerPrefs key, not only this class's key. The in-memory myData
	/// stays as it is.
	/// </summary>
	private static void CleanData()
	{
		PlayerPrefs.DeleteAll();
	}

	public static int GetTotalNumOfWorlds()
	{
		return Data.totalLevelsInWorld.Length;
	}
	/// <summary>
	/// Counts worlds from the first one until it reaches a locked world or one with no levels. With
	/// totals {20,20,20,0}, {21,3,0,0} gives 2 and {21,21,21,1} gives 3.
	/// </summary>
	public static int GetNumUnlockedWorlds()
	{
		int numUnlockedWorlds = 0;
		for(int i = 0; i < GetTotalNumOfWorlds(); i++)
		{
			if(myData.unlokedLevelsInWorlds[i] > 0 && Data.totalLevelsInWorld[i] > 0)
			{
				numUnlockedWorlds++;
			}
			else
			{
				break;//asumo que no hay mundos desbloqueados salteados. Sino, sino acá no me da la cuenta (toma el mas profundo), y tendría que recorrerlo entero (+ tiempo)
			}
		}
		return numUnlockedWorlds;
	}
	/// <summary>
	/// worldNum is 1-based. A number above the world count returns 0.
	/// </summary>
	public static int GetNumUnlockedLevelsInWorld(int worldNum)
	{
		if(worldNum > GetTotalNumOfWorlds())
		{
			return 0;
		}
		return myData.unlokedLevelsInWorlds[worldNum-1];
	}
    /// <summary>
    /// True only when the value is above the total, which is the total+1 marker written by
    /// UnlockNewLevel.
    /// </summary>
    public static bool GetIfWorldHasBeenFullyCompleted(int worldNum)
    {
        if (worldNum > GetTotalNumOfWorlds())
        {
            return false;
        }
        return myData.unlokedLevelsInWorlds[worldNum - 1] > Data.totalLevelsInWorld[worldNum-1];
    }

    /// <summary>
    /// An unknown weapon gets a fresh default object. That object is not stored until
    /// SetWeaponSaveData is called.
    /// </summary>
    public static WeaponInfo.WeaponSaveData GetWeaponSaveData(WeaponsDatabase.WeaponId WeaponId)
    {
        if (myData.weaponsData.ContainsKey(WeaponId))
        {
            return myData.weaponsData[WeaponId];
        }
        else
        {
            return new WeaponInfo.WeaponSaveData();
        }
    }
    /// <summary>
    /// The indexer adds a new entry or replaces an existing one.
    /// </summary>
    public static void SetWeaponSaveData(WeaponsDatabase.WeaponId WeaponId, WeaponInfo.WeaponSaveData weapon)
    {
        myData.weaponsData[WeaponId] = weapon;
        SaveData();
    }
    public static WeaponsDatabase.WeaponId GetActiveWeaponId()
    {
        return myData.ActiveWeaponId;
    }
    public static void SetActiveWeaponId(WeaponsDatabase.WeaponId weaponId)
    {
        myData.ActiveWeaponId = weaponId;
        SaveData();
    }

    public static CharacterInfo.CharacterSaveData GetCharacterSaveData()
    {
        return myData.characterData;
    }
    public static void SetCharacterSaveData(CharacterInfo.CharacterSaveData character)
    {
        myData.characterData = character;
        SaveData();
    }

    public static void SetLastSpecialMissionTime(DateTime time)
    {
        myData.lastSpecialMissionTime = time;
        SaveData();
    }
    public static DateTime GetLastSpecialMissionTime()
    {
        return myData.lastSpecialMissionTime;
    }


	/// <summary>
	/// Like most properties below, the setter saves on every assignment, so each change costs a
	/// serialization, an encryption and a PlayerPrefs flush. No range checks are made.
	/// </summary>
	public static int Diamonds 
	{
		get 
		{
			return myData.diamonds;	
		}
		set 
		{
			myData.diamonds = value;
			SaveData();
		}
	}
	public static int Coins 
	{
		get 
		{
			return myData.coins;	
		}
		set 
		{
			myData.coins = value;
			SaveData();
		}
	}



	public static int CamSensibility
	{
		get
		{
			return myData.camSensibility;
		}
		set 
		{
			myData.camSensibility = value;
			SaveData();
		}
	}
	public static bool MusicOn
	{
		get
		{
			return myData.musicOn;
		}
		set 
		{
			myData.musicOn = value;
            SaveData();
		}
	}
	public static bool FxOn
	{
		get
		{
			return myData.fxOn;
		}
		set 
		{
			myData.fxOn = value;
            SaveData();
		}
	}

	
	/// <summary>
	/// When the count reaches the secret-mission total for the highest unlocked world, the setter
	/// tries to open the next world and resets the count only if that succeeds. For example, with 2
	/// worlds unlocked and totalSecretLevelsInWorld[1] = 3, setting 3 opens world 3 and the count
	/// becomes 0. In the last playable world the count stays at 3.
	/// </summary>
	public static int NumSecretMissionsPassedInCurrentWorld
	{
		get
		{
			return myData.numSecretMissionsPassedInCurrentWorld;
		}
		set 
		{
			myData.numSecretMissionsPassedInCurrentWorld = value;
			if(myData.numSecretMissionsPassedInCurrentWorld >= Data.totalSecretLevelsInWorld[Data.GetNumUnlockedWorlds()-1])
			{
				if(UnlockNewWorld())
				{
					myData.numSecretMissionsPassedInCurrentWorld = 0;
				}
			}
            SaveData();
		}
	}
	public static bool SecretMissionCurrentlyVisible
	{
		get
		{
			return myData.secretMissionCurrentlyVisible;
		}
		set 
		{
			myData.secretMissionCurrentlyVisible = value;
			SaveData();
		}
	}
	
	
	public static int CoinsRewardToShow
	{
		get
		{
			return myData.coinsRewardToShow;
		}
		set 
		{
			myData.coinsRewardToShow = value;
			SaveData();
		}
	}
	public static int ExpRewardToShow
	{
		get
		{
			return myData.expRewardToShow;
		}
		set 
		{
			myData.expRewardToShow = value;
			SaveData();
		}
	}

	public static bool NoAds
	{
		get
		{
			return myData.noAds;
		}
		set 
		{
			myData.noAds = value;
			SaveData();
		}
	}

	public static bool IntroAlreadyShown
	{
		get
		{
			return myData.introAlreadyShown;
		}
		set 
		{
			myData.introAlreadyShown = value;
			SaveData();
		}
	}

	public static bool DiamondsTutorialShown
	{
		get
		{
			return myData.diamondsTutorialShown;
		}
		set 
		{
			myData.diamondsTutorialShown = value;
			SaveData();
		}
	}

	public static bool FarmTutorialShown
	{
		get
		{
			return myData.farmTutorialShown;
		}
		set 
		{
			myData.farmTutorialShown = value;
			SaveData();
		}
	}

	public static bool CoinsAlreadyDoubled
	{
		get
		{
			return myData.coinsAlreadyDoubled;
		}
		set 
		{
			myData.coinsAlreadyDoubled = value;
			SaveData();
		}
	}


	public static bool FirstFarmMission
	{
		get
		{
			return myData.firstFarmMission;
		}
		set 
		{
			myData.firstFarmMission = value;
			SaveData();
		}
	}

	public static bool ShowNotifications
	{
		get
		{
			return myData.showNotifications;
		}
		set 
		{
			myData.showNotifications = value;
            SaveData();

			// Turning notifications off also cancels everything already scheduled through the
			// notification manager, including energy and diamond reminders.
			if(value == false)
			{
				Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
			}
		}
	}

	public static string Language
	{
		get
		{
			return myData.language;
		}
		set 
		{
			myData.language = value;
			SaveData();
		}
	}

    public static int ShowNewWorldUnlockedNum
    {
        get
        {
			return myData.showNewWorldUnlockedNum;
        }
        set
        {
            myData.showNewWorldUnlockedNum = value;
            SaveData();
        }
    }

	public static bool ShowTopSecretCompleted
	{
		get
		{
			return myData.showTopSecretCompleted;
		}
		set
		{
			myData.showTopSecretCompleted = value;
			SaveData();
		}
	}

    /// <summary>
    /// Read-only. Only WhichSpecialOfferDayIsToday advances it.
    /// </summary>
    public static int DaysPlaying
    {
        get
        {
            return myData.daysPlaying;
        }
    }

	public static bool FirstRateUsShown
    {
        get
        {
            return myData.firstRateUsShown;
        }
        set
        {
            myData.firstRateUsShown = value;
            SaveData();
        }
    }
    public static bool ShowRateUsDaily
    {
        get
        {
            return myData.showRateUsDaily;
        }
        set
        {
            myData.showRateUsDaily = value;
            SaveData();
        }
    }

    /// <summary>
    /// Stops WhichSpecialOfferDayIsToday from raising ShowRateUsDaily. LoadData clears the flag
    /// again after an app version change.
    /// </summary>
    public static void DoNotShowRateUsAgain()
    {
        myData.doNotShowRateUsAgain = true;
        SaveData();
	}

	public static int Sessions
	{
		get
		{
			return myData.sessions;
		}
		set
		{
			myData.sessions = value;
            SaveData();
		}
	}

    public static bool NoAdsTutorialShown
    {
        get
        {
            return myData.noAdsTutorialShown;
        }
        set
        {
            myData.noAdsTutorialShown = value;
            SaveData();
        }
    }
    public static DateTime LastDiamondsRewardTime
    {
        get
        {
            return myData.lastDiamondsRewardTime;
        }
        set
        {
            myData.lastDiamondsRewardTime = value;
            SaveData();
        }
    }

    public static int IncrementOfNeededExp
    {
        get
        {
            return incrementOfNeededExp;
        }
    }

	/// <summary>
	/// leftoverExp is the experience gained within the current level, and neededExpToLevelUp is
	/// that level's full size.
	/// </summary>
	public struct PlayerLevelInfo 
	{
		public int level;
		public float leftoverExp;
		public int neededExpToLevelUp;
	}

    /// <summary>
    /// Subtracts growing level costs from the total. With 2600 exp: 2600 &gt; 1000 leaves 1600 at
    /// level 2 with a cost of 1500; 1600 &gt; 1500 leaves 100 at level 3 with a cost of 2000; the
    /// loop stops. Because the comparison is strict, exactly 1000 exp is still level 1 with 1000
    /// leftover.
    /// </summary>
    public static Data.PlayerLevelInfo GetPlayerLevel()
    {
        int initialNeededExpToLevelUp = 1000;

        int expLeft = myData.expPoints;
        int levelAssigned = 1;
        while (expLeft > initialNeededExpToLevelUp)
        {
            expLeft = expLeft - initialNeededExpToLevelUp;
            levelAssigned++;
            initialNeededExpToLevelUp += incrementOfNeededExp;
        }

        Data.PlayerLevelInfo playerLevel = new Data.PlayerLevelInfo()
        {
            level = levelAssigned,
            leftoverExp = expLeft,
            neededExpToLevelUp = initialNeededExpToLevelUp
        };

        return playerLevel;
    }
    /// <summary>
    /// Compares levels before and after the addition. It returns true even when several levels are
    /// gained at once.
    /// </summary>
    public static bool IncrementExpPoints(int expPoints)//devuelve subida de nivel
    {
		int oldLevel = Data.GetPlayerLevel().level;
        myData.expPoints += expPoints;
		int newLevel = Data.GetPlayerLevel().level;
        
		bool levelingUp = (newLevel > oldLevel);

        SaveData();

		return levelingUp;
    }

    /// <summary>
    /// Unlocks only when the player is on the highest unlocked level of the active world, so
    /// replaying an earlier level unlocks nothing.
    /// </summary>
    public static bool CheckUnlockNewLevel()
	{
		if(Data.CheckThisIsTheLastLevelAvailable()==false)
		{
			return false;
		}

		bool newLevelIsUnlocked = UnlockNewLevel();
		
		return newLevelIsUnlocked;
	}
    /// <summary>
    /// LevelInfo.ActiveWorldNum is 1-based. With 20 levels, a value of 7 becomes 8, sets
    /// ActiveLevelNum to 8 and returns true. A value of 20 becomes 21, which marks the world
    /// completed, and returns false. A value of 21 stays at 21.
    /// </summary>
    private static bool UnlockNewLevel()
	{
		int actualWorld = LevelInfo.ActiveWorldNum;
		if(myData.unlokedLevelsInWorlds[actualWorld-1] >= Data.totalLevelsInWorld[actualWorld-1])//si desbloqueo mas niveles de los que hay, le agrego uno más para que quede ^^^ y no alcance. No se puede pasar.
		{
			myData.unlokedLevelsInWorlds[actualWorld-1] = Data.totalLevelsInWorld[actualWorld-1]+1;//pongo uno mas no mas :) (es como poner el maximo)
			SaveData();
			return false;
		}
		else
		{
			myData.unlokedLevelsInWorlds[actualWorld-1]++;
			SaveData();
			LevelInfo.ActiveLevelNum = myData.unlokedLevelsInWorlds[actualWorld-1];

			return true;
		}
	}
    /// <summary>
    /// The next world is the count of leading unlocked worlds plus one. Opening it turns its 0 into
    /// 1.
    /// </summary>
    private static bool UnlockNewWorld()
    {
        int nextWorld = Data.GetNumUnlockedWorlds();
        nextWorld++;

        // A world with zero levels (the last one for now) is never counted as unlocked, so it is
        // not opened either.
        if (myData.unlokedLevelsInWorlds.Length < nextWorld || Data.totalLevelsInWorld[nextWorld - 1] == 0)
        {
            return false;
        }
        else
        {
            myData.unlokedLevelsInWorlds[nextWorld - 1]++;

            SaveData();

            // A value of -1 means no world is active. Otherwise the active world moves one step
            // forward, onto the first level of the new world.
            if(LevelInfo.ActiveWorldNum != -1)
            {
                LevelInfo.ActiveWorldNum++;
                LevelInfo.ActiveLevelNum = myData.unlokedLevelsInWorlds[nextWorld - 1];
            }

            return true;
        }
    }

    /// <summary>
    /// Returns true only on the first call ever, and clears the flag at once.
    /// </summary>
    public static bool IsFirstTimePlaying()
    {
        if (myData.firstTimePlaying)
        {
            myData.firstTimePlaying = false;
            SaveData();
            return true;
        }
        return false;
    }

	/// <summary>
	/// With 8 levels unlocked, an active level of 5 gives false and an active level of 8 gives
	/// true. In a completed world (21 of 20), level 20 gives false.
	/// </summary>
	public static bool CheckThisIsTheLastLevelAvailable()
	{
		if(GetNumUnlockedLevelsInWorld(LevelInfo.ActiveWorldNum) > LevelInfo.ActiveLevelNum)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// Rejects the spend when there is not enough energy. Spending from a full bar starts the
    /// regeneration clock at the current online time. While below the cap, the energy notification
    /// is rescheduled for the time until the bar is full. Example: from 10, spending 1 gives
    /// (10-9)*15 = 15 minutes. From 7 with the clock started 5 minutes ago, spending 1 gives 6
    /// points and 60-5 = 55 minutes.
    /// </summary>
    public static bool SpendEnergyPoints(int energyPointsToSpend = 1)
    {
        if (!IHaveEnoughEnergyPoints(energyPointsToSpend))
        {
            return false;
        }

		// Tick 0 marks that online time has not been fetched yet, so GetOnlineDateTime runs at
		// most once per spend.
		DateTime fakeDate = new DateTime(0);
        if (myData.energyPoints >= Data.maxEnergyPoints && myData.energyPoints - energyPointsToSpend < Data.maxEnergyPoints)//Si estaba lleno, marco cuando comienza a contar el tiempo para recuperar el próximo
        {
            fakeDate = GlobalDateTime.GetOnlineDateTime();
            myData.lastEnergyPointRecoveredTime = fakeDate;
        }

        myData.energyPoints = myData.energyPoints - energyPointsToSpend;
		SaveData();

		if (myData.energyPoints < Data.maxEnergyPoints)
        {
            EnergyManager.CancelEnergyNotification();

			if(fakeDate == new DateTime(0))
			{
				fakeDate = GlobalDateTime.GetOnlineDateTime();
			}
        	TimeSpan timePassed = fakeDate - myData.lastEnergyPointRecoveredTime;
			TimeSpan totalTimeToRecoverAllEnergyPoints = TimeSpan.FromMinutes((Data.maxEnergyPoints - myData.energyPoints ) * Data.minutesToRecoverEnergyPoint);
			TimeSpan timeUntilFull = totalTimeToRecoverAllEnergyPoints - timePassed;

			EnergyManager.ScheduleEnergyNotification(timeUntilFull);
        }

		return true;
    }
    /// <summary>
    /// Does not move the regeneration clock. The next spend from full starts it again.
    /// </summary>
    public static void RecoverAllEnergyPoints()
    {
        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            return;
        }

        myData.energyPoints = Data.maxEnergyPoints;
		SaveData();
        EnergyManager.CancelEnergyNotification();
    }
    /// <summary>
    /// No cap is applied here, so the total can go above maxEnergyPoints. The other methods treat
    /// any value at or above the cap as full.
    /// </summary>
    public static void RecoverNumberOfEnergyPoints(int energyPoints)
    {
        myData.energyPoints = myData.energyPoints + energyPoints;
        SaveData();

        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            EnergyManager.CancelEnergyNotification();
        }
    }

    /// <summary>
    /// Credits only whole intervals since the clock started. From 6 points with the clock 47
    /// minutes old, 47/15 = 3 gives 9 points and moves the clock 45 minutes forward, so the 2
    /// leftover minutes count toward the next point. When the bar becomes full, the clock is left
    /// as it is.
    /// </summary>
    public static int CheckEnergyPoints()
	{
        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            return myData.energyPoints;
        }

        TimeSpan timePassed = GlobalDateTime.GetOnlineDateTime() - myData.lastEnergyPointRecoveredTime;
        int numberOfRecoveredEnergyPoints = (int)(timePassed.TotalMinutes / Data.minutesToRecoverEnergyPoint);

        if (numberOfRecoveredEnergyPoints > 0)
        {
            myData.energyPoints = Mathf.Min(myData.energyPoints + numberOfRecoveredEnergyPoints,Data.maxEnergyPoints);
            if (myData.energyPoints < Data.maxEnergyPoints)
            {
                myData.lastEnergyPointRecoveredTime += new TimeSpan(0, numberOfRecoveredEnergyPoints * Data.minutesToRecoverEnergyPoint, 0);//asigno al último tiempo para recuperar punto el momento en que (calculo que) lo recuperó
            }

            SaveData();

            if (myData.energyPoints >= Data.maxEnergyPoints)
            {
                EnergyManager.CancelEnergyNotification();
            }
        }

        return myData.energyPoints;
	}

    /// <summary>
    /// Does not move the regeneration clock.
    /// </summary>
    public static bool RecoverOneEnergyPoint()
    {
        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            return false;
        }

        myData.energyPoints++;
        SaveData();

        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            EnergyManager.CancelEnergyNotification();
        }

        return true;
    }

    /// <summary>
    /// Returns a zero TimeSpan when the bar is full. Otherwise it starts from the time until full
    /// and cuts that down to the next point below.
    /// </summary>
    public static TimeSpan GetTimeToGetNextEnergyPoint()
    {
        if (myData.energyPoints >= Data.maxEnergyPoints)
        {
            return new TimeSpan();
        }

        TimeSpan timePassed = GlobalDateTime.GetOnlineDateTime() - myData.lastEnergyPointRecoveredTime;
        TimeSpan totalTimeToRecoverAllEnergyPoints = new TimeSpan(0,(Data.maxEnergyPoints - myData.energyPoints) * Data.minutesToRecoverEnergyPoint, 0);
        TimeSpan timeRemainingToRecover = totalTimeToRecoverAllEnergyPoints - timePassed;

        // Strips whole intervals, leaving the time to the next point. With 7 points, 45 minutes
        // total and 20 elapsed, 25 becomes 10, and a whole 15 stays 15. If more time has passed
        // than is needed, the result is negative.
        for (; timeRemainingToRecover.TotalMinutes > Data.minutesToRecoverEnergyPoint; timeRemainingToRecover -= new TimeSpan(0, Data.minutesToRecoverEnergyPoint, 0))//Para mostrar sólo lo que falta para el próximo punto, no todo lo que falta hasta lleno
        {
        }

        return timeRemainingToRecover;
    }

    public static bool IHaveEnergyPoints()
    {
        return (myData.energyPoints > 0);
    }
	public static bool IHaveEnoughEnergyPoints(int energyNeeded)
	{
		return (myData.energyPoints >= energyNeeded);
	}
	public static bool IHaveAllEnergyPoints()
	{
        return (myData.energyPoints >= Data.maxEnergyPoints);
	}

	/// <summary>
	/// Uses local time, not online time. Each call on a new DayOfYear advances the offer day by
	/// one, however many days have passed. After day 8 it wraps to 1. The same DayOfYear in a later
	/// year counts as the same day. A new day also raises ShowRateUsDaily if the first prompt was
	/// shown and the player has not opted out.
	/// </summary>
	public static int WhichSpecialOfferDayIsToday()
	{
		DateTime localDateTime = GlobalDateTime.GetLocalDateTime();
		
		if(myData.currentSpecialOfferDay < 0)//si es la primera vez que muestro, pongo el de hoy, y guardo la fecha de hoy
		{
			myData.currentSpecialOfferDay = 1;
			myData.lastDateOfConection = localDateTime;
			myData.daysPlaying = 1;
			SaveData();
		}
		else if( !(localDateTime.DayOfYear == myData.lastDateOfConection.DayOfYear) )//si cambió de día desde la última vez que entró, actualizo valores
		{

            myData.currentSpecialOfferDay++;
            if (myData.currentSpecialOfferDay > 8)
            {
				myData.currentSpecialOfferDay = 1;//reset to one the days to show
            }

            myData.lastDateOfConection = localDateTime;
			myData.daysPlaying++;

			if(myData.firstRateUsShown && !myData.doNotShowRateUsAgain)
			{
				myData.showRateUsDaily = true;
			}

			SaveData();
		}
		
		return myData.currentSpecialOfferDay;
	}

	/// <summary>
	/// Increments without saving. The new count is stored with the next SaveData.
	/// </summary>
	public static int OpenChestAndGetNumberOfOpenedChests()
	{
		myData.numberOfPurchasedSpecialOffers++;
		return myData.numberOfPurchasedSpecialOffers;
	}

	/// <summary>
	/// Sums the unlock values. Each world adds its highest unlocked level, and a completed world
	/// adds its total plus one. A save other than the current one can be passed, for example one
	/// loaded from the cloud.
	/// </summary>
	public static int TotalNumLevelsCompleted(Data.JsonData savedData = null)
	{
		if(savedData == null)
		{
			savedData = myData;
		}
		
		int total = 0;
		foreach(int unlockedLevels in savedData.unlokedLevelsInWorlds)
		{
			total += unlockedLevels;
		}
		
		return total;
	}

	
	// For Cloud

	public static void RewriteData(Data.JsonData savedData)
	{
		// Replaces the in-memory instance. UpdateNumWorlds then pads its world array, and its
		// write through NumSecretMissionsPassedInCurrentWorld calls SaveData, so the new data is
		// stored locally.
		myData = savedData;
		UpdateNumWorlds();
	}

	/// <summary>
	/// Returns the live instance, so changes made to it change the current state.
	/// </summary>
	public static Data.JsonData GetLocalSavedData()
	{
		return myData;
	}
}
