// Stand-in for Unity's Application, RuntimePlatform and SystemLanguage: platform and
// systemLanguage come from the real machine and a test may set them; OpenURL is
// recorded (OpenedUrls) for reading and Quit does nothing; persistentDataPath is the folder the
// GAME_DATA_DIR environment variable names (default: GameData in the user's local app data).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
		Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static string version
		{
			get { return "1.0"; }
		}

		public static string identifier
		{
			get { return "com.DefaultCompany.Game"; }
		}

		// Settable here (not in Unity) so a test can play a phone.
		public static RuntimePlatform platform { get; set; } = RealPlatform();

		public static SystemLanguage systemLanguage { get; set; } = RealLanguage();

		public static int targetFrameRate { get; set; } = -1;

		public static List<string> OpenedUrls = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData") : folder;
			}
		}

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
		}

		public static void Quit()
		{
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return SceneManagement.SceneManager.LoadSceneAsync(levelName);
		}

		// Not Unity's: back to the machine's platform and language, nothing opened.
		public static void ResetForHost()
		{
			platform = RealPlatform();
			systemLanguage = RealLanguage();
			targetFrameRate = -1;
			OpenedUrls.Clear();
		}

		private static RuntimePlatform RealPlatform()
		{
			if (OperatingSystem.IsWindows())
			{
				return RuntimePlatform.WindowsPlayer;
			}
			return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		}

		// "Spanish (Spain)" gives Spanish; a language the enum lacks, or none, gives English.
		private static SystemLanguage RealLanguage()
		{
			string name = CultureInfo.CurrentUICulture.EnglishName.Split(" (")[0];
			SystemLanguage language;
			return Enum.TryParse(name, out language) && Enum.IsDefined(language) ? language : SystemLanguage.English;
		}
	}
}
