// Stand-in for Simple Android Notifications' NotificationManager. Plain: nothing reaches a device;
// scheduled notifications are kept in Pending (a new one with the same Id replaces the old, as on
// Android) until cancelled.
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		public static readonly List<NotificationParams> Pending = new List<NotificationParams>();

		public static void SendCustom(NotificationParams notificationParams)
		{
			Cancel(notificationParams.Id);
			Pending.Add(notificationParams);
		}

		public static void Cancel(int id)
		{
			Pending.RemoveAll(n => n.Id == id);
		}

		public static void CancelAll()
		{
			Pending.Clear();
		}

		public static void ResetForHost()
		{
			Pending.Clear();
		}
	}
}
