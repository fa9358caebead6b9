using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class ParadiseTrainManager : MonoBehaviour
{
	[System.Serializable]
	public class MstParadiseTrainDto
	{
		public int		id;
		public int		reward_id;		// 0:コイン 1:ダイヤ 2:特殊
		public int		reward_volume;	// 報酬数量
		public string	image;			// 画像名
		public string	comment_jp;
		public string	comment_en;
		public string	title_jp;
		public string	title_en;
		public string	button_jp;
		public string	button_en;
		public string	url_android;
		public string	url_ios;
		public int		need_ver;
		
		public string GetComment()
		{
			if(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button))
			{
				return comment_jp;
			}
			else
			{
				return comment_en;
			}
		}
		public string GetTitle()
		{
			if(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button))
			{
				return title_jp;
			}
			else
			{
				return title_en;
			}
		}
		public string GetButton()
		{
			if(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button))
			{
				return button_jp;
			}
			else
			{
				return button_en;
			}
		}
		public string GetURL()
		{
#if UNITY_IOS
			return url_ios;
#else
			return url_android;
#endif
		}
	}

	////////////////////////////////////////////////////////////////////////////////

	private const int MaxNum = 4;

    [SerializeField]
    private Sprite[] passengerSprites = null;
    [SerializeField]
    private SpriteRenderer[] passengerRenderers = null;
	[SerializeField]
	private GameObject firstAnnivObject = null;
	[SerializeField]
	private GameObject balloonObject = null;
	[SerializeField]
	private GameObject confettiObject = null;
	[SerializeField]
	private GameObject catDaysObject = null;
	[SerializeField]
	private GameObject commentItemParent = null;
	[SerializeField]
	private ParadiseTextItem commentItemBase = null;

	private List<ParadiseTextItem> commentItemList = new List<ParadiseTextItem>();
	private List<float> commentCountList = new List<float>();

	private int dispCount = 0;

	[SerializeField]
	private MessageWindow window = null;
	[SerializeField]
	private UILabel titleLabel = null;
	[SerializeField]
	private GameObject urlButton = null;
	[SerializeField]
	private UILabel buttonLabel = null;
	[SerializeField]
	private UISprite rewardSprite = null;
	[SerializeField]
	private UILabel rewardLabel = null;
	[SerializeField]
	private GameObject[] dialogObjects = null;

	private MstParadiseTrainDto currentMst = null;

	private List<MstParadiseTrainDto> paradiseTrainList = new List<MstParadiseTrainDto>();

	private bool isConnecting = false;

    // Use this for initialization
	public void Initialize(List<MstParadiseTrainDto> mstList)
    {
		firstAnnivObject.SetActive(false);
		balloonObject.SetActive(false);
		confettiObject.SetActive(false);
		catDaysObject.SetActive(false);

		for(int i = 0, max = passengerRenderers.Length; i < max; i++)
        {
			passengerRenderers[i].transform.parent.gameObject.SetActive(false);
        }

		if(mstList == null || mstList.Count == 0)
		{
			return;
		}

		List<MstParadiseTrainDto> shuffleList = new List<MstParadiseTrainDto>();
		while(mstList.Count > 0)
		{
			int randam = Random.Range(0, mstList.Count);
			shuffleList.Add(mstList[randam]);
			mstList.RemoveAt(randam);
		}

		for(int i = 0, max = shuffleList.Count; i < max; i++)
		{
			SetInfo(shuffleList[i]);
		}
    }

	private void SetInfo(MstParadiseTrainDto mst)
	{
		if(mst == null || mst.need_ver > 78)
		{
			return;
		}

		if(mst.image.Contains("1st_anniv"))
		{
			firstAnnivObject.SetActive(true);
			return;
		}
		else if(mst.image.Contains("balloon"))
		{
			balloonObject.SetActive(true);
			return;
		}
		else if(mst.image.Contains("confetti"))
		{
			confettiObject.SetActive(true);
			return;
		}
		else if(mst.image == "C_D")
		{
			catDaysObject.SetActive(true);
			return;
		}
		
		if(dispCount >= MaxNum)
		{
			return;
		}

		for(int i = 0, max = paradiseTrainList.Count; i < max; i++)
		{
			if(paradiseTrainList[i].image == mst.image)
			{
				return;
			}
		}

		Sprite sprite = GetSprite(mst.image);
		if(sprite == null)
		{
			return;
		}

		passengerRenderers[dispCount].sprite = sprite;
		passengerRenderers[dispCount].transform.parent.gameObject.SetActive(true);

		paradiseTrainList.Add(mst);

		ParadiseTextItem item = Instantiate(commentItemBase);
		item.transform.SetParent(commentItemParent.transform, false);
		WorldToScreenNGUIObject obj = item.gameObject.GetComponent<WorldToScreenNGUIObject>();
		obj.target = passengerRenderers[dispCount].transform;

		commentItemList.Add(item);
		commentCountList.Add(Random.Range(10f, 20f));

		dispCount++;
	}

    private Sprite GetSprite(string imageName)
    {
        for (int i = 0, max = passengerSprites.Length; i < max; i++)
        {
            if(passengerSprites[i].name == imageName)
            {
                return passengerSprites[i];
            }
        }
        return null;
    }

	private void SendLog(int mstId, int action, int rewardType = 0, int rewardVolume = 0)
	{
		BuyDiamondWindow.SendUserItemsData(105, mstId, action, rewardType, rewardVolume, 0, 0, SaveData.instance.data.coinNum, SaveData.instance.data.diamondPoint);
	}
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0, max = commentCountList.Count; i < max; i++)
		{
			commentCountList[i] -= Time.deltaTime;
			if(commentCountList[i] <= 0)
			{
				commentCountList[i] = Random.Range(10f, 20f);

				if(string.IsNullOrEmpty(paradiseTrainList[i].GetComment()))
				{
					continue;
				}

				commentItemList[i].Initialize(paradiseTrainList[i].GetComment());
			}
		}
	}

	public void ClickPassenger(string value)
	{
		int set = 0;
        if(paradiseTrainList == null || int.TryParse(value , out set) == false || paradiseTrainList.Count < set)
        {
			return;
        }
		set--;
		currentMst = paradiseTrainList[set];

		SetObject(currentMst.image);

		titleLabel.text = currentMst.GetTitle();

		urlButton.SetActive( !string.IsNullOrEmpty( currentMst.GetURL() ) );

		buttonLabel.text = currentMst.GetButton();
		if(string.IsNullOrEmpty(buttonLabel.text))
		{
			buttonLabel.text = "OK";
		}

		rewardSprite.gameObject.SetActive(currentMst.reward_id >= 0 && currentMst.reward_id <= 2 && currentMst.reward_volume > 0 && CheckReceiveReward(currentMst.id) == false );
		if(rewardSprite.gameObject.activeSelf)
		{
			rewardSprite.spriteName = FriendManager.GetMoneyTypeSpriteName(currentMst.reward_id);
			rewardLabel.text = "x" + currentMst.reward_volume.ToString();
		}
		window.openFlag = true;

		SendLog(currentMst.id, 2, 0, 0);
	}

	private void SetObject(string imageName)
	{
		for(int i = 0, max = dialogObjects.Length; i < max; i++)
		{
			dialogObjects[i].SetActive(dialogObjects[i].name == imageName);
		}
	}

	public void ClickUrlButton()
	{
		if(isConnecting)
		{
			return;
		}
		isConnecting = true;

		if (rewardSprite.gameObject.activeSelf == false)
		{
			OpenUrl();
			
			SendLog(currentMst.id, 3, 0, 0);

			return;
		}

		if(currentMst.reward_id == 2)
		{
			//特殊
			JsonManager.Create(
				URL.GetParadiseReward,
				delegate (JsonOperation result)
				{
					AddReceiveReward(currentMst.id);
					rewardSprite.gameObject.SetActive(false);
					OpenUrl();
				},
				delegate (JsonOperation result)
				{
					//失敗
					isConnecting = false;
				},
				null,
				"deviceId", Global.deviceId,
				"rewardType", currentMst.reward_id.ToString(),
				"rewardVolume", currentMst.reward_volume.ToString(),
				"pointId", currentMst.id.ToString(),
				"category", "1"
			).Start();
		}
		else
		{
			int addBefore = 0;
			int addAfter = 0;
			int otherValue = 0;
			if(currentMst.reward_id == 0)
			{
				addBefore = SaveData.instance.data.coinNum;
				SaveData.instance.data.coinNum += currentMst.reward_volume;
				addAfter = SaveData.instance.data.coinNum;
				otherValue = SaveData.instance.data.diamondPoint;
			}
			else if(currentMst.reward_id == 1)
			{
				addBefore = SaveData.instance.data.diamondPoint;
				SaveData.instance.data.diamondPoint += currentMst.reward_volume;
				addAfter = SaveData.instance.data.diamondPoint;
				otherValue = SaveData.instance.data.coinNum;
			}
			BuyDiamondWindow.SendUserItemsData(104, currentMst.id, currentMst.reward_id, currentMst.reward_volume, otherValue, 0, currentMst.reward_volume, addBefore, addAfter);

			AddReceiveReward(currentMst.id);
			rewardSprite.gameObject.SetActive(false);
			OpenUrl();
		}

		SendLog(currentMst.id, 3, currentMst.reward_id, currentMst.reward_volume);
	}

	private void OpenUrl()
	{
		isConnecting = false;
		Application.OpenURL(currentMst.GetURL());
	}

	private bool CheckReceiveReward(int id)
	{
		if(string.IsNullOrEmpty(SaveData.instance.data.trainReward))
		{
			return false;
		}

		string[] getIds = SaveData.instance.data.trainReward.Split( new char[] { '_' } );
		if(getIds == null || getIds.Length == 0)
		{
			return false;
		}

		for(int i = 0, max = getIds.Length; i < max; i++)
		{
			int checkInt = 0;
			if(int.TryParse(getIds[i], out checkInt) && checkInt == id)
			{
				return true;
			}
		}
		return false;
	}

	private void AddReceiveReward(int id)
	{
		if(string.IsNullOrEmpty(SaveData.instance.data.trainReward) == false)
		{
			SaveData.instance.data.trainReward += "_";
		}
		SaveData.instance.data.trainReward += id.ToString();
	}
}
