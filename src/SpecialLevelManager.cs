/*
 * Runs a randomly configured special mission inside a level. Awake reads the mission type and
 * enemy distance stored in SpecialLevelSelection's static fields, trims the enemies under
 * enemiesParent to the chosen count, and writes the mission text and the HUD counter. Update then
 * advances a timer on each unpaused frame, refreshes the counter and sets end once the goal is
 * met, while SpendBullet counts shots from outside. On the first frame after end is set, the
 * reward is computed, InLevelManager is told the level ended, and the localized end message is
 * built. Enemies are counted only as children of enemiesParent, so a kill must remove its enemy
 * from that parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class SpecialLevelManager : MonoBehaviour {

	public enum MissionType { KillEveryoneInGoodTime, KillEveryoneWithFewBullets, KillAsManyPeopleAsYouCanInTimeLimit }
	public enum EnemiesDistance { Close, Medium, Far }
	private enum NumEnemies { One, Few, Many }

	private MissionType missionType;
	private EnemiesDistance enemiesDistance;
	private NumEnemies numEnemies;

	public bool isSpecialLevel;
	public Transform enemiesParent;
	public Text missionPanelText, endPanelText, numInScreen, numInScreenLabel;
	/// <summary>
	/// Minimum number of enemies in the "Few" case.
	/// </summary>
	private int minFewEnemies = 3;
	/// <summary>
	/// Maximum number of enemies in the "Few" case.
	/// </summary>
	private int maxFewEnemies = 5;
	/// <summary>
	/// Seconds allowed in the time-limit mission; it is also the starting counter text, for example
	/// "17.00".
	/// </summary>
	private int timeLimit = 17;
	/// <summary>
	/// Seconds after which the mission fails; zero or less, as with the default -1, turns losing
	/// off.
	/// </summary>
	public int timeToLose = -1;
	public int maxReward = 2000;

	private float currentTime;
	private int spentBullets;
	private InLevelManager inLevelManager;
	private myFPSInputController controller;
	private bool end;
	private int initialNumOfEnemies;
	private Text numInScreenNewUI;
	private Image iconBulletOrClock;
	public Sprite clockSprite;
	private bool endShown;
	/// <summary>
	/// Stays negative until GainReward runs, so the reward is computed only once.
	/// </summary>
	private int reward = -1;

	void Awake () {
		if (!isSpecialLevel) {
			return; // do nothing
		}

		missionType = SpecialLevelSelection.missionType;
		enemiesDistance = SpecialLevelSelection.distance;
		inLevelManager = GetComponent<InLevelManager>();
		controller = GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>();

		numInScreenNewUI = controller.bulletsInfoText;
		if (numInScreenNewUI) {
			// Takes the second Image under the counter's parent; for time-based missions its
			// sprite is swapped to the clock.
			iconBulletOrClock = numInScreenNewUI.transform.parent.GetComponentsInChildren<Image>()[1];
		}

		string mission = AutoLocalizingText.GetText("Farm.SpecialMission") + "\n";
		string titleLabel = string.Empty, titleAmount = string.Empty;

		switch (missionType) {
		case MissionType.KillEveryoneInGoodTime:
			// Random.value above 0.5 picks a single enemy, otherwise a "Few" count, so each
			// outcome is about equally likely.
			numEnemies = (UnityEngine.Random.value > 0.5f ? NumEnemies.One : NumEnemies.Few);
			mission += AutoLocalizingText.GetText("Farm.TimeMission");
			titleLabel = "Time";
			titleAmount = "0.00";
			break;
		case MissionType.KillEveryoneWithFewBullets:
			numEnemies = (UnityEngine.Random.value > 0.5f ? NumEnemies.One : NumEnemies.Few);
			mission += AutoLocalizingText.GetText("Farm.BulletsMission");
			titleLabel = "Bullets Fired";
			titleAmount = "0";
			break;
		case MissionType.KillAsManyPeopleAsYouCanInTimeLimit:
			numEnemies = NumEnemies.Many;
			mission = mission + AutoLocalizingText.GetText("Farm.TimeLimitMission");
			titleLabel = "Time Limit";
			titleAmount = (string.Empty + timeLimit) + ".00";
			break;
		}

		switch (numEnemies) {
		case NumEnemies.One:
			SetOnlyThisNumberOfEnemies(1);
			mission = mission.Replace("???", AutoLocalizingText.GetText("Farm.OneEnemy"));
			break;
		case NumEnemies.Few:
			// The int overload of Random.Range excludes its upper bound, so the +1 makes the range
			// 3 to 5 inclusive.
			int desiredNumber = Random.Range(minFewEnemies, maxFewEnemies + 1);
			SetOnlyThisNumberOfEnemies(desiredNumber);
			// Replace fills every "???" at once; the second Replace only has an effect if the
			// inserted text itself holds "???", which it then fills with the count.
			mission = mission.Replace("???", AutoLocalizingText.GetText("Farm.ManyEnemies"));
			mission = mission.Replace("???", desiredNumber.ToString());
			break;
		// Many keeps every enemy placed in the scene.
		case NumEnemies.Many:
			break;
		}

		// Read after trimming, so it is the number the player actually faces; kills are later
		// counted as this value minus the children still left.
		initialNumOfEnemies = enemiesParent.childCount;
		missionPanelText.text = mission;

		// Without the newer HUD text, the code falls back to the older counter and its label.
		if (!numInScreenNewUI) {
			numInScreen.gameObject.SetActive(true);
			numInScreenLabel.text = titleLabel;
			numInScreen.text = titleAmount;
		} else {
			numInScreenNewUI.text = titleAmount;
			if (missionType != MissionType.KillEveryoneWithFewBullets) {
				iconBulletOrClock.sprite = clockSprite;
			}
		}
	}

	void Update () {
		if (!isSpecialLevel) {
			return; // do nothing
		}
		if (inLevelManager.IsPaused()) {
			return; // do nothing
		}
		// Checked before any progress, so once timeToLose is reached the timer stops advancing and
		// the mission logic below no longer runs.
		if (CheckTimeToLose(currentTime)) {
			return; // you lose
		}

		if (!end) {
			CheckUseActionCamera();
			// Time accumulates only while unpaused and before the end, so currentTime is the play
			// time that the reward uses.
			currentTime += Time.deltaTime;

			switch (missionType) {
			case MissionType.KillEveryoneInGoodTime:
				if (IsEveryoneKilled()) {
					end = true;
				}

				if (numInScreenNewUI) {
					// "#0.0" with the invariant culture gives one decimal and a dot, for example
					// 3.46 becomes "3.5".
					numInScreenNewUI.text = currentTime.ToString("#0.0", CultureInfo.InvariantCulture);
				} else {
					numInScreen.text = currentTime.ToString("#0.0", CultureInfo.InvariantCulture);
				}
				break;
			case MissionType.KillEveryoneWithFewBullets:
				if (IsEveryoneKilled()) {
					end = true;
				}
				break;
			case MissionType.KillAsManyPeopleAsYouCanInTimeLimit:
				// Clamping to the limit makes the remaining time show 0.0 instead of a negative
				// value.
				if (currentTime > timeLimit) {
					currentTime = timeLimit;
					end = true;
				}

				if (numInScreenNewUI) {
					numInScreenNewUI.text = (timeLimit - currentTime).ToString("#0.0", CultureInfo.InvariantCulture);
				} else {
					numInScreen.text = (timeLimit - currentTime).ToString("#0.0", CultureInfo.InvariantCulture);
				}
				break;
			}
		} else if (!endShown) {
			if (reward < 0) {
				GainReward();
			}

			inLevelManager.SpecialLevelEnd(true);

			string endMessage = AutoLocalizingText.GetText("Farm.End") + "\n";
			// Each Replace fills every "???" present, so the enemy count is filled before the time
			// or bullets text is appended, leaving that text's own "???" for its value.
			switch (numEnemies) {
			case NumEnemies.One:
				endMessage += AutoLocalizingText.GetText("Farm.OneEnemyKilled") + ' ';
				break;
			case NumEnemies.Few:
				endMessage += AutoLocalizingText.GetText("Farm.AllEnemiesKilled") + ' ';
				endMessage = endMessage.Replace("???", initialNumOfEnemies.ToString());
				break;
			case NumEnemies.Many:
				endMessage += AutoLocalizingText.GetText("Farm.ManyEnemiesKilled") + ' ';
				endMessage = endMessage.Replace("???", (initialNumOfEnemies - enemiesParent.childCount).ToString());
				break;
			}
			switch (missionType) {
			case MissionType.KillEveryoneInGoodTime:
				endMessage = endMessage + AutoLocalizingText.GetText("Farm.TimeUsed") + "\n";
				// Whole seconds, truncated: 8.9 s shows as 8.
				endMessage = endMessage.Replace("???", Mathf.FloorToInt(currentTime).ToString());
				break;
			case MissionType.KillEveryoneWithFewBullets:
				endMessage = endMessage + AutoLocalizingText.GetText("Farm.BulletsUsed") + "\n";
				endMessage = endMessage.Replace("???", spentBullets.ToString());
				break;
			case MissionType.KillAsManyPeopleAsYouCanInTimeLimit:
				endMessage = endMessage + AutoLocalizingText.GetText("Farm.WithinTimeLimit") + "\n";
				break;
			}
			endMessage = endMessage + AutoLocalizingText.GetText("Farm.Reward");
			// The reward is shown with separators, for example 8100 becomes "8,100".
			endMessage = endMessage.Replace("???", TextNumberFormat.NumberStringDotInThousands(reward.ToString()));
			endPanelText.text = endMessage;

			inLevelManager.rewardsMoneyText.text = TextNumberFormat.NumberStringDotInThousands(reward.ToString());

			// Keeps this block from running again on later frames.
			endShown = true;

			FlurryManager.Instance.FarmMissionFinished(true);
		}
	}

	/// <summary>
	/// Moves random children to a temporary object until numSavedEnemies remain, then destroys that
	/// object along with them. Reparenting lowers childCount at once, while Destroy only takes
	/// effect later in the frame, so the loop can end and the count read in Awake is already the
	/// trimmed one. With fewer children than asked, nothing is removed.
	/// </summary>
	private void SetOnlyThisNumberOfEnemies (int numSavedEnemies) {
		GameObject tempGameObject = new GameObject();
		while (enemiesParent.childCount > numSavedEnemies) {
			enemiesParent.GetChild(Random.Range(0, enemiesParent.childCount)).parent = tempGameObject.transform;
		}
		Destroy(tempGameObject);
	}

	/// <summary>
	/// Called from outside for each shot; it counts and displays shots only in the bullets mission.
	/// </summary>
	public void SpendBullet () {
		if (missionType == MissionType.KillEveryoneWithFewBullets) {
			spentBullets++;
			if (numInScreenNewUI) {
				numInScreenNewUI.text = spentBullets.ToString();
			} else {
				numInScreen.text = spentBullets.ToString();
			}
		}
	}

	/// <summary>
	/// Floors num to x decimals by scaling with 10^x: 3.456 with x = 2 becomes 345.6, floors to
	/// 345, then becomes 3.45.
	/// </summary>
	private float FloorToXDecimals (float num, int x) {
		num *= Mathf.Pow(10, x);
		num = Mathf.Floor(num);
		num /= Mathf.Pow(10, x);
		return num;
	}

	private bool IsEveryoneKilled () {
		return enemiesParent.childCount <= 0;
	}

	private void CheckUseActionCamera () {
		// Runs every playing frame, so once one enemy or none remains, the action camera is
		// requested on each frame.
		if (enemiesParent.childCount <= 1) {
			inLevelManager.SetUseActionCamera();
		}
	}

	/// <summary>
	/// Once the time reaches timeToLose, this ends the level through InLevelManager, shows the
	/// failure text and reports the mission as not won.
	/// </summary>
	private bool CheckTimeToLose (float currentTime) {
		if (timeToLose <= 0) {
			return false;
		}

		if (currentTime >= timeToLose) {
			inLevelManager.SpecialLevelEnd(true);
			endPanelText.text = AutoLocalizingText.GetText("Farm.Failed");
			FlurryManager.Instance.FarmMissionFinished(false);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Rates the finished mission, then adds the headshot coins for display. Example: 3 enemies
	/// killed in 8 s gives 2000 × 2.7 / 2 = 2700; it doubles to 5400 when close with more than one
	/// enemy, then × 1.5 gives 8100. With bullets, 3 enemies and 4 shots at a non-close distance
	/// give 2000 × 0.85 × 3 / 4 = 1275, then 1912. In the time limit, 6 kills give 400 × 6 = 2400,
	/// halved to 1200 when close, then 1800.
	/// </summary>
	private void GainReward () {
		switch (missionType) {
		case MissionType.KillEveryoneInGoodTime:
			reward = (int)(maxReward * (initialNumOfEnemies * 0.9f)/(currentTime / 4f));
			if (enemiesDistance == EnemiesDistance.Close && numEnemies != NumEnemies.One) {
				reward = reward * 2;
			}
			break;
		case MissionType.KillEveryoneWithFewBullets:
			reward = (int)(maxReward * 0.85f * initialNumOfEnemies / spentBullets);
			if (enemiesDistance == EnemiesDistance.Close && numEnemies != NumEnemies.One) {
				reward = reward * 2;
			}
			break;
		case MissionType.KillAsManyPeopleAsYouCanInTimeLimit:
			reward = (maxReward/5) * (initialNumOfEnemies - enemiesParent.childCount);
			if (enemiesDistance == EnemiesDistance.Close) {
				reward = reward / 2;
			}
			break;
		}
		// The final × 1.5 is truncated to int for every mission type.
		reward = (int)(reward * 1.5f);

		Data.CoinsRewardToShow = reward + inLevelManager.CoinsThanksToHeadshot;

		if (Data.CoinsRewardToShow > 0) {
			// A positive reward clears the first-mission flag, which SpecialLevelSelection reads
			// to force a far, low-health first mission.
			Data.FirstFarmMission = false;
		}
	}

	/// <summary>
	/// True once the mission goal is met; the losing path never sets it.
	/// </summary>
	public bool PlayenWins () {
		return end;
	}
}
