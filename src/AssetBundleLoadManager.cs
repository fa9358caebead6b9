using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// アセット・マスターデータの更新. The game goes to the title through the "AssetBundleLoad" scene,
/// where this manager asks the server for the master data versions, fetches every category that
/// is newer than the one kept in the server master database, and then opens the title. Without
/// an answer from the server the data kept so far is used.
/// </summary>
public class AssetBundleLoadManager : MonoBehaviour
{
	public const string SceneName = "AssetBundleLoad";
	public const string TitleSceneName = "Title";

	/// <summary>
	/// カテゴリ (ORMAccessSrv.Category) ごとのバージョン.
	/// </summary>
	[Serializable]
	public class VersionDto
	{
		public int id;
		public int version;
	}

	/// <summary>
	/// マスターデータ1行. data holds the fields joined by Mst_Srv.Separator.
	/// </summary>
	[Serializable]
	public class MstData
	{
		public int id;
		public int version;
		public int need_app_ver;
		public string data;
	}

	// /Version/GetVersion の応答
	[Serializable]
	public class VersionJson
	{
		public List<VersionDto> versionList;
	}

	// /Version/GetMstData の応答
	[Serializable]
	public class MstDataJson
	{
		public List<MstData> mstDataList;
	}

	/// <summary>
	/// AssetBundleLoadシーン経由でタイトルへ.
	/// </summary>
	public static void LoadSceneToTitle()
	{
		if (SceneManager2.instance != null)
		{
			SceneManager2.instance.Load(SceneName);
		}
		else
		{
			SceneManager.LoadScene(SceneName);
		}
	}

	/// <summary>
	/// サーバーのバージョンが手元より新しいか. True when any category in the list has a higher
	/// version than the server master database keeps; the caller then opens UpdateWindow.
	/// </summary>
	public static bool CheckUpdateVersion(List<VersionDto> versionList)
	{
		if (versionList == null || versionList.Count == 0)
		{
			return false;
		}

		Dictionary<int, int> localVersions = GetLocalVersions();
		for (int i = 0, max = versionList.Count; i < max; i++)
		{
			if (versionList[i] == null)
			{
				continue;
			}
			if (versionList[i].version > GetLocalVersion(localVersions, versionList[i].id))
			{
				return true;
			}
		}
		return false;
	}

	private static Dictionary<int, int> GetLocalVersions()
	{
		Dictionary<int, int> versions = new Dictionary<int, int>();
		if (SaveData.instance == null || SaveData.instance.oRMAccessSrv == null)
		{
			return versions;
		}

		List<Mst_Version> list = SaveData.instance.oRMAccessSrv.GetMstVersion();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			versions[list[i].id] = list[i].version;
		}
		return versions;
	}

	private static int GetLocalVersion(Dictionary<int, int> versions, int id)
	{
		int version;
		return versions.TryGetValue(id, out version) ? version : 0;
	}

	void Start()
	{
		StartCoroutine(UpdateMasterData());
	}

	private IEnumerator UpdateMasterData()
	{
		// バージョン取得
		JsonOperation versionOperation = Request(URL.GetVersion, Post.DeviceID, Global.deviceId, Post.AppVerStr, Post.AppVer);
		while (versionOperation != null && !versionOperation.isComplete)
		{
			yield return null;
		}

		VersionJson versionJson = Result<VersionJson>(versionOperation);
		if (versionJson != null && versionJson.versionList != null && SaveData.instance != null && SaveData.instance.oRMAccessSrv != null)
		{
			Dictionary<int, int> localVersions = GetLocalVersions();
			for (int i = 0, max = versionJson.versionList.Count; i < max; i++)
			{
				VersionDto dto = versionJson.versionList[i];
				if (dto == null || dto.id < (int)ORMAccessSrv.Category.Asset || dto.id >= (int)ORMAccessSrv.Category.Max
					|| dto.version <= GetLocalVersion(localVersions, dto.id))
				{
					continue;
				}

				// 新しいカテゴリのマスターデータ取得
				JsonOperation mstOperation = Request(URL.GetMstData, Post.DeviceID, Global.deviceId, Post.CategoryId, dto.id.ToString(), Post.AppVerStr, Post.AppVer);
				while (mstOperation != null && !mstOperation.isComplete)
				{
					yield return null;
				}

				MstDataJson mstDataJson = Result<MstDataJson>(mstOperation);
				if (mstDataJson == null)
				{
					// The version is left as it was, so the category is asked for again next time.
					continue;
				}
				if (mstDataJson.mstDataList != null && mstDataJson.mstDataList.Count > 0)
				{
					SaveData.instance.oRMAccessSrv.ReplaceMstSrv((ORMAccessSrv.Category)dto.id, mstDataJson.mstDataList);
				}
				SaveData.instance.oRMAccessSrv.ReplaceVersion(dto.id, dto.version);
			}
		}

		// 更新したマスターデータを読み直す
		if (SaveData.instance != null)
		{
			LocalizationSrv.Load();
			BabyroomManager.LoadSrvBabyCare();
			SaveData.instance.LoadMstData();
		}

		// The scene change that brought us here must have finished before the next one starts.
		while (SceneManager2.instance != null && SceneManager2.instance.loading != null && SceneManager2.instance.loading.activeSelf)
		{
			yield return null;
		}

		if (SceneManager2.instance != null)
		{
			SceneManager2.instance.Load(TitleSceneName);
		}
		else
		{
			SceneManager.LoadScene(TitleSceneName);
		}
	}

	private static JsonOperation Request(string url, params string[] parameter)
	{
		JsonOperation jo = JsonManager.Create(url, null, null, null, parameter);
		if (jo != null)
		{
			jo.Start();
		}
		return jo;
	}

	private static T Result<T>(JsonOperation jo) where T : class
	{
		if (jo == null || jo.mode != JsonOperation.Mode.Success)
		{
			return null;
		}
		return jo.GetJson<T>();
	}
}
