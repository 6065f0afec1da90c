// Stand-in for the phone's local notifications (scheduled reminders): a scheduled notification is kept in the public
// pending list and logged; scheduling an id again replaces it. Nothing is ever posted on this machine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class LocalNotifications
	{
		public class Notification
		{
			public int id;
			public string title;
			public string body;
			public int repeatSeconds;
			public DateTime fireTime;
		}

		public static readonly List<Notification> pending = new List<Notification>();

		// repeatSeconds 0 = once.
		public static void schedule(int id, string title, string body, int delaySeconds, int repeatSeconds)
		{
			cancel(id);
			var n = new Notification();
			n.id = id;
			n.title = title;
			n.body = body;
			n.repeatSeconds = repeatSeconds;
			n.fireTime = DateTime.Now.AddSeconds(delaySeconds);
			pending.Add(n);
			Debug.Log("Notification #" + id + " scheduled at " + n.fireTime + (repeatSeconds > 0 ? ", every " + repeatSeconds + " s" : "") + ": " + title + " / " + body);
		}

		public static void cancel(int id)
		{
			pending.RemoveAll(x => x.id == id);
		}

		public static void cancelAll()
		{
			if (pending.Count > 0)
			{
				Debug.Log("Notifications: " + pending.Count + " cancelled");
			}
			pending.Clear();
		}
	}
}
