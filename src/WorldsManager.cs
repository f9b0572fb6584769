/*
 * Drives the world-selection map screen: it picks which world and level are active, fills the
 * mission information panels, starts the chosen mission type and plays the post-mission reward
 * sequence. Start reads saved progress from Data and LevelInfo, toggles each world's map, and then
 * hands off to UpdateWorldPanel and, when coins are pending, to ShowRewards. The per-world
 * LevelsMapManager sits on child 1 of each WorldsNewUI entry, and most navigation methods reach it
 * through that path. The static selectedMissionType decides how the info panel is filled, which
 * level button is highlighted and what StartMissionButtonNewUI loads. ShowRewards is a coroutine
 * that waits for each popup to be closed before moving on, and it commits coins, diamonds and
 * experience to Data only after the animations that display them have started.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class WorldsManager : MonoBehaviour {

	/// <summary>
	/// Map roots for the new UI, one per world, in world order; index i is world i + 1. Child 1
	/// holds the world's level map, and child 2 is the locked overlay.
	/// </summary>
	public GameObject[] WorldsNewUI;
	/// <summary>
	/// Old-UI world buttons; Start only uses them when WorldsNewUI is empty.
	/// </summary>
	public Button[] Worlds;
	public GameObject WelcomeScreen;
	/// <summary>
	/// When set, Awake deletes all PlayerPrefs before first-time setup runs.
	/// </summary>
	public bool EraseData;
	public bool Debug;
	/// <summary>
	/// Static copy of Debug, written in Awake, so it can be read without a reference to this
	/// component.
	/// </summary>
	public static bool GlobalDebug;
	/// <summary>
	/// Count of unlocked worlds read in Start; worlds 1 to this value are playable.
	/// </summary>
	int unlockedWorlds;
	public PopUp EnergyWarning;

	public Text MissionNum;
	public Text MissionTitle;
	public Text MissionInfo;
	public Text MoneyToReceive;
	public Text ExpToReceive;

	public Text WorldName;
	public Text WorldNum;

	public Text DamageRecommendationMap;
	public GameObject DamageEnoughIconMap;
	public GameObject DamageAlertIconMap;
	public Text DamageRecommendationArmory;
	public GameObject DamageEnoughIconArmory;
	public GameObject DamageAlertIconArmory;

	public Sprite SniperIcon;
	public Sprite SemiIcon;
	public Sprite AutoIcon;
	public Sprite ShotgunIcon;
	public Sprite ShortDistanceIcon;
	public Image WeaponRecomendationImageMap;
	public Text WeaponRecomendationNameMap;
	public GameObject WeaponRecomendationIconGoodMap;
	public GameObject WeaponRecomendationIconAlertMap;
	public Image WeaponRecomendationImageArmory;
	public Text WeaponRecomendationNameArmory;
	public GameObject WeaponRecomendationIconGoodArmory;
	public GameObject WeaponRecomendationIconAlertArmory;
	private ShopInterfaceScript _shopInterfaceScript;

	public GameObject[] SelectWorldAndLevelButtons;

	public GameObject WarningCancelSpecialMission;
	public GameObject WarningStartMissionWithoutRecommendations;
	public GameObject WarningTopSecretMissionAvailable;
	public GameObject WarningNewWorldAvailable;

	public Text WarningNewWorldAvailableText;

	public AnimationPlayer animationControl;
	public Button EnergyShopButton;
	public SpecialMissionUIController[] mission;

	public Button SpecialMissionsWindowButton;
	public GameObject CoinsRewardPanel;
	public Text CoinsRewardText;
	public GameObject ExpRewardPanel;
	public Text ExpRewardText;
	public GameObject LevelUpRewardPanel;
	public Text LevelUpLevelNum1;
	public Text LevelUpLevelNum2;
	public Text LevelUpLevelNum3;
	public Text LevelUpLevelNum4;
	/// <summary>
	/// Set in Awake when a completed top-secret mission must first play its animation; it stops
	/// Start from opening the rewards, which the continue button starts instead.
	/// </summary>
	bool doNotGiveRewardsYet;
	/// <summary>
	/// True when Data reports a newly unlocked world to announce at the end of ShowRewards.
	/// </summary>
	bool newWorldUnlocked;
	public GameObject RateUsWarning;
	public GameObject NeverShowRateUsButton;
	public ScrollSnapRect mapScroll;

	public enum MissionType
	{
		Normal,
		Farm,
		TopSecret
	}
	/// <summary>
	/// Shared statically; Start resets it to Normal on every scene load, and the info panel, the
	/// start button and the button highlighting all branch on it.
	/// </summary>
	public static MissionType selectedMissionType = MissionType.Normal;
	public Material SelectedLevel;
	public Material UnSelectedLevel;
	public Text EnergyCost;
	public AudioClip Click2;
	
	/// <summary>
	/// One-based number of the world shown on the map; it stays -1 until Start runs, and
	/// AnimateOnlySelectedButton waits on that value.
	/// </summary>
	int activeWorld = -1;

	ShopInterfaceScript shopInterfaceScript
	{
		get 
		{
			// Fetched lazily on first use, because methods can be called before Awake or Start has
			// cached anything.
			if (_shopInterfaceScript == null) _shopInterfaceScript = GetComponent<ShopInterfaceScript>();
			return _shopInterfaceScript;
		}
	}

	UITutorialsPack _myUITutorialsPack;
	UITutorialsPack myUITutorialsPack
	{
		get
		{
			// Lazy lookup like the one above; Awake also assigns it directly through the setter.
			if (_myUITutorialsPack == null) _myUITutorialsPack = GetComponent<UITutorialsPack>();
			return _myUITutorialsPack;
		}
		set { _myUITutorialsPack = value; }
	}

	void Awake()
	{
		// Debug unlocking runs before the optional erase, so with both flags set, the erase wipes
		// what the debug step stored in PlayerPrefs.
		if (Debug)
		{
			Data.UnlockAllLevelsForDebug();
		}
		if (EraseData)
		{
			PlayerPrefs.DeleteAll();
		}
		// Must run after any erase so that first-time defaults are rebuilt from empty PlayerPrefs.
		Data.IsFirstTimePlaying();

		GlobalDebug = Debug;
		myUITutorialsPack = GetComponent<UITutorialsPack>();

		// -1 means no newly unlocked world is waiting to be announced.
		if (Data.ShowNewWorldUnlockedNum != -1)
			newWorldUnlocked = true;
		
		if (Data.ShowTopSecretCompleted)
		{
			animationControl.PlayAnimation(4);
			// Turns the special-missions button into a one-shot continue button. The three
			// listeners run in order: play animation 5, start the rewards, and then clear all
			// listeners so a second click does nothing.
			SpecialMissionsWindowButton.GetComponentInChildren<Text>().text = AutoLocalizingText.GetText("Home.Continue");
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				animationControl.PlayAnimation(5);
			});
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				StartCoroutine(ShowRewards());
			});
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				SpecialMissionsWindowButton.onClick.RemoveAllListeners();
			});
			
			doNotGiveRewardsYet = true;
			// Exactly three controllers are marked, so the mission array must hold at least three
			// entries.
			for (int i=0; i<3 ; i++)
			{
				mission[i].shouldComplete = true;
			}
		}
		
		// Forced so the armory-position check is skipped during setup.
		CheckTopSecretMissions(true);
		// Expects an object tagged Ambient with an AudioSource; its clip is cleared on this
		// screen.
		GameObject.FindGameObjectWithTag("Ambient").GetComponent<AudioSource>().clip = null;
	}
		
	void Start()
	{
		selectedMissionType = MissionType.Normal;

		//store current world name to reload it later in game
		InLevelManager.WorldName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		unlockedWorlds = Data.GetNumUnlockedWorlds();
		// Defaults to the furthest unlocked world unless LevelInfo already names one, for example
		// when returning from a level.
		activeWorld = unlockedWorlds;

		if (LevelInfo.ActiveWorldNum > 0)
		{	
			activeWorld = LevelInfo.ActiveWorldNum;
		}
		else
		{
			// With no active world yet, the newest unlocked level is picked. If that world is
			// fully completed, the count points one past its last level, so it is stepped back;
			// with 3 worlds unlocked and 10 levels unlocked in world 3 of a completed world, level
			// 9 becomes active.
			LevelInfo.ActiveWorldNum = unlockedWorlds;
			LevelInfo.ActiveLevelNum = Data.GetNumUnlockedLevelsInWorld(unlockedWorlds);
			if (Data.GetIfWorldHasBeenFullyCompleted(unlockedWorlds))
				LevelInfo.ActiveLevelNum--;
		}

		if(WorldsNewUI.Length == 0) //old UI active
		{
			// lock or unlock worlds (worlds in the scene are active) depending on their unlock state 
			for (int i=0; i<Worlds.Length; i++)
			{
				// Worlds are zero-based here, so with 2 unlocked worlds, buttons 0 and 1 are
				// enabled.
				Worlds[i].interactable = (i < unlockedWorlds);
			}
		}
		else //new UI Active
		{
			for (int i=0; i<WorldsNewUI.Length; i++)
			{
				// Only the active world's level map is shown; for example, with activeWorld 2,
				// only index 1 shows its map.
				WorldsNewUI[i].transform.GetChild(1).gameObject.SetActive((i + 1 == activeWorld));
				// The locked overlay shows for worlds past the unlocked count. After that, the
				// first child of the map is shown only when the saved unlocked-level count is
				// greater than the world's total level count.
				WorldsNewUI[i].transform.GetChild(2).gameObject.SetActive((i + 1 > unlockedWorlds));

				//Show Special Mission Completed
				if (i < Data.GetTotalNumOfWorlds())
					WorldsNewUI[i].transform.GetChild(1).GetChild(0).gameObject.SetActive((Data.GetNumUnlockedLevelsInWorld(i + 1) > Data.totalLevelsInWorld[i]));
			}
		}

		// ScrollSnapRect pages are zero-based, hence the minus one.
		mapScroll.LerpToPage(activeWorld - 1);
		// When coins are pending and no top-secret completion is being shown, the rewards sequence
		// starts right after this.
		UpdateWorldPanel();
		
		if (Data.CoinsRewardToShow != 0 && !doNotGiveRewardsYet)
			StartCoroutine(ShowRewards());

		// Invoked by name after a two-second delay, so renaming FetchAds breaks this call without
		// a compile error.
		Invoke("FetchAds", 2.0f);
	}

	void FetchAds(){
		// Preloads an interstitial and a rewarded video so that later show calls have content
		// ready.
		HeyzapManager.Instance.FetchInterstitial();
		HeyzapManager.Instance.FetchRewardedVideo();
	}
	
	public void ShowMediationState(){
		HeyzapManager.Instance.ShowMediationState();
	}

	public void NextWorldButton(bool scroll = true)
	{
		// Stops at the last world so that the indexing below stays in range.
		if (activeWorld >= Data.GetTotalNumOfWorlds()) //max world
			return;

		//new ui
		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(false);

		// The old world's map is hidden before the index moves and the new one is shown after, so
		// exactly one map stays visible.
		activeWorld++;

		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(true);

		// Locked worlds can be browsed, but they get no selected level and the level-navigation
		// buttons 0 and 1 stay hidden.
		bool activeLevelInCurrentWorld = activeWorld <= Data.GetNumUnlockedWorlds();


		UpdateWorldPanel();

		if (activeLevelInCurrentWorld)
			WorldsNewUI[activeWorld - 1].transform.GetChild(1).GetComponent<LevelsMapManager>().SelectCurrentLevel();
		SelectWorldAndLevelButtons[0].SetActive(activeLevelInCurrentWorld);
		SelectWorldAndLevelButtons[1].SetActive(activeLevelInCurrentWorld);
		
		// The scroll argument lets callers change worlds without moving the scroll view; it is
		// also skipped when no ScrollSnapRect is assigned.
		if (mapScroll && scroll)
			mapScroll.NextScreen();
	}
	
	public void PreviousWorldButton(bool scroll = true)
	{
		// World 1 is the lower bound; activeWorld - 1 must remain a valid index.
		if (activeWorld <= 1) return; //min world reached
		
		//new ui
		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(false);
		// Mirrors NextWorldButton: hide the old map, step, then show the new one.
		activeWorld--;
		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(true);

		bool activeLevelInCurrentWorld = activeWorld <= Data.GetNumUnlockedWorlds();

		UpdateWorldPanel();

		if (activeLevelInCurrentWorld)
			WorldsNewUI[activeWorld - 1].transform.GetChild(1).GetComponent<LevelsMapManager>().SelectCurrentLevel();
		SelectWorldAndLevelButtons[0].SetActive(activeLevelInCurrentWorld);
		SelectWorldAndLevelButtons[1].SetActive(activeLevelInCurrentWorld);

		if (mapScroll && scroll)
			mapScroll.PreviousScreen();
	}

	void UpdateWorldPanel()
	{
		// Localization keys are built from the world number; world 2 reads "Home.NameZone2" and
		// shows "( <Zone> #2 )".
		WorldName.text = AutoLocalizingText.GetText("Home.NameZone" + activeWorld);
		WorldNum.text = "( " + AutoLocalizingText.GetText("Home.Zone") + " #" + activeWorld + " )";
	}

	public void TransportToActiveWorld(bool scroll = true)
	{
		// Returns the map to the world that LevelInfo holds as active, which can differ from the
		// one being browsed. The maps are only swapped when the two differ, but the scroll runs in
		// both cases.
		if (activeWorld != LevelInfo.ActiveWorldNum)
		{
			WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(false);
			activeWorld = LevelInfo.ActiveWorldNum;
			WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.SetActive(true);
			
			UpdateWorldPanel();
			
			WorldsNewUI[activeWorld - 1].transform.GetChild(1).GetComponent<LevelsMapManager>().SelectCurrentLevel();
		}

		if (mapScroll && scroll)
			mapScroll.LerpToPage(activeWorld - 1);
	}

	public void TransportToWorld(int worldNum, bool scroll = true)
	{
		// Steps one world at a time through the button handlers, so each step runs their map
		// toggling, panel update and level selection. The target must be between 1 and the total
		// number of worlds, because the handlers stop changing activeWorld at those limits.
		while (worldNum > activeWorld)
			NextWorldButton(scroll);
		
		while (worldNum < activeWorld)
			PreviousWorldButton(scroll);
	}

	public void NextLevelButton()
	{
		// Level navigation is delegated to the LevelsMapManager of the world currently shown.
		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.GetComponent<LevelsMapManager>().NextLevelButton();
	}
	
	public void PreviousLevelButton()
	{
		WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.GetComponent<LevelsMapManager>().PreviousLevelButton();
	}

	//update the panel with clicked level's info
	void UpdateInformationPanel(bool IMayLevelUpMyWeapon = false)
	{
		// Level-navigation buttons 0 and 1 appear only for normal missions, while buttons 2 and 3
		// always appear.
		SelectWorldAndLevelButtons[0].SetActive(selectedMissionType == MissionType.Normal);
		SelectWorldAndLevelButtons[1].SetActive(selectedMissionType == MissionType.Normal);
		SelectWorldAndLevelButtons[2].SetActive(true);
		SelectWorldAndLevelButtons[3].SetActive(true);
		
		MissionNum.text = AutoLocalizingText.GetText("Home.Mission") + " " + LevelInfo.ActiveLevelNum;
		
		MissionTitle.text = "TITLE OF MISSION " + LevelInfo.ActiveLevelNum;
		
		// The intro key combines the active world and level numbers, for example "W2.L5.Intro".
		MissionInfo.text = AutoLocalizingText.GetText("W" + LevelInfo.ActiveWorldNum + ".L" + LevelInfo.ActiveLevelNum + ".Intro");
		
		MoneyToReceive.text = LevelInfo.ActiveLevelMoneyGained.ToString();
		ExpToReceive.text = LevelInfo.ActiveLevelExpGained.ToString();
		EnergyCost.text = LevelInfo.EnergyCost.ToString();

		//Damage Recommendation is the 1%
		int mapDamageRecommendation = Mathf.CeilToInt((LevelInfo.ActiveLevelEnemiesLife * 2f) / 100f);
		// The recommendation is 2% of enemy life, rounded up; 450 life gives 900 / 100 = 9.
		DamageRecommendationMap.text = DamageRecommendationArmory.text = mapDamageRecommendation.ToString();
		// The slider value is doubled and truncated to match that scale; 4.6 gives 9, which meets
		// a recommendation of 9.
		int myWeaponDamage = (int)((shopInterfaceScript.Damage.value) * 2);

		// Previews one extra damage point for a possible weapon upgrade, so 4.5 becomes 9 + 1 =
		// 10.
		if (IMayLevelUpMyWeapon) myWeaponDamage += 1;

		bool DamageEnoughToCompleteMap = myWeaponDamage >= mapDamageRecommendation; 
		DamageEnoughIconMap.SetActive(DamageEnoughToCompleteMap);
		DamageEnoughIconArmory.SetActive(DamageEnoughToCompleteMap);
		DamageAlertIconMap.SetActive(!DamageEnoughToCompleteMap);
		DamageAlertIconArmory.SetActive(!DamageEnoughToCompleteMap);
		
		//Set recommended weapon
		switch (LevelInfo.ActiveLevelRecommendedWeaponType)
		{
		// Each weapon type sets the same icon and name on both the map panel and the armory panel.
		case WeaponsDatabase.WeaponType.Sniper: 
			WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = SniperIcon; 
			WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.Sniper");
			break;
		case WeaponsDatabase.WeaponType.Semi: 
			WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = SemiIcon; 
			WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.Semi");
			break;
		case WeaponsDatabase.WeaponType.MachineGun: 
			WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = AutoIcon; 
			WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.MachineGun");
			break;
		case WeaponsDatabase.WeaponType.ShotGun: 
			WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = ShotgunIcon; 
			WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.Shotgun");
			break;
		// Other weapon types leave the previous icon and name in place.
		default : break;
		}

		WeaponsDatabase.WeaponType selectedWeaponType = shopInterfaceScript.ActiveWeapon.Type;
		// Matching is an exact type comparison; unlike the special-mission panel, there is no
		// close-range group here.
		bool SelectedWeaponMatchesRecomendation = (LevelInfo.ActiveLevelRecommendedWeaponType == selectedWeaponType);

		//Alert or ok sign depending on matching of weapon recommended vs selected
		WeaponRecomendationIconGoodMap.SetActive(SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconGoodArmory.SetActive(SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconAlertMap.SetActive(!SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconAlertArmory.SetActive(!SelectedWeaponMatchesRecomendation);

		// The highlight is refreshed last, after the panel reflects the current mission type.
		AnimateOnlySelectedButton();
	}

	/// <summary>
	/// With forced set, all checks are skipped and the mission starts regardless of energy or
	/// recommendations.
	/// </summary>
	public void StartMissionButtonNewUI(bool forced = false)
	{
		if (!forced)
		{
			// The shop's own check comes first; on failure, nothing else happens.
			bool success = shopInterfaceScript.CheckStartMission();
			if (!success) return;

			//if no energies click on diamonds shop
			if (!Data.IHaveEnergyPoints())
			{
				// Without energy, the warning pops up and the energy shop button is selected and
				// submitted as if clicked, which opens the shop instead of the mission.
				EnergyWarning.PopItUp();
				EnergyShopButton.Select();
				EnergyShopButton.OnSubmit(new BaseEventData(EventSystem.current));
				return;
			}
			
			//if conditions are not fulfill, show warning
			if (WeaponRecomendationIconAlertArmory.activeSelf || DamageAlertIconArmory.activeSelf)
			{
				// Either alert icon in the armory blocks the start and opens the warning popup and
				// its parent; the alert icons set by the info panels are the only input.
				WarningStartMissionWithoutRecommendations.transform.parent.gameObject.SetActive(true);
				WarningStartMissionWithoutRecommendations.SetActive(true);
				return;
			}
		}

		// The tutorial pack is told first, before any scene change or animation below.
		myUITutorialsPack.StartMission();

		//Flurry - Mission Started - Conditions on preparation for mission
		FlurryManager.Instance.MissionStarted(!WeaponRecomendationIconAlertArmory.activeSelf && !DamageAlertIconArmory.activeSelf);
		
		//Start mission
		switch (selectedMissionType)
		{
		// Normal levels are launched without spending energy in this method.
		case MissionType.Normal: 		
			GetComponent<ChangeSceneButtons>().PlaySelectedLevel();
			break;
		case MissionType.Farm: 			
			// Energy is spent before the scene change. The scene name is then cleared, so a later
			// farm start needs a new selection.
			Data.SpendEnergyPoints(LevelInfo.EnergyCost);
			GetComponent<ChangeSceneButtons>().ChangeSceneWithLoadingScreen(SpecialLevelSelection.sceneName);
			SpecialLevelSelection.sceneName = string.Empty;
			break;
		case MissionType.TopSecret: 
			// The back button is blocked while the top-secret start sequence plays.
			BackButtonManager.blockBackButton = true;
			//Prepare Mission Cleared Animation
			Data.SpendEnergyPoints(LevelInfo.EnergyCost);
			// Marks the first three mission controllers to play their unlock.
			for (int i=0; i<3; i++)
			{
				mission[i].shouldUnlock = true;
			}
			animationControl.PlayAnimation(3);
			
			WarningStartMissionWithoutRecommendations.transform.parent.gameObject.SetActive(false);
			WarningStartMissionWithoutRecommendations.SetActive(false);
			// The special-missions button becomes a one-shot start button: tutorial hook, scene
			// load, then the listeners clear themselves.
			SpecialMissionsWindowButton.GetComponentInChildren<Text>().text = AutoLocalizingText.GetText("Home.Start");
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				myUITutorialsPack.StartTopSecretMission();
			});
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				StartSpecialMission();
			});
			SpecialMissionsWindowButton.onClick.AddListener(delegate {
				SpecialMissionsWindowButton.onClick.RemoveAllListeners();
			});
			break;
		}
	}
	
	public void StartSpecialMission()
	{
		// Scene names follow the pattern "W<world> Secret<n>", for example "W2 Secret1".
		GetComponent<ChangeSceneButtons>().ChangeSceneWithLoadingScreen("W" + LevelInfo.ActiveWorldNum + " Secret" + LevelInfo.ActiveTopSecretLevelNum);
	}

	void ShowSpecialLevelInfo(bool IMayLevelUpMyWeapon = false)
	{
		// Special missions have no world or level navigation, so every selector button is hidden.
		foreach(GameObject WorldAndLevel in SelectWorldAndLevelButtons)
		{
			WorldAndLevel.SetActive(false);
		}

		MissionNum.text = AutoLocalizingText.GetText("Home.SpecialMission");
		
		MissionTitle.text = "EASY MONEY";
		
		MissionInfo.text = AutoLocalizingText.GetText("Home.SpecialMissionInfo");
		
		MoneyToReceive.text = "?????";
		ExpToReceive.text = "---";
		
		//Damage Recommendation is the 1%
		int mapDamageRecommendation = Mathf.CeilToInt((SpecialLevelSelection.enemiesHP * 2f) / 100f);
		// Uses the same 2%-rounded-up rule as normal levels, but with the farm level's enemy HP.
		DamageRecommendationMap.text = DamageRecommendationArmory.text = mapDamageRecommendation.ToString();
		// Same doubled damage comparison as in UpdateInformationPanel, including the optional
		// one-point upgrade preview.
		int myWeaponDamage = (int)((shopInterfaceScript.Damage.value) * 2);

		if (IMayLevelUpMyWeapon) myWeaponDamage += 1;

		bool DamageEnoughToCompleteMap = myWeaponDamage >= mapDamageRecommendation; 
		DamageEnoughIconMap.SetActive(DamageEnoughToCompleteMap);
		DamageEnoughIconArmory.SetActive(DamageEnoughToCompleteMap);
		DamageAlertIconMap.SetActive(!DamageEnoughToCompleteMap);
		DamageAlertIconArmory.SetActive(!DamageEnoughToCompleteMap);

		EnergyCost.text = LevelInfo.EnergyCost.ToString();
		
		//Set recommended weapon
		bool SelectedWeaponMatchesRecomendation = false;

		// The recommendation comes from the enemy distance, not a weapon type. Far expects a
		// sniper and Medium a semi.
		switch(SpecialLevelSelection.distance)
		{
			case SpecialLevelManager.EnemiesDistance.Far: 
				WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = SniperIcon; 
				WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.Sniper");
				SelectedWeaponMatchesRecomendation = shopInterfaceScript.ActiveWeapon.Type == WeaponsDatabase.WeaponType.Sniper;
				break;
			case SpecialLevelManager.EnemiesDistance.Medium: 
				WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = SemiIcon; 
				WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.Semi");
				SelectedWeaponMatchesRecomendation = shopInterfaceScript.ActiveWeapon.Type == WeaponsDatabase.WeaponType.Semi;
				break;
			// Close range accepts either a shotgun or a machine gun.
			case SpecialLevelManager.EnemiesDistance.Close: 
				WeaponRecomendationImageMap.sprite = WeaponRecomendationImageArmory.sprite = ShortDistanceIcon; 
				WeaponRecomendationNameMap.text = WeaponRecomendationNameArmory.text = AutoLocalizingText.GetText ("Home.ShortDistance"); 
				SelectedWeaponMatchesRecomendation = shopInterfaceScript.ActiveWeapon.Type == WeaponsDatabase.WeaponType.ShotGun || shopInterfaceScript.ActiveWeapon.Type == WeaponsDatabase.WeaponType.MachineGun;
				break;
			// Any other distance leaves the match false, so the alert icons show.
			default : break;
		}

		//Alert or ok sign depending on matching of weapon recommended vs selected
		WeaponRecomendationIconGoodMap.SetActive(SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconGoodArmory.SetActive(SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconAlertMap.SetActive(!SelectedWeaponMatchesRecomendation);
		WeaponRecomendationIconAlertArmory.SetActive(!SelectedWeaponMatchesRecomendation);

		AnimateOnlySelectedButton();
	}

	public void UpdateCurrentInfoPanel(bool IMayLevelUpMyWeapon = false)
	{
		// Each mission type routes to the panel builder that reads its data source: LevelInfo for
		// normal and top-secret missions, SpecialLevelSelection for farm missions.
		switch (selectedMissionType)
		{
		case MissionType.Normal: 		
			UpdateInformationPanel(IMayLevelUpMyWeapon);
			break;
		case MissionType.Farm: 			
			ShowSpecialLevelInfo(IMayLevelUpMyWeapon);
			break;
		// Top-secret missions reuse the normal panel for rewards and recommendations, then
		// overwrite the three header texts.
		case MissionType.TopSecret:		
			UpdateInformationPanel(IMayLevelUpMyWeapon);		
			// The intro key here uses the secret number, for example "W2.Secret1.Intro".
			MissionNum.text = AutoLocalizingText.GetText("Home.TopSecret");
			MissionTitle.text = "TOP SECRET MISSION ";
			MissionInfo.text = AutoLocalizingText.GetText("W" + LevelInfo.ActiveWorldNum + ".Secret" + LevelInfo.ActiveTopSecretLevelNum + ".Intro");
			break;
		}
	}

	void AnimateOnlySelectedButton()
	{
		// Before Start sets activeWorld, this retries itself after one frame's delta time until a
		// world is known.
		if (activeWorld < 0)
		{
			Invoke("AnimateOnlySelectedButton", Time.deltaTime);
			return;
		}
		// The buttons being animated belong to the world currently shown on the map.
		LevelsMapManager currentActiveWorldLevelManager = WorldsNewUI[activeWorld - 1].transform.GetChild(1).gameObject.GetComponent<LevelsMapManager>();

		// Level buttons with a LevelButtonAnimation are driven by its animate flag; others fall
		// back to the legacy Animation component below.
		if (currentActiveWorldLevelManager.GetCurrentLevel().GetComponent<LevelButtonAnimation>() != null)
		{
			// The top-secret button index is clamped to the last entry; with 3 secrets passed and
			// 3 buttons, index 2 is used.
			int topSecretLevelIndex = Data.NumSecretMissionsPassedInCurrentWorld;
			while (topSecretLevelIndex >= currentActiveWorldLevelManager.TopSecretMissions.Length)
				topSecretLevelIndex--;

			LevelButtonAnimation currentLevelAnimation = currentActiveWorldLevelManager.GetCurrentLevel().GetComponent<LevelButtonAnimation>();
			LevelButtonAnimation specialLevelAnimation = currentActiveWorldLevelManager.SpecialMissionButton.GetComponent<LevelButtonAnimation>();
			LevelButtonAnimation TopSecretLevelAnimation = currentActiveWorldLevelManager.TopSecretMissions[topSecretLevelIndex].GetComponent<LevelButtonAnimation> ();

			// Exactly one of the three buttons animates, the one that matches the selected mission
			// type.
			switch (selectedMissionType)
			{
			case MissionType.Normal: 		
				currentLevelAnimation.animate = true;
				specialLevelAnimation.animate = false;
				TopSecretLevelAnimation.animate = false;
				break;
			case MissionType.Farm: 			
				currentLevelAnimation.animate = false;
				specialLevelAnimation.animate = true;
				TopSecretLevelAnimation.animate = false;
				break;
			case MissionType.TopSecret:		
				currentLevelAnimation.animate = false;
				specialLevelAnimation.animate = false;
				TopSecretLevelAnimation.animate = true;
				break;
			}
		}
		else
		{
			Animation currentLevelAnimation = currentActiveWorldLevelManager.GetCurrentLevel().GetComponent<Animation>();
			Animation specialLevelAnimation = currentActiveWorldLevelManager.SpecialMissionButton.GetComponent<Animation>();
			
			// Same clamp as above, so a finished world keeps pointing at its last top-secret
			// button.
			int topSecretLevel = Data.NumSecretMissionsPassedInCurrentWorld;
			while (topSecretLevel >= currentActiveWorldLevelManager.TopSecretMissions.Length)
				topSecretLevel--;

			Animation TopSecretLevelAnimation = currentActiveWorldLevelManager.TopSecretMissions[topSecretLevel].GetComponent<Animation>();

			// When all three buttons are still playing their drop-in animation, the pulse is
			// queued on the current level rather than interrupting the drops.
			if (currentLevelAnimation.IsPlaying("LevelDropAni") && specialLevelAnimation.IsPlaying("LevelDropAni") && TopSecretLevelAnimation.IsPlaying("LevelDropAni"))
			{
				currentLevelAnimation.PlayQueued("LevelAnims");
				currentLevelAnimation.GetComponent<Image>().material = SelectedLevel;
				specialLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
				TopSecretLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
				TopSecretSquaresSelected(TopSecretLevelAnimation, UnSelectedLevel);
			}
			else
			{
				// The materials are reset first, so only the branch below marks the chosen button
				// as selected.
				currentLevelAnimation.GetComponent<Image>().material = SelectedLevel;
				specialLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
				TopSecretLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
				TopSecretSquaresSelected(TopSecretLevelAnimation, UnSelectedLevel);

				switch (selectedMissionType)
				{
				case MissionType.Normal: 		
					// The current level's pulse is queued if it is still dropping; otherwise it
					// plays at once.
					if (!currentLevelAnimation.IsPlaying("LevelDropAni")){
						currentLevelAnimation.Play("LevelAnims");
						currentLevelAnimation.GetComponent<Image>().material = SelectedLevel;
					}
					else
					{
						currentLevelAnimation.PlayQueued("LevelAnims");
						currentLevelAnimation.GetComponent<Image>().material = SelectedLevel;
					}
					
					// Buttons still dropping in are left alone, so their entrance animation is not
					// cut short.
					if (!specialLevelAnimation.IsPlaying("LevelDropAni")){
						specialLevelAnimation.Stop();
						specialLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
					}
					
					if (!TopSecretLevelAnimation.IsPlaying("LevelDropAni")){
						TopSecretLevelAnimation.Stop();
						TopSecretLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
						TopSecretSquaresSelected(TopSecretLevelAnimation, UnSelectedLevel);
					}
					break;
				// For farm missions, the special-mission button pulses and the others are stopped
				// where their drop has ended.
				case MissionType.Farm: 			
					if (!currentLevelAnimation.IsPlaying("LevelDropAni")){
						currentLevelAnimation.Stop();
						currentLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
					}
					
					if (!specialLevelAnimation.IsPlaying("LevelDropAni")){
						specialLevelAnimation.Play("LevelAnims");
						specialLevelAnimation.GetComponent<Image>().material = SelectedLevel;
					}
					
					if (!TopSecretLevelAnimation.IsPlaying("LevelDropAni")){
						TopSecretLevelAnimation.Stop();
						TopSecretLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
						TopSecretSquaresSelected(TopSecretLevelAnimation, UnSelectedLevel);
					}
					break;
				// For top-secret missions, the top-secret button and its three square children get
				// the selected material.
				case MissionType.TopSecret:		
					if (!currentLevelAnimation.IsPlaying("LevelDropAni")){
						currentLevelAnimation.Stop();
						currentLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
					}
					
					if (!specialLevelAnimation.IsPlaying("LevelDropAni")){
						specialLevelAnimation.Stop();
						specialLevelAnimation.GetComponent<Image>().material = UnSelectedLevel;
					}
					
					if (!TopSecretLevelAnimation.IsPlaying("LevelDropAni")){
						TopSecretLevelAnimation.Play("LevelAnims");
						TopSecretLevelAnimation.GetComponent<Image>().material = SelectedLevel;
						TopSecretSquaresSelected(TopSecretLevelAnimation, SelectedLevel);
					}
					break;
				}
			}
		}
	}

	void TopSecretSquaresSelected(Animation TopSecretLevel, Material material)
	{
		// Child 2 of a top-secret button must hold at least three Image children, which are
		// recolored together with the button.
		Transform topSecretTransform = TopSecretLevel.transform.GetChild(2);
		topSecretTransform.GetChild(0).GetComponent<Image>().material = material;
		topSecretTransform.GetChild(1).GetComponent<Image>().material = material;
		topSecretTransform.GetChild(2).GetComponent<Image>().material = material;
	}

	public void CancelSpecialMissionWarning(LevelInfo selectedLevel)
	{
		WarningCancelSpecialMission.transform.parent.gameObject.SetActive(true);
		WarningCancelSpecialMission.gameObject.SetActive(true);
		// Stored for ButtonCancelSpecialMission, which must only follow this call, since it uses
		// the stored level.
		selectedLevelToCancelFarm = selectedLevel;
	}

	public void ButtonCancelSpecialMission()
	{
		WarningCancelSpecialMission.transform.parent.gameObject.SetActive(false);
		WarningCancelSpecialMission.gameObject.SetActive(false);
		// Closes the popup and then re-sends the stored level's button press with its argument set
		// to true.
		selectedLevelToCancelFarm.OnLevelButtonNewUI(true);
	}
	
	public void ButtonWaitSpecialMission()
	{
		WarningCancelSpecialMission.transform.parent.gameObject.SetActive(false);
		WarningCancelSpecialMission.gameObject.SetActive(false);
	}
	
	public void CheckTopSecretMissions(bool forced = false)
	{
		if (!forced)
		{
			// Unless forced, the check is skipped while the armory panel's x position is above
			// 100.
			if (myUITutorialsPack.Armory.anchoredPosition.x > 100) return;
		}
			
		// Every world is queried; the loop does not stop at the first world that reports a new
		// secret level.
		bool haveAnyOfTheMissionsNotBeenStarted = false;
		foreach(GameObject worldGO in WorldsNewUI)
		{
			bool thisWorldHasNewSecretLevel = worldGO.transform.GetChild(1).GetComponent<LevelsMapManager>().CheckTopSecretMissionsInWorld();
			if (thisWorldHasNewSecretLevel) haveAnyOfTheMissionsNotBeenStarted = true;
		}

		// The popup appears only if it is not already marked visible and no coin reward is
		// waiting, so it cannot overlap the rewards sequence.
		if (haveAnyOfTheMissionsNotBeenStarted && !Data.SecretMissionCurrentlyVisible && Data.CoinsRewardToShow == 0)
		{
			// The flag is stored in Data before the popup opens, which keeps repeated checks from
			// reopening it.
			Data.SecretMissionCurrentlyVisible = true;
			WarningTopSecretMissionAvailable.transform.parent.gameObject.SetActive(true);
			WarningTopSecretMissionAvailable.gameObject.SetActive(true);
			
			// The extra animation plays only when the armory's x position is below 100; exactly
			// 100 gets neither it nor the early return.
			if (myUITutorialsPack.Armory.anchoredPosition.x < 100)
				animationControl.GetComponent<AnimationPlayer>().PlayAnimation(1);
		}
	}
	
	public void WatchAdWatchedToPlaySpecialLevel()
	{
		// On iOS and Android, a rewarded video runs first; on any other platform, the reward is
		// granted straight away.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			HeyzapManager.Instance.ShowRewardedVideo(HeyzapManager.RewardedVideoReward.PlayFarmMission);
		}
		else
		{
			AdWatchedToPlaySpecialLevel();
		}
	}
	
	public void AdWatchedToPlaySpecialLevel()
	{
		//set the timer to 0 zero when starting a special level (spec-zero and spec-first (at least))
		for (int i=0; i < WorldsNewUI.Length; i++)
		{
			// Every world's special-level wait timer is zeroed.
			WorldsNewUI[i].transform.GetChild(1).gameObject.GetComponent<SpecialLevelSelection>().RemainingTimeToWaitWhenLoaded = 0.0f;
		}
		// The special level is launched for LevelInfo's active world, not for the world currently
		// browsed.
		WorldsNewUI[LevelInfo.ActiveWorldNum - 1].transform.GetChild(1).GetComponent<SpecialLevelSelection>().SpecialLevelButton();
	}

	IEnumerator ShowRewards()
	{
		// A half-second pause before the first popup.
		yield return new WaitForSeconds(0.5f);

		// Each counter runs at its reward divided by 3 per second, so it takes about 3 seconds; a
		// 300-coin reward counts at 100 per second.
		int speedDivisor = 3;

		CoinsRewardText.text = "+" + Data.CoinsRewardToShow;
		CoinsRewardPanel.transform.parent.gameObject.SetActive(true);
		CoinsRewardPanel.gameObject.SetActive(true);
		// Waits until the coins popup is closed.
		while (CoinsRewardPanel.gameObject.activeSelf) 
		{
			yield return new WaitForEndOfFrame();
		}

		// Data.Coins is not yet raised here; the reward is committed near the end, so the counter
		// runs from the old balance to old balance plus reward.
		int targetCoins = Data.Coins + Data.CoinsRewardToShow;
		Text coinsText = shopInterfaceScript.CoinsText;
		float currentShowingCoins = Data.Coins;
		int coinsSpeed = Data.CoinsRewardToShow / speedDivisor;
		// The panel animation and the counter below run in parallel with the rest of this
		// coroutine.
		CoinsRewardPanel.GetComponent<RewardsAnimation>().Animate(Data.CoinsRewardToShow, speedDivisor);
		this.StartCoroutine(IncrementNumber(currentShowingCoins, coinsSpeed, targetCoins, coinsText));

		//show exp inside RewardsPannel
		if (Data.ExpRewardToShow != 0)
		{
			ExpRewardText.text = "+" + Data.ExpRewardToShow;
			ExpRewardPanel.transform.parent.gameObject.SetActive(true);
			ExpRewardPanel.gameObject.SetActive(true);

			// A LevelUpInfo must exist in the scene, because IncrementExp calls FillUIData on it
			// every frame.
			LevelUpInfo levelUpInfo = (LevelUpInfo)FindObjectOfType (typeof(LevelUpInfo));
			
			float expToFill = Data.ExpRewardToShow;
			// The level snapshot is taken before IncrementExpPoints commits the reward, so the bar
			// animates from the old state.
			Data.PlayerLevelInfo levelInfo = Data.GetPlayerLevel();
			int expSpeed = Data.ExpRewardToShow / speedDivisor; 
			int previousLevel = levelInfo.level;

			while (ExpRewardPanel.gameObject.activeSelf) //wait to show exp bar
			{
				yield return new WaitForEndOfFrame();
			}
			// The bar fill starts only after the experience popup is closed, and then runs
			// alongside the level-up panels.
			this.StartCoroutine(IncrementExp(expToFill, expSpeed, levelInfo, levelUpInfo));
			
			// This must come before IncrementExpPoints, because it adds the reward to the level
			// stored in Data.
			int numLevelsLeveledUp = NewLevelsWithExperience(Data.ExpRewardToShow);
			bool leveledUp = numLevelsLeveledUp > 0;
			if (leveledUp)
			{
				//make the power bar jump and give green energy points
				EnergyManager energyManager = (EnergyManager)FindObjectOfType (typeof(EnergyManager));
				// Fills the energy bar at the same divisor-based speed.
				energyManager.FillSlowly(speedDivisor);

				int diamondsRewardForLevelup = 10;
				int coinsRewardForLevelup = 500;

				int rewardsGivenPerLevel = 0;
				// One level-up panel per gained level, each waiting to be closed before the next
				// opens.
				while (rewardsGivenPerLevel < numLevelsLeveledUp)
				{
					rewardsGivenPerLevel += 1;

					// Shows four consecutive levels around the new one; from level 5, the first
					// panel shows 4, 5, 6 and 7.
					LevelUpLevelNum1.text = (previousLevel + rewardsGivenPerLevel - 2).ToString();
					LevelUpLevelNum2.text = (previousLevel + rewardsGivenPerLevel - 1).ToString();
					LevelUpLevelNum3.text = (previousLevel + rewardsGivenPerLevel).ToString();
					LevelUpLevelNum4.text = (previousLevel + rewardsGivenPerLevel + 1).ToString();

					// Level 0 is blanked; from level 1, the first slot would read 0.
					if (LevelUpLevelNum1.text == "0") LevelUpLevelNum1.text = string.Empty;

					LevelUpRewardPanel.transform.parent.gameObject.SetActive(true);
					LevelUpRewardPanel.gameObject.SetActive(true);

					// Counters start from balances that already include earlier panels, because
					// Data is not updated yet. With 1000 coins, a 300 reward and the second
					// level-up, coins count from 1800 to 2300.
					float currentShowingCoinsLevelUp = Data.Coins + Data.CoinsRewardToShow + (coinsRewardForLevelup * (rewardsGivenPerLevel - 1));
					int targetCoinsLevelUp = Data.Coins + Data.CoinsRewardToShow + (coinsRewardForLevelup * rewardsGivenPerLevel);
					Text diamondsText = shopInterfaceScript.DiamondsText;
					// Diamonds count 10 per level from the uncommitted balance; 10 / 3 gives a
					// speed of 3 per second.
					float currentShowingDiamondsLevelUp = Data.Diamonds  + (diamondsRewardForLevelup * (rewardsGivenPerLevel - 1));
					int targetDiamondsLevelUp = Data.Diamonds + (diamondsRewardForLevelup * rewardsGivenPerLevel);
					
					coinsSpeed = coinsRewardForLevelup / speedDivisor;
					int diamondsSpeed = diamondsRewardForLevelup / speedDivisor;
					// The level-up panel must hold two RewardsAnimation components: coins first,
					// then diamonds.
					RewardsAnimation[] rewardsAnimations = LevelUpRewardPanel.GetComponents<RewardsAnimation>();
					rewardsAnimations[0].Animate(coinsRewardForLevelup, speedDivisor);
					rewardsAnimations[1].Animate(diamondsRewardForLevelup, speedDivisor);
					while (LevelUpRewardPanel.gameObject.activeSelf) 
					{
						yield return new WaitForEndOfFrame();
					}
					// These counters start only after the panel closes, so each level's gain
					// follows its own panel.
					this.StartCoroutine(IncrementNumber(currentShowingCoinsLevelUp, coinsSpeed, targetCoinsLevelUp, coinsText));
					this.StartCoroutine(IncrementNumber(currentShowingDiamondsLevelUp, diamondsSpeed, targetDiamondsLevelUp, diamondsText));
				}

				// Energy is refilled once, after all level-up panels.
				Data.RecoverAllEnergyPoints();
				energyManager.CheckEnergyPoints();
				
				// Level-up coins are committed here, while the mission coins are added at the end
				// of the method; together they match the totals the counters showed.
				Data.Coins += coinsRewardForLevelup * numLevelsLeveledUp;
				Data.Diamonds += diamondsRewardForLevelup * numLevelsLeveledUp;
			}

			// The committed experience then changes the stored level that Data.GetPlayerLevel
			// reads.
			Data.IncrementExpPoints(Data.ExpRewardToShow);

			// Cleared so that a later run of this coroutine skips the experience section.
			Data.ExpRewardToShow = 0;
		}

		if (newWorldUnlocked)
		{
			// The message key uses the world number from Data, for example "Home.World2Finished".
			WarningNewWorldAvailableText.text = AutoLocalizingText.GetText("Home.World" + Data.ShowNewWorldUnlockedNum + "Finished");
			WarningNewWorldAvailable.transform.parent.gameObject.SetActive(true);
			WarningNewWorldAvailable.gameObject.SetActive(true);
			while (WarningNewWorldAvailable.activeSelf)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// Shows on the first showing once a secret mission in the current world is passed, or when
		// the daily flag is set.
		bool showRateUs = (!Data.FirstRateUsShown && Data.NumSecretMissionsPassedInCurrentWorld > 0) || Data.ShowRateUsDaily;

		if (showRateUs)
		{
			RateUsWarning.transform.parent.gameObject.SetActive(true);
			RateUsWarning.gameObject.SetActive(true);
			// The never-show button appears only from the second showing onward, since the
			// first-shown flag is set after closing.
			NeverShowRateUsButton.SetActive(Data.FirstRateUsShown);
			while (RateUsWarning.activeSelf) {yield return new WaitForEndOfFrame();}
			Data.FirstRateUsShown = true;
			Data.ShowRateUsDaily = false;
		}

		//Send Data to new variables
		Data.ShowNewWorldUnlockedNum = -1;
		// The pending flags are reset after the popups, so reloading the scene does not replay
		// this sequence.
		Data.ShowTopSecretCompleted = false;
		// The mission coins are committed and the pending amount is cleared; the doubled flag is
		// reset too.
		Data.Coins += Data.CoinsRewardToShow;
		Data.CoinsRewardToShow = 0;
		Data.CoinsAlreadyDoubled = false;
		// Runs now, because the check was held back while coins were pending.
		CheckTopSecretMissions(true);

		// Reports whether the rate button was pressed during this showing.
		if (showRateUs)
		{
			FlurryManager.Instance.RateUsEvent(playerPressedRate);
		}

		// Runs last, after every Data change above.
		SavedGamesManager.Instance.LoadDataAndSaveIfNecessary();
	}

	IEnumerator IncrementNumber(float currentShowingNumber, int speed, int targetNumber, Text uiText)
	{
		// Starting at or above the target does nothing.
		while (currentShowingNumber < targetNumber)
		{
			currentShowingNumber += Time.deltaTime * speed;
			// Clamped so the last frame shows the exact target despite frame-rate overshoot.
			if (currentShowingNumber > targetNumber) currentShowingNumber = targetNumber;

			// Only the whole-number part is displayed.
			uiText.text = ((int)currentShowingNumber).ToString();
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator IncrementExp(float expToFill, int expSpeed, Data.PlayerLevelInfo levelInfo, LevelUpInfo levelUpInfo = null)
	{
		// Each frame fills at the given speed, capped by the experience left to add.
		while (expToFill > 0)
		{
			float deltaFill = Time.deltaTime * expSpeed;
			if (deltaFill > expToFill) deltaFill = expToFill;
			expToFill -= deltaFill;

			// Fits in the current level: only the leftover grows.
			if (levelInfo.neededExpToLevelUp - levelInfo.leftoverExp >= deltaFill)
			{
				levelInfo.leftoverExp += deltaFill;
			}
			else
			{
				// Overflow crosses one level: the remainder carries over and the requirement grows
				// by the increment. With 100 needed, 90 leftover and a 25 step, the new level
				// starts at 15. A single step crosses at most one level.
				deltaFill -= levelInfo.neededExpToLevelUp - levelInfo.leftoverExp;
				levelInfo.neededExpToLevelUp += Data.IncrementOfNeededExp;
				levelInfo.leftoverExp = deltaFill;
				levelInfo.level += 1;
			}
			// The UI is updated every frame from the local copy; Data is not changed here.
			levelUpInfo.FillUIData(levelInfo);
			yield return new WaitForEndOfFrame();
		}

		// Rounds the final exp up to the next multiple of ten by flooring, then stepping by one
		// until the text ends in 0. For example, 123.4 becomes 123 and then 130. Only going past
		// the amount needed advances the level, as in Data.GetPlayerLevel.
		levelInfo.leftoverExp = Mathf.Floor(levelInfo.leftoverExp);
		while(!levelInfo.leftoverExp.ToString().EndsWith("0"))
			levelInfo.leftoverExp += 1;
		if (levelInfo.leftoverExp > levelInfo.neededExpToLevelUp)
		{
			levelInfo.neededExpToLevelUp += Data.IncrementOfNeededExp;
			levelInfo.leftoverExp = 0;
			levelInfo.level += 1;
		}
		levelUpInfo.FillUIData(levelInfo);
	}

	/// <summary>
	/// Counts how many levels a reward would gain, without saving anything. If the increment were
	/// 50, then with 100 needed, 40 leftover and 200 gained, 240 becomes 140, the requirement
	/// becomes 150, and the result is 1.
	/// </summary>
	int NewLevelsWithExperience(int exp)
	{
		Data.PlayerLevelInfo levelInfo = Data.GetPlayerLevel();
		// Starts from the level stored in Data, so the caller must run this before the reward is
		// committed.
		levelInfo.leftoverExp += exp;
		int levelsLeveledUp = 0;
		// Strictly greater: landing exactly on the requirement does not count as a level.
		while (levelInfo.leftoverExp > levelInfo.neededExpToLevelUp)
		{
			levelInfo.leftoverExp -= levelInfo.neededExpToLevelUp;
			levelInfo.neededExpToLevelUp += Data.IncrementOfNeededExp;
			levelsLeveledUp++;
		}
		return levelsLeveledUp;
	}

	/// <summary>
	/// Set by RateUsButton and reported when the rate-us popup is closed in ShowRewards.
	/// </summary>
	bool playerPressedRate;
	public void RateUsButton()
	{
		// The press is recorded and further prompts are suppressed before the store page opens.
		playerPressedRate = true;
		DoNotShowRateUsAgain();
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	public void DoNotShowRateUsAgain()
	{
		Data.DoNotShowRateUsAgain();
	}

	/// <summary>
	/// The level kept by CancelSpecialMissionWarning; it stays null until that method runs.
	/// </summary>
	LevelInfo selectedLevelToCancelFarm; //Special Missions prefab to cancel.
}
