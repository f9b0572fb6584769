/*
 * Runs one mission: it counts kills, tracks the time limit, the bullets and the hits the player
 * can still take, decides between victory and failure, and then drives the end panels, cameras,
 * sound and rewards. Gameplay code reports events through public calls such as EnemyKilled,
 * SpendBullet, FirstShot and ReceiveShootCalledFromOutside, and these mostly set the victory or
 * fail flag. CheckEnd latches the end the first time it sees either flag. Update shows the
 * matching panel once the normal camera is enabled, fades damage feedback, detects arrival at the
 * waypoint and mutes sound while the action camera runs. SetPlayerCanvas must be called before
 * Start, because Start hides that canvas.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InLevelManager : MonoBehaviour {

	[HideInInspector]
	public static string WorldName = "MapWorlds";

	/// <summary>
	/// Bullets left. SetRealMaxBullets sets it and SpendBullet lowers it; at zero or below, failure
	/// is scheduled.
	/// </summary>
	int realMaxBullets;
	/// <summary>
	/// Keeps the count given to SetRealMaxBullets; SpendBullet and SetRestingBullets leave it
	/// unchanged.
	/// </summary>
	int initialRealMaxBullets;

	/// <summary>
	/// KillNumberOfEnemies counts every reported kill. KillSpecificEnemies counts only objects in
	/// TargetEnemies. KillOnlySpecificEnemies also fails on any other kill. ReachWaypoint is won
	/// within 10 units of WaypointToReach.
	/// </summary>
	public enum MissionType {KillNumberOfEnemies, KillSpecificEnemies, KillOnlySpecificEnemies, ReachWaypoint};
	public enum TimeLimit {None, FromStart, FromFirstShot};
	/// <summary>
	/// The named outcomes fail at once with their own message, while ReceiveShots instead costs the
	/// player one hit per CheckTime tick.
	/// </summary>
	public enum AfterTimeLimit {ReceiveShots, TargetEscapes, Invasion, Discovered, TimeOver};

	public MissionType missionType;
	public TimeLimit timeLimit;
	/// <summary>
	/// Compared with Time.time - startCountingTime. EnemyKilled sets it to 0 so that the next
	/// CheckTime ends the mission.
	/// </summary>
	public int timeLimitInSeconds;
	private float startCountingTime;
	public AfterTimeLimit afterTimeLimit;
	public GameObject[] TargetEnemies;
	private int killedEnemies;
	public Transform WaypointToReach;
	public int maxBullets = 10;
	/// <summary>
	/// True when exactly one kill remains, so the final kill can use the action camera.
	/// </summary>
	private bool useActionCamera;

    /// <summary>
    /// Hits the player can still take; Awake replaces this default with the saved Health.
    /// </summary>
    private int shootsToDie = 2;
	/// <summary>
	/// A negative value means all TargetEnemies; Start resolves it, so -1 with 3 targets becomes 3.
	/// </summary>
	public int enemiesToKill = -1;

	private GameObject playerCanvas;
	public GameObject missionPanel;
	public GameObject victoryPanel;
	public GameObject failPanel;
	public GameObject rewardsPanel;
	/// <summary>
	/// Starts true, so the level stays paused until StartButton; CheckEnd sets it again at the end.
	/// </summary>
	private bool pause = true;

	public GameObject pauseMenu;

	public Text rewardsMoneyText;

	public GameObject EnergyBar;
	public PopUp EnergyWarning;

	private Color lightsOriginalColor;
	private Color lightsDamageColor = Color.red;

	Camera normalCamera;
	Camera actionCam;
	Camera GunView;

	public GameObject cinematicCameraPrefab;
	Camera cinematicCamera;

	public Image BlackFade;

	private bool endChecked;
	/// <summary>
	/// Ensures the victory or fail panel and its reward bookkeeping run only once.
	/// </summary>
	private bool endPanel;
	bool victory;
	bool fail;

	/// <summary>
	/// Localization keys whose text is written into the fail panel for each kind of failure.
	/// </summary>
	private string CsvNoBullets = "Fail.Bullets";
	private string CsvDead = "Fail.Dead";
	private string CsvEscaped = "Fail.Escaped";
	private string CsvCitizen = "Fail.Citizen";
	private string CsvInvasion = "Fail.Invasion";
	private string CsvDiscovered = "Fail.Discovered";
	private string CsvTimeOver = "Fail.TimeOver";

	myFPSInputController controller;

	Vector3 lastEnemyKilled;

	public bool deactivateTreesForPerformance;

	public GameObject HeadshotAnim;
	public GameObject BodyshotAnim;
	/// <summary>
	/// With divider 1, a 250 m headshot gives 250 coins, using integer division.
	/// </summary>
	private int coinsDividerForHeadshotDistance = 1;

	public float StartCountingTime {
		get { return startCountingTime; }
	}

	public GameObject RecoverEnergyPanel;

	public Text DiamondsText;
	public Button SpendDiamondsButton;

	public Camera NormalCamera {
		get {
			return normalCamera;
		}
	}

	public myFPSInputController Controller {
		get {
			return controller;
		}
	}

	private bool soundsSilencedByBulletTime;

	AudioSource ambientAudioSource;
	float ambientVolume;
	public AudioClip victorySound;
	public AudioClip continueSound;
	public AudioClip bulletTime;
	AudioSource audioSourceForClicks;

	public Text EnergyCost;

	public int CoinsThanksToHeadshot {
		get {
			return coinsThanksToHeadshot;
		}
	}

	private SpecialLevelManager specialLevelManager;

	/// <summary>
	/// Awake needs an object tagged Player that carries the input controller, and Start relies on
	/// it.
	/// </summary>
	void Awake(){
		missionPanel.SetActive(true);
		shootsToDie = Data.GetCharacterSaveData().Health;
		controller = GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>();
		if (cinematicCameraPrefab) {
			cinematicCamera = Instantiate(cinematicCameraPrefab).GetComponentInChildren<Camera>();
		}	
		audioSourceForClicks = GetComponent<AudioSource>();
		specialLevelManager = GetComponent<SpecialLevelManager>();
	}

	// Use this for initialization
	void Start () {
		playerCanvas.SetActive(false);

		// Resolves a negative target count, for example 3 targets gives 3 kills needed.
		if (enemiesToKill < 0) {
			enemiesToKill = TargetEnemies.Length;
		}

		// With one kill needed and none made, 1 - 0 == 1, so the action camera is armed from the
		// start.
		useActionCamera = (enemiesToKill - killedEnemies == 1);

		normalCamera = controller.GetNormalCamera();
		// The gun camera must be a child named GunView under the normal camera's parent.
		GunView = (normalCamera.transform.parent.Find("GunView")).GetComponent<Camera>();
		// Update reads this camera every frame, so the scene needs an AS_ActionCamera.
		actionCam = ((AS_ActionCamera)FindObjectOfType(typeof(AS_ActionCamera))).GetComponent<Camera>();

		if (cinematicCamera) {
			// Starting in the cinematic disables the normal and gun cameras until StartButton
			// fades back.
			Cinematic(true, false);
		}

		// Stores the ambient volume so it can be restored after bullet-time muting.
		ambientAudioSource = GameObject.FindGameObjectWithTag("Ambient").GetComponent<AudioSource>();
		ambientVolume = ambientAudioSource.volume;

		// Baseline the damage tint fades back to when there is no blood image.
		lightsOriginalColor = RenderSettings.ambientLight;

		GameObject Trees = GameObject.FindGameObjectWithTag("Trees");
		if (Trees != null) {
			Trees.SetActive(!deactivateTreesForPerformance);
		}

	}

	void Update () {

		if (CheckEnd()) {
			// While the normal camera is off, for example during a cinematic, the panel waits for
			// a later frame.
			if (normalCamera.enabled) {

				if (!endPanel) {

					if (victory) {
						victoryPanel.SetActive(true);
						if (Data.FxOn) {
							normalCamera.GetComponent<AudioSource>().enabled = true;
							normalCamera.GetComponent<AudioSource>().PlayOneShot(victorySound);
						}
						// Rewards are recorded only for normal single-player levels that give
						// non-zero experience.
						if (!specialLevelManager.isSpecialLevel && !controller.IsMultiplayer() && LevelInfo.ActiveLevelExpGained != 0) {
							Data.CoinsRewardToShow = LevelInfo.ActiveLevelMoneyGained + coinsThanksToHeadshot;
							Data.ExpRewardToShow = LevelInfo.ActiveLevelExpGained;

							if (WorldsManager.selectedMissionType == WorldsManager.MissionType.Normal) {
								Data.CheckUnlockNewLevel();
							}
							if (WorldsManager.selectedMissionType == WorldsManager.MissionType.TopSecret) {
								Data.ShowTopSecretCompleted = true;
								// Worlds count from 1. With 3 secret levels and 2 already passed,
								// 3 == 2 + 1 flags this world as unlocked; otherwise -1. This must
								// be read before the increment below.
								Data.ShowNewWorldUnlockedNum = (Data.totalSecretLevelsInWorld[LevelInfo.ActiveWorldNum-1] == Data.NumSecretMissionsPassedInCurrentWorld + 1) ? LevelInfo.ActiveWorldNum : -1;
								Data.NumSecretMissionsPassedInCurrentWorld++;
								Data.SecretMissionCurrentlyVisible = false;
							}
							FlurryManager.Instance.MissionFinished();
						}
						if (cinematicCamera) {
							cinematicCamera.GetComponent<CinematicCamera>().ShowEndofLevelCinematic(lastEnemyKilled);
							// Turning the cinematic on disables the normal camera; endPanel, set
							// below, keeps this block from repeating.
							Cinematic(true, false);
						}
					}
					else if (fail) {
						EnergyCost.text = LevelInfo.EnergyCost.ToString();
						failPanel.SetActive(true);
						SendFlurryFail();
					}

					endPanel = true;
				}
			}
		}

		// Damage feedback fades every frame, either the blood image's alpha or the red ambient
		// tint.
		if (controller.PlayerBloodImage) {
			if (controller.PlayerBloodImage.color.a > 0) {
				LoseBlood();
			}
		}
		else if (RenderSettings.ambientLight != lightsOriginalColor) {
			LoseBlood();
		}

		// A waypoint mission is won by coming within 10 units, checked only until the end is
		// latched.
		if (missionType == MissionType.ReachWaypoint) {
			if (!CheckEnd()) {
				float distance = Vector3.Distance(controller.transform.position, WaypointToReach.position);
				if (distance < 10) {
					victory = true;
				}
			}
		}

		if (actionCam.enabled) {
			// The flag makes muting and the bullet-time clip start once per action-camera shot,
			// not every frame.
			if (!soundsSilencedByBulletTime) { 
				normalCamera.GetComponent<AudioSource>().Stop();
				ambientAudioSource.volume = 0f;
				audioSourceForClicks.clip = bulletTime;
				audioSourceForClicks.Play();
				soundsSilencedByBulletTime = true;
			}
		}
		if (audioSourceForClicks.clip == bulletTime) {
			// The bullet-time clip stops as soon as the level ends or the action camera turns off.
			if (CheckEnd() || !actionCam.enabled) {
				audioSourceForClicks.Stop();
				audioSourceForClicks.clip = null;
			}
		}
		if (soundsSilencedByBulletTime) {
			if (!actionCam.enabled) {
				// Ambient volume comes back only when effects are on.
				if (Data.FxOn) {
					ambientAudioSource.volume = ambientVolume;
					soundsSilencedByBulletTime = false;
				}
			}
		}
	}

	public void SendFlurryFail() {
		FlurryManager.Instance.PlayerLoses(killedEnemies);
	}

	public void SetPlayerCanvas(GameObject playerCanvas) {
		this.playerCanvas = playerCanvas;
	}

	/// <summary>
	/// Unpauses, shows the HUD and fades from the cinematic into gameplay.
	/// </summary>
	public void StartButton() {
		pause = false;
		missionPanel.SetActive(false);
		playerCanvas.SetActive(true);
		if (cinematicCamera) {
			Cinematic(false, true);
		}
		if (timeLimit == TimeLimit.FromStart) {
			startCountingTime = Time.time;
			// The first check comes after 1 second, then one every second.
			InvokeRepeating("CheckTime", 1, 1);
		}

		audioSourceForClicks.PlayOneShot(continueSound);
	}

	public void NextButton() {
		// An interstitial ad shows only after a victory, with ads enabled, outside the two named
		// first scenes, and not on a special level the player lost. The scene change is delayed
		// 0.1 s.
		if (victoryPanel.activeSelf && !Data.NoAds && SceneManager.GetSceneAt(0).name != "W1 L1" && SceneManager.GetSceneAt(0).name != "W1 Secret1" && !(specialLevelManager.isSpecialLevel && !specialLevelManager.PlayenWins())) {
			HeyzapManager.Instance.ShowInterstitial();
			Invoke("NextButtonAfterAd", 0.1f);
		}
		else {
			NextButtonAfterAd();
		}
	}

	private void NextButtonAfterAd() {
		audioSourceForClicks.PlayOneShot(GetComponent<OptionsMenu>().Click1Sound);
		SceneLoader.Instance.LoadScene("MainMenu");
	}

	public void RestartButton() {
		audioSourceForClicks.PlayOneShot(continueSound);
		// With too little energy, it opens the recovery panel, disabling the diamond button at 0
		// diamonds, or else a popup. Otherwise it spends the energy and reloads the current scene.
		if (!Data.IHaveEnoughEnergyPoints(LevelInfo.EnergyCost)) {
			if (RecoverEnergyPanel) {
				HeyzapManager.Instance.FetchRewardedVideo();
				RecoverEnergyPanel.SetActive(true);
				DiamondsText.text = Data.Diamonds.ToString();
				DiamondsText.transform.parent.gameObject.SetActive(true);
				if (Data.Diamonds <= 0) {
					SpendDiamondsButton.interactable = false;
				}
			}
			else {
				EnergyWarning.PopItUp();
			}
		}
		else {
			Data.SpendEnergyPoints(LevelInfo.EnergyCost);
			GetComponent<ChangeSceneButtons>().ChangeSceneWithLoadingScreen(SceneManager.GetSceneAt(0).name);
		}
	}

	public void EnemyKilled(GameObject enemy) {
		// Records a point one unit in front of the enemy for the end cinematic. A y below -2500 is
		// shifted by 5000, so -3000 becomes 2000.
		lastEnemyKilled = enemy.transform.position + enemy.transform.forward;
		if (lastEnemyKilled.y < -2500f) {
			lastEnemyKilled.y += 5000f;
		}
		switch (missionType) {
		case MissionType.KillNumberOfEnemies:
			killedEnemies++;
			break;
		case MissionType.KillOnlySpecificEnemies:
			// Sets fail, then falls through; a match in TargetEnemies clears it, so only a
			// non-target kill keeps it.
			fail = true;
			goto case MissionType.KillSpecificEnemies;
		case MissionType.KillSpecificEnemies:
			for (int i = 0; i < TargetEnemies.Length; i++) {
				if (TargetEnemies [i] == enemy) {
					killedEnemies++;
					fail = false;
					break;
				}
			}
			break;
		default:
			break;
		}
		if (topSecret) {
			controller.GetComponent<PlayerExtras>().EnemyKilled();
		}
		// A wrong kill does not end the mission directly. It zeroes the limit and runs CheckTime
		// at once, so the failure follows afterTimeLimit. The flag is then cleared here.
		if (fail) {
			timeLimitInSeconds = 0;
			if (!IsInvoking("CheckTime")) {
				InvokeRepeating("CheckTime", 0, 1);
			}
			fail = false;
		}
		// A reach-waypoint mission is won only at the waypoint (Update), not by kills.
		if (missionType != MissionType.ReachWaypoint) {
			// With 3 needed, 2 kills leave victory false and 3 set it.
			victory = killedEnemies >= enemiesToKill;
		}
		// CheckEnd has side effects, so calling it here can itself latch the end.
		if (!CheckEnd()) {
			useActionCamera = (enemiesToKill - killedEnemies == 1);
		}
	}

	/// <summary>
	/// The first call that sees a flag does the teardown once: pause, hide the HUD and pause menu,
	/// reset zoom, and move the blood image behind the end panels. Later calls just return true.
	/// </summary>
	public bool CheckEnd () {

		if (fail || victory) {
			if (endChecked) {
				return true;
			}
			else {
				endChecked = true;
				pause = true;
				playerCanvas.SetActive(false);
				controller.SetZoomToZero(false);
				pauseMenu.SetActive(false);
				if (controller.PlayerBloodImage) {
					controller.PlayerBloodImage.transform.SetParent(victoryPanel.transform.parent);
					controller.PlayerBloodImage.transform.SetAsFirstSibling();
				}
				return true;
			}
		}
		else {
			return false;
		}
	}

	public bool IsPaused() {
		return pause;
	}

	public void SetPaused(bool pause) {
		this.pause = pause;
	}

	public bool UseActionCamera() {
		return useActionCamera;
	}

	public void SetUseActionCamera() {
		useActionCamera = true;
	}

	public void OneMoreEnemyToKill() {
		enemiesToKill++;
		useActionCamera = (enemiesToKill - killedEnemies == 1);
	}

	/// <summary>
	/// Starts the clock only when the limit counts from the first shot, and reports whether it did.
	/// </summary>
	public bool FirstShot() {
		if (timeLimit == TimeLimit.FromFirstShot) {
			startCountingTime = Time.time;
			InvokeRepeating("CheckTime", 1, 1);
			return true;
		}
		else {
			return false;
		}
	}

	void CheckTime() {
		if (!CheckEnd()) {
			// With a 60 s limit started at 10 s, the tick at 70 s or later acts. Under
			// ReceiveShots, 2 hits go 2 to 1 with a shot, then 1 to 0 with a shot and failure.
			if (Time.time - startCountingTime >= timeLimitInSeconds) {
				if (afterTimeLimit == AfterTimeLimit.TargetEscapes) {
					failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvEscaped);
					fail = true;
				}
				else if (afterTimeLimit == AfterTimeLimit.Invasion) {
					failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvInvasion);
					fail = true;
				}
				else if (afterTimeLimit == AfterTimeLimit.Discovered) {
					failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvDiscovered);
					fail = true;
				}
				else if (afterTimeLimit == AfterTimeLimit.TimeOver) {
					failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvTimeOver);
					fail = true;
				}
				else {
					if (shootsToDie > 0) {
						ReceiveShot();
					}
					shootsToDie--;
					if (shootsToDie <= 0) {
						failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvDead);
						fail = true;
					}
				}
			}
		}
	}

	void ReceiveShot() {
		bool attackSuccesful = false;
		if (TargetEnemies != null) {
			if (TargetEnemies.Length > 0) {
				// Each non-null target must have an EnemyAttackMecanim. The flag keeps the result
				// of the last target tried.
				foreach (GameObject Enemy in TargetEnemies) {
					if (Enemy != null) {
						attackSuccesful = Enemy.GetComponent<EnemyAttackMecanim>().Attack();
					}
				}
			}
		}
		if (!attackSuccesful) {
			// Otherwise any Human-tagged enemy may shoot, stopping at the first successful attack.
			GameObject[] humans = GameObject.FindGameObjectsWithTag("Human");
			foreach (GameObject humanObject in humans) {
				HumanMecanim human = humanObject.GetComponent<HumanMecanim>();
				if (human != null && human.IsEnemy()) {
					EnemyAttackMecanim enemyAttackMecanim = humanObject.GetComponent<EnemyAttackMecanim>();
					if (enemyAttackMecanim != null) {
						attackSuccesful = enemyAttackMecanim.Attack();
						if (attackSuccesful) {
							break;
						}
					}
				}
			}
		}
		// The blood feedback shows whether or not an attack succeeded.
		ShowBlood();
	}

	public void ShowBlood() {
		if (controller.PlayerBloodImage) {
			controller.PlayerBloodImage.color = Color.white;
		}
		else {
			RenderSettings.ambientLight = lightsDamageColor;
		}
	}

	void LoseBlood () {
		if (controller.PlayerBloodImage) {
			// At 60 fps, about 2% of the remaining alpha is lost each frame.
			controller.PlayerBloodImage.color = Color.Lerp(controller.PlayerBloodImage.color, new Color(1, 1, 1, 0), Time.deltaTime * 1.2f);
		}
		else {
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, lightsOriginalColor, 2 * Time.deltaTime);
		}
	}

	public void CitizenKilled() {
		failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvCitizen);
		YouLose();
	}

	public void SetRealMaxBullets(int bullets) {
		realMaxBullets = bullets;
		initialRealMaxBullets = realMaxBullets;
		controller.UpdateBulletsInShootButton(realMaxBullets);
	}

	public int GetInitialRealMaxBullets() {
		return initialRealMaxBullets;
	}

	public void SpendBullet() {
		// The count can go negative; NoBullets treats zero and below alike.
		realMaxBullets--;
		if (NoBullets()) {
			failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvNoBullets);
			// The message is set now and failure comes 1 second later. With 10 bullets, the tenth
			// shot triggers it.
			Invoke ("YouLose", 1f);
		}
	}

	public int GetRestingBullets() {
		return realMaxBullets;
	}

	public void SetRestingBullets(int bulletsNum) {
		realMaxBullets = bulletsNum;
	}

	public void YouLose() {
		fail = true;
	}

	public bool NoBullets() {
		return realMaxBullets <= 0;
	}

	/// <summary>
	/// Sets exactly one of the two flags, so CheckEnd ends the level either way.
	/// </summary>
	public void SpecialLevelEnd(bool victory) {
		this.victory = victory;
		fail = !victory;
	}

	public bool DidPlayerWin() {
		return victory;
	}

	public bool DidPlayerShoot() {
		return controller.DidIShoot();
	}

	/// <summary>
	/// Same hit and death rule as the ReceiveShots tick, but without making an enemy attack.
	/// </summary>
	public void ReceiveShootCalledFromOutside() {
		if (shootsToDie > 0) {
			ShowBlood(); 
		}
		shootsToDie--;
		if (shootsToDie <= 0) {
			failPanel.GetComponentInChildren<Text>(true).text = AutoLocalizingText.GetText(CsvDead);
			fail = true;
		}
	}

	void Cinematic(bool active, bool fade) {
		if (!fade) {
			if (cinematicCamera) {
				cinematicCamera.enabled = active;
			}
			normalCamera.enabled = !active;

			GunView.enabled = !active;
			if (!active) {
				// Returning to gameplay re-selects the current gun.
				GunHanddle gunHanddle = controller.GetComponent<GunHanddle>();
				gunHanddle.SwitchGun(gunHanddle.GunIndex);
			}
		}
		else {
			StartCoroutine(CinematicFading(active));
		}
	}

	/// <summary>
	/// Alpha rises by deltaTime per frame, about one second to black. The cameras swap at full
	/// black, then the alpha falls back and the overlay hides.
	/// </summary>
	IEnumerator CinematicFading(bool active) {
		Color fadeColor = BlackFade.color;
		fadeColor.a = 0;
		BlackFade.color = fadeColor;
		BlackFade.gameObject.SetActive(true);
		while (fadeColor.a < 1f) {
			fadeColor.a += Time.deltaTime;
			BlackFade.color = fadeColor;
			yield return null;
		}
		Cinematic(active, false);
		while (fadeColor.a > 0f) {
			fadeColor.a -= Time.deltaTime;
			BlackFade.color = fadeColor;
			yield return null;
		}
		BlackFade.gameObject.SetActive(false);
	}

	public void VictoryCheat() {
		victory = true;
	}

	public void ResetMissionTime () {
		startCountingTime = Time.time;
	}

	public void ShowPauseMenu() {
		pauseMenu.SetActive(true);
		audioSourceForClicks.PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
	}

	public void ContinueButton() {
		pauseMenu.SetActive(false);
		audioSourceForClicks.PlayOneShot(GetComponent<OptionsMenu>().Click1Sound);
	}

	public void ShowHitAnimation(bool headshot) {
		// A retry arrives with false, so the stored headshot flag takes precedence.
		if (waitForActionCameraEnd) {
			headshot = thatWasAHeadshot;
		}
		// While another camera shows the shot, it retries every 0.1 s until the normal camera
		// returns or the end panel is up.
		if (!normalCamera.enabled && !endPanel) {
			thatWasAHeadshot = headshot;
			waitForActionCameraEnd = true;
			Invoke("ShowHitAnimationForInvoke", 0.1f);
			return;
		}
		else {
			waitForActionCameraEnd = false;
		}
		if (headshot) {
			// Turning the object off and on restarts its animation.
			HeadshotAnim.gameObject.SetActive(false);
			HeadshotAnim.gameObject.SetActive(true);
			int distance = controller.LastShootDistance;
			HeadshotAnim.transform.GetChild(1).GetComponent<Text>().text = distance.ToString() + "m";
			// For example, 250 m shows "250m" and "+250".
			HeadshotAnim.transform.GetChild(2).GetComponentInChildren<Text>().text = "+" + (distance / coinsDividerForHeadshotDistance).ToString();
		}
		else {
			BodyshotAnim.gameObject.SetActive(false);
			BodyshotAnim.gameObject.SetActive(true);
		}
	}

	void ShowHitAnimationForInvoke() {
		ShowHitAnimation(false);
	}

	public void PlayerDidHeadshot() {
		// No headshot coins are given in the Intro scene.
		if (SceneManager.GetSceneAt(0).name == "Intro") {
			return;
		}
		int distance = controller.LastShootDistance;
		coinsThanksToHeadshot += distance / coinsDividerForHeadshotDistance;
		// A non-zero value means a reward is already pending, so it is refreshed to include the
		// new bonus.
		if (Data.CoinsRewardToShow != 0) {
			Data.CoinsRewardToShow = LevelInfo.ActiveLevelMoneyGained + coinsThanksToHeadshot;
		}
	}

	private int coinsThanksToHeadshot;

	public void ForceBadTime() {
		// Moves the start back 1000 s, so any limit up to that is exceeded at the next tick.
		startCountingTime -= 1000;
	}

	public void WatchVideoForEnergyButton() {
		audioSourceForClicks.PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
		// Mobile players watch a rewarded video; other platforms get the energy point straight
		// away.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			HeyzapManager.Instance.ShowRewardedVideo(HeyzapManager.RewardedVideoReward.GetEnergyPoint);
		}
		else {
			Data.RecoverNumberOfEnergyPoints(1);
			((EnergyManager)FindObjectOfType(typeof(EnergyManager))).CheckEnergyPoints();
		}
		RecoverEnergyPanel.SetActive(false);
	}

	public void SpendDiamondsForEnergyButton() {
		audioSourceForClicks.PlayOneShot(GetComponent<OptionsMenu>().Click2Sound);
		Data.RecoverNumberOfEnergyPoints(1);
		Data.Diamonds--;
		((EnergyManager)FindObjectOfType(typeof(EnergyManager))).CheckEnergyPoints();
		RecoverEnergyPanel.SetActive(false);
		DiamondsText.text = Data.Diamonds.ToString();
	}

	public int GetNumKilledEnemies() {
		return killedEnemies;
	}

	public void ThisIsTopSecret() {
		topSecret = true;
	}
	/// <summary>
	/// When set, each reported kill is also passed to PlayerExtras.
	/// </summary>
	private bool topSecret;

	private bool thatWasAHeadshot;
	private bool waitForActionCameraEnd;
}
