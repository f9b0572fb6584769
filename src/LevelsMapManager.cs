/*
 * Controls one world's map: shows a single level button at a time, pages through the unlocked
 * levels and selects the shown one through LevelInfo.SelectThisLevel. Initialize runs once, either
 * from Start or lazily from GetCurrentLevel, and works out the unlocked count and the starting
 * level from Data and the LevelInfo static fields. It also hosts the recommendation and energy
 * panels that LevelInfo calls, and asks each top-secret button whether it should be visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelsMapManager : MonoBehaviour {
	public int WorldNum;
    public Button[] Levels;
	public Button[] TopSecretMissions;
    public Button SpecialMissionButton;
    public GameObject RecommendationsPanel;
    public Text RecommendationsText;
	public PopUp EnergyWarning;
	int unlockedLevels;
	bool initialized;
	public AudioClip levelButtonSound;
	public Sprite completedStamp;
	/// <summary>
	/// A 1-based index into Levels, which stays -1 until Initialize sets it.
	/// </summary>
	int activeLevel = -1;
	// Use this for initialization
	void Start () {
		Initialize ();
	}
	void Initialize() {
		if(initialized) {
			return;
		}
		initialized=true;
		InLevelManager.WorldName = SceneManager.GetActiveScene().name;
		// Scenes with WorldNum 0 or below only record the scene name and leave activeLevel at -1.
		if(WorldNum <= 0) {
			return;
		}
		int numLevels = Data.GetNumUnlockedLevelsInWorld (WorldNum);
		unlockedLevels = numLevels;
		// For a fully completed world, one fewer level is counted: 11 reported becomes 10.
		if(Data.GetIfWorldHasBeenFullyCompleted(WorldNum)) {
			unlockedLevels--;
		}
		activeLevel = unlockedLevels;
		if(LevelInfo.ActiveLevelNum > 0 && LevelInfo.ActiveWorldNum == WorldNum) {
			activeLevel = LevelInfo.ActiveLevelNum;
		}
        if (LevelInfo.ActiveLevelNum > 0)
        {
            if (WorldNum == LevelInfo.ActiveWorldNum)
            {
                activeLevel = LevelInfo.ActiveLevelNum;
            }
        } else {
            LevelInfo.ActiveWorldNum = Data.GetNumUnlockedWorlds();
            if (WorldNum == LevelInfo.ActiveWorldNum)
            {
                LevelInfo.ActiveLevelNum = unlockedLevels;
            }
        }
		for(int i = 0; i < Levels.Length; i++) {
			Levels[i].gameObject.SetActive(i + 1 == activeLevel);
			// With numLevels 4, buttons 1 to 3 get the completed stamp.
			if(i + 1 < numLevels) {
				Levels[i].transform.GetChild(0).GetComponent<Image>().sprite = completedStamp;
			}
		}
		if(LevelInfo.ActiveWorldNum == WorldNum && unlockedLevels > 0) {
			SelectCurrentLevel();
		}
	}
    public void ShowRecommendationsPanel(string TextToShow) {
		RecommendationsText.text = TextToShow;
        RecommendationsPanel.SetActive(true);
    }
	public void DeactivateSomething(GameObject something) {
		something.gameObject.SetActive(false);
	}
	public void ShowEnergyWarning() {
		EnergyWarning.PopItUp();
	}
	public void NextLevelButton() {
		// Keeps activeLevel within 1 to unlockedLevels, and each step reselects the newly shown
		// level.
		if(activeLevel >= unlockedLevels) {
			return;
		}
		Levels[activeLevel - 1].gameObject.SetActive(false);
		activeLevel++;
		Levels[activeLevel - 1].gameObject.SetActive(true);
		SelectCurrentLevel();
	}
	public void PreviousLevelButton() {
		if(activeLevel <= 1) {
			return;
		}
		Levels[activeLevel - 1].gameObject.SetActive(false);
		activeLevel--;
		Levels[activeLevel - 1].gameObject.SetActive(true);
		SelectCurrentLevel();
	}
	public void SelectCurrentLevel() {
		GetCurrentLevel().SelectThisLevel();
	}
	public LevelInfo GetCurrentLevel() {
		// Covers calls that arrive before Start has run.
		if(activeLevel < 0) {
			Initialize();
		}
		return Levels[activeLevel - 1].GetComponent<LevelInfo>();
	}
	public bool CheckTopSecretMissionsInWorld() {
		bool someMissionPopped = false;
		// Every button is checked without stopping early, because each call also hides or shows
		// its own button.
		foreach(Button t in TopSecretMissions) {
			if(t.GetComponent<LevelInfo>().CheckIfVisibleTopSecretMission(this, Data.GetIfWorldHasBeenFullyCompleted(WorldNum))) {
				someMissionPopped = true;
			}
		}
		return someMissionPopped;
	}
}
