// Stand-in for the Heyzap ads SDK's HeyzapAds: starting the SDK and its mediation test suite.
// Plain: no network; it records the start and counts the test-suite openings.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public static string PublisherId;
		public static int Flags;
		public static int MediationTestSuiteShows;

		public static void Start(string publisherId, int flags)
		{
			PublisherId = publisherId;
			Flags = flags;
		}

		public static void ShowMediationTestSuite()
		{
			MediationTestSuiteShows++;
		}

		public static void ResetForHost()
		{
			PublisherId = null;
			Flags = 0;
			MediationTestSuiteShows = 0;
			HZInterstitialAd.ResetForHost();
			HZIncentivizedAd.ResetForHost();
		}
	}
}
