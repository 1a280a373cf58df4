// Stand-in for the Android local-notifications plugin: there is no device here. Scheduled notifications are
// kept in AndroidLocalNotificationCenter.Scheduled (id, delay in seconds, title, text), oldest first; a
// cancelled one is dropped, and sending an id again replaces the earlier one. None of them ever fires.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidLocalNotificationCenter
{
	public class Notification
	{
		public readonly int Id;
		public readonly long Delay;
		public readonly string Title;
		public readonly string Text;

		public Notification(int id, long delay, string title, string text)
		{
			Id = id;
			Delay = delay;
			Title = title;
			Text = text;
		}
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();

	static AndroidLocalNotificationCenter()
	{
		EngineHost.OnReset += Scheduled.Clear;
	}

	public static void SendNotification(int id, long delay, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		CancelNotification(id);
		Scheduled.Add(new Notification(id, delay, title, message));
	}

	public static void CancelNotification(int id)
	{
		Scheduled.RemoveAll(n => n.Id == id);
	}
}
