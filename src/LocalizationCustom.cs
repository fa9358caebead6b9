using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 文言の多言語化. The texts are read once from the TextAsset "Localization/localization": one line
/// per key, the key then one column per language, separated by tabs, in the order of Languages
/// (a first line starting with "key" may name the columns instead). Normal text and button text
/// each have their own language, kept in PlayerPrefs under the setting keys MainManager reads
/// (the value is the Global.LanguageFlg of the language).
/// </summary>
public static class LocalizationCustom
{
	public enum LocalizeType
	{
		Normal,		// 本文
		Button,		// ボタン
	}

	private const string ResourcePath = "Localization/localization";

	// MainManager.settingLanguageKey / settingButtonLanguageKey
	private const string SettingLanguageKey = "Setting_Language_Key";
	private const string SettingButtonLanguageKey = "Setting_Language_Button_Key";

	private const int JapaneseIndex = 0;
	private const int EnglishIndex = 1;

	/// <summary>
	/// 対応言語. The index is the language's column, the same as Global.LanguageFlg and the
	/// server's localisation rows. English is MainManager.DefaultLanguage.
	/// </summary>
	public static readonly string[] Languages = { "Japanese", "English", "Chinese", "Taiwan" };

	//key → 言語ごとの文言（Languagesの順）
	private static Dictionary<string, string[]> dictionary = null;

	//種類ごとの言語（Languagesのインデックス）
	private static int[] languageIndex = null;

	/// <summary>
	/// 文言を取得. A key or a language with no text falls back to English, then Japanese, then the
	/// key itself.
	/// </summary>
	public static string Get(string key, LocalizeType localizeType = LocalizeType.Normal)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		Load();

		string[] texts;
		if (!dictionary.TryGetValue(key, out texts))
		{
			return key;
		}

		int index = GetLanguageIndex(localizeType);
		if (index < texts.Length && !string.IsNullOrEmpty(texts[index]))
		{
			return texts[index];
		}
		if (!string.IsNullOrEmpty(texts[EnglishIndex]))
		{
			return texts[EnglishIndex];
		}
		if (!string.IsNullOrEmpty(texts[JapaneseIndex]))
		{
			return texts[JapaneseIndex];
		}
		return key;
	}

	public static bool Japanese(LocalizeType localizeType = LocalizeType.Normal)
	{
		return GetLanguageIndex(localizeType) == JapaneseIndex;
	}

	/// <summary>
	/// 言語名 ("Japanese", "English", "Chinese", "Taiwan").
	/// </summary>
	public static string GetLanguage(LocalizeType localizeType = LocalizeType.Normal)
	{
		return Languages[GetLanguageIndex(localizeType)];
	}

	/// <summary>
	/// 言語を設定して保存. A name that is not one of Languages sets English.
	/// </summary>
	public static void SetLanguage(string language, LocalizeType localizeType)
	{
		int index = System.Array.IndexOf(Languages, language);
		if (index < 0)
		{
			index = EnglishIndex;
		}

		InitLanguage();
		languageIndex[(int)localizeType] = index;

		PlayerPrefs.SetInt(GetSettingKey(localizeType), index);
		PlayerPrefs.Save();
	}

	public static int GetLanguageIndex(LocalizeType localizeType)
	{
		InitLanguage();
		return languageIndex[(int)localizeType];
	}

	private static string GetSettingKey(LocalizeType localizeType)
	{
		return localizeType == LocalizeType.Button ? SettingButtonLanguageKey : SettingLanguageKey;
	}

	/// <summary>
	/// 保存された言語、なければ端末の言語.
	/// </summary>
	private static void InitLanguage()
	{
		if (languageIndex != null)
		{
			return;
		}

		languageIndex = new int[2];
		for (int i = 0; i < languageIndex.Length; i++)
		{
			int saved = PlayerPrefs.GetInt(GetSettingKey((LocalizeType)i), -1);
			languageIndex[i] = (0 <= saved && saved < Languages.Length) ? saved : GetSystemLanguageIndex();
		}
	}

	private static int GetSystemLanguageIndex()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				return JapaneseIndex;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				return System.Array.IndexOf(Languages, "Chinese");
			case SystemLanguage.ChineseTraditional:
				return System.Array.IndexOf(Languages, "Taiwan");
		}
		return EnglishIndex;
	}

	/// <summary>
	/// 文言データの読み込み（初回のみ）.
	/// </summary>
	private static void Load()
	{
		if (dictionary != null)
		{
			return;
		}

		dictionary = new Dictionary<string, string[]>();

		TextAsset textAsset = Resources.Load<TextAsset>(ResourcePath);
		if (textAsset == null)
		{
			Debug.LogError("Localization data not found: " + ResourcePath);
			return;
		}

		//列 → 言語
		int[] columnLanguage = null;

		string[] lines = textAsset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			string[] columns = line.Split('\t');
			if (columnLanguage == null)
			{
				columnLanguage = new int[columns.Length];
				bool header = columns[0] == "key";
				for (int j = 1; j < columns.Length; j++)
				{
					columnLanguage[j] = header ? System.Array.IndexOf(Languages, columns[j].Trim()) : j - 1;
				}
				if (header)
				{
					continue;
				}
			}

			// The first line for a key wins.
			if (string.IsNullOrEmpty(columns[0]) || dictionary.ContainsKey(columns[0]))
			{
				continue;
			}

			string[] texts = new string[Languages.Length];
			for (int j = 1; j < columns.Length && j < columnLanguage.Length; j++)
			{
				int language = columnLanguage[j];
				if (0 <= language && language < texts.Length)
				{
					// "\n" written in the data is a line break.
					texts[language] = columns[j].Replace("\\n", "\n");
				}
			}
			dictionary.Add(columns[0], texts);
		}
	}
}
