/*
 * Drives the button that starts a special mission from a world map, with a 30-minute cooldown
 * shared by all worlds. Awake and OnApplicationPause derive the remaining wait from the online
 * time and the stored last-mission time, and Update counts it down with realtimeSinceStartup to
 * show the clock. SpecialLevelButton picks a random mission into static fields, which survive the
 * scene change and are read by SpecialLevelManager; it also saves the time and restarts the clock
 * on every world's selector. A watched rewarded video clears the wait on all selectors and starts
 * the mission at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using System;

public class SpecialLevelSelection : MonoBehaviour {

	/// <summary>
	/// These are static so the choice survives loading the mission scene.
	/// </summary>
	public static SpecialLevelManager.EnemiesDistance distance;
	public static SpecialLevelManager.MissionType missionType;
	public static int enemiesHP = 100;
	public static string sceneName = string.Empty;

	/// <summary>
	/// Cooldown length, used by both the clock and the notification delay.
	/// </summary>
	private static int minutesWaiting = 30;
	private static int notificationId = 756634;


	public int worldNum, minEnemiesHP, maxEnemiesHP;
	public GameObject infoScreen;
	public Slider distanceSlider, healthSlider;
	public Text weaponName;
	public PopUp waitingWarning;
	public GameObject WaitingWarningNewUI;
	public Text waitingClock;
	private bool showTime;
	private float timeWhenSceneWasLoaded, remainingTimeToWaitWhenLoaded;

	public Text EasyMoney;
	public GameObject AdButton;
	public Text ButtonTitleText;

	#region For the other Farms
	public bool ShowTime {
		set {
			showTime = value;
		}
	}
	public float TimeWhenSceneWasLoaded {
		set {
			timeWhenSceneWasLoaded = value;
		}
	}
	public float RemainingTimeToWaitWhenLoaded {
		set {
			remainingTimeToWaitWhenLoaded = value;
			// Calling Update right away redraws the clock with the new value.
			Update();
		}
	}
	#endregion


	void Awake () {
		// This is to actualize the clock
		timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
		// Example: a last mission 10 minutes ago gives 1800 − 600 = 1200 seconds left; zero or
		// less means the mission is ready.
		remainingTimeToWaitWhenLoaded = (minutesWaiting * 60) - (float)(GlobalDateTime.GetOnlineDateTime() - Data.GetLastSpecialMissionTime()).TotalSeconds;

		float remainingSeconds = remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup - timeWhenSceneWasLoaded);
		showTime = remainingSeconds > 0;
		waitingClock.gameObject.SetActive(showTime);
		if (EasyMoney != null) {
			EasyMoney.gameObject.SetActive(!showTime);
		}

		ButtonTitleText.text = AutoLocalizingText.GetText("Home.Special");

		// Hides the button for world 1 until the farm tutorial has been shown, and for any world
		// not yet unlocked.
		if ((worldNum == 1 && !Data.FarmTutorialShown) || worldNum > Data.GetNumUnlockedWorlds()) {
			ButtonTitleText.transform.parent.gameObject.SetActive(false);
		}
	}

	void Update () {
		if (showTime) {
			float remainingSeconds = remainingTimeToWaitWhenLoaded - (Time.realtimeSinceStartup - timeWhenSceneWasLoaded);
			showTime = remainingSeconds > 0;
			if (showTime) {
				// While a farm mission is already selected, the clock shows "OK!" instead of
				// counting down.
				if (WorldsManager.selectedMissionType == WorldsManager.MissionType.Farm) {
					waitingClock.text = "OK!";
				} else {
					waitingClock.gameObject.SetActive(true);
					TimeSpan timeToShow = TimeSpan.FromSeconds(remainingSeconds);
					// Only minutes and seconds are shown, for example 1199.4 s shows as "19:59".
					string formattedTime = string.Format("{0:D2}:{1:D2}", timeToShow.Minutes, timeToShow.Seconds);
					waitingClock.text = formattedTime;
				}
			} else {
				waitingClock.gameObject.SetActive(false);
				if (EasyMoney != null) {
					EasyMoney.gameObject.SetActive(true);
				}
			}
		} else {
			// With no wait left, the clock stays visible and reads "READY".
			waitingClock.gameObject.SetActive(true);
			waitingClock.text = "READY";
		}
	}

	public void SpecialLevelButton () {
		if (WorldsManager.selectedMissionType == WorldsManager.MissionType.Farm) {
			// Already chosen this farm
			return;
		}

		// During the cooldown, the button only opens the waiting warning.
		if (showTime) {
			WaitingWarningNewUI.transform.parent.gameObject.SetActive(true);
			WaitingWarningNewUI.gameObject.SetActive(true);
		} else {
			// Scheduled with the same 30-minute delay as the cooldown that starts here.
			ScheduleFarmNotification();
			Data.SetLastSpecialMissionTime(GlobalDateTime.GetOnlineDateTime());

			if (Data.FirstFarmMission) {
				distance = SpecialLevelManager.EnemiesDistance.Far;
				enemiesHP = minEnemiesHP;
			} else {
				// The int overload of Random.Range excludes its upper bound, so 0 to 2 covers the
				// three distances; the +1 makes the HP range inclusive.
				distance = (SpecialLevelManager.EnemiesDistance)UnityEngine.Random.Range(0, 3);
				enemiesHP = UnityEngine.Random.Range(minEnemiesHP, maxEnemiesHP + 1);
			}
			missionType = (SpecialLevelManager.MissionType)UnityEngine.Random.Range(0, 3);
			// The enum name goes into the scene name, for example "W2 SL Far".
			sceneName = "W" + worldNum + " SL " + distance;

			// start clock
			timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
			remainingTimeToWaitWhenLoaded = (minutesWaiting * 60);
			showTime = true;
			waitingClock.gameObject.SetActive(true);
			if (EasyMoney != null) {
				EasyMoney.gameObject.SetActive(false);
			}

			// Other we have to do
			LevelInfo.EnergyCost = 1;
			WorldsManager.selectedMissionType = WorldsManager.MissionType.Farm;
			GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>().UpdateCurrentInfoPanel(false);

			// Resets the clock on every world's selector so they all show the same wait.
			HeyEveryoneWeHaveToStartClock();
		}
	}

	/// <summary>
	/// Spends one energy point and loads the chosen scene, then clears the name so it is not
	/// reused.
	/// </summary>
	public void StartButton () {
		Data.SpendEnergyPoints(1);
		FindObjectOfType<ChangeSceneButtons>().ChangeSceneWithLoadingScreen(sceneName);
		sceneName = string.Empty;
	}

	public void ShopButton () {
		FindObjectOfType<ChangeSceneButtons>().ChangeSceneWithLoadingScreen("Shop");
	}

	private void ShowLevelInfo () {
		infoScreen.SetActive(true);

		// Maps the distance onto a 0–10 slider: Close 0.5, Medium 5, Far 9.6.
		distanceSlider.maxValue = 10;
		switch (distance) {
		case SpecialLevelManager.EnemiesDistance.Close:
			distanceSlider.value = 0.5f;
			break;
		case SpecialLevelManager.EnemiesDistance.Medium:
			distanceSlider.value = 5f;
			break;
		case SpecialLevelManager.EnemiesDistance.Far:
			distanceSlider.value = 9.6f;
			break;
		}

		healthSlider.maxValue = 1000;
		healthSlider.value = enemiesHP;

		var weaponStats = WeaponsDatabase.GetWeaponBaseStats(Data.GetActiveWeaponId());
		weaponName.text = weaponStats.WeaponName + " (" + weaponStats.Type + ")";
	}

	public void AdVideoButton () {
		// Only Android and iPhone builds show the video; other platforms grant the reward at once.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			HeyzapManager.Instance.ShowRewardedVideo(HeyzapManager.RewardedVideoReward.PlayFarmMission);
		} else {
			AdVideoWatched();
		}
	}

	public void AdVideoWatched () {
		remainingTimeToWaitWhenLoaded = 0;
		// DateTime(1,1,1) makes the time since the last mission very large, so any later
		// recomputation finds no wait left.
		Data.SetLastSpecialMissionTime(new DateTime(1, 1, 1));
		CancelFarmNotification();
		HeyEveryoneIWatchedAnAd();
	}

	private void HeyEveryoneIWatchedAnAd () {
		WorldsManager worldsManager = GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>();
		SpecialLevelSelection[] allWorldsSLSelection = new SpecialLevelSelection[worldsManager.WorldsNewUI.Length];
		for (int i = 0; i < allWorldsSLSelection.Length; i++) {
			// Child 1, as where the clock starts: the maps of the worlds not shown are inactive.
			allWorldsSLSelection[i] = worldsManager.WorldsNewUI[i].transform.GetChild(1).GetComponent<SpecialLevelSelection>();
		}

		// The setter's Update sees no time left and clears showTime, so the SpecialLevelButton
		// call below passes the cooldown check and starts a mission for the active world.
		foreach (var world in allWorldsSLSelection) {
			world.RemainingTimeToWaitWhenLoaded = 0;
		}
		foreach (var world in allWorldsSLSelection) {
			if (world.worldNum == LevelInfo.ActiveWorldNum) {
				world.SpecialLevelButton();
			}
		}
	}

	private void HeyEveryoneWeHaveToStartClock () {
		WorldsManager worldsManager = GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>();
		SpecialLevelSelection[] allWorldsSLSelection = new SpecialLevelSelection[worldsManager.WorldsNewUI.Length];
		for (int i = 0; i < allWorldsSLSelection.Length; i++) {
			allWorldsSLSelection[i] = worldsManager.WorldsNewUI[i].transform.GetChild(1).GetComponent<SpecialLevelSelection>();
		}

		// With a single world, the selector already set its own clock in SpecialLevelButton, so
		// this step is skipped.
		if (allWorldsSLSelection.Length > 1) {
			foreach (var world in allWorldsSLSelection) {
				world.TimeWhenSceneWasLoaded = Time.realtimeSinceStartup;
				world.RemainingTimeToWaitWhenLoaded = (minutesWaiting * 60);
				world.ShowTime = true;
				world.waitingClock.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Returns early when notifications are off; the fixed Id lets CancelFarmNotification remove
	/// this notification.
	/// </summary>
	public static void ScheduleFarmNotification () {
		if (!Data.ShowNotifications) {
			return;
		}
		NotificationParams notificationParams = new NotificationParams {
			Id = notificationId,
			Delay = TimeSpan.FromMinutes(minutesWaiting),
			Title = AutoLocalizingText.GetText("Notification.Farm.Title"),
			Message = AutoLocalizingText.GetText("Notification.Farm.Body"),
			Ticker = AutoLocalizingText.GetText("Notification.Farm.Body"),
			Sound = false,
			Vibrate = false,
			Light = true,
			SmallIcon = NotificationIcon.Dollar,
			SmallIconColor = new Color(1, 155 / 255f, 0),
			LargeIcon = "app_icon"
		};
		NotificationManager.SendCustom(notificationParams);
	}

	public static void CancelFarmNotification () {
		if (!Data.ShowNotifications) {
			return;
		}
		NotificationManager.Cancel(notificationId);
	}

	void OnApplicationPause (bool isPaused) {
		// On resume, the wait is recomputed from the stored mission time, as in Awake, so the
		// countdown matches the time that passed while the app was away.
		if (!isPaused) {
			timeWhenSceneWasLoaded = Time.realtimeSinceStartup;
			remainingTimeToWaitWhenLoaded = ((minutesWaiting * 60) - (float)(GlobalDateTime.GetOnlineDateTime() - Data.GetLastSpecialMissionTime()).TotalSeconds);
		}
	}

}
