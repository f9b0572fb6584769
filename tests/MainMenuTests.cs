/*
 * Loads the main menu with its objects built by a sceneLoaded handler, then presses objects by
 * hierarchy path and steps frames, checking what the menu shows and what Data keeps. Open seeds
 * the unlocked levels before loading and caches the WorldsManager from the Scripts object, so
 * tests call it before reading that field. The loaded list records every scene load, which shows
 * whether a press left the menu for a mission. CollectRewards closes the reward popups in the
 * order they appear, and several tests call Restart to check what was saved to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The main menu as a player uses it: the scene built as it loads, frames stepped, buttons pressed.
public class MainMenuTests : GameTest
{
	/// <summary>
	/// Filled with each scene name as it loads. It starts empty in every test because xUnit creates
	/// a new instance per test.
	/// </summary>
	readonly List<string> loaded = new List<string>();
	/// <summary>
	/// Set by Open from the WorldsManager on the object tagged Scripts; null until Open runs.
	/// </summary>
	WorldsManager wm;

	public MainMenuTests()
	{
		// Registered in the constructor, so it is in place before any load. It records every scene
		// but builds the menu only for MainMenu.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			loaded.Add(scene.name);
			if (scene.name == "MainMenu")
				MainMenuScene.Build();
		};
	}

	void Open(params int[] unlockedLevels)
	{
		// With no arguments the saved unlocks stay as they are. Otherwise the counts are padded
		// with zeros to four worlds: Open(21, 5) stores {21, 5, 0, 0}. More than four values would
		// make a negative array size and throw.
		if (unlockedLevels.Length > 0)
			Data.GetLocalSavedData().unlokedLevelsInWorlds = unlockedLevels.Concat(new int[4 - unlockedLevels.Length]).ToArray();
		SceneManager.LoadScene("MainMenu");
		// Two frames let the load happen and the menu's scripts run before the Scripts object is
		// looked up.
		EngineHost.Step(2);
		wm = GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>();
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so Shown reports a hidden object as not shown.
	/// </summary>
	static GameObject Find(string path) { return GameObject.Find(path); }
	static bool Shown(string path) { return Find(path) != null; }
	static string TextOf(string path) { return Find(path).GetComponent<Text>().text; }

	/// <summary>
	/// One frame follows each press, so its effects are visible to the next check.
	/// </summary>
	static void Press(string path)
	{
		EngineHost.Press(Find(path));
		EngineHost.Step();
	}

	[Fact]
	public void PagingShowsEachWorldOpenOrLocked()
	{
		// World 1 is complete and world 2 has five levels unlocked, so the menu opens on world 2
		// with its map shown and world 3 locked.
		Open(21, 5);
		Assert.Equal("Desert Outpost", wm.WorldName.text);
		Assert.True(Shown("World 2/Map") && !Shown("World 1/Map") && !Shown("World 2/Lock") && Shown("World 3/Lock"));
		// World 3 has nothing unlocked, so both level arrows hide there.
		Press("NextWorld");
		Assert.Equal(new[] { "Mountain Fortress", "( Zone #3 )" }, new[] { wm.WorldName.text, wm.WorldNum.text });
		Assert.False(Shown("NextLevel") || Shown("PreviousLevel"));
		Press("PreviousWorld");
		Press("PreviousWorld");
		Assert.True(Shown("World 1/Map/Level 20") && Shown("World 1/Map/SecretMissionsDone") && Shown("NextLevel"));
		// Sixty frames let the map scroll settle back to x 0, checked to one decimal.
		EngineHost.Step(60);
		Assert.Equal(0f, wm.mapScroll.Content.anchoredPosition.x, 1);
	}

	[Fact]
	public void PickingAMissionShowsOnlyItAndItsInfo()
	{
		// With three levels unlocked, only mission 3 is drawn, and the first two level buttons
		// carry the completed stamp.
		Open(3);
		LevelsMapManager map = Find("World 1/Map").GetComponent<LevelsMapManager>();
		Assert.True(Shown("World 1/Map/Level 3") && !Shown("World 1/Map/Level 2"));
		Assert.Equal(new[] { true, true, false }, map.Levels.Take(3).Select(b => b.transform.GetChild(0).GetComponent<Image>().sprite == map.completedStamp));
		Assert.Equal(new[] { "Mission 3", "200", "600", "1" }, new[] { wm.MissionNum.text, wm.MoneyToReceive.text, wm.ExpToReceive.text, wm.EnergyCost.text });
		// Stepping back selects mission 2 and then mission 1, which costs 0 energy.
		Press("PreviousLevel");
		Assert.Equal(new[] { "Mission 2", "20", "60", "2" }, new[] { wm.MissionNum.text, wm.MoneyToReceive.text, wm.ExpToReceive.text, wm.DamageRecommendationMap.text });
		Press("PreviousLevel");
		Assert.Equal("0", wm.EnergyCost.text);
		Assert.StartsWith("A smuggler", wm.MissionInfo.text);
	}

	[Fact]
	public void StartingAMissionLoadsItsScene()
	{
		// The default selection is mission 1, which costs nothing, so the points stay at 10 after
		// W1 L1 loads.
		Open();
		Press("StartMission");
		EngineHost.Step();
		Assert.Equal(new[] { "MainMenu", "W1 L1" }, loaded);
		Assert.Equal(10, Data.CheckEnergyPoints());
	}

	[Theory]
	[InlineData("energy", "EnergyWarning")]
	[InlineData("weapon", "SelectWeaponPopUp")]
	[InlineData("damage", "WarningStartMissionWithoutRecommendations")]
	public void StartingWithoutWhatAMissionNeedsWarns(string lacking, string warning)
	{
		// Each row takes away one thing the start needs: all 10 energy spent, the KSR29 armory
		// entry pressed first, or mission 5 with its damage recommendation.
		if (lacking == "energy")
			Data.SpendEnergyPoints(10);
		Open(lacking == "damage" ? 5 : 2);
		if (lacking == "weapon")
			Press("Armory/Weapons/KSR29");
		Press("StartMission");
		EngineHost.Step(3);
		Assert.True(Shown(warning));
		// The warning replaces the mission load, so loaded holds only the menu.
		Assert.Equal(new[] { "MainMenu" }, loaded);
	}

	[Fact]
	public void StartingAnywayAfterTheWarningSpendsEnergyAndLoads()
	{
		// Start anyway on the damage warning spends mission 5's point, 10 to 9, and loads W1 L5.
		Open(5);
		Press("StartMission");
		Press("WarningStartMissionWithoutRecommendations/StartAnyway");
		EngineHost.Step();
		Assert.Equal("W1 L5", loaded.Last());
		Assert.Equal(9, Data.CheckEnergyPoints());
	}

	// A mission button outside any map: the map on the Scripts object selects its level and plays it.
	[Fact]
	public void AMissionButtonOutsideAMapPlaysItsLevel()
	{
		Open(3);
		// WorldNum 1 on the added map and LevelNum 2 on the button make the scene W1 L2, and one
		// energy point is spent.
		GameObject.FindGameObjectWithTag("Scripts").AddComponent<LevelsMapManager>().WorldNum = 1;
		LevelInfo button = SceneWiring.Object("Level 2", null, typeof(Text)).AddComponent<LevelInfo>();
		button.LevelNum = 2;
		button.OnLevelButton();
		EngineHost.Step();
		Assert.Equal("W1 L2", loaded.Last());
		Assert.Equal(9, Data.CheckEnergyPoints());
	}

	[Theory]
	[InlineData(21, 0, true)]
	[InlineData(5, 0, false)]
	[InlineData(21, 200, false)]
	public void ATopSecretMissionAppearsOnceItsWorldIsDone(int unlocked, int coinsPending, bool shown)
	{
		// Marking the farm tutorial as shown keeps its hint out of these checks. The secret
		// mission and its warning appear only with all 21 levels done and no coins pending, and
		// secret 2 never shows.
		Data.FarmTutorialShown = true;
		Data.CoinsRewardToShow = coinsPending;
		Open(unlocked);
		Assert.Equal(shown, Shown("World 1/Map/Secret 1") && Shown("WarningTopSecretMissionAvailable"));
		Assert.False(Shown("World 1/Map/Secret 2"));
	}

	[Fact]
	public void ATopSecretMissionStartsFromItsWindow()
	{
		Data.FarmTutorialShown = true;
		Open(21);
		// The secret mission costs 2 energy, so 10 becomes 8 once W1 Secret1 loads. The start
		// passes through the damage warning and then the special missions window.
		Press("WarningTopSecretMissionAvailable/Close");
		Press("World 1/Map/Secret 1");
		Assert.Equal(new[] { "Top secret", "2" }, new[] { wm.MissionNum.text, wm.EnergyCost.text });
		Press("StartMission");
		Press("WarningStartMissionWithoutRecommendations/StartAnyway");
		Assert.Equal("Start", TextOf("SpecialMissionsWindowButton/Text"));
		Press("SpecialMissionsWindowButton");
		EngineHost.Step();
		Assert.Equal("W1 Secret1", loaded.Last());
		Assert.Equal(8, Data.CheckEnergyPoints());
	}

	[Fact]
	public void AFarmMissionRollsStartsItsCooldownAndLoads()
	{
		Data.FarmTutorialShown = true;
		Open();
		// Opening the farm shows a hidden reward and the clock at OK!, and schedules exactly one
		// notification 30 minutes ahead.
		Press("World 1/Map/Farm");
		Assert.Equal(new[] { "Special mission", "?????", "OK!" }, new[] { wm.MissionNum.text, wm.MoneyToReceive.text, TextOf("World 1/Map/Farm/waitingClock") });
		Assert.Equal(TimeSpan.FromMinutes(30), NotificationManager.Pending.Single().Delay);
		Press("StartMission");
		EngineHost.Step();
		Assert.Equal("W1 SL Far", loaded.Last());
		Assert.Equal(9, Data.CheckEnergyPoints());
	}

	[Fact]
	public void AFarmCooldownIsSkippedWithARewardedVideo()
	{
		Data.FarmTutorialShown = true;
		// A special mission started 10 minutes ago leaves 20 minutes of the 30-minute cooldown,
		// which the clock shows as 19:59.
		Data.SetLastSpecialMissionTime(DateTime.UtcNow.AddMinutes(-10));
		Application.platform = RuntimePlatform.Android;
		Open(3);
		Assert.Equal("19:59", TextOf("World 1/Map/Farm/waitingClock"));
		Press("World 1/Map/Farm");
		// The video clears the cooldown: the farm mission is selected and its scene loads while
		// one notification stays pending.
		Press("WaitingWarningNewUI/WatchAd");
		EngineHost.Step(5);
		Assert.Equal("Special mission", wm.MissionNum.text);
		Assert.Equal(756634, NotificationManager.Pending.Single().Id);
		Press("StartMission");
		EngineHost.Step();
		Assert.Equal("W1 SL Far", loaded.Last());
	}

	// Each reward popup, in the order it shows, until the rewards are all stored.
	List<string> CollectRewards()
	{
		// Each round waits until either the coins are stored or some panel is shown. The && ends
		// the loop on a timeout even if coins are still pending.
		var seen = new List<string>();
		string[] panels = { "CoinsRewardPanel", "ExpRewardPanel", "LevelUpRewardPanel", "WarningNewWorldAvailable", "RateUsWarning" };
		while (EngineHost.StepUntil(() => Data.CoinsRewardToShow == 0 || panels.Any(Shown), 10) && Data.CoinsRewardToShow != 0)
		{
			// The first shown panel in array order is taken. For the coins panel its text, such as
			// +200, is recorded instead of its name.
			string open = panels.First(Shown);
			seen.Add(open == "CoinsRewardPanel" ? TextOf("CoinsRewardPanel/Text") : open);
			Press(open + "/Close");
		}
		return seen;
	}

	[Fact]
	public void ComingBackFromAMissionShowsItsRewards()
	{
		// Pending coins and experience, a new world flag and one secret passed give four popups.
		// No level-up panel appears, because 600 experience stays below a level.
		Data.CoinsRewardToShow = 200;
		Data.ExpRewardToShow = 600;
		Data.ShowNewWorldUnlockedNum = 1;
		Data.NumSecretMissionsPassedInCurrentWorld = 1;
		int coins = Data.Coins;
		Open(21, 1);
		Assert.Equal(new[] { "+200", "ExpRewardPanel", "WarningNewWorldAvailable", "RateUsWarning" }, CollectRewards());
		EngineHost.Step(120);
		Assert.Equal((coins + 200).ToString(), wm.GetComponent<ShopInterfaceScript>().CoinsText.text);
		Assert.Equal(600, Data.GetPlayerLevel().leftoverExp);
		Assert.True(Data.FirstRateUsShown);
	}

	[Theory]
	[InlineData(1000, 0)]
	[InlineData(2500, 1)]
	[InlineData(3001, 2)]
	public void ALevelUpPaysOnceAndRefillsEnergy(int exp, int levelUps)
	{
		// Worked row: 2500 experience is one level up, so coins rise by 100 + 500, diamonds by 10,
		// energy refills from 7 to 10 and the level becomes 2. 1000 gives no level up and leaves 7
		// energy; 3001 gives two level ups.
		Data.SpendEnergyPoints(3);
		Data.CoinsRewardToShow = 100;
		Data.ExpRewardToShow = exp;
		int coins = Data.Coins, diamonds = Data.Diamonds;
		Open();
		Assert.Equal(levelUps, CollectRewards().Count(p => p == "LevelUpRewardPanel"));
		EngineHost.Step(120);
		Assert.Equal(new[] { coins + 100 + 500 * levelUps, diamonds + 10 * levelUps, levelUps > 0 ? 10 : 7, 1 + levelUps },
			new[] { Data.Coins, Data.Diamonds, Data.CheckEnergyPoints(), Data.GetPlayerLevel().level });
		Assert.Equal("Level " + (1 + levelUps), TextOf("LevelBar/LevelText"));
	}

	[Fact]
	public void TheEnergyBarCountsDownToTheNextPoint()
	{
		// With two points spent the bar reads 8/10, and after the steps the clock reads 13:59 to
		// the next point.
		Data.SpendEnergyPoints(2);
		Open();
		Assert.Equal("8/10", TextOf("EnergyBar/energyText"));
		EngineHost.Step(60, 1f);
		Assert.Equal("13:59", TextOf("EnergyBar/waitingTimeText"));
		// Half an hour away from the app: back in it, the points recovered meanwhile show.
		EngineHost.ApplicationPause(true);
		Data.GetLocalSavedData().lastEnergyPointRecoveredTime -= TimeSpan.FromMinutes(30);
		EngineHost.ApplicationPause(false);
		EngineHost.Step();
		Assert.Equal(new[] { "10/10", "FULL" }, new[] { TextOf("EnergyBar/energyText"), TextOf("EnergyBar/waitingTimeText") });
	}

	[Fact]
	public void DailyDiamondsAreTakenOnceADay()
	{
		int diamonds = Data.Diamonds;
		Open();
		// Claiming adds 10 diamonds, schedules one notification a day ahead and starts a clock
		// just under 24 hours. When the menu is reopened, the button stays disabled and TakeMe
		// stays hidden.
		Press("FreeDiamonds/ErBoton");
		EngineHost.Step(90);
		Assert.Equal((diamonds + 10).ToString(), TextOf("DiamondsText"));
		Assert.Equal(TimeSpan.FromDays(1), NotificationManager.Pending.Single().Delay);
		Assert.StartsWith("23:59:5", TextOf("FreeDiamonds/waitingClock"));
		Open();
		Assert.False(Find("FreeDiamonds/ErBoton").GetComponent<Button>().interactable);
		Assert.False(Shown("FreeDiamonds/TakeMe"));
	}

	[Fact]
	public void TheBackKeyClosesTheNewestWindowThenAsksToQuit()
	{
		// The first Escape closes the damage warning that Start opened. Only the second, with no
		// window open, brings up the quit screen.
		Open(5);
		Press("StartMission");
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.False(Shown("WarningStartMissionWithoutRecommendations") || Shown("QuitScreen"));
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(Shown("QuitScreen"));
	}

	// Back from world 1's last mission: the farm hint, world 1's farm and, once the rewards are closed, top secret 1.
	[Theory]
	[InlineData(21, true)]
	[InlineData(20, false)]
	public void FinishingWorld1ShowsTheFarmTutorialThenTheTopSecretMission(int unlocked, bool done)
	{
		// With 21 unlocked, the farm hint shows on the first visit only, and secret 1 appears
		// after the pending coins are collected. After Restart, the farm and secret 1 still show.
		// With 20 unlocked, none of them shows.
		Data.CoinsRewardToShow = 200;
		Open(unlocked);
		Assert.Equal(new[] { done, done, false }, new[] { Shown("FarmMissionHint"), Shown("World 1/Map/Farm"), Shown("World 1/Map/Secret 1") });
		CollectRewards();
		Assert.Equal(done, Shown("World 1/Map/Secret 1"));
		Restart();
		Open();
		Assert.Equal(new[] { false, done, done }, new[] { Shown("FarmMissionHint"), Shown("World 1/Map/Farm"), Shown("World 1/Map/Secret 1") });
	}

	[Fact]
	public void TheCoinsVideoDoublesTheRewardOnce()
	{
		// Pressing double twice still turns 300 into +600, so the doubling happens only once, and
		// after Restart the 600 coins are on disk. The canvas blocker must not be up before the
		// panel.
		Application.platform = RuntimePlatform.Android;
		Data.CoinsRewardToShow = 300;
		Open();
		Assert.False(Shown("HeyzapManager/CanvasBlocker"));
		Assert.True(EngineHost.StepUntil(() => Shown("CoinsRewardPanel"), 2f));
		for (int i = 0; i < 2; i++)
		{
			Press("CoinsRewardPanel/DoubleReward");
			EngineHost.Step(3);
		}
		Assert.Equal("+600", TextOf("CoinsRewardPanel/Text"));
		CollectRewards();
		Restart();
		Assert.Equal(600, Data.Coins);
	}

	[Fact]
	public void OptionsTurnMusicEffectsAndNotificationsOffForGood()
	{
		// Each option is pressed once. After Restart the music is still stopped and effects are
		// still off, and starting a mission spends a point but schedules no notification.
		Open(2);
		Press("OptionsButton");
		foreach (string option in new[] { "Music", "Effects", "Notifications" })
			Press("OptionsPanel/" + option);
		Assert.False(Find("Music").GetComponent<AudioSource>().isPlaying);
		Restart();
		Open();
		Assert.False(Find("Music").GetComponent<AudioSource>().isPlaying || Data.FxOn);
		Press("StartMission");
		Assert.Equal(9, Data.CheckEnergyPoints());
		Assert.Empty(NotificationManager.Pending);
	}
}
