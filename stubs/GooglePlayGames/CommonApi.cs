// Stand-in for the Google Play services binding types that src/Com/Google/Android/Gms/Common/Api/Result.cs
// and .../Games/Stats/Stats.cs name but do not declare. Plain: names only, nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}
