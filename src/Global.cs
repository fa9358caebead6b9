using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ゲーム全体で共有する値と定数.
/// </summary>
public static class Global
{
	/// <summary>
	/// お知らせダイアログのボタン構成 (IncentiveFlag.Attribute.textCode).
	/// </summary>
	public enum ButtonCode
	{
		Both = 0,	// OK・NG両方
		PosiOnly,	// OKのみ
		NegaOnly,	// NGのみ
	}

	public enum YesNo
	{
		No = 0,
		Yes = 1,
	}

	/// <summary>
	/// Tbl_Data_Str の Id.
	/// </summary>
	public static class DataStrType
	{
		// クラッシュログ用のログイン時間
		public const int CrashLogLoginTime = 1;
	}

	/// <summary>
	/// サーバーに送るセーブデータの形式. Female12 is a player who came from the old save, Female14
	/// one who started on the current one.
	/// </summary>
	public enum UserSave
	{
		Female12 = 12,
		Female14 = 14,
	}

	/// <summary>
	/// メーカー家具の種類 (Mst_Building.type of a maker).
	/// </summary>
	public enum MakerBuildingCategory
	{
		Kitchen = 1,	// キッチン
		Planter = 2,	// プランター
	}

	/// <summary>
	/// 言語設定の保存値. The value is also the language's column in the localisation data.
	/// </summary>
	public enum LanguageFlg
	{
		Japanese = 0,
		English,
		Chinese,
		Taiwan,
	}

	/// <summary>
	/// アプリのバージョンコード; master data and events that need a newer version are skipped.
	/// </summary>
	public const int appVer = Post.AppVerCode;

	// ツイートに付けるストアのURL
	public static string tweetURL_android { get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; } }
	public static string tweetURL_ios = string.Empty;

	private static string _deviceId = null;

	/// <summary>
	/// 端末識別ID. It is the id the server gave (kept in the save and in the device id database);
	/// until the server has answered it is the device's own id. MainManager sets it when the server
	/// hands over another id.
	/// </summary>
	public static string deviceId
	{
		get
		{
			if (!string.IsNullOrEmpty(_deviceId))
			{
				return _deviceId;
			}

			if (SaveData.instance != null)
			{
				if (SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.deviceId))
				{
					_deviceId = SaveData.instance.data.deviceId;
					return _deviceId;
				}
				if (SaveData.instance.oRMAccessDeviceId != null)
				{
					string saved = SaveData.instance.oRMAccessDeviceId.GetDeviceId();
					if (!string.IsNullOrEmpty(saved))
					{
						_deviceId = saved;
						return _deviceId;
					}
				}
			}

			// Not kept, so the saved id is used as soon as it is there.
			return Utility.DeviceId;
		}
		set
		{
			_deviceId = value;
		}
	}

	/// <summary>
	/// 国コード ("JP", "US" ...).
	/// </summary>
	public static string country
	{
		get
		{
			string code = Utility.CountryCode;
			return code == null ? string.Empty : code;
		}
	}
}
