using System.Text;

namespace ObveZa.Basic
{
	/// <summary>
	/// String helpers that never throw on a null or short string.
	/// </summary>
	public static class String
	{
		/// <summary>
		/// The first length characters, or the whole string when it is shorter.
		/// </summary>
		public static string SubstringLeft(string text, int length)
		{
			if(string.IsNullOrEmpty(text) || length <= 0) { return string.Empty; }
			if(text.Length <= length) { return text; }

			return text.Substring(0, length);
		}

		/// <summary>
		/// The last length characters, or the whole string when it is shorter.
		/// </summary>
		public static string SubstringRight(string text, int length)
		{
			if(string.IsNullOrEmpty(text) || length <= 0) { return string.Empty; }
			if(text.Length <= length) { return text; }

			return text.Substring(text.Length - length, length);
		}

		/// <summary>
		/// Joins the parts in order; a null part adds nothing.
		/// </summary>
		public static string Append(params string[] parts)
		{
			if(parts == null) { return string.Empty; }

			var builder = new StringBuilder();
			for(int i = 0; i < parts.Length; ++i)
			{
				builder.Append(parts[i]);
			}
			return builder.ToString();
		}
	}
}
