/*
 * Shows the player's level and experience progress in one of two layouts: a Slider with a level
 * Text when FillBar is unassigned, otherwise an Image fill with level and exp texts. FillSlowly
 * queues experience that Update feeds into the slider at fillSpeed per second, rolling over into
 * new levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpInfo : MonoBehaviour {
	Text showLevel;
	Slider levelUpBar;
	public Image FillBar;
	public Text LevelText;
	public Text ExpText;
	public Text InGameShowLevel;
	public GameObject LevelUpWarning;
	int currentLevel = 1;
	float expToFill = -1;
	int fillSpeed = 150;
	void Awake() {
		Data.PlayerLevelInfo playerLevelInfo = Data.GetPlayerLevel();
		if(InGameShowLevel) {
			showLevel = InGameShowLevel;
		}
		if(FillBar == null) {
			if(showLevel == null) {
				showLevel = GetComponentInChildren<Text>();
			}
			levelUpBar = GetComponentInChildren<Slider>();
			showLevel.text = AutoLocalizingText.GetText("Home.Level") + " " + playerLevelInfo.level;
			levelUpBar.maxValue = playerLevelInfo.neededExpToLevelUp;
			levelUpBar.value = playerLevelInfo.leftoverExp;
		} else {
			FillUIData(playerLevelInfo);
		}
		currentLevel = playerLevelInfo.level;
	}
	void Update() {
		if(expToFill > 0) {
			float amount = Time.deltaTime * fillSpeed;
			if(amount > expToFill) {
				amount = expToFill;
			}
			expToFill -= amount;
			// Rollover example: maxValue 1000, value 950, amount 80. The first 50 fill the bar,
			// maxValue grows by IncrementOfNeededExp, value becomes 30, and the level text goes up
			// by one. This path uses levelUpBar and InGameShowLevel, so it needs the Slider
			// layout.
			if((levelUpBar.maxValue - levelUpBar.value) > amount) {
				levelUpBar.value += amount;
			} else {
				amount -= levelUpBar.maxValue - levelUpBar.value;
				levelUpBar.maxValue += Data.IncrementOfNeededExp;
				levelUpBar.value = amount;
				InGameShowLevel.text = AutoLocalizingText.GetText("Home.Level") + " " + ++currentLevel;
				if(LevelUpWarning) {
					LevelUpWarning.SetActive(true);
				}
			}
		}
	}
	public void FillSlowly(int expPoints) {
		expToFill = expPoints;
	}
	public void FillUIData(Data.PlayerLevelInfo levelInfo) {
			// Float division, so 250 of 1000 gives 0.25 rather than 0.
			FillBar.fillAmount = levelInfo.leftoverExp / (float)levelInfo.neededExpToLevelUp;
			LevelText.text = AutoLocalizingText.GetText("Home.Level") + " " + levelInfo.level;
			ExpText.text = TextNumberFormat.NumberStringDotInThousands(((int)levelInfo.leftoverExp).ToString()) + '/' + TextNumberFormat.NumberStringDotInThousands(levelInfo.neededExpToLevelUp.ToString());
	}
}
