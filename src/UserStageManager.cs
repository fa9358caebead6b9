/*
 * Fetches a list of user-made stages from a web JSON endpoint. It lays out one clone of a template
 * UserStage per entry in a two-column grid, and each reload destroys the clones from the previous
 * load.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using LitJson;
using System;

public class UserStageManager : MonoBehaviour {
	[Serializable]
	public class StageDataList{
		public StageData[] stageList;
	}

	public class StageData{
		public int id;
		public int user_id;
		public string user_name;
		public int play_count;
		public int star3;
		public int star2;
		public int star1;
		public int good;
		public string stage_data;
	}
	public UserStage stageBase;
	
	float OffsetY=260f;
	List<UserStage> stageList = new List<UserStage>();
	
	void Start(){
		LoadUserStage ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void LoadUserStage(){
		// Clones from an earlier load are destroyed before a new request is made.
		for(int i=0;i<stageList.Count;i++){
			Destroy(stageList[i].gameObject);
		}
		stageList.Clear ();
		
		// The request sends the device id, and the result arrives through the success or failure
		// callback.
		var loadJson = JsonManager.Create(URL.LosdPostingStageList,LoadWebDataSuccess,LoadWebDataFailure,null,"device_id",Global.deviceId);
		loadJson.Start();
	}
	void LoadWebDataSuccess(JsonOperation jo){
		StageDataList data = jo.GetJson<StageDataList>();
		if(data ==null){
			return;
		}
		// The template is activated so that its clones start active, then it is hidden again after
		// the loop.
		stageBase.gameObject.SetActive(true);

		for(int i=0;i<data.stageList.Length;i++){
			UserStage obj = (Instantiate(stageBase.gameObject) as GameObject).GetComponent<UserStage>();
			obj.transform.parent = stageBase.transform.parent;
			Vector3 pos = stageBase.transform.localPosition;
			// Even entries use the template's x position and odd entries use the mirrored x. Each
			// pair shares a row that is OffsetY lower, so entry 3 sits at -x and y − 260.
			pos.x = i %2 ==0 ? stageBase.transform.localPosition.x : -stageBase.transform.localPosition.x;
			pos.y = stageBase.transform.localPosition.y - OffsetY*(i/2);
			
			obj.transform.localPosition = pos;
			obj.transform.localScale = stageBase.transform.localScale;
			obj.data = data.stageList[i].stage_data;
			obj.userName = data.stageList[i].user_name;
			obj.id = data.stageList[i].id;
			obj.Init();
			stageList.Add(obj);

		}
		stageBase.gameObject.SetActive(false);
	}
	
	void LoadWebDataFailure(JsonOperation jo){
		
	}
}
