/*
 * Stores a single device id in tbl_device_id, always in the row with id 1, through the assigned
 * SimpleSQLManager. The component persists across scene loads. Insert must run before Update has a
 * row to change. Each method quietly does nothing, or returns empty, while dbManager is
 * unassigned.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;
using LitJson;

public class ORMAccessDeviceId : MonoBehaviour {
	
	//DB
	public SimpleSQLManager dbManager;
	
	static bool objCreated = false;

	/// <summary>
	/// objCreated is static, so the first instance survives scene loads and every later copy
	/// destroys itself.
	/// </summary>
	void Awake() {
		if (!objCreated){
			DontDestroyOnLoad(this.gameObject);
			objCreated = true;
		} else {
			Destroy(this.gameObject);
		}
	}

    #region device_id

    public void InsertDeviceId(string deviceId) {

		if (dbManager == null) {
			return;
        }

		//device_id
		string insert = "insert into tbl_device_id (id, device_id) values (1, ?);";
        dbManager.Execute(insert, deviceId);
    }

    public void UpdateDeviceId(string deviceId) {

		if (dbManager == null) {
			return;
		}

		//device_id
		string update = " Update tbl_device_id set device_id = ? where id = 1;";
		dbManager.Execute(update, deviceId);
    }

    public string GetDeviceId() {
		if (dbManager == null) {
			return string.Empty;
		}

		//device_id
		string select = " SELECT * FROM tbl_device_id where id = 1;";

		List<tbl_device_id> tbls = dbManager.Query<tbl_device_id> (select);
		// No row means nothing has been inserted yet, which callers see as an empty string, the
		// same as with no dbManager.
		if (tbls.Count >= 1) {
			return tbls [0].device_id;
		} else {
            return string.Empty;
        }
    }

    #endregion device_id

}
