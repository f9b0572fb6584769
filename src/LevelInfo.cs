/*
 * Represents one level button on a world map. Selecting it copies its rewards, enemy-life scale,
 * recommended weapon type and world and level number into static "active" fields that other code
 * reads, then refreshes the WorldsManager info panel. Level numbers above 100 mark top-secret
 * missions, which cost 2 energy and are stored as LevelNum minus 100. OnLevelButton either goes
 * through OnLevelButtonNewUI when Awake found a parent LevelsMapManager, or checks energy and
 * weapon damage before playing. CheckIfVisibleTopSecretMission hides a top-secret button and shows
 * it again only when a chain of save-data conditions all hold.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelInfo : MonoBehaviour {
	/// <summary>
	/// Shared across scenes. -1 means no level chosen yet, and LevelsMapManager tests
	/// ActiveLevelNum &gt; 0 for that.
	/// </summary>
	public static int ActiveWorldNum = -1;
	public static int ActiveLevelNum = -1;
	public static int ActiveTopSecretLevelNum = -1;
	public int LevelNum;
	public static string levelsSceneName = "W{0} L{1}";
	public static int EnergyCost = 1;
	public static int ActiveLevelEnemiesLife = 100;
	public static int ActiveLevelExpGained;
	public static int ActiveLevelMoneyGained;
	public static WeaponsDatabase.WeaponType ActiveLevelRecommendedWeaponType;
	public WeaponsDatabase.WeaponType recommendedWeaponType; 
	private LevelsMapManager myLevelsMapManager;
	public float recommendedDamage = -1;
	public int ExpToGain = 600;
	public int MoneyToGain = 200;
	/// <summary>
	/// Replay factor: the default 600 exp and 200 money become 60 and 20.
	/// </summary>
	private float secondPlayRewardsMultiplier = 0.10f;

	string recommendedDamageKey = "Warning.MoreDamage";

	void Awake() {
		if(myLevelsMapManager == null) {
			myLevelsMapManager = GetComponentInParent<LevelsMapManager>();
		}
		// Buttons numbered 100 or above keep the label they already have.
		if(LevelNum < 100) {
			GetComponentInChildren<Text>().text = AutoLocalizingText.GetText("Home.Mission") + " " + LevelNum;
		}
	}

	/// <summary>
	/// Sets energy cost and mission type, then fills the static active-level fields from this
	/// button's inspector values.
	/// </summary>
	public void SelectThisLevel(bool topSecretMission = false) {
        if (topSecretMission)
        {
            WorldsManager.selectedMissionType = WorldsManager.MissionType.TopSecret;
            EnergyCost = 2;
        }
        else
        {
            WorldsManager.selectedMissionType = WorldsManager.MissionType.Normal;
            EnergyCost = 1;
            // The first mission of world 1 costs no energy.
            if (myLevelsMapManager.WorldNum == 1 && LevelNum == 1) {
                EnergyCost = 0;
            }
        }

		// recommendedDamage scales enemy life as a percentage: 1.5 gives 150, while the default -1
		// or any value of 0 or less keeps 100.
		ActiveLevelEnemiesLife = recommendedDamage > 0 ? (int)(100 * recommendedDamage) : 100;
		ActiveLevelExpGained = ExpToGain;
		ActiveLevelMoneyGained = MoneyToGain;
		ActiveLevelRecommendedWeaponType = recommendedWeaponType;
		ActiveWorldNum = myLevelsMapManager.WorldNum;
		if(!topSecretMission) {
			ActiveLevelNum = LevelNum;
			// Runs only after ActiveWorldNum and ActiveLevelNum have been set for this level. When
			// the check returns false, both rewards are cut by secondPlayRewardsMultiplier, and
			// the int cast truncates.
			if(!Data.CheckThisIsTheLastLevelAvailable()) {
				ActiveLevelExpGained = (int)(ActiveLevelExpGained * secondPlayRewardsMultiplier);
				ActiveLevelMoneyGained = (int)(ActiveLevelMoneyGained * secondPlayRewardsMultiplier);
			}
		} else {
			// For example, LevelNum 103 gives ActiveTopSecretLevelNum 3. ActiveLevelNum keeps its
			// previous value.
			ActiveTopSecretLevelNum = LevelNum - 100;
		}
		GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>().UpdateCurrentInfoPanel(false);
	}

	public void OnLevelButton() {
        // Without a parent LevelsMapManager from Awake, the one on the Scripts object is looked up
        // below and the level is selected and played there.
        if (myLevelsMapManager != null) {
            OnLevelButtonNewUI();
        } else {
			myLevelsMapManager = GameObject.FindGameObjectWithTag("Scripts").GetComponent<LevelsMapManager>(); 
			// With no energy, only the warning is shown and nothing is selected.
			if(!Data.IHaveEnergyPoints()) {
				myLevelsMapManager.ShowEnergyWarning();
				return;
			}
			SelectThisLevel();
			// The level is selected first, so the active fields are set even when the
			// recommendation panel stops play.
			if(CheckRecommendations()) {
				ChangeSceneButtons buttons = (ChangeSceneButtons)FindObjectOfType(typeof(ChangeSceneButtons));
				buttons.PlaySelectedLevel();
			}
		}
	}

	/// <summary>
	/// Returns true when the active weapon's bonused damage is at least recommendedDamage.
	/// Otherwise it shows the localized warning and returns false.
	/// </summary>
	private bool CheckRecommendations() {
        string warningText = string.Empty;
		WeaponsDatabase.WeaponStats stats = WeaponsDatabase.GetWeaponBonusedStats(Data.GetActiveWeaponId());
		if(stats.Damage < recommendedDamage) {
			warningText = recommendedDamageKey;
		}
		if(warningText == string.Empty) {
			return true;
		}
        // Tries the parent LevelsMapManager first and falls back to the one on the Scripts object,
        // as OnLevelButton does.
        LevelsMapManager levelsMapManager = GetComponentInParent<LevelsMapManager>();
        if (levelsMapManager == null) {
            levelsMapManager = GameObject.FindGameObjectWithTag("Scripts").GetComponent<LevelsMapManager>();
        }
        levelsMapManager.ShowRecommendationsPanel(AutoLocalizingText.GetText(warningText));
		return false;
	}

    /// <summary>
    /// During a Farm mission, an unforced press only hands this button to
    /// CancelSpecialMissionWarning. Passing forced true skips that step and selects the level.
    /// </summary>
    public void OnLevelButtonNewUI(bool forced = false)
    {
        if (WorldsManager.selectedMissionType == WorldsManager.MissionType.Farm && !forced) {
            GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>().CancelSpecialMissionWarning(this);
            return;
        }
        bool topSecretMission = LevelNum > 100;
        SelectThisLevel(topSecretMission);
    }

    /// <summary>
    /// Regular levels return false without changing visibility. A top-secret button is hidden, then
    /// shown only if the farm tutorial was shown, no coin reward is pending, its world is the
    /// latest unlocked one, it is the next secret mission, and either one is already marked visible
    /// or the weapon meets the recommendation or the world is fully completed.
    /// </summary>
    public bool CheckIfVisibleTopSecretMission(LevelsMapManager levelsMapManager, bool worldFullyCompleted)
    {
		if(LevelNum < 100) {
			return false;
		}
		gameObject.SetActive(false);
		// Keeps the caller's manager when Awake found none, because WorldNum is read from it
		// below.
		if(myLevelsMapManager == null && levelsMapManager != null) {
			myLevelsMapManager = levelsMapManager;
		}
		if(!Data.FarmTutorialShown) {
			return false;
		}
        if (Data.CoinsRewardToShow > 0)
        {
            return false;
        }
        if (myLevelsMapManager.WorldNum != Data.GetNumUnlockedWorlds())
        {
            return false;
        }
        // After one passed secret mission, only LevelNum 102 continues past this check.
        if (LevelNum - 100 != Data.NumSecretMissionsPassedInCurrentWorld + 1)
        {
            return false;
        }
        if (Data.SecretMissionCurrentlyVisible) {
			gameObject.SetActive(true);
			return true;
		}
		ShopInterfaceScript shop = GameObject.FindGameObjectWithTag("Scripts").GetComponent<ShopInterfaceScript>();
        if ((recommendedDamage <= shop.Damage.value && recommendedWeaponType == shop.ActiveWeapon.Type) || worldFullyCompleted)
        {
            gameObject.SetActive(true);
			return true;
		}
        return false;
    }

}
