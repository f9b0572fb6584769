// Stand-in for the Heyzap ads SDK's HeyzapAds: starting the SDK and its mediation test suite.
// Plain: no network; starting and the test suite do nothing.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int flags)
		{
		}

		public static void ShowMediationTestSuite()
		{
		}

		public static void ResetForHost()
		{
			HZInterstitialAd.ResetForHost();
			HZIncentivizedAd.ResetForHost();
		}
	}
}
