using System.Text;

/// <summary>
/// 入力文字列の禁止文字チェック.
/// </summary>
public static class UIInputCheckIllegal
{
	// Characters that split the records sent to the server: '_' between fields, '&' between
	// records, '/' between events, ',' in lists, and the brackets of the server data separator.
	private static readonly char[] IllegalChars = { '_', '&', '/', ',', '[', ']' };

	/// <summary>
	/// 禁止文字を取り除いて元の文字列に反映する. Control characters and characters outside the basic
	/// plane (emoji) are removed too; null becomes an empty string. The cleaned text is also
	/// returned.
	/// </summary>
	public static string CheckIllegalReflect(ref string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			text = string.Empty;
			return text;
		}

		StringBuilder builder = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (char.IsControl(c) || char.IsSurrogate(c) || System.Array.IndexOf(IllegalChars, c) >= 0)
			{
				continue;
			}
			builder.Append(c);
		}

		text = builder.ToString();
		return text;
	}
}
