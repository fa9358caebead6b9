using System.Globalization;
using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// The device's facts. There is no Android device here: they are read from the engine's
	/// SystemInfo and Application and from the machine's culture (its region is the country), and
	/// what this machine has no such thing for (MAC address, SIM, advertising id) is empty.
	/// </summary>
	public static class UserData
	{
		/// <summary>端末モデル</summary>
		public static string DeviceModel { get { return SystemInfo.deviceModel; } }

		/// <summary>端末ID (Android ID)</summary>
		public static string DeviceId { get { return SystemInfo.deviceUniqueIdentifier; } }

		/// <summary>MACアドレス (none here)</summary>
		public static string MacAddress { get { return string.Empty; } }

		/// <summary>
		/// 国コード: the region of the machine's culture, upper case ("JP" for ja-JP); empty for
		/// the invariant culture.
		/// </summary>
		public static string CountryCode
		{
			get
			{
				string name = CultureInfo.CurrentCulture.Name;
				if (string.IsNullOrEmpty(name))
				{
					return string.Empty;
				}
				try
				{
					return new RegionInfo(name).TwoLetterISORegionName;
				}
				catch (System.ArgumentException)
				{
					return string.Empty;
				}
			}
		}

		/// <summary>SIMの国コード (no SIM here)</summary>
		public static string CountryCodeSim { get { return string.Empty; } }

		/// <summary>SIMの国コード、なければ言語設定の国コード</summary>
		public static string CountryCodeSimOrLanguage
		{
			get
			{
				string code = CountryCodeSim;
				return string.IsNullOrEmpty(code) ? CountryCode : code;
			}
		}

		/// <summary>バージョンコード</summary>
		public static int VersionCode { get { return ObveZa.MonoBehaviour.WWW.Json.Post.AppVerCode; } }

		/// <summary>バージョン名</summary>
		public static string VersionName { get { return Application.version; } }

		/// <summary>内部ストレージのパス; it ends with a separator so a file name can follow.</summary>
		public static string SaveStorageDirectory { get { return Application.persistentDataPath + "/"; } }

		/// <summary>外部ストレージのパス (the same folder here)</summary>
		public static string ExternalStorageDirectory { get { return Application.persistentDataPath; } }

		/// <summary>広告ID (none here, as on a device with ad tracking off)</summary>
		public static string AdvertisingId { get { return string.Empty; } }

		/// <summary>データベースのパス</summary>
		public static string GetDatabasesDirectory(string dbName)
		{
			return SaveStorageDirectory + dbName;
		}
	}
}
