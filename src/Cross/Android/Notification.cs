using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// Local push notifications. There is no device to show them here: a schedule is recorded
	/// (one per id, as Android replaces a notification of the same id) and printed, and Scheduled
	/// reads what is pending.
	/// </summary>
	public static class Notification
	{
		/// <summary>
		/// One notification: its id, texts, the delay in milliseconds (time) and when.
		/// </summary>
		public class Parameter
		{
			public int id;
			public string ticker;
			public string title;
			public string text;
			public long when;
			public long time;

			public Parameter(int id, string ticker, string title, string text, long time)
			{
				this.id = id;
				this.ticker = ticker;
				this.title = title;
				this.text = text;
				this.time = time;
			}
		}

		private static readonly Dictionary<int, Parameter> schedule = new Dictionary<int, Parameter>();

		public static IReadOnlyDictionary<int, Parameter> Scheduled { get { return schedule; } }

		/// <summary>Shows the notification timeMilli milliseconds from now.</summary>
		public static void SetNotificationSchedule(int id, string ticker, string title, string text, long timeMilli)
		{
			SetNotificationSchedule(id, ticker, title, text, 0L, timeMilli);
		}

		public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when, long time)
		{
			Parameter parameter = new Parameter(id, ticker, title, text, time);
			parameter.when = when;
			schedule[id] = parameter;
			Debug.Log("Notification " + id + " in " + time + " ms: " + title + " / " + text);
		}

		public static void CancelNotificationSchedule(int id)
		{
			schedule.Remove(id);
		}

		public static void CancelNotificationAll()
		{
			schedule.Clear();
		}
	}
}
