using System;
using UnityEngine;

namespace Cross.Android.Ad
{
	/// <summary>
	/// The ad network. There is no ad network here: every slot is on in the ad table (the id of a
	/// slot's ad is its number plus one), a loaded ad is shown by printing it, and it counts as
	/// seen to the end.
	/// </summary>
	public static class AdManager
	{
		/// <summary>An ad is loaded and not yet shown.</summary>
		public static bool IsLoaded { get; private set; }

		private static AdTable GetAdTable(AdSetting adSetting)
		{
			return new AdTable(adSetting, (int)adSetting + 1, AdTable.Status.Enable);
		}

		public static bool AdEnabled(AdSetting adSetting)
		{
			return GetAdTable(adSetting).status == AdTable.Status.Enable;
		}

		/// <summary>
		/// Answers the ad id for the slot and its status; the id is 0 when the slot is off.
		/// </summary>
		public static void Judge(AdSetting adSetting, Action<int, AdTable.Status> result)
		{
			AdTable table = GetAdTable(adSetting);
			if (result != null)
			{
				result(table.status == AdTable.Status.Enable ? table.id : 0, table.status);
			}
		}

		public static void Load(AdSetting adSetting)
		{
			if (AdEnabled(adSetting))
			{
				IsLoaded = true;
			}
		}

		/// <summary>Shows the loaded ad; false when none is loaded.</summary>
		public static bool Show(AdSetting adSetting)
		{
			if (!IsLoaded)
			{
				return false;
			}
			IsLoaded = false;
			Debug.Log("[ad] " + adSetting);
			return true;
		}
	}
}
