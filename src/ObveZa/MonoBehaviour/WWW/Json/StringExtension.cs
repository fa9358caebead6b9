using System;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// String helpers for requests: a URL string makes its own JsonOperation, and ConPost joins
	/// values into one post field.
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// The same as JsonManager.Create for this URL, with callbacks typed as T. Like Create, the
		/// operation does nothing until its Start is called.
		/// </summary>
		public static T Create<T>(
			this string url,
			Action<T> success,
			Action<T> failure,
			Action<T> @finally,
			params string[] parameter) where T : JsonOperation
		{
			return (T)JsonManager.Create(url, ToAction(success), ToAction(failure), ToAction(@finally), parameter);
		}

		private static Action<JsonOperation> ToAction<T>(Action<T> action) where T : JsonOperation
		{
			if(action == null) { return null; }

			return (jo) => action((T)jo);
		}

		/// <summary>
		/// The separator to put before the next value: empty while nothing has been written yet,
		/// so "".ConPost(",") is "" and "1_2".ConPost(",") is ",".
		/// </summary>
		public static string ConPost(this string value, string separator)
		{
			if(string.IsNullOrEmpty(value)) { return string.Empty; }

			return separator;
		}
	}
}
