/*
 * Keeps the city mission table and the claim logic on top of SaveData city items in the
 * cityMission category. Each mission's progress count is stored under its own id, and a bitmask of
 * claimed missions is stored under the Received id. AddMissionProgress raises counts from
 * elsewhere. Open builds the tiles, OpenDetail shows one mission, and GetReward grants its reward,
 * sets its bit and advances the All mission. RotateItem then flips the claimed tile, and
 * FinishRotate checks for the all-clear window. currentCityMission and currentFinishId carry state
 * between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityMissionManager : MonoBehaviour
{
	[SerializeField]
	private MessageWindow			listWindow;
	[SerializeField]
	private CityMissionItem			cityMissionItemBase;
	[SerializeField]
	private UIGrid					listGrid;
	[SerializeField]
	private GameObject				headerCover;
	[SerializeField]
	private BoxCollider				headerCollider;

	[SerializeField]
	private MessageWindow			detailWindow;
	[SerializeField]
	private UILabel					missionLabel;
	[SerializeField]
	private UISprite				missionSprite;
	[SerializeField]
	private UILabel					countLabel;
	[SerializeField]
	private UISprite[]				rewardSprites;
	[SerializeField]
	private UILabel[]				rewardLabels;
	[SerializeField]
	private UISprite				buttonSprite;
	[SerializeField]
	private BoxCollider				buttonCollider;

	[SerializeField]
	private MessageWindow			rewardWindow;

	[SerializeField]
	private MessageWindow			allClearWindow;
	[SerializeField]
	private UISprite				allClearRewardSprite;
	[SerializeField]
	private UILabel					allClearRewardLabel;
	[SerializeField]
	private UISprite				allClearButtonSprite;
	[SerializeField]
	private BoxCollider				allClearButtonCollider;
	

	public class CityMission
	{
		public int							id;
		public int							needCount;
		public BuyDiamondWindow.Category	rewardCategory;
		public int							rewardItem;
		public int							rewardVolume;

		public CityMission( int id , int needCount , BuyDiamondWindow.Category rewardCategory , int rewardItem , int rewardVolume )
		{
			this.id				= id;
			this.needCount		= needCount;
			this.rewardCategory	= rewardCategory;
			this.rewardItem		= rewardItem;
			this.rewardVolume	= rewardVolume;
		}
	}

	/// <summary>
	/// The values line up with mission ids: FinishOrder is 1 through Login at 9, All is 10 and
	/// Received is 11. Code casts between the two freely.
	/// </summary>
	public enum MissionType
	{
		None = 0 ,

		FinishOrder ,
		StrokeExp ,
		Shop ,
		Planter ,
		Kitchen ,
		PlayRoulette ,
		SendStamp ,
		Visitor ,
		Login ,

		All ,

		Received
	}

	/// <summary>
	/// Id 10 is the All mission, and its need of 9 matches the one All step that GetReward adds per
	/// claim.
	/// </summary>
	public static readonly List<CityMission> CityMissionList = new List<CityMission>()
	{
		new CityMission( 1 , 10 , BuyDiamondWindow.Category.Coin , 10 , 100 ),
		new CityMission( 2 , 5 , BuyDiamondWindow.Category.Coin , 10 , 300 ),
		new CityMission( 3 , 3 , BuyDiamondWindow.Category.Coin , 10 , 500 ),
		new CityMission( 4 , 5 , BuyDiamondWindow.Category.Bomb , 4 , 1 ),
		new CityMission( 5 , 3 , BuyDiamondWindow.Category.Cross , 5 , 1 ),
		new CityMission( 6 , 1 , BuyDiamondWindow.Category.Rainbow , 6 , 1 ),
		new CityMission( 7 , 5 , BuyDiamondWindow.Category.LifeUp , 2 , 1 ),
		new CityMission( 8 , 2 , BuyDiamondWindow.Category.LifeUp , 2 , 1 ),
		new CityMission( 9 , 1 , BuyDiamondWindow.Category.Diamond , 7 , 3 ),
		new CityMission( 10 , 9 , BuyDiamondWindow.Category.CatCapacityMission , 9 , 1 ),
	};

	/// <summary>
	/// Linear search by id; returns null when no entry matches.
	/// </summary>
	public static CityMissionManager.CityMission GetCityMission( int id )
	{
		for( int i=0,max=CityMissionList.Count;i<max;i++ )
		{
			if( CityMissionList[i].id == id )
			{
				return CityMissionList[i];
			}
		}

		return null;
	}

	void Start()
	{
		// The mission notice stays on until the list has been opened once.
		SetNotice();
		SetHeader();
	}

	public void Open()
	{
		// Below a tutorial value of 30 the list does not open; AddMissionProgress checks the same
		// threshold.
		if (SaveData.instance.data.tutorial < 30)
		{
			return;
		}

		SaveData.instance.data.isStartMission = true;
		SetNotice();

		Initialze( true );
		CheckAllClear();
		listWindow.openFlag = true;
	}

	void SetNotice()
	{
		UINotice.SetNotice( UINoticeType.Mission , !SaveData.instance.data.isStartMission );
	}

	/// <summary>
	/// Builds tiles for ids 1 to 9 only, so the All mission never gets a tile. Tiles are cloned
	/// from the template on demand and reused on later calls.
	/// </summary>
	void Initialze( bool resize = false )
	{
		bool	needNotice		= false;
		int		missionCount	= 9;
		cityMissionItemBase.gameObject.SetActive( true );
		for( int i=0,max=missionCount;i<max;i++ )
		{
			if( cityMissionItemList.Count <= i )
			{
				CityMissionItem tempItem = GameObject.Instantiate( cityMissionItemBase );
				tempItem.transform.SetParent( cityMissionItemBase.transform.parent , false );
				cityMissionItemList.Add( tempItem );
			}

			// needNotice is placed last so that every tile's Initialize still runs after a tile
			// has already returned true.
			needNotice	= cityMissionItemList[i].Initialize
			(
				GetCityMission( i + 1 ) ,
				CheckReceive( (MissionType)( ( i + 1 ) ) ) ,
				currentFinishId == i + 1 ,
				resize
			) || needNotice;
			cityMissionItemList[i].gameObject.SetActive( true );
		}

		for( int i=missionCount,max=cityMissionItemList.Count;i<max;i++ )
		{
			cityMissionItemList[i].gameObject.SetActive( false );
		}

		// The template is hidden again before the grid is repositioned.
		cityMissionItemBase.gameObject.SetActive( false );

		listGrid.Reposition();

		// When no tile needs a notice, a full All count that has not been claimed still turns the
		// notice on.
		if( needNotice == false )
		{
			CityMission allMission = GetCityMission( (int)MissionType.All );

			if( allMission != null )
			{
				int	currentCount = SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission , allMission.id );
				if( currentCount >= allMission.needCount )
				{
					needNotice = true;
				}
			}
		}
		UINotice.SetNotice( UINoticeType.Mission , needNotice );

		SetHeader();
	}

	private List<CityMissionItem>	cityMissionItemList = new List<CityMissionItem>();

	void SetHeader()
	{
		if( headerCover != null )
		{
			// The cover appears once the All reward is claimed, and the header collider is
			// disabled while the cover shows.
			headerCover.SetActive( CheckReceive( MissionType.All ) );

			if( headerCollider != null )
			{
				headerCollider.enabled	= !headerCover.activeSelf;
			}
		}
	}

	public static bool CheckReceive( MissionType missionType )
	{
		if( missionType == MissionType.None || missionType == MissionType.Received )
		{
			return true;
		}

		int	flag		= (int)missionType;
		// Each mission owns bit 2^(id-1). For example, Shop is 3, so its bit is 4, and a stored
		// mask of 5 (binary 101) means missions 1 and 3 are claimed. None and Received always
		// count as received, so no progress is recorded for them.
		flag			= (int)Mathf.Pow( 2f , flag - 1 );
		int	receiveFlag	= SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission , (int)MissionType.Received );

		return( ( receiveFlag & flag ) == flag );
	}

	public static void AddMissionProgress( MissionType missionType , int count = 1 )
	{
		if (SaveData.instance.data.tutorial < 30)
		{
			return;
		}

		if (SaveData.instance.data.isStartMission == false)
		{
			return;
		}

		if (CheckReceive(missionType) == true)
		{
			return;
		}

		CityMission mission = GetCityMission( (int)missionType );
		if( mission == null )
		{
			return;
		}

		int	currentCount = SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission , (int)missionType );
		// Progress stops once the need is met. A single call can still overshoot; for example, 9
		// plus a count of 3 stores 12 against a need of 10, and the displays clamp it.
		if( currentCount >= mission.needCount )
		{
			return;
		}

		currentCount += count;

		SaveData.instance.SetItemCity( ORMAccessMst.MstItemCategory.cityMission , (int)missionType , currentCount , true );

		if( currentCount >= mission.needCount )
		{
			UINotice.SetNotice( UINoticeType.Mission , true );
		}
	}

	CityMission	currentCityMission;
	public void OpenDetail( CityMission cityMission )
	{
		if( cityMission == null || CheckReceive( (MissionType)cityMission.id ) == true )
		{
			return;
		}

		// Later reward calls read currentCityMission.
		currentCityMission			= cityMission;

		missionLabel.text			= LocalizationCustom.Get( "ch" + cityMission.id.ToString() , LocalizationCustom.LocalizeType.Normal );
		missionSprite.spriteName	= "icon_mission_" + cityMission.id.ToString();

		int	needCount		= cityMission.needCount;
		int	currentCount	= SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission , cityMission.id );

		if( currentCount > needCount )
			currentCount = needCount;

		countLabel.text	= currentCount.ToString() + "/" + needCount.ToString();

		SetRewardInfo();

		bool clearFlag				= currentCount >= needCount;

		buttonSprite.spriteName		= clearFlag == true ? "bt_1" : "bt_3";
		// The claim button is enabled only when progress has reached the need.
		buttonCollider.enabled		= clearFlag;

		detailWindow.openFlag		= true;
	}

	void SetRewardInfo()
	{
		for( int i=0,max=rewardSprites.Length;i<max;i++ )
		{
			BuyDiamondWindow.SetSpriteName( rewardSprites[i] , currentCityMission.rewardCategory , currentCityMission.rewardItem , false );
		}
		for( int i=0,max=rewardLabels.Length;i<max;i++ )
		{
			rewardLabels[i].text	= "x" + currentCityMission.rewardVolume.ToString();
		}
	}

	int				currentFinishId;
	public void GetReward()
	{
		// Without this guard, adding the same bit twice would carry into another mission's bit;
		// for example, 4 + 4 = 8 is mission 4's bit.
		if( CheckReceive( (MissionType)currentCityMission.id ) == true )
		{
			return;
		}

		BuyDiamondWindow.GetItem( currentCityMission.rewardCategory , currentCityMission.rewardItem , currentCityMission.rewardVolume , 0 , false );

		int missionCount			= 10;
		int clearCount			= 0;
		// Counts the claimed missions among ids 1 to 10, then adds one for the claim in progress;
		// the result goes into the item log.
		for( int i=0,max=missionCount;i<max;i++ )
		{
			if( CheckReceive( (MissionType)( ( i + 1 ) ) ) == true )
			{
				clearCount++;
			}
		}
		clearCount++;

		// ユーザアイテムログ送信
		BuyDiamondWindow.SendUserItemsData(
				101 ,
				currentCityMission.id ,
				clearCount ,
				SaveData.instance.GetCurrentLevelNum() ,
				0 ,
				0 ,
				0 ,
				SaveData.instance.data.coinNum ,
				SaveData.instance.data.diamondPoint );

		// 受け取ったフラグを入れる
		int	flag		= currentCityMission.id;
		flag			= (int)Mathf.Pow( 2f , flag - 1 );
		SaveData.instance.AddItemCity( ORMAccessMst.MstItemCategory.cityMission , (int)MissionType.Received , flag , true );

		// オールクリアの進捗を進める
		AddMissionProgress( MissionType.All , 1 );

		// ボタンを無効に
		buttonSprite.spriteName			= "bt_3";
		buttonCollider.enabled			= false;

		// Only tile missions are marked for the flip, so claiming the All reward triggers no tile
		// rotation.
		if( currentCityMission.id > 0 && currentCityMission.id < 10 )
		{
			currentFinishId	= currentCityMission.id;
		}

		bool	allClearFlag = CheckReceive( MissionType.All );
		// Once All is claimed, both windows close and the reward info is refreshed.
		// currentCityMission was set to the All mission by CheckAllClear, so the reward window
		// shows its reward.
		if( allClearFlag == true )
		{
			allClearWindow.openFlag	= false;
			listWindow.openFlag		= false;
			SetRewardInfo();
		}
		// Runs after currentFinishId is set, so the claimed tile keeps its front face until
		// RotateItem flips it.
		Initialze( false );

		detailWindow.openFlag	= false;
		rewardWindow.openFlag	= true;
	}

	void CheckAllClear()
	{
		CityMission mission = GetCityMission( (int)MissionType.All );
		int	needCount		= mission.needCount;
		int	currentCount	= SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission , mission.id );
		if( currentCount > needCount )
			currentCount = needCount;

		// フルになってないかった場合は表示しない
		if( currentCount < needCount )
		{
			return;
		}

		bool clearFlag					= !CheckReceive( MissionType.All );

		allClearButtonSprite.spriteName	= clearFlag == true ? "bt_1" : "bt_3";
		allClearButtonCollider.enabled	= clearFlag;

		// Makes the next GetReward claim the All mission.
		currentCityMission				= mission;
		BuyDiamondWindow.SetSpriteName( allClearRewardSprite , currentCityMission.rewardCategory , currentCityMission.rewardItem , false );
		allClearRewardLabel.text		= "x" + currentCityMission.rewardVolume.ToString();

		allClearWindow.openFlag	= true;
	}

	[SerializeField]
	private GameObject	rotateFilter;
	public void RotateItem()
	{
		// Does nothing unless GetReward recorded a tile mission. The id is cleared afterward, so
		// each claim flips at most once.
		if( currentFinishId <= 0 )
		{
			return;
		}
		for( int i=0,max=cityMissionItemList.Count;i<max;i++ )
		{
			if( cityMissionItemList[i].id == currentFinishId )
			{
				cityMissionItemList[i].StartRotate();

				// Shown while a tile flips and hidden again in FinishRotate.
				rotateFilter.SetActive( true );
				break;
			}
		}
		currentFinishId	= 0;
	}

	public void FinishRotate()
	{
		rotateFilter.SetActive( false );
		// After the flip, opens the all-clear window if the ninth claim has just filled the All
		// count.
		CheckAllClear();
	}
}
