// Stand-in for the platform's player sign-in and cloud saved games (Google Play Games saved games,
// Game Center): one player, signed out until the game signs in (which succeeds: there is no account
// to refuse), and one saved game kept in memory as a string, empty until the first Write.
namespace SavedGames
{
	public static class CloudSavedGames
	{
		private static bool signedIn;
		private static string savedGame;

		public static bool IsSignedIn
		{
			get { return signedIn; }
		}

		public static bool SignIn()
		{
			signedIn = true;
			return signedIn;
		}

		/// <summary>
		/// Null while nothing has been written.
		/// </summary>
		public static string Read()
		{
			return savedGame;
		}

		public static void Write(string data)
		{
			savedGame = data;
		}

		public static void ResetForHost()
		{
			signedIn = false;
			savedGame = null;
		}
	}
}
