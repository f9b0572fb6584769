/*
 * Drives the game's ad, analytics, notification and cloud-save managers inside the engine host.
 * Each test builds a scene holding the managers object, then presses buttons or calls the
 * managers, steps frames and checks what was recorded. Managers builds the shared objects and is
 * reused both as a scene-build action and as a sceneLoaded handler. MoneyShop adds the energy bar
 * and the shop on an Android platform and keeps both in fields for the assertions. Values written
 * to Data are expected to survive Restart, which is how the cloud-save tests tell the local copy
 * from the cloud copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using Assets.SimpleAndroidNotifications;
using Heyzap;
using SavedGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Ads, analytics, notifications and cloud save: each scene carries the managers object (its copies remove themselves).
public class ServicesTests : GameTest
{
	/// <summary>
	/// Id of the pending notification the energy tests look up; it is expected to be gone exactly
	/// when a video was watched to the end.
	/// </summary>
	const int EnergyNote = 345956;

	/// <summary>
	/// Creates the three manager objects in the current scene and returns the wired ad manager. The
	/// blocker canvas is switched off so a test can see it come up on a press and go down again.
	/// </summary>
	static HeyzapManager Managers()
	{
		SceneWiring.Object("FlurryManager", null, typeof(FlurryManager));
		SceneWiring.Object("SavedGamesManager", null, typeof(SavedGamesManager));
		HeyzapManager ads = SceneWiring.Wire(SceneWiring.Object("HeyzapManager", null, typeof(HeyzapManager)).GetComponent<HeyzapManager>());
		ads.CanvasBlocker.SetActive(false);
		return ads;
	}

	static Button ButtonFor(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Button button = SceneWiring.Object(name, parent.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// Null when no notification with this id is queued; SingleOrDefault throws if two queued
	/// notifications share the id.
	/// </summary>
	static NotificationParams Pending(int id)
	{
		return NotificationManager.Pending.SingleOrDefault(n => n.Id == id);
	}

	static Flurry Analytics()
	{
		return MonoSingleton<Flurry>.Instance;
	}

	// The money shop's energy-for-a-video button and the energy bar beside it, on a phone.
	Button energyAd;
	EnergyManager energyBar;

	/// <summary>
	/// Must run before a test touches energyAd or energyBar, since both are assigned only inside
	/// the build action.
	/// </summary>
	void MoneyShop()
	{
		Application.platform = RuntimePlatform.Android;
		EngineHost.BuildScene(() =>
		{
			Managers();
			energyBar = SceneWiring.Wire(SceneWiring.Object("Energy", null, typeof(EnergyManager)).GetComponent<EnergyManager>());
			GameObject shop = SceneWiring.Object("MoneyShop", null, typeof(AudioSource), typeof(Purchaser), typeof(MoneyShopManager));
			energyAd = ButtonFor(shop, "EnergyFromAd", SceneWiring.Wire(shop.GetComponent<MoneyShopManager>()).EnergyFromAdButton);
		});
		EngineHost.Step();
	}

	[Theory]
	[InlineData("watched", "10/10")]
	[InlineData("skipped", "9/10")]
	[InlineData("failed", "9/10")]
	public void RewardedVideoGivesAnEnergyPointOnlyWhenWatchedToTheEnd(string video, string energy)
	{
		bool watched = video == "watched";
		// One point spent leaves 9/10, so a reward shows as 10/10 and no reward leaves 9/10.
		Data.SpendEnergyPoints(1);
		MoneyShop();
		// These flags pick how the next rewarded video ends: skipped reports an incomplete result,
		// failed makes showing fail, and both false means watched.
		HZIncentivizedAd.NextResultIncomplete = video == "skipped";
		HZIncentivizedAd.NextShowFails = video == "failed";
		EngineHost.Press(energyAd.gameObject);
		Assert.True(HeyzapManager.Instance.CanvasBlocker.activeSelf);
		// The blocker goes up on the press and must come down within a limit of 1 whatever the
		// outcome, before energy and the notification are checked.
		Assert.True(EngineHost.StepUntil(() => !HeyzapManager.Instance.CanvasBlocker.activeSelf, 1));
		Assert.Equal(energy, energyBar.energyText.text);
		// Watching to the end clears the pending energy notification; a skipped or failed video
		// leaves it queued.
		Assert.Equal(watched, Pending(EnergyNote) == null);
	}

	[Fact]
	public void WithoutAVideoTheBlockerGivesUpAfterFiveSeconds()
	{
		Data.SpendEnergyPoints(1);
		MoneyShop();
		HZIncentivizedAd.NoFill = true;
		EngineHost.Press(energyAd.gameObject);
		// With no video filled, the blocker must still be up after 140 steps and gone by 160, with
		// no energy given.
		EngineHost.Step(140);
		Assert.True(HeyzapManager.Instance.CanvasBlocker.activeSelf);
		EngineHost.Step(20);
		Assert.False(HeyzapManager.Instance.CanvasBlocker.activeSelf);
		Assert.Equal("9/10", energyBar.energyText.text);
	}

	// As shipped, blockAds keeps interstitials off even for a player past his first session.
	[Fact]
	public void InterstitialsStayBlocked()
	{
		Data.Sessions = 5;
		EngineHost.BuildScene(() => Managers());
		EngineHost.Step();
		HeyzapManager.Instance.FetchInterstitial();
		HeyzapManager.Instance.ShowInterstitial();
		Assert.Equal(0, HZInterstitialAd.ShowCount);
	}

	// The menu starts the mission; its scene, with its own copies of the managers, reports the result.
	[Theory]
	[InlineData(WorldsManager.MissionType.Normal, "Normal Mission Tracking")]
	[InlineData(WorldsManager.MissionType.Farm, "Special Mission Tracking")]
	public void OneSessionLogsMissionResultsWithWhereTheyWerePlayed(WorldsManager.MissionType type, string eventName)
	{
		// Every scene loaded during this test gets its own managers, so the mission scene holds
		// second copies beside the menu's; the single session and single event below show the
		// copies do not log twice.
		SceneManager.sceneLoaded += (scene, mode) => Managers();
		EngineHost.BuildScene(() => Managers());
		LevelInfo.ActiveWorldNum = 2;
		LevelInfo.ActiveLevelNum = 4;
		WorldsManager.selectedMissionType = type;
		FlurryManager.Instance.MissionStarted(true);
		SceneManager.LoadScene("W2 L4");
		EngineHost.Step(2);
		// One retry before finishing makes the Intentos parameter "2"; world 2 and level 4 set
		// above appear as "N World" and "N Mission".
		FlurryManager.Instance.UnIntentoMas();
		FlurryManager.Instance.MissionFinished();
		// Farm missions report through this extra call, whose false argument is logged as Victory
		// "0".
		if (type == WorldsManager.MissionType.Farm)
			FlurryManager.Instance.FarmMissionFinished(false);
		Assert.Single(Analytics().Sessions);
		Flurry.LoggedEvent logged = Assert.Single(Analytics().Events);
		Assert.Equal(eventName, logged.Name);
		Assert.Equal("2", logged.Parameters["N World"]);
		if (type == WorldsManager.MissionType.Normal)
			Assert.Equal(new[] { "4", "2", "1" }, new[] { logged.Parameters["N Mission"], logged.Parameters["Intentos"], logged.Parameters["Recommended Weapon"] });
		else
			Assert.Equal("0", logged.Parameters["Victory"]);
	}

	// One level beaten and synced; then either the app is reinstalled (the cloud is ahead) or the device plays on (it is ahead).
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheFurtherAlongCopyWinsAndTheOtherSideIsRewritten(bool cloudAhead)
	{
		EngineHost.BuildScene(() => Managers());
		LevelInfo.ActiveWorldNum = 1;
		LevelInfo.ActiveLevelNum = 1;
		// Beating level 1-1 raises the completed count to 2; the first sync stores that and 700
		// coins in the cloud.
		Data.CheckUnlockNewLevel();
		Data.Coins = 700;
		SavedGamesManager.Instance.LoadDataAndSaveIfNecessary();
		if (cloudAhead)
		{
			// Wiping prefs and restarting leaves an empty local copy, so the cloud is ahead.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Restart();
		}
		else
		{
			// A second level and fewer coins put the device ahead (count 3, 50 coins) of the
			// synced cloud copy.
			Data.CheckUnlockNewLevel();
			Data.Coins = 50;
		}
		SavedGamesManager.Instance.LoadDataAndSaveIfNecessary();
		Restart();
		Data.JsonData cloud = JsonUtility.FromJson<Data.JsonData>(CloudSavedGames.Read());
		// After the second sync and a restart, local data and the cloud copy must both hold the
		// winning side's levels and coins.
		Assert.Equal(cloudAhead ? 2 : 3, Data.TotalNumLevelsCompleted());
		Assert.Equal(Data.TotalNumLevelsCompleted(), Data.TotalNumLevelsCompleted(cloud));
		Assert.Equal(cloudAhead ? 700 : 50, Data.Coins);
		Assert.Equal(Data.Coins, cloud.coins);
	}

	[Fact]
	public void ANewInstallSignsInToTheCloudCopyFurtherAlong()
	{
		LevelInfo.ActiveWorldNum = 1;
		LevelInfo.ActiveLevelNum = 1;
		Data.CheckUnlockNewLevel();
		Data.Coins = 700;
		CloudSavedGames.Write(JsonUtility.ToJson(Data.GetLocalSavedData()));
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Restart();
		EngineHost.BuildScene(() => Managers());
		// Only building the managers runs between the restart and this check, so signing in alone
		// must bring back both values.
		Assert.Equal((2, 700), (Data.GetNumUnlockedLevelsInWorld(1), Data.Coins));
	}

	[Fact]
	public void ClockTestPrintsWhatTheTimeServiceAnswers()
	{
		// A proxy on this machine (HTTP_PROXY) answers the request for the time service's address.
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		// Port 0 lets the system pick a free port; the background task serves a single connection.
		proxy.Start();
		string asked = null;
		Task.Run(() =>
		{
			using TcpClient client = proxy.AcceptTcpClient();
			StreamReader request = new StreamReader(client.GetStream());
			asked = request.ReadLine();
			// Reads header lines up to the blank line that ends the request, then writes a fixed
			// reply and closes the connection.
			while (!string.IsNullOrEmpty(request.ReadLine()))
			{
			}
			byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\n\r\n<dateTime>2020-02-02T10:00:00Z</dateTime>");
			client.GetStream().Write(answer, 0, answer.Length);
		});
		string proxySetting = Environment.GetEnvironmentVariable("HTTP_PROXY");
		// The previous value is kept so the finally block can restore it, along with the console
		// writer swapped out to capture the clock's output.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://" + proxy.LocalEndpoint);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			EngineHost.BuildScene(() => new GameObject("Clock").AddComponent<PruebasReloj>());
			// Polls with a short sleep, because the reply arrives on another thread, until the
			// clock prints its final "3" or the limit of 60 runs out.
			Assert.True(EngineHost.StepUntil(() => { Thread.Sleep(5); return log.ToString().Contains("3"); }, 60));
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("HTTP_PROXY", proxySetting);
			proxy.Stop();
		}
		// A request sent through a proxy carries the absolute URI in its request line, which shows
		// the clock reached the time service through it.
		Assert.Equal("GET http://www.nanonull.com/TimeService/TimeService.asmx/getUTCTime HTTP/1.1", asked);
		Assert.Equal(new[] { "1", "2", "<dateTime>2020-02-02T10:00:00Z</dateTime>", "3" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void CanvasClockShowsTheOnlineTimeEverySecond()
	{
		Text clock = null;
		EngineHost.BuildScene(() => clock = new GameObject("Clock", typeof(Text), typeof(PrintTimeOnCanvas)).GetComponent<Text>());
		EngineHost.Step();
		// The canvas text must parse as a time no more than two seconds behind the online time.
		Assert.InRange(DateTime.Parse(clock.text), GlobalDateTime.GetOnlineDateTime().AddSeconds(-2), GlobalDateTime.GetOnlineDateTime());
		clock.text = "";
		// Clearing the text and stepping 31 frames shows the clock rewrites it without being
		// asked.
		EngineHost.Step(31);
		Assert.NotEqual("", clock.text);
	}
}
