// Stand-in for the Heyzap SDK's HZInterstitialAd: a fetched ad is available, and showing it uses it up.
namespace Heyzap
{
	public static class HZInterstitialAd
	{
		public static int ShowCount;
		static bool available;

		public static bool IsAvailable()
		{
			return available;
		}

		public static void Fetch()
		{
			available = true;
		}

		public static void Show()
		{
			if (!available)
				return;
			available = false;
			ShowCount++;
		}

		public static void ResetForHost()
		{
			ShowCount = 0;
			available = false;
		}
	}
}
