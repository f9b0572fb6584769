// Stand-in for the Flurry SDK's Flurry analytics object. Plain: nothing is sent; the
// started sessions and logged events (name and a copy of the parameters) are kept for reading.
using System.Collections.Generic;

namespace Analytics
{
	public class Flurry : MonoSingleton<Flurry>, IAnalytics
	{
		public class Session
		{
		}

		public class LoggedEvent
		{
			public string Name;
			public Dictionary<string, string> Parameters;
		}

		public readonly List<Session> Sessions = new List<Session>();
		public readonly List<LoggedEvent> Events = new List<LoggedEvent>();

		public void SetLogLevel(LogLevel level)
		{
		}

		public void StartSession(string iOSApiKey, string androidApiKey)
		{
			Sessions.Add(new Session());
		}

		public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Events.Add(new LoggedEvent { Name = eventName, Parameters = new Dictionary<string, string>(parameters) });
			return EventRecordStatus.Recorded;
		}
	}
}
