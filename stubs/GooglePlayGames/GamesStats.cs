// Stand-in for the Google Play Games stats binding types that src/Com/Google/Android/Gms/Games/Stats/Stats.cs
// names but does not declare. Plain: names only, nothing calls them.
namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject
	{
	}

	public class PlayerStats
	{
	}
}
