// Stand-in for the Heyzap ads SDK's HeyzapAds: starting the SDK and its mediation test suite.
// Plain: no network; starting does nothing, and the test-suite openings are counted.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public static int MediationTestSuiteShows;

		public static void Start(string publisherId, int flags)
		{
		}

		public static void ShowMediationTestSuite()
		{
			MediationTestSuiteShows++;
		}

		public static void ResetForHost()
		{
			MediationTestSuiteShows = 0;
			HZInterstitialAd.ResetForHost();
			HZIncentivizedAd.ResetForHost();
		}
	}
}
