using UnityEngine;
using System;

/// <summary>
/// インストール流入元. The platform's install-referrer receiver hands the referrer type to
/// SaveType once; it is kept until ResetType, so the promotion for it is looked up once.
/// </summary>
public static class InstallReferrer
{
	private const string ReferrerTypeKey = "InstallReferrer.ReferrerTypeKey";

	/// <summary>
	/// 流入元を受け取ったときに呼ばれる.
	/// </summary>
	public static event Action<int> SaveEvent;

	/// <summary>
	/// 最後に読み込んだ・受け取った流入元. -1 means none.
	/// </summary>
	public static int ReferrerType { get; private set; }

	static InstallReferrer()
	{
		ReferrerType = -1;
	}

	/// <summary>
	/// 保存されている流入元を読み込む. -1 when none has been received.
	/// </summary>
	public static int LoadType()
	{
		ReferrerType = PlayerPrefs.GetInt(ReferrerTypeKey, -1);
		return ReferrerType;
	}

	/// <summary>
	/// 流入元の保存（受信側から呼ばれる）.
	/// </summary>
	public static void SaveType(int type)
	{
		ReferrerType = type;
		PlayerPrefs.SetInt(ReferrerTypeKey, type);
		PlayerPrefs.Save();

		if (SaveEvent != null)
		{
			SaveEvent(type);
		}
	}

	/// <summary>
	/// 保存した流入元を消す. ReferrerType keeps its value for the rest of this run.
	/// </summary>
	public static void ResetType()
	{
		PlayerPrefs.DeleteKey(ReferrerTypeKey);
		PlayerPrefs.Save();
	}
}
