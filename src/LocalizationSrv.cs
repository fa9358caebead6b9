/*
 * Builds a key-to-translations table from the Localize master rows and returns the text for the
 * active language, falling back to the key itself.
 */
using System.Collections.Generic;

public static class LocalizationSrv
{

	private static Dictionary<string, string[]>	dictionary	= null;


	public static void Load()
	{
		List<Mst_Srv> mstLocalize = SaveData.instance.oRMAccessSrv.GetMstSrv(ORMAccessSrv.Category.Localize);
		dictionary = new Dictionary<string, string[]>();
		for(int i = 0, length = mstLocalize.Count; i < length; i++)
		{
			string[] text = mstLocalize[i].GetSplitData();
			// Skips rows with no translation, an empty key, or a repeated key, so the first row
			// for a key wins.
			if(text == null || text.Length <= 1 || string.IsNullOrEmpty(text[0]) || dictionary.ContainsKey(text[0]) == true)
			{
				continue;
			}
			// Fields ["k","a","b"] are stored as "k" → ["a","b"], so language index 0 maps to "a".
			string[] localize = new string[text.Length - 1];
			for(int j = 1, length2 = text.Length; j < length2; j++)
			{
				localize[j - 1] = text[j];
			}

            dictionary.Add(text[0], localize);
		}
	}

	public static string Get(string key, LocalizationCustom.LocalizeType localizeType)
	{
		if(dictionary == null)
		{
			return key;
		}
		int languageIndex = LocalizationCustom.GetLanguageIndex(localizeType);
		string[] localize = null;
		if(dictionary.TryGetValue(key, out localize) == true && localize != null && localize.Length > languageIndex)
		{
			return localize[languageIndex];
		}

        return key;
	}
}
