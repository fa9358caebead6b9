/*
 * A serializable record of device id, user name and icon id, with getters that swap missing values
 * for defaults.
 */
using System;

namespace JALNEDOR.Takeover
{
	[ Serializable ]
	public class TakeoverJson : JALNEDOR.Json.JsonBase
	{
		public string deviceId;
		public string userName;
		public int iconId;

		public TakeoverJson ()
		{
		}

		public TakeoverJson ( string deviceId, string userName, int iconId )
		{
			this.deviceId = deviceId;
			this.userName = userName;
			this.iconId = iconId;
		}

		public string GetUserName ()
		{
			// A null or empty name is replaced by a fallback chosen by the Button localization's
			// Japanese check.
			if ( string.IsNullOrEmpty ( userName ) ) {
				return LocalizationCustom.Japanese ( LocalizationCustom.LocalizeType.Button )
					? "ななし"
					: "No Name";
			}
			return userName;
		}

		public int GetIconId ()
		{
			int id = iconId;
			// A zero or negative id, including the unset default of 0, becomes icon 1.
			if ( id <= 0 ) {
				id = 1;
			}
			return id;
		}
	}
}
