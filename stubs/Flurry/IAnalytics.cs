// Stand-in for the Flurry SDK's IAnalytics interface: the members FlurryManager calls.
using System.Collections.Generic;

namespace Analytics
{
	public interface IAnalytics
	{
		void SetLogLevel(LogLevel level);

		void StartSession(string iOSApiKey, string androidApiKey);

		EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters);
	}
}
