/*
 * Acts as the hub for the cage screen's windows. Awake stores the component in a static Instance,
 * and each static helper checks that Instance and its target window both exist before forwarding
 * the call, so it does nothing when either is missing. Instance methods that open the shop, box or
 * order screens first run CancelFunction, which drops any building move, floor selection or toy in
 * progress. Start sets the music, checks stage recipes and, in visit mode, hides the configured
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CageWindowManager : MonoBehaviour{

	//インスタンスを保存する変数
	public static CageWindowManager Instance = null;
	//アタッチするウィンドウ
	public ShopWindow shopWindow;
	public BoxWindow boxWindow;
	public RecipeWindow recipeWindow;
	public MessageWindow coinShopWindow;
	public MessageWindow diamondShopWindow;
	public AnimalSelectWindow animalSelectWindow;
	public MessageWindow noLifeWindow;
	public BuyCheckWindow buyCheckWindow;
	public CityLevelUpManager cityLevelUpManager;
	public ShorterWorkingWindow shorterWorkingWindow;
	public ReviewWindow reviewWindow;
	public OrderManager orderManager;
	public CareSelectWindow careSelectWindow;
	public CatInfoWindow catInfoWindow;
	[SerializeField]
	EmergencyOrderManager emergencyOrderManager;
	//訪問者モード
	[SerializeField]
	List<GameObject> visitHideList = new List<GameObject>();
	
	
	public void Awake()
	{
		//インスタンスを作成
		Instance = this;
	}
	
	// Use this for initialization
	public void Start (){
		SoundManager.PlayBGM("BgmCage");
		
		SaveData.instance.CheckStageItemRecipe();
		
		if(PostManager.VisitMode){
			// Runs only when PostManager.VisitMode is set; null entries in the serialized list are
			// skipped rather than failing.
			for(int i=0,count=visitHideList.Count;i<count;++i){
				if(visitHideList[i]==null){
					continue;
				}
				visitHideList[i].SetActive(false);
			}
		}
	}
	
	public  void OpenShopWindow(){
		// The shop will not open while a stationary move holds a box item, and OpenBoxWindow does
		// the same for shop items, so neither window opens while an item from the other is being
		// moved.
		if(StationaryMove.NowStationaryMove!=null&&StationaryMove.NowStationaryMove.boxItem!=null){
			return;
		}
		// Pending selections are cancelled before the window opens, and the tutorial step below is
		// recorded even when shopWindow is null.
		CancelFunction();
		if(shopWindow!=null){
			shopWindow.SetItemName();
			OpenMessageWindow(shopWindow.messageWindow);
		}
		//チュートリアル
		CityTutorial.SetData(CityTutorial.Place.SelectKitchen,false);
	}
	
	public  void OpenBoxWindow(){
		if(StationaryMove.NowStationaryMove!=null&&StationaryMove.NowStationaryMove.shopItem!=null){
			return;
		}
		CancelFunction();
		boxWindow.Create();
	}
	
	public  void OpenCoinShopWindow(){
		OpenMessageWindow(coinShopWindow);
	}
	
	public  void OpenDiamondShopWindow(){
		OpenMessageWindow(diamondShopWindow);
	}
	
	public  void OpenMessageWindow(MessageWindow messageWindow){
		if(messageWindow==null){
			return;
		}

		// Opening only means raising openFlag; a null argument is ignored, so the wrappers above
		// need no null checks of their own.
		messageWindow.openFlag = true;

    }
	
	public  void OpenNoLifeWindow(){
		OpenMessageWindow(noLifeWindow);
	}
	
	public void OpenOrderManager(){
		if(orderManager==null){
			return;
		}
		CancelFunction();
		orderManager.Open();
	}
	
	public static void OpenReviewWindow(string url,string messageText, bool harvest){
		if(Instance==null||Instance.reviewWindow==null){
			return;
		}
		Instance.reviewWindow.OpenReviewWindow(url,messageText,harvest);
	}
	
	public static void OpenRecipeWindow(Tbl_User_Item userItem){
		if(Instance==null||Instance.recipeWindow==null){
			return;
		}
		Instance.recipeWindow._Create(userItem);
	}
	
	public static void MoveRecipeCamera(int itemId){
		if(Instance==null||Instance.recipeWindow==null){
			return;
		}
		Instance.recipeWindow.MoveCamera(itemId);
	}
	
	public static void OpenAnimalSelectWindow(){
		if(Instance==null||Instance.animalSelectWindow==null){
			return;
		}
		Instance.animalSelectWindow.Open();
	}

	//趣味かどうか
	public void OpenAnimalSelectWindowWithSelectFavorite(){
		// Does nothing during the tutorial. autoClose and favorite mode are set after Open has
		// run, on the same window instance.
		if(Instance==null||Instance.animalSelectWindow==null||CityTutorial.Tutorial){
			return;
		}
		OpenAnimalSelectWindow();
		Instance.animalSelectWindow.autoClose = true;
		Instance.animalSelectWindow.ChangeSelectFavoriteMode(true);
	}
	
	public static void OpenShopWindow(BuyDiamondWindow.Category category){
		if(Instance==null||Instance.shopWindow==null){
			return;
		}
		Instance.shopWindow.SetTabOpenCity(category);
	}
	
	public static void OpenBoxWindow(BuyDiamondWindow.Category category,int itemId){
		if(Instance==null||Instance.boxWindow==null){
			return;
		}
		Instance.boxWindow.SetTab(category , itemId);
	}
	
	public static void OpenCareSelectWindow(int type){
		if(Instance==null||Instance.careSelectWindow==null){
			return;
		}
		Instance.careSelectWindow.Open( type );
	}
	
	public static void MoveCareObject(int type){
		if(Instance==null||Instance.careSelectWindow==null){
			return;
		}
		Instance.careSelectWindow.MoveCamera( type );
	}
	
	public static void OpenEmergencyOrderManager(){
		if(Instance==null||Instance.emergencyOrderManager==null){
			return;
		}
		Instance.emergencyOrderManager.OpenEmergencyOrder();
	}

	public static void OpenCatInfoWindow( int catNo, int identityNo ){
		if(Instance==null||Instance.catInfoWindow==null){
			return;
		}
		Instance.catInfoWindow.Open ( catNo, identityNo );
	}
	
	public void ClickShowroomButton(){
		ShowroomManager.VisitShowroom();
	}
	
	
	/// <summary>
	/// Static entry point for code that holds no reference; it does nothing until Awake has set
	/// Instance.
	/// </summary>
	public static void CancelFunctionStatic(){
		if(Instance==null){
			return;
		}
		Instance.CancelFunction();
	}
	
	public void CancelFunction(){
		// The static flags are reset every time, while the two manager calls below are guarded
		// because those managers may be absent from the scene.
		SelectBuilding.BuindlingMoveCancelCode();
		// 床施工の選択を戻す
		ExtensionManager.SelectInterior = false;
		ExtensionManager.IsRemoveFloorInterior = false;
		//布団の選択枠表示
		AlbumManager.IsSelectingFloor=false;
		if(ExtensionManager.Instance!=null)
		{
			ExtensionManager.Instance.SetFloorArrow(false);
		}

		if(FeatherToyManager.Instance != null)
		{
			FeatherToyManager.Instance.Cancel();
		}
	}
}
