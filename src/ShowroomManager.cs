/*
 * Requests a list of user showrooms from the server, keeps it in the static ShowroomJson and loads
 * the Showroom scene. VisitShowroom starts the request, and the static ShowroomOperation flag
 * blocks a second request until a success or failure callback clears it. GoShowroom runs only when
 * the reply parses to a non-null list. On Start the component gives its cats distinct random
 * numbers, sets the touch camera's bounds and stores the current hour slot in PlayerPrefs.
 * SetUserInfo must store a user before Visit reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class ShowroomManager : MonoBehaviour
{
	public static bool ShowroomMode;

	[System.Serializable]
	public class UserShowroomDto
	{
		public int id;
		public int state;

		public int userId;
		public string userName;
		public int selectedCount;
		public int iconId;
		public int floorId;
		public string building;
		public string decoration;
		public string interior;

		public string maker;
		public string goods;

		public string GetUserName()
		{
			if (string.IsNullOrEmpty(userName))
			{
				return LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
			}
			return userName;
		}

		public int GetUserIcon()
		{
			// Zero or negative icon ids fall back to icon 1.
			return iconId <= 0 ? 1 : iconId;
		}
	}
	[System.Serializable]
	public class UserShowroomJson
	{
		public List<UserShowroomDto> userShowroom;
	}

	public static UserShowroomJson ShowroomJson;
	[SerializeField]
	protected CreateShowroomFurniture createShowroomFurniture;
	[SerializeField]
	private CatManager[] catManagers;
	[SerializeField]
	protected ShowroomTouchMove showroomTouchMove;

	[SerializeField]
	private MessageWindow infoWindow;
	[SerializeField]
	private UISprite catIconSprite;
	[SerializeField]
	private UILabel userNameLavel;
	[SerializeField]
	private GameObject buttonObject;
	private UserShowroomDto currentUserShowroomDto;

	protected const string PostDeviceId = "deviceId";

	protected virtual void Start()
	{
		createShowroomFurniture.Initialize();
		List<int> catNoList = new List<int>();

		// Each cat gets a distinct number from 1 to 30; Range with int arguments excludes 30,
		// hence the +1. So catManagers must hold at most 30 entries, or the retry loop cannot end.
		for (int i = 0, max = catManagers.Length; i < max; i++)
		{
			int catNo = 0;

			while (true)
			{
				catNo = Random.Range(0, 30) + 1;
				if (catNoList.IndexOf(catNo) < 0)
				{
					catNoList.Add(catNo);
					break;
				}
			}

			catManagers[i].catNo = catNo;
			catManagers[i].identityNo = -1;
			catManagers[i].ChangeInfo(-1, -1, 0, 0);
			catManagers[i].SetCityLove(0);

			catManagers[i].scale = 1;

			catManagers[i].gameObject.SetActive(true);
		}

		// SetMoveLimit derives maxSize and minSize from the limits, so SetMaxSize has to follow it
		// to replace them with 35, 15 and -1.
		showroomTouchMove.SetMoveLimit(960f, -2160f, 2500f, -2500f);
		showroomTouchMove.SetMaxSize(35, 15, -1);

		OldShowroomDatetime = NowShowroomDatetime;
	}

	private const string ShowroomDatetimeKey = "ShowroomManager.ShowroomDatetimeKey";
	/// <summary>
	/// Round-trips through DateTime.ToString and DateTime.Parse in the current culture; with
	/// nothing stored it returns DateTime.MinValue.
	/// </summary>
	public static System.DateTime OldShowroomDatetime
	{
		get
		{
			string datetimeStr = PlayerPrefs.GetString(ShowroomDatetimeKey, string.Empty);
			return string.IsNullOrEmpty(datetimeStr) ? new System.DateTime() : System.DateTime.Parse(datetimeStr);
		}
		set
		{
			PlayerPrefs.SetString(ShowroomDatetimeKey, value.ToString());
			PlayerPrefs.Save();
		}
	}

	public static System.DateTime NowShowroomDatetime
	{
		get
		{
			System.DateTime now = System.DateTime.Now;
			// Floors the hour to a multiple of ShowroomNoticeSpan, which must be nonzero; with a
			// span of 6, 14:37 becomes 12:00 on the same day.
			return new System.DateTime(now.Year, now.Month, now.Day, (now.Hour / DiamondShop.ShowroomNoticeSpan) * DiamondShop.ShowroomNoticeSpan, 0, 0);
		}
	}

	public static bool ShowroomOperation = false;
	public static void VisitShowroom()
	{
		if (ShowroomOperation)
		{
			return;
		}
		ShowroomOperation = true;
		JsonOperation jo = JsonManager.Create(
			ObveZa.MonoBehaviour.WWW.Json.URL.GetShowroomData,
			GetShareroomDataSuccess,
			r => ShowroomOperation = false,
			null,

			PostDeviceId, Global.deviceId);
		jo.Start();
	}
	private static void GetShareroomDataSuccess(JsonOperation jo)
	{
		// Cleared before the null check, so an empty or unparsable reply ends the operation
		// without a scene change.
		ShowroomOperation = false;
		ShowroomJson = jo.GetJson<UserShowroomJson>();
		if (ShowroomJson == null || ShowroomJson.userShowroom == null)
		{
			return;
		}
		GoShowroom();
	}
	private static void GoShowroom()
	{
		SceneManager2.instance.Load("Showroom");
		ShowroomMode = true;
		BuyDiamondWindow.SendUserItemsData(97, 0, 0, 0, 0, 0, 0, SaveData.instance.data.coinNum, SaveData.instance.data.diamondPoint);
	}

	public virtual void BackCage()
	{
		SceneManager2.instance.Load("Cage");
		ShowroomMode = false;
	}

	public void SetUserInfo(UserShowroomDto userShowroomDto)
	{
		// A null DTO leaves the previously shown user in place.
		if (userShowroomDto == null)
		{
			return;
		}

		currentUserShowroomDto = userShowroomDto;
		CatManager.SetImageNGUI(catIconSprite, currentUserShowroomDto.GetUserIcon());
		userNameLavel.text = currentUserShowroomDto.GetUserName();
		buttonObject.SetActive(currentUserShowroomDto.userId > 0);
		infoWindow.openFlag = true;
	}

	public void Visit()
	{
		PostManager.VisitFromUserId(currentUserShowroomDto.userId);
	}

	public void VisitShareroomFromShowroom()
	{
		ShareroomManager.VisitShareroom();
	}
}
