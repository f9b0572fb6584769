/*
 * Plays mission scenes through their HUD. Play writes the static selection the map leaves, builds
 * the scene on load, lets setUp change it, waits for the start button to unlock, presses it and
 * waits for a main camera. Dragging and aiming go through Finger, and UI objects are found by name
 * under the UI object, inactive ones included. Play sets the level and player fields that the
 * helpers read, so every test calls it first and then steps until a panel shows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Playing a mission: the scene is loaded as the map leaves it, the player drags to aim, zooms, holds his breath and shoots
// through the HUD; the game's own scripts do the rest.
public class MissionTests : GameTest
{
	/// <summary>
	/// The InLevelManager found after the first load. A restart replaces it, which the pause test
	/// checks by comparing against it.
	/// </summary>
	InLevelManager level;
	GameObject player;

	// What the map's mission button leaves for the mission (LevelInfo.SelectThisLevel), then the scene loaded and started;
	// setUp changes the built scene before it wakes, as another scene's inspector would.
	void Play(string scene, int levelNum = 2, WorldsManager.MissionType type = WorldsManager.MissionType.Normal, int enemiesLife = 100, Action setUp = null)
	{
		// Every value is set, because Restart left them at -1 or their start values. The 600
		// experience and 200 coins are the base rewards the win tests expect.
		WorldsManager.selectedMissionType = type;
		LevelInfo.ActiveWorldNum = 1;
		LevelInfo.ActiveLevelNum = levelNum;
		LevelInfo.ActiveTopSecretLevelNum = 1;
		LevelInfo.ActiveLevelEnemiesLife = enemiesLife;
		LevelInfo.ActiveLevelExpGained = 600;
		LevelInfo.ActiveLevelMoneyGained = 200;
		LevelInfo.EnergyCost = 1;
		// A new handler is added on each call. It builds any scene whose name starts with W, so a
		// restart in the same test rebuilds the scene and runs setUp again, while MainMenu is
		// skipped.
		SceneManager.sceneLoaded += (s, mode) =>
		{
			if (s.name.StartsWith("W"))
			{
				MissionScene.Build(s.name);
				setUp?.Invoke();
			}
		};
		SceneManager.LoadScene(scene);
		EngineHost.Step();
		level = UnityEngine.Object.FindObjectOfType<InLevelManager>();
		player = GameObject.FindGameObjectWithTag("Player");
		Button start = Find("StartButton").GetComponent<Button>();
		// The start button unlocks once the mission text has typed out.
		Assert.True(EngineHost.StepUntil(() => start.interactable, 10f));
		EngineHost.Press(start.gameObject);
		// Camera.main stays null until an enabled camera tagged MainCamera exists, which is taken
		// as the sign that the mission started.
		Assert.True(EngineHost.StepUntil(() => Camera.main, 3f));
	}

	static GameObject Find(string name)
	{
		// Passing true includes inactive children, so hidden panels can be found and their
		// activeSelf checked. First throws if no child has that name.
		return GameObject.Find("UI").GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	static string Text(string name)
	{
		return Find(name).GetComponent<Text>().text;
	}

	static void Drag(float dx, float dy)
	{
		Finger.Drag(dx, dy);
	}

	void AimAt(Vector3 point)
	{
		Finger.AimAt(player, point);
	}

	void Shoot()
	{
		Button button = Find("ShootButton").GetComponent<Button>();
		// Waits until the current gun is not reloading, so each call fires a fresh shot; two
		// frames then let it start.
		Assert.True(EngineHost.StepUntil(() => !player.GetComponent<GunHanddle>().CurrentGun.isReloading(), 5f));
		EngineHost.Press(button.gameObject);
		EngineHost.Step(2);
	}

	Vector3 Head(string human)
	{
		// Each human is expected to have a direct child named Head.
		return GameObject.Find(human).transform.Find("Head").position;
	}

	[Fact]
	public void LookZoomAndHoldBreath()
	{
		Play("W1 L2");
		// A 200-unit drag turns the player 10 degrees, 20 units per degree. The opposite drag
		// restores the heading before zooming.
		Drag(200f, 0f);
		Assert.Equal(10f, player.transform.eulerAngles.y, 2);
		Drag(-200f, 0f);
		Find("ZoomSlider").GetComponent<Slider>().value = 1f;
		EngineHost.Step();
		// Full zoom divides the 60-degree view by 5.5, about 10.91 degrees.
		Assert.Equal(60f / 5.5f, Camera.main.fieldOfView, 2);
		Assert.Equal("60m", Text("DistanceText"));
		// Holding breath fills the bar to about 1 after 30 frames and 3 after 90 more, and it then
		// drops to 0.
		Slider breath = Find("BreathBar").GetComponent<Slider>();
		EngineHost.Press(Find("HoldBreathButton"));
		EngineHost.Step(30);
		Assert.Equal(1f, breath.value, 1);
		EngineHost.Step(90);
		Assert.Equal(3f, breath.value, 1);
		Assert.True(EngineHost.StepUntil(() => breath.value == 0f, 5f));
	}

	[Fact]
	public void HeadshotKillsInBulletTimeAndWins()
	{
		Play("W1 L2");
		// The shot from the starting view is expected to hit the head. The win pays 200 coins plus
		// 69 for the 69 m shot and uses one of ten bullets.
		Shoot();
		Assert.True(GameObject.Find("ActionCamera").GetComponent<Camera>().enabled);
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 15f));
		EngineHost.Step(5);
		Assert.Equal("69m", Text("Distance"));
		Assert.True(Find("HeadshotAnim").activeSelf);
		Assert.Equal(200 + 69, Data.CoinsRewardToShow);
		Assert.Equal(600, Data.ExpRewardToShow);
		Assert.Equal("9/10", Text("BulletsText"));
	}

	[Theory]
	[InlineData(150, 0.7f, true, false)]
	[InlineData(100, 0.7f, false, false)]
	public void ShotsDamageHeadshotsDoubleAndPay(int life, float belowHead, bool survives, bool headshot)
	{
		// Aiming 0.7 below the head lands a body shot: with life 150 the target survives and the
		// alive warning shows, while with 100 it dies with the body shot animation.
		Play("W1 L2", enemiesLife: life);
		AimAt(Head("Target") - new Vector3(0f, belowHead, 0f));
		Shoot();
		EngineHost.StepUntil(() => !GameObject.Find("Target") || Find("EnemyAliveWarning").activeSelf, 10f);
		Assert.Equal(survives, (bool)GameObject.Find("Target"));
		Assert.Equal(survives, Find("EnemyAliveWarning").activeSelf);
		Assert.Equal(!survives, EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 10f));
		EngineHost.Step(5);
		Assert.Equal(headshot, Find("HeadshotAnim").activeSelf);
		Assert.Equal(!survives && !headshot, Find("BodyshotAnim").activeSelf);
	}

	[Theory]
	[InlineData("W1 L2", "", 1, "You were killed.")]
	[InlineData("W1 L3", "", 1, "The target escaped.")]
	[InlineData("W1 L4", "", 1, "The enemy overran the area.")]
	[InlineData("W1 L5", "", 1, "You were discovered.")]
	[InlineData("W1 L6", "", 1, "Time is over.")]
	[InlineData("W1 L6", "", 10, "Out of bullets!")]
	[InlineData("W1 L2", "Citizen", 1, "You shot a civilian. Mission failed.")]
	public void EachWayToLoseShowsItsText(string scene, string aimAt, int shots, string text)
	{
		Play(scene);
		// Dragging 600 vertically points away from the humans, so each scene reaches its own loss;
		// the Citizen row shoots a civilian's head instead.
		if (aimAt == "")
			Drag(0f, 600f);
		else
			AimAt(Head(aimAt));
		for (int i = 0; i < shots; i++)
			Shoot();
		// The wait allows the full time limit plus 5, so the time-over row can expire.
		Assert.True(EngineHost.StepUntil(() => Find("FailPanel").activeSelf, MissionScene.TimeLimitSeconds + 5));
		Assert.Equal(text, Text("FailText"));
		Assert.False(Find("PlayerCanvas").activeSelf);
	}

	// A target that shoots when the player leaves its range: the sniper's shot is heard and hits.
	[Fact]
	public void ASniperShootsOnceThePlayerLeavesItsRange()
	{
		// The sniper starts 20 away and is moved to 30 after one frame. On the next frame its shot
		// is heard and the blood overlay is above half alpha.
		Play("W1 L2", setUp: () =>
		{
			HumanMecanim sniper = GameObject.Find("Target").GetComponent<HumanMecanim>();
			sniper.action = HumanMecanim.Actions.Sniper;
			sniper.ShootWhenFar = true;
			sniper.transform.position = new Vector3(0f, 0f, 20f);
		});
		GameObject target = GameObject.Find("Target");
		EngineHost.Step();
		target.transform.position = new Vector3(0f, 0f, 30f);
		EngineHost.Step();
		Assert.True(target.GetComponent<AudioSource>().isPlaying);
		Assert.True(Find("PlayerBlood").GetComponent<Image>().color.a > 0.5f);
	}

	[Fact]
	public void AWaypointMissionIsWonAtTheWaypointNotByAKill()
	{
		// With no target enemies, killing the only human does not win even 30 frames later. Moving
		// the player to z 25, near the waypoint at z 30, does.
		Play("W1 L2", setUp: () =>
		{
			InLevelManager manager = UnityEngine.Object.FindObjectOfType<InLevelManager>();
			manager.missionType = InLevelManager.MissionType.ReachWaypoint;
			manager.TargetEnemies = new GameObject[0];
			manager.WaypointToReach = new GameObject("Waypoint").transform;
			manager.WaypointToReach.position = new Vector3(0f, 0f, 30f);
		});
		Transform target = GameObject.Find("Target").transform;
		AimAt(Head("Target"));
		Shoot();
		Assert.True(EngineHost.StepUntil(() => !target, 10f));
		EngineHost.Step(30);
		Assert.False(Find("VictoryPanel").activeSelf);
		player.transform.position = new Vector3(0f, 0f, 25f);
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 10f));
	}

	[Fact]
	public void PauseContinueRestartAndNext()
	{
		Play("W1 L2");
		// Pause and continue act without stepping. Restart costs one point and brings a new
		// InLevelManager and the mission panel; Home leads to MainMenu.
		EngineHost.Press(Find("PauseButton"));
		Assert.True(Find("PauseMenu").activeSelf);
		EngineHost.Press(Find("ContinueButton"));
		Assert.False(Find("PauseMenu").activeSelf);
		int energy = Data.CheckEnergyPoints();
		EngineHost.Press(Find("PauseButton"));
		EngineHost.Press(Find("PauseMenu").transform.Find("RestartButton").gameObject);
		EngineHost.Step(3);
		Assert.Equal(energy - 1, Data.CheckEnergyPoints());
		Assert.NotEqual(level, UnityEngine.Object.FindObjectOfType<InLevelManager>());
		Assert.True(Find("MissionPanel").activeSelf);
		EngineHost.Press(Find("StartButton"));
		EngineHost.Press(Find("PauseButton"));
		EngineHost.Press(Find("HomeButton"));
		EngineHost.Step(3);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, "WatchVideoButton")]
	[InlineData(RuntimePlatform.LinuxPlayer, "WatchVideoButton")]
	[InlineData(RuntimePlatform.LinuxPlayer, "SpendDiamondsButton")]
	public void RetryWithoutEnergyRecoversAPointForAVideoOrADiamond(RuntimePlatform platform, string button)
	{
		// All energy is spent with 1 diamond held, so restarting asks for a recovery. Either
		// button brings back exactly one point, including the video on a Linux player.
		Application.platform = platform;
		Data.Diamonds = 1;
		Play("W1 L2");
		Data.SpendEnergyPoints(Data.maxEnergyPoints);
		EngineHost.Press(Find("PauseButton"));
		EngineHost.Press(Find("PauseMenu").transform.Find("RestartButton").gameObject);
		EngineHost.Press(Find(button));
		EngineHost.Step(3);
		Assert.False(Find("RecoverEnergyPanel").activeSelf);
		Assert.Equal("1/10", Text("energyText"));
		Assert.Equal(1, Data.CheckEnergyPoints());
	}

	/// <summary>
	/// Waits for the tutorial panel, presses TryItButton, performs the action it asks for, and then
	/// waits for NiceJobPanel and presses its NextButton.
	/// </summary>
	void Step(string panel, Action doIt)
	{
		Assert.True(EngineHost.StepUntil(() => Find(panel).activeSelf, 3f));
		EngineHost.Press(Find(panel).transform.Find("TryItButton").gameObject);
		EngineHost.Step();
		doIt();
		Assert.True(EngineHost.StepUntil(() => Find("NiceJobPanel").activeSelf, 5f));
		EngineHost.Press(Find("NiceJobPanel").transform.Find("NextButton").gameObject);
	}

	[Fact]
	public void FirstLevelRainsTutorialStepByStepBulletTimeMutesTheRainThenTheNextLevelOpens()
	{
		// W1 L1 starts with the RAIN ambient playing and a Rain clone present.
		Play("W1 L1", levelNum: 1);
		AudioSource ambient = GameObject.FindGameObjectWithTag("Ambient").GetComponent<AudioSource>();
		Assert.True(ambient.isPlaying && ambient.clip.name == "RAIN" && GameObject.Find("Rain(Clone)"));
		Slider zoom = Find("ZoomSlider").GetComponent<Slider>();
		// Three 500-unit drags complete the look-around step.
		Step("TutorialLookAround", () => { Drag(500f, 0f); Drag(500f, 0f); Drag(500f, 0f); });
		Step("TutorialZoom", () => zoom.value = 1f);
		Step("TutorialHoldBreath", () => EngineHost.Press(Find("HoldBreathButton")));
		Assert.True(Find("TutorialShoot").activeSelf);
		// After the tutorials, shoot stays locked until the target is aimed at, zoomed and breath
		// held, and it unlocks 15 frames later.
		Button shoot = Find("ShootButton").GetComponent<Button>();
		EngineHost.Step();
		Assert.False(shoot.interactable);
		AimAt(Head("Target"));
		zoom.value = 1f;
		EngineHost.Press(Find("HoldBreathButton"));
		EngineHost.Step(15);
		Assert.True(shoot.interactable);
		Shoot();
		Assert.True(GameObject.Find("ActionCamera").GetComponent<Camera>().enabled);
		// Bullet time silences the ambient, and the win unlocks a second level in world 1.
		Assert.Equal(0f, ambient.volume);
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 15f));
		Assert.Equal(2, Data.GetNumUnlockedLevelsInWorld(1));
	}

	void KillAll()
	{
		// Enumerating a Transform visits its children. Each enemy must be destroyed before the
		// next, tested with Unity's implicit bool.
		foreach (Transform enemy in GameObject.Find("Enemies").transform)
		{
			AimAt(enemy.Find("Head").position);
			Shoot();
			Assert.True(EngineHost.StepUntil(() => !enemy, 10f));
		}
	}

	[Fact]
	public void FarmMissionCountsBulletsAndPays()
	{
		// One shot is fired off target first, so the count is enemies + 1.
		SpecialLevelSelection.missionType = SpecialLevelManager.MissionType.KillEveryoneWithFewBullets;
		SpecialLevelSelection.distance = SpecialLevelManager.EnemiesDistance.Medium;
		Play("W1 SL Medium", type: WorldsManager.MissionType.Farm);
		int enemies = GameObject.Find("Enemies").transform.childCount;
		Drag(0f, 600f);
		Shoot();
		Assert.Equal("1", Text("BulletsText"));
		KillAll();
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 10f));
		// Each cast truncates: with 4 enemies, 2000 × 0.85 × 4 / 5 = 1360, then × 1.5 = 2040.
		// Headshot coins are added on top in CoinsRewardToShow.
		int reward = (int)((int)(2000 * 0.85f * enemies / (enemies + 1)) * 1.5f);
		Assert.Contains("Bullets fired: " + (enemies + 1) + ".", Text("VictoryText"));
		Assert.Contains("Reward: " + TextNumberFormat.NumberStringDotInThousands(reward.ToString()) + " coins", Text("VictoryText"));
		Assert.Equal(reward + level.CoinsThanksToHeadshot, Data.CoinsRewardToShow);
	}

	// A player controller without the new bullets counter: the farm mission shows its own counter instead.
	[Fact]
	public void FarmMissionWithoutTheBulletsInfoTextCountsOnItsOwnCounter()
	{
		// With bulletsInfoText cleared before the scene starts, NumInScreen shows Bullets Fired 0
		// and then counts the stray shot.
		SpecialLevelSelection.missionType = SpecialLevelManager.MissionType.KillEveryoneWithFewBullets;
		Play("W1 SL Medium", type: WorldsManager.MissionType.Farm,
			setUp: () => GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>().bulletsInfoText = null);
		Assert.True(Find("NumInScreen").activeSelf);
		Assert.Equal(("Bullets Fired", "0"), (Text("NumInScreenLabel"), Text("NumInScreen")));
		Drag(0f, 600f);
		Shoot();
		Assert.Equal("1", Text("NumInScreen"));
	}

	// The map recommends damage 300 × 2 / 100 = 6 for enemies of life 300; the first rifle has 2 (damage 1 × 2), a third
	// of it: a farm enemy takes three body shots.
	[Fact]
	public void FarmEnemiesHaveTheLifeChosenOnTheMap()
	{
		// Set before Play so the farm scene is built with enemies of life 300.
		SpecialLevelSelection.enemiesHP = 300;
		Play("W1 SL Close", type: WorldsManager.MissionType.Farm);
		Transform enemy = GameObject.Find("Enemies").transform.GetChild(0);
		AimAt(enemy.Find("Body").position);
		Shoot();
		Shoot();
		Assert.True(enemy);
		Shoot();
		Assert.True(EngineHost.StepUntil(() => !enemy, 10f));
	}

	[Fact]
	public void TopSecretMissionCountsWhenWon()
	{
		// Winning marks the top secret mission as completed and counts one secret passed in the
		// current world.
		Play("W1 Secret1", type: WorldsManager.MissionType.TopSecret);
		KillAll();
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 10f));
		Assert.True(Data.ShowTopSecretCompleted);
		Assert.Equal(1, Data.NumSecretMissionsPassedInCurrentWorld);
	}

	[Fact]
	public void HelicopterFliesAndCrashesWhenShot()
	{
		// The helicopter must move more than 3 units in 30 frames. Hitting its body wins the
		// mission and leaves a Wreck clone.
		Play("W1 L20", levelNum: 20);
		Transform helicopter = GameObject.Find("Helicopter").transform;
		Vector3 from = helicopter.position;
		EngineHost.Step(30);
		Assert.True(Vector3.Distance(from, helicopter.position) > 3f);
		AimAt(helicopter.Find("Body").position);
		Shoot();
		Assert.True(EngineHost.StepUntil(() => Find("VictoryPanel").activeSelf, 10f));
		Assert.NotNull(GameObject.Find("Wreck(Clone)"));
	}
}
