// Stand-in for the Area730 Android local notifications plugin (Area730.Notifications): records what is scheduled or cancelled in AndroidNotifications.Scheduled / Cancelled and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
	public class Notification
	{
		public int Id, Defaults;
		public string Title, Body, Ticker, SmallIcon, LargeIcon;
		public long Delay;
		public bool AlertOnlyOnce, Repeating, AutoCancel;
		public override string ToString() => $"#{Id} in {Delay / 1000}s \"{Title}\": {Body}";
	}

	public class NotificationBuilder
	{
		public const int DEFAULT_ALL = -1;
		readonly Notification n;

		public NotificationBuilder(int id, string title, string body) { n = new Notification { Id = id, Title = title, Body = body }; }
		public NotificationBuilder setTicker(string ticker) { n.Ticker = ticker; return this; }
		public NotificationBuilder setDefaults(int defaults) { n.Defaults = defaults; return this; }
		public NotificationBuilder setAlertOnlyOnce(bool flag) { n.AlertOnlyOnce = flag; return this; }
		public NotificationBuilder setDelay(long delayMilliseconds) { n.Delay = delayMilliseconds; return this; }
		public NotificationBuilder setRepeating(bool isRepeating) { n.Repeating = isRepeating; return this; }
		public NotificationBuilder setAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
		public NotificationBuilder setSmallIcon(string iconName) { n.SmallIcon = iconName; return this; }
		public NotificationBuilder setLargeIcon(string iconName) { n.LargeIcon = iconName; return this; }
		public Notification build() => n;
	}

	public static class AndroidNotifications
	{
		public static readonly List<Notification> Scheduled = new List<Notification>();
		public static readonly List<int> Cancelled = new List<int>();

		public static void scheduleNotification(Notification notification)
		{
			// In this stub the notification is only recorded and logged and nothing reaches the
			// device. The plugin posts an Android notification after the delay.
			Scheduled.Add(notification);
			Debug.Log("Notification scheduled: " + notification);
		}

		public static void cancelNotification(int id)
		{
			Scheduled.RemoveAll(n => n.Id == id);
			Cancelled.Add(id);
			Debug.Log("Notification cancelled: #" + id);
		}

		/// <summary>
		/// Only logs here and removes nothing. The plugin clears the app's shown notifications.
		/// </summary>
		public static void clearAll() => Debug.Log("Notifications cleared from the status bar");
	}
}
