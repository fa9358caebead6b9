/*
 * Keeps one lasting instance that holds server-delivered master data in SQLite tables chosen by
 * Category, where each row carries id, data, version and need_ver. GetMstSrv reads rows with
 * need_ver at most 78, the ReplaceMstSrv overloads insert rows and overwrite any row with the same
 * key, and DeleteMstSrv empties a table. mst_version stores one version per id. The Awake version
 * check uses the same DBVer PlayerPrefs key as ORMAccessMst, compared here against 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using SimpleSQL;

public class ORMAccessSrv : MonoBehaviour
{
	private const int DBver = 1;
	private const string FileUnit = ".bytes";

	public enum Category
	{
		Asset = 1,
		Localize,
		Building,
		Item,
		Recipe,
		Cat,
		CatEffect,
		BabyCare,
		PuzzleStage,
		StageItem,
		/// <summary>
		/// Asset is 1 and the rest count up from it, so StageItem is 10 and Max is 11.
		/// </summary>
		Max,
	}

	public TextAsset database;
	public SimpleSQLManager dbManager;

	static bool objCreated = false;
	/// <summary>
	/// //一回だけ作成する
	/// </summary>
	void Awake()
	{
		if (!objCreated)
		{
			DontDestroyOnLoad(this.gameObject);
			objCreated = true;
		}
		else
		{
			Destroy(gameObject);
		}

		CheckDBVersion();
	}

	/// <summary>
	/// 保存してるバージョンを取得
	/// </summary>
	public List<Mst_Version> GetMstVersion()
	{
		if (dbManager == null)
		{
			return new List<Mst_Version>();
		}
		string query = " SELECT * FROM mst_version";

		List<Mst_Version> mst = dbManager.Query<Mst_Version>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Version>();
	}

	/// <summary>
	/// Mstにバージョンを設定する
	/// </summary>
	public void ReplaceVersion(int id, int version)
	{
		if (dbManager == null)
		{
			return;
		}


		string query = " Replace into mst_version(id, version) values( ?, ? );";

		this.dbManager.Execute(query, id, version);
	}

	/// <summary>
	/// mstデータ取得
	/// </summary>
	public List<Mst_Srv> GetMstSrv(ORMAccessSrv.Category category)
	{
		if (dbManager == null)
		{
			return new List<Mst_Srv>();
		}
		// The table name from the category is spliced into the text because SQLite cannot bind a
		// table name to a ? parameter. Rows whose need_ver exceeds 78 are skipped.
		string query = " SELECT * FROM " + category.GetMstName() + " WHERE need_ver <= " + 78;

		List<Mst_Srv> mst = dbManager.Query<Mst_Srv>(query);
		if (1 <= mst.Count)
		{
			return mst;
		}
		return new List<Mst_Srv>();
	}

	/// <summary>
	/// mstデータを置き換える
	/// </summary>
	public void ReplaceMstSrv(ORMAccessSrv.Category category, List<AssetBundleLoadManager.MstData> list)
	{
		if (dbManager == null)
		{
			return;
		}


		string query = " Replace into " + category.GetMstName() + "(id, data, version, need_ver) values";

		string values = string.Empty;
		List<System.Object> objs = new List<System.Object>();
		// A single REPLACE covers the whole list: each item adds a "(?, ?, ?, ?)" group plus four
		// arguments in column order. Two items therefore give two comma-joined groups and eight
		// arguments.
		for (int i = 0, imax = list.Count; i < imax; ++ i)
		{
			if (0 < i)
			{
				values += ",";
			}
			values += "(?, ?, ?, ?)";
			objs.Add(list[i].id);
			objs.Add(list[i].data);
			objs.Add(list[i].version);
			objs.Add(list[i].need_app_ver);
		}

		this.dbManager.Execute(query + values + ";", objs.ToArray());
	}

	/// <summary>
	/// mstデータを置き換える
	/// </summary>
	public void ReplaceMstSrv(ORMAccessSrv.Category category, AssetBundleLoadManager.MstData data)
	{
		if (dbManager == null)
		{
			return;
		}


		string query = " Replace into " + category.GetMstName() + "(id, data, version, need_ver) values";

		string values = string.Empty;
		List<System.Object> objs = new List<System.Object>();

		values += "(?, ?, ?, ?)";
		objs.Add(data.id);
		objs.Add(data.data);
		objs.Add(data.version);
		objs.Add(data.need_app_ver);

		this.dbManager.Execute(query + values + ";", objs.ToArray());
	}

	/// <summary>
	/// mstデータを削除
	/// </summary>
	public void DeleteMstSrv(ORMAccessSrv.Category category)
	{
		if (dbManager == null)
		{
			return;
		}

		// Removes every row of the category's table but keeps the table itself.
		string query = "DELETE FROM " + category.GetMstName() + " ;";

		this.dbManager.Execute(query);
	}

	private void CheckDBVersion()
	{
		// The default and DBver are both 1, so this copies only if a smaller DBVer was stored. A
		// value of 71 stored by ORMAccessMst also keeps it from running.
		if (PlayerPrefs.GetInt("DBVer", 1) < DBver)
		{
			PlayerPrefs.SetInt("DBVer", DBver);

			string readPath = Application.persistentDataPath.Replace("files", "DB");

			string dbPath = readPath + "/" + database.name + FileUnit;
			FileCopy(dbPath, database.bytes);
		}
	}

	public void FileCopy(string path, byte[] bytes)
	{

		try
		{
			if (File.Exists(path))
			{
				var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
				fs.Write(bytes, 0, bytes.Length);
				fs.Close();
			}
		}
		catch (Exception e)
		{
			Debug.Log(e);
			Debug.Log("データベース読み込み失敗");
		}
	}
}
