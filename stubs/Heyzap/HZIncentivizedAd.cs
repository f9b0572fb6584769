// Stand-in for the Heyzap SDK's HZIncentivizedAd (rewarded video). A fetched ad is available; Show
// uses it up and, as the SDK does, reports its states to the display listener later (on the next
// frame): "show", then "incentivized_result_complete" (or "incentivized_result_incomplete" when a
// test sets NextResultIncomplete), then "hide"; or only "failed" when a test sets NextShowFails.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		// Test controls: NoFill makes Fetch find no ad; NextResultIncomplete makes the next shown
		// video end unwatched; NextShowFails makes it fail to display.
		public static bool NoFill;
		public static bool NextResultIncomplete;
		public static bool NextShowFails;
		public static int ShowCount;

		static bool available;
		static AdDisplayListener listener;
		static HZStateReporter reporter;

		public static bool IsAvailable()
		{
			return available;
		}

		public static void Fetch()
		{
			if (!NoFill)
				available = true;
		}

		public static void Show()
		{
			if (!available)
				return;
			available = false;
			ShowCount++;
			string result = NextResultIncomplete ? "incentivized_result_incomplete" : "incentivized_result_complete";
			NextResultIncomplete = false;
			if (reporter == null)
			{
				GameObject go = new GameObject("HeyzapAds");
				Object.DontDestroyOnLoad(go);
				reporter = go.AddComponent<HZStateReporter>();
			}
			if (NextShowFails)
			{
				NextShowFails = false;
				reporter.pending.Add("failed");
				return;
			}
			reporter.pending.Add("show");
			reporter.pending.Add(result);
			reporter.pending.Add("hide");
		}

		public static void SetDisplayListener(AdDisplayListener newListener)
		{
			listener = newListener;
		}

		public static void RemoveDisplayListener()
		{
			listener = null;
		}

		internal static void Report(string state)
		{
			if (listener != null)
				listener(state, "default");
		}

		public static void ResetForHost()
		{
			NoFill = false;
			NextResultIncomplete = false;
			NextShowFails = false;
			ShowCount = 0;
			available = false;
			listener = null;
			reporter = null;
		}
	}

	// Delivers the shown ad's states on the frame after Show, to whichever listener is set then.
	internal class HZStateReporter : MonoBehaviour
	{
		internal readonly List<string> pending = new List<string>();

		void Update()
		{
			string[] states = pending.ToArray();
			pending.Clear();
			foreach (string state in states)
				HZIncentivizedAd.Report(state);
		}
	}
}
