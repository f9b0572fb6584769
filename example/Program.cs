using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays Unity's part for the game's scripts on the stand-in engine. It loads the splash scene, builds each
// scene the game loads, and presses what a player presses: the intro's guided shot and title, world 1 mission 1 on the
// map, the first mission's tutorial, aim, zoom, hold breath and shoot until the mission is won, next, and the rewards on
// the map. It prints what the game's own Texts show, and at the end what the save holds.
public static class Program
{
	public static int Main()
	{
		Scenes.BuildOnLoad();
		SceneManager.LoadScene("Splash");
		Expect(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "Intro", 10f), "the splash opens the intro");
		WatchIntro();
		Expect(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f), "the intro's title opens the main menu");
		EngineHost.Step(2);

		WorldsManager map = GameObject.FindGameObjectWithTag("Scripts").GetComponent<WorldsManager>();
		Print("Map", map.WorldName, map.MissionNum, map.MissionInfo, map.MoneyToReceive, map.ExpToReceive, map.EnergyCost);
		Press("StartMission");
		Expect(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "W1 L1", 5f), "the mission W1 L1 loads");
		PlayFirstMission();

		Press("VictoryPanel/NextButton");
		Expect(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f), "next goes back to the map");
		EngineHost.Step(2);
		CollectRewards();

		Data.PlayerLevelInfo level = Data.GetPlayerLevel();
		Console.WriteLine("Saved: coins {0}, diamonds {1}, level {2} with {3}/{4} experience, levels open in world 1: {5}", Data.Coins,
			Data.Diamonds, level.level, level.leftoverExp, level.neededExpToLevelUp, Data.GetNumUnlockedLevelsInWorld(1));
		return 0;
	}

	static void PlayFirstMission()
	{
		Button start = Find("StartButton").GetComponent<Button>();
		Expect(EngineHost.StepUntil(() => start.interactable, 10f), "the mission can be started");
		Print("Mission", Find("MissionPanel").GetComponentsInChildren<Text>(true));
		AudioSource ambient = Find("Ambient").GetComponent<AudioSource>();
		Console.WriteLine("Weather: {0}, ambient {1} {2}", Find("Atmosphere").GetComponent<Atmosphere>().weather, ambient.clip.name, ambient.isPlaying ? "playing" : "stopped");
		Press("StartButton");
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Slider zoom = Find("ZoomSlider").GetComponent<Slider>();
		Tutorial("TutorialLookAround", () => { Finger.Drag(500f, 0f); Finger.Drag(500f, 0f); Finger.Drag(500f, 0f); });
		Tutorial("TutorialZoom", () => zoom.value = zoom.maxValue);
		Tutorial("TutorialHoldBreath", () => Press("HoldBreathButton"));
		GameObject target = GameObject.Find("Target");
		for (int shot = 0; shot < 10 && !Find("VictoryPanel").activeSelf; shot++)
		{
			zoom.value = zoom.minValue;
			EngineHost.Step();
			Finger.AimAt(player, target.transform.Find("Head").position);
			zoom.value = zoom.maxValue;
			Press("HoldBreathButton");
			EngineHost.Step(15);
			Print("Aim", Find("DistanceText").GetComponent<Text>());
			Press("ShootButton");
			Print("Shot", Find("BulletsText").GetComponent<Text>());
			Console.WriteLine("Bullet time: {0}, ambient volume {1}", Find("ActionCamera").GetComponent<Camera>().enabled ? "on" : "off", ambient.volume);
			EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 15f);
		}
		Expect(Find("VictoryPanel").activeSelf, "the mission is won");
		EngineHost.Step(5);
		Print("Victory", Find("UI").GetComponentsInChildren<Text>());
	}

	// The intro as a first-time player watches it: the Animator's part, seven clips each ending with its FadeTransition
	// event, flashes the cutscene through its steps; then the guided shot and a tap on the title.
	static void WatchIntro()
	{
		SpecialIntroCamera intro = Find("IntroCamera").GetComponent<SpecialIntroCamera>();
		for (int step = 0; step < 7; step++)
		{
			EngineHost.Step(40);
			intro.SendMessage("FadeTransition");
		}
		Button shoot = Find("ShootButton").GetComponent<Button>();
		Expect(EngineHost.StepUntil(() => shoot.isActiveAndEnabled, 10f), "the intro's shoot button wakes up");
		Press("ShootButton");
		Text distance = Find("HeadshotAnim/Distance").GetComponent<Text>();
		Expect(EngineHost.StepUntil(() => distance.text != "", 30f), "the intro's shot hits");
		Print("Intro shot", Find("HeadshotAnim").GetComponentsInChildren<Text>());
		Expect(EngineHost.StepUntil(() => intro.tap.color.a >= 1f, 30f), "the intro's title shows");
		Print("Intro title", intro.tap);
		EngineHost.Step(30);
		EngineHost.PressButton("Fire1");
	}

	// A tutorial step: its panel's "try it", what it asks, then "next" on the nice-job panel.
	static void Tutorial(string panel, Action doIt)
	{
		Expect(EngineHost.StepUntil(() => Find(panel).activeSelf, 5f), panel + " shows");
		Press(panel + "/TryItButton");
		doIt();
		Expect(EngineHost.StepUntil(() => Find("NiceJobPanel").activeSelf, 5f), panel + " is done");
		Press("NiceJobPanel/NextButton");
	}

	// Back on the map: each reward panel counts up, then the player closes it.
	static void CollectRewards()
	{
		string[] panels = { "CoinsRewardPanel", "ExpRewardPanel", "LevelUpRewardPanel", "WarningNewWorldAvailable", "RateUsWarning" };
		while (EngineHost.StepUntil(() => panels.Any(p => Find(p).activeInHierarchy), 5f))
		{
			GameObject panel = Find(panels.First(p => Find(p).activeInHierarchy));
			EngineHost.Step(90);
			Print("Reward", panel.GetComponentsInChildren<Text>());
			Press(panel.name + "/Close");
		}
	}

	// An object of the active scene by name or path, shown or hidden.
	static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		Transform found = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Transform>(true))
			.FirstOrDefault(t => t.name == parts[0]);
		for (int i = 1; found != null && i < parts.Length; i++)
			found = found.Find(parts[i]);
		if (found == null)
			throw new InvalidOperationException("No " + path + " in " + SceneManager.GetActiveScene().name);
		return found.gameObject;
	}

	static void Press(string path)
	{
		EngineHost.Press(Find(path));
		EngineHost.Step();
	}

	static void Print(string what, params Text[] texts)
	{
		string shown = string.Join(" | ", texts.Where(t => t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text.Replace("\n", " ")));
		Console.WriteLine(what + ": " + shown);
	}

	static void Expect(bool happened, string what)
	{
		if (!happened)
			throw new InvalidOperationException("Expected: " + what);
	}
}
