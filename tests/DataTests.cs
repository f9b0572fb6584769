/*
 * Exercises the game's Data save layer end to end: each test changes state through Data, LevelInfo
 * or the stored save, then calls Restart (directly or through EditSave) and checks what the game
 * reads afterwards. The save is encrypted JSON under the PlayerPrefs key "data". EditSave decrypts
 * it, lets a test change a field such as a timestamp, and writes it back, which is how tests move
 * the clock back for energy and daily offers. Energy tests also read NotificationManager.Pending
 * to check the scheduled "Energy full" notification.
 */
using System;
using Assets.SimpleAndroidNotifications;
using GaldeDor;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void EncryptedSaveSurvivesARestart()
	{
		Data.Coins = 1234;
		Data.Diamonds = 56;
		Restart();
		Assert.Equal(1234, Data.Coins);
		Assert.Equal(56, Data.Diamonds);
		// The plain number must not appear in the stored string, so the save is not kept as
		// readable JSON.
		Assert.DoesNotContain("1234", UnityEngine.PlayerPrefs.GetString("data"));
	}

	// Changes the save the way the game stores it (encrypted JSON in PlayerPrefs), then restarts the app.
	static void EditSave(Action<Data.JsonData> edit)
	{
		Data.GetLocalSavedData();
		Data.JsonData saved = JsonUtility.FromJson<Data.JsonData>(Encrypter.Decrypt(PlayerPrefs.GetString("data")));
		edit(saved);
		// Written back encrypted the same way, so after Restart the game reads the edited fields
		// as its own save.
		PlayerPrefs.SetString("data", Encrypter.Encrypt(JsonUtility.ToJson(saved)));
		Restart();
	}

	[Fact]
	public void FreshSaveTakesTheSystemLanguageAndAnOlderSaveKeepsDefaults()
	{
		// With no save yet, Language follows the system language; a save holding only coins then
		// keeps English and the defaults for every other field.
		Application.systemLanguage = SystemLanguage.French;
		Assert.Equal("French", Data.Language);
		PlayerPrefs.SetString("data", Encrypter.Encrypt("{\"coins\":77}"));
		Restart();
		Assert.Equal(77, Data.Coins);
		Assert.Equal("English", Data.Language);
		Assert.Equal(Data.maxEnergyPoints, Data.CheckEnergyPoints());
		Assert.Equal(1, Data.GetNumUnlockedLevelsInWorld(1));
		Assert.True(Data.MusicOn);
	}

	[Fact]
	public void SettingsWeaponsAndCharacterSurviveARestart()
	{
		Data.MusicOn = false;
		Data.FxOn = false;
		Data.CamSensibility = 7;
		Data.Language = "Spanish";
		Data.SetWeaponSaveData(WeaponsDatabase.WeaponId.KSR29, new WeaponInfo.WeaponSaveData { Bullets = 5, Purchased = true, WeaponLevel = 3 });
		Data.SetActiveWeaponId(WeaponsDatabase.WeaponId.KSR29);
		Data.SetCharacterSaveData(new CharacterInfo.CharacterSaveData { BreathSeconds = 5, Health = 4, BulletsLightness = 1 });
		Restart();
		Assert.False(Data.MusicOn || Data.FxOn);
		Assert.Equal(7, Data.CamSensibility);
		Assert.Equal("Spanish", Data.Language);
		WeaponInfo.WeaponSaveData weapon = Data.GetWeaponSaveData(WeaponsDatabase.WeaponId.KSR29);
		Assert.Equal((5, true, 3), (weapon.Bullets, weapon.Purchased, weapon.WeaponLevel));
		Assert.Equal(WeaponsDatabase.WeaponId.KSR29, Data.GetActiveWeaponId());
		CharacterInfo.CharacterSaveData character = Data.GetCharacterSaveData();
		Assert.Equal((5, 4, 1), (character.BreathSeconds, character.Health, character.BulletsLightness));
	}

	/// <summary>
	/// Level 1 needs 1000 exp and each level 500 more: 2600 pays 1000 for level 1 and 1500 for
	/// level 2, leaving 100 of the 2000 level 3 needs. Exactly 1000 stays level 1, so a level is
	/// gained only past a threshold.
	/// </summary>
	[Theory]
	[InlineData(1000, 1, 1000, 1000)]
	[InlineData(1001, 2, 1, 1500)]
	[InlineData(2500, 2, 1500, 1500)]
	[InlineData(2600, 3, 100, 2000)]
	public void LevelThresholdsStartAt1000AndGrowBy500(int exp, int level, int leftover, int needed)
	{
		Assert.Equal(level > 1, Data.IncrementExpPoints(exp));
		Restart();
		Data.PlayerLevelInfo info = Data.GetPlayerLevel();
		Assert.Equal((level, (float)leftover, needed), (info.level, info.leftoverExp, info.neededExpToLevelUp));
	}

	[Fact]
	public void FinishingTheLastOpenLevelUnlocksTheNextUpToTheWorldsEnd()
	{
		LevelInfo.ActiveWorldNum = 1;
		LevelInfo.ActiveLevelNum = 1;
		// Finishing the highest unlocked level unlocks the next and makes it active; replaying an
		// older level unlocks nothing.
		Assert.True(Data.CheckUnlockNewLevel());
		Assert.Equal(2, LevelInfo.ActiveLevelNum);
		LevelInfo.ActiveLevelNum = 1;
		Assert.False(Data.CheckUnlockNewLevel());
		// The loop has no step: each successful CheckUnlockNewLevel moves ActiveLevelNum on by
		// one, until the world's last level, which unlocks nothing more.
		for (LevelInfo.ActiveLevelNum = 2; LevelInfo.ActiveLevelNum < Data.totalLevelsInWorld[0];)
			Assert.True(Data.CheckUnlockNewLevel());
		Assert.False(Data.CheckUnlockNewLevel());
		Restart();
		Assert.True(Data.GetIfWorldHasBeenFullyCompleted(1));
		// Completing every level of world 1 does not by itself open world 2.
		Assert.Equal(1, Data.GetNumUnlockedWorlds());
	}

	[Fact]
	public void ThirdSecretMissionOpensTheNextWorld()
	{
		LevelInfo.ActiveWorldNum = 1;
		// The third increment in a world opens the next world and moves the player to its first
		// level; after Restart the counter reads 0.
		Data.NumSecretMissionsPassedInCurrentWorld++;
		Data.NumSecretMissionsPassedInCurrentWorld++;
		Assert.Equal(1, Data.GetNumUnlockedWorlds());
		Data.NumSecretMissionsPassedInCurrentWorld++;
		Assert.Equal((2, 1), (LevelInfo.ActiveWorldNum, LevelInfo.ActiveLevelNum));
		Restart();
		Assert.Equal(2, Data.GetNumUnlockedWorlds());
		Assert.Equal(1, Data.GetNumUnlockedLevelsInWorld(2));
		Assert.Equal(0, Data.NumSecretMissionsPassedInCurrentWorld);
	}

	// World 4 has no levels yet: world 3's secret missions open nothing and the player stays in world 3.
	[Fact]
	public void TheLastWorldsSecretMissionsOpenNoEmptyWorld()
	{
		// Worlds 1 to 3 fully unlocked and world 4 with none, so world 3 is the last playable one.
		Data.GetLocalSavedData().unlokedLevelsInWorlds = new[] { 21, 21, 21, 0 };
		LevelInfo.ActiveWorldNum = 3;
		for (int i = 0; i < 3; i++)
			Data.NumSecretMissionsPassedInCurrentWorld++;
		Assert.Equal(3, LevelInfo.ActiveWorldNum);
		Restart();
		Assert.Equal((3, 0, 3), (Data.GetNumUnlockedWorlds(), Data.GetNumUnlockedLevelsInWorld(4), Data.NumSecretMissionsPassedInCurrentWorld));
	}

	[Fact]
	public void SpendingEnergySchedulesTheFullNotificationAndRecoveringAllCancelsIt()
	{
		// Asking for more than the maximum fails and spends nothing; spending 3 from a full 10
		// then leaves 7.
		Assert.False(Data.SpendEnergyPoints(Data.maxEnergyPoints + 1));
		Assert.True(Data.SpendEnergyPoints(3));
		Restart();
		Assert.Equal(7, Data.CheckEnergyPoints());
		NotificationParams notification = Assert.Single(NotificationManager.Pending);
		// Three missing points at 15 minutes each put the notification about 45 minutes away; the
		// range allows for the test's own running time.
		Assert.InRange(notification.Delay.TotalMinutes, 44.9, 45);
		Assert.Equal("Energy full", notification.Title);
		Data.RecoverAllEnergyPoints();
		Assert.Equal(10, Data.CheckEnergyPoints());
		Assert.Empty(NotificationManager.Pending);
	}

	[Theory]
	[InlineData(14, 7, 1)]
	[InlineData(40, 9, 5)]
	[InlineData(200, 10, 0)]
	public void EnergyComesBackOnePointPer15Minutes(int minutesAgo, int points, int minutesToNext)
	{
		// From 7 of 10 with the clock set back: 40 minutes give two points (9) and run 10 into the
		// third, leaving 5; 14 minutes give none, leaving 1; 200 minutes fill the bar and leave no
		// notification pending.
		Data.SpendEnergyPoints(3);
		EditSave(d => d.lastEnergyPointRecoveredTime = GlobalDateTime.GetOnlineDateTime().AddMinutes(-minutesAgo));
		Assert.Equal(points, Data.CheckEnergyPoints());
		Assert.InRange(Data.GetTimeToGetNextEnergyPoint().TotalMinutes, minutesToNext - 0.1, minutesToNext);
		Assert.Equal(points < Data.maxEnergyPoints, NotificationManager.Pending.Count == 1);
	}

	[Fact]
	public void SpendingBelowFullKeepsTheRunningClock()
	{
		// Spending below full keeps the running clock: with 10 minutes gone the next point is 5
		// away, and full (two points missing) is 5 + 15 = 20 minutes away.
		Data.SpendEnergyPoints(1);
		EditSave(d => d.lastEnergyPointRecoveredTime = GlobalDateTime.GetOnlineDateTime().AddMinutes(-10));
		Data.SpendEnergyPoints(1);
		Assert.InRange(Data.GetTimeToGetNextEnergyPoint().TotalMinutes, 4.9, 5);
		Assert.InRange(Assert.Single(NotificationManager.Pending).Delay.TotalMinutes, 19.9, 20);
	}

	[Fact]
	public void NotificationsOffCancelsAllAndSchedulesNoMore()
	{
		Data.SpendEnergyPoints(1);
		NotificationManager.SendCustom(new NotificationParams { Id = 1 });
		// Turning notifications off clears every pending one, even one sent straight to
		// NotificationManager, and later spends schedule none, also after a restart.
		Data.ShowNotifications = false;
		Assert.Empty(NotificationManager.Pending);
		Data.SpendEnergyPoints(1);
		Restart();
		Assert.False(Data.ShowNotifications);
		Assert.Empty(NotificationManager.Pending);
	}

	[Theory]
	[InlineData(-1, 0, 1)]
	[InlineData(3, 0, 3)]
	[InlineData(3, 1, 4)]
	[InlineData(8, 2, 1)]
	public void SpecialOfferDayAdvancesOncePerNewDayAndCyclesAfterEight(int savedDay, int daysAgo, int today)
	{
		// Days run 1 to 8: -1 gives 1, the same day keeps the saved day, a new day adds one, and
		// two days after day 8 still moves one step, wrapping to 1.
		EditSave(d =>
		{
			d.currentSpecialOfferDay = savedDay;
			d.lastDateOfConection = GlobalDateTime.GetLocalDateTime().AddDays(-daysAgo);
		});
		Assert.Equal(today, Data.WhichSpecialOfferDayIsToday());
		// A second call on the same day must not advance the day again.
		Assert.Equal(today, Data.WhichSpecialOfferDayIsToday());
	}

	[Fact]
	public void NeverRateUsHoldsAfterANewStartTheNextDay()
	{
		Data.WhichSpecialOfferDayIsToday();
		Data.FirstRateUsShown = true;
		Data.DoNotShowRateUsAgain();
		// The date is moved back a day so the next call handles a new day after the player chose
		// never to be asked again.
		EditSave(d => d.lastDateOfConection = GlobalDateTime.GetLocalDateTime().AddDays(-1));
		Data.WhichSpecialOfferDayIsToday();
		Assert.False(Data.ShowRateUsDaily);
	}
}
