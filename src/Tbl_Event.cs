/*
 * Event master row stored in the fields of its Tbl_Score base: the event id in Score, a counter as
 * text in Name, and the received rewards in CountryCode. The received rewards are kept as
 * comma-separated rewardId_count pairs. LoadGetData parses them into GetData objects, and
 * AddGetData updates one pair and writes the whole list back.
 */
using System;
using System.Collections.Generic;

//=====================================
//イベントマスターデータ
//=====================================
[System.Serializable]
public class Tbl_Event : Tbl_Score
{
	public Tbl_Event()
	{
	}	

	public Tbl_Event( 
         int eventId
       , int count
       , string getInfo
		)
	{
		this.eventId = eventId;
		this.count = count;
		this.getInfo = getInfo;
	}
	
	
	//============================================
	//	Get set
	//============================================ 

	//イベントID
	public int eventId
	{
		get
		{
			return this.Score;
		}
		set
		{
			this.Score = value;
		}
	}

	//カウント測定用
	public int count
	{
		get
		{
			// Empty or unparsable text reads as 0, because TryParse leaves 0 when it fails.
			if(string.IsNullOrEmpty(this.Name))
			{
				return 0;
			}

			int no = 0;
			int.TryParse(this.Name, out no);
			return no;
		}
		set
		{
			this.Name = value.ToString();
		}
	}

	//すでに受け取った報酬
	public string getInfo
	{
		get{ return this.CountryCode; }
		set{ this.CountryCode = value; }
	}

	public List<GetData> LoadGetData()
	{
		List<GetData> getData = new List<GetData>();
		if(string.IsNullOrEmpty(getInfo))
		{
			return getData;
		}
		
		string[] dataList = getInfo.Split(new char[] {','});
		if(dataList == null || dataList.Length == 0)
		{
			return getData;
		}
		
		for(int i = 0, max = dataList.Length; i < max; i++)
		{
			if(string.IsNullOrEmpty(dataList[i]))
			{
				continue;
			}
			
			string[] body = dataList[i].Split(new char[] {'_'});
			// Entries without an underscore, or whose two parts are not both integers, are
			// skipped.
			if(body == null || body.Length < 2)
			{
				continue;
			}
			
			int rewardId = 0;
			int count = 0;
			
			if(int.TryParse(body[0], out rewardId) && int.TryParse(body[1], out count))
			{
				getData.Add(new GetData(rewardId, count));
			}
		}
		
		return getData;
	}

	public void AddGetData(int rewardId, int count)
	{
		// Adds to the count of an existing reward or appends a new pair; for example "3_1,5_2"
		// with AddGetData(5, 1) becomes "3_1,5_3".
		List<GetData> getData = LoadGetData();

		bool isExists = false;
		for(int i = 0, max = getData.Count; i < max; i++)
		{
			if(getData[i].rewardId == rewardId)
			{
				getData[i].count += count;
				isExists = true;
				break;
			}
		}

		if(!isExists)
		{
			getData.Add(new GetData(rewardId, count));
		}

		// Rebuilds the text from the parsed entries only, so skipped malformed entries drop out of
		// getInfo.
		string txt = string.Empty;
		for(int i = 0, max = getData.Count; i < max; i++)
		{
			if(i > 0)
			{
				txt += ",";
			} 

			txt += getData[i].rewardId + "_" + getData[i].count;
		}

		this.getInfo = txt;
	}

	public class GetData
	{
		public int rewardId;
		public int count;

		public GetData(int rewardId, int count)
		{
			this.rewardId = rewardId;
			this.count = count;
		}
	}
}
