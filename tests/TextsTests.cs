/*
 * Checks the splash timing and the localized texts: every key literal found in the source tree and
 * every per-world key built from the level tables must resolve to real text, and the Spanish
 * setting still gives the English text for Home.Start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TextsTests : GameTest
{
	[Fact]
	public void SplashOpensTheIntroAfterItsWait()
	{
		var loaded = new List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
		EngineHost.BuildScene(SplashScene.Build);
		// 0.5 s before loading starts, then the load is held for TimeToWait (2 s).
		EngineHost.Step(70);
		Assert.Empty(loaded);
		Assert.True(EngineHost.StepUntil(() => loaded.Count > 0, 1f));
		Assert.Equal(new[] { "Intro" }, loaded);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void EveryKeyTheScriptsAskForHasAText()
	{
		string src = Path.Combine(RepoRoot(), "src");
		// The lookahead skips literals followed by a plus sign, since those are prefixes completed
		// at run time.
		var keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"((?:Home|Farm|Fail|Warning|Word|Notification)\\.[\\w.]+)\"(?!\\s*\\+)").Select(m => m.Groups[1].Value))
			.ToList();
		// World keys come from the level tables; a world with no levels adds only its zone name.
		for (int w = 1; w <= Data.GetTotalNumOfWorlds(); w++)
		{
			keys.Add("Home.NameZone" + w);
			if (Data.totalLevelsInWorld[w - 1] > 0)
				keys.Add("Home.World" + w + "Finished");
			for (int l = 1; l <= Data.totalLevelsInWorld[w - 1]; l++)
				keys.Add("W" + w + ".L" + l + ".Intro");
			for (int s = 1; s <= Data.totalSecretLevelsInWorld[w - 1] && Data.totalLevelsInWorld[w - 1] > 0; s++)
				keys.Add("W" + w + ".Secret" + s + ".Intro");
		}
		// A key counts as missing when its text is blank or comes back as the key itself.
		Assert.DoesNotContain(keys, k => string.IsNullOrWhiteSpace(AutoLocalizingText.GetText(k)) || AutoLocalizingText.GetText(k) == k);
		Assert.Contains("???", AutoLocalizingText.GetText("Farm.Reward"));
	}

	[Theory]
	[InlineData("English")]
	[InlineData("Spanish")]
	public void TextsFallBackToEnglish(string language)
	{
		Data.Language = language;
		Assert.Equal("Start", AutoLocalizingText.GetText("Home.Start"));
	}

	static string RepoRoot([CallerFilePath] string thisFile = "")
	{
		// Two directory steps lead from this file's compile-time path to the repository root.
		return Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
	}
}
