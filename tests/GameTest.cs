using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts like a fresh install: an empty save folder, a reset engine and no data loaded yet.
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(saveDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
		EngineHost.Reset();
		Restart();
	}

	// What a new start of the app sees: only what PlayerPrefs kept on disk, the scripts' statics at their start values.
	protected static void Restart()
	{
		LevelInfo.ActiveWorldNum = LevelInfo.ActiveLevelNum = LevelInfo.ActiveTopSecretLevelNum = -1;
		LevelInfo.ActiveLevelExpGained = LevelInfo.ActiveLevelMoneyGained = 0;
		LevelInfo.ActiveLevelEnemiesLife = 100;
		LevelInfo.EnergyCost = 1;
		SpecialLevelSelection.distance = default(SpecialLevelManager.EnemiesDistance);
		SpecialLevelSelection.missionType = default(SpecialLevelManager.MissionType);
		SpecialLevelSelection.enemiesHP = 100;
		SpecialLevelSelection.sceneName = string.Empty;
		InLevelManager.WorldName = "MapWorlds";
		WorldsManager.selectedMissionType = WorldsManager.MissionType.Normal;
		MultiplayerInterface.multiplayerState = MultiplayerInterface.MultiplayerState.FirstGame;
		MoneyShopManager.ICameHereFromWeaponsShop = false;
		Purchaser.m_StoreController = null;
		typeof(Purchaser).GetField("m_StoreExtensionProvider", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerPrefs.ResetForHost();
		typeof(Data).GetField("_myData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// What is logged as an error while run runs: the stand-in, like Unity, logs a script's exception and goes on.
	protected static string Errors(Action run)
	{
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try
		{
			run();
		}
		finally
		{
			Console.SetError(console);
		}
		return errors.ToString();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(saveDir, true);
	}
}
