using System.Collections.Generic;

namespace ObveZa.Basic
{
	/// <summary>
	/// Collection helpers for arrays and lists.
	/// </summary>
	public static class Collection
	{
		public static bool IsNullOrEmpty<T>(ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// Reads the parameter as key, value, key, value... into dictionary, made when null. A key
		/// given again takes its latest value; a last key without a value is not added.
		/// </summary>
		public static Dictionary<string, string> CollectionToDictionary(ref Dictionary<string, string> dictionary, params string[] parameter)
		{
			if(dictionary == null)
			{
				dictionary = new Dictionary<string, string>();
			}

			if(IsNullOrEmpty(parameter)) { return dictionary; }

			for(int i = 0; i + 1 < parameter.Length; i += 2)
			{
				if(string.IsNullOrEmpty(parameter[i])) { continue; }

				dictionary[parameter[i]] = parameter[i + 1];
			}

			return dictionary;
		}
	}
}
