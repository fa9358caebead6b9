using UnityEngine;
using System;
using System.Collections.Generic;

public class CityTutorial : MonoBehaviour {
	/// <summary>
	/// 何処のチュートリアルか
	/// </summary>
	public enum Place {
		NameInput       ,
		First           ,
		GotoOrder       ,
		OrderHelp       ,
		AnimalOrder     ,
		AnimalOrderItem ,
		OrderJump       ,
		SelectCat       ,
		StartCare       ,
		SkipCare        ,
		FinishCare      ,
		GetCoin         ,
		Planting        ,
		TapPlanter      ,
		SelectPansy     ,
		StartPlant      ,
		SkipPlant       ,
		CollectPansy    ,
		SendToBox       ,
		ShopKitchen     ,
		SelectKitchen   ,
		BuyKitchen      ,
		PutKitchen      ,
		Cooking         ,
		TapKitchen      ,
		CookingHelp     ,
		SelectFood      ,
		StartCooking    ,
		GotoPuzzle      ,
		PuzzleHelp      ,
		Finish          ,
	}

	public class Data {
		public MessageData messageData;
		public FingerData fingerData;
		public string paperName = string.Empty;

		public Data(MessageData messageData, FingerData fingerData, string paperName = "") {
			this.messageData = messageData;
			this.fingerData = fingerData;
			this.paperName = paperName;
		}
	}
	public class MessageData {
		public string message;
		public bool underFlag;
		public bool nextMarkFlag;

		public MessageData(string message, bool nextMarkFlag, bool underFlag) {
			this.message = message;
			this.nextMarkFlag = nextMarkFlag;
			this.underFlag = underFlag;
		}
	}
	public class FingerData {
		public Vector3 startPos;
		public Vector3? goalPos;
		public Vector3 rot;
		public float appear;

		public FingerData(Vector3 startPos, Vector3? goalPos, float rot, float appear = 0f) {
			this.startPos = startPos;
			this.goalPos = goalPos;
			this.rot = Vector3.forward * rot;
			this.appear = appear;
		}
	}

	/// <summary>
	/// 写真を見たか
	/// </summary>
	[Flags]
	public enum PaperTutorialType {
		None			= 0,
		Animal			= (1 <<  0),
		Box				= (1 <<  1),
		Post			= (1 <<  2),
		Friend			= (1 <<  3),
		Love			= (1 <<  4),
		Vote			= (1 <<  5),
		Roulette		= (1 <<  6),
		Tidy			= (1 <<  7),
		Album			= (1 <<  8),
		Stamp			= (1 <<  9),
		Collection		= (1 << 10),
		Babyroom		= (1 << 11),
		BuildingSale	= (1 << 12),
		FeatherToy		= (1 << 13),
	}

	public static CityTutorial Instance = null;
	private static Vector3 SelectBuildingFingerPosDown = new Vector3(-95f, -247f, 0f);
	private static Vector3 SelectBuildingFingerPosUp = new Vector3(-95f, -34f, 0f);
	public static bool Tutorial = false;
	readonly List<Data> DataList = new List<Data> {
		new Data(null, null, string.Empty),			// NameInput
		new Data(new MessageData("t1", true, false), null, string.Empty),
		new Data(new MessageData("t2", false, false), new FingerData(new Vector3(  145f, -315f, 0f), null, 135f), string.Empty),
		new Data(null, null, "8"),
		new Data(new MessageData("t3", false, true ), new FingerData(new Vector3(   10f,  280f, 0f), null, 135f), string.Empty),
		new Data(new MessageData("t4", false, true ), new FingerData(new Vector3(  200f,  215f, 0f), null,  36f, 0.5f), string.Empty),
		new Data(new MessageData("t5", false, true ), new FingerData(new Vector3(   90f, -100f, 0f), null,  36f, 0.5f), string.Empty),
		new Data(new MessageData("t6", false, true ), new FingerData(new Vector3(  -55f,   60f, 0f), null,  36f, 0.5f), string.Empty),
		new Data(new MessageData("t7", false, true ), new FingerData(new Vector3(  160f,  -90f, 0f), null,  36f, 0.5f), string.Empty),
		new Data(new MessageData("t8", false, true ), null, string.Empty),
		new Data(new MessageData("t9", false, false), null, string.Empty),
		new Data(new MessageData("t10", true, false), null, string.Empty),
		new Data(new MessageData("t11", true, false), null, string.Empty),
		new Data(new MessageData("t12", false, false), null, string.Empty),
		new Data(new MessageData("t13", false, false), new FingerData(new Vector3( -80f,  -50f, 0f), null,  36f, 0.5f), string.Empty),
		new Data(null, new FingerData(new Vector3(160f, -105f, 0f), null, 36f, 0.5f), string.Empty),
		new Data(new MessageData("t15", false, false), null, string.Empty),
		new Data(new MessageData("t16", false, false), null, string.Empty),
		new Data(new MessageData("t17", true, false), null, string.Empty),
		new Data(new MessageData("t18", false, false), new FingerData(new Vector3( 147f, -290f, 0f), null, -153f), string.Empty),
		new Data(new MessageData("t19", false, false), new FingerData(new Vector3( -67f,  -26f, 0f), null,   45f), string.Empty),
		new Data(null, new FingerData(new Vector3(160f, -140f, 0f), null, 36f, 0.5f), string.Empty),
		new Data(new MessageData("t21", false, false), new FingerData(SelectBuildingFingerPosDown, SelectBuildingFingerPosDown, 36f), string.Empty),
		new Data(new MessageData("t22", true, false), null, string.Empty),
		new Data(new MessageData("t22", false, false), null, string.Empty),
		new Data(null, null, "6"),
		new Data(new MessageData("t24", false, true ), new FingerData(new Vector3( 150f,  110f, 0f), null, 36f, 0f), string.Empty),
		new Data(null, new FingerData(new Vector3(150f, -110f, 0f), null, 36f, 0.5f), string.Empty),
		new Data(new MessageData("t26", false, false), new FingerData(new Vector3( -17f, -290f, 0f), null, 135f, 0.5f), string.Empty),
		new Data(null, null, string.Empty),
	};
	[SerializeField] private List<GameObject> colliderList = new List<GameObject>();
	[SerializeField] private NameInputWindow nameInputWindow;
	[SerializeField] private TouchMove touchMove;
	[SerializeField] private OrderManager orderManager;
	[SerializeField] private GameObject activeFalseObject;
	[SerializeField] private GameObject baloonObject;
	[SerializeField] private WorldToScreenNGUIObject worldToScreenNGUIObject;
	[SerializeField] private Camera fieldCamera;
	[SerializeField] private WorldImage worldImage;
	[SerializeField] private GameObject skipButton;
	[SerializeField] private MessageWindow skipConfirmationWindow;

	private FurnitureManager care = null;
	private FurnitureManager planter = null;

	[SerializeField] private GameObject touchObject;
	[SerializeField] private GameObject window;
	[SerializeField] private UILabel messageLabel;
	[SerializeField] private GameObject nextMarkObject;
	private const float TopWindowY = 252f;
	private const float UnderWindowY = -220f;

	[SerializeField] private GameObject fingers;
	[SerializeField] private List<UISprite> fingerList = new List<UISprite>();
	private const float FingerMoveLoopTime = 1f;
	private float fingerMoveLoopTimer = 0f;
	private Vector3 fingerStartPosition = new Vector3();
	private Vector3? fingerGoalPosition = null;
	private float fingerAppearTimer = 0f;
	private bool dispFinger = false;

	[SerializeField] private GameObject paperTutorial;
	[SerializeField] private ResourcesBytesLoader paperResources;
	private bool tutorialFlow = false;

	public void CreateInstance() {
		Instance = this;
	}

    void Start() {
		InitCheckRestoreuser();
		InitCheckTutorial();
		if (SetData(SaveData.instance.data.tutorial, false, false)) {
			Create();
		} else {
			Finish();
		}
    }

	private void InitCheckRestoreuser() {
		if (SaveData.instance.data.trainingExp > 0 || SaveData.instance.data.stageStars.Count > 0) {
			SaveData.instance.data.tutorial = (int) CityTutorial.Place.Finish;
		}
	}

	private void InitCheckTutorial() {
		Place tut = (CityTutorial.Place) SaveData.instance.data.tutorial;
		var newTut = tut;
		switch (tut) {
		case CityTutorial.Place.OrderHelp		:   
		case CityTutorial.Place.AnimalOrder		:   
		case CityTutorial.Place.AnimalOrderItem	:
		case CityTutorial.Place.OrderJump		:
		case CityTutorial.Place.SelectCat :
			newTut = CityTutorial.Place.GotoOrder; 
			break;
		case CityTutorial.Place.TapPlanter		:
		case CityTutorial.Place.SelectPansy		:
		case CityTutorial.Place.StartPlant		:
			newTut = CityTutorial.Place.Planting;
			break;
		case CityTutorial.Place.SelectKitchen	:
		case CityTutorial.Place.BuyKitchen		:
		case CityTutorial.Place.PutKitchen		:
			newTut = CityTutorial.Place.ShopKitchen;
			break;
		case CityTutorial.Place.TapKitchen		:   
		case CityTutorial.Place.CookingHelp		:   
		case CityTutorial.Place.SelectFood		:   
		case CityTutorial.Place.StartCooking :  
			newTut = CityTutorial.Place.TapKitchen;
			break;
		}
		if (tut != newTut) {
			SaveData.instance.data.tutorial = (int) newTut;
		}
	}

	private void SetFinishCare() {
		SetCare();
		if (care != null) {
			worldToScreenNGUIObject.target = care.transform;
			worldToScreenNGUIObject.gameObject.SetActive(true);
		}
	}
	private void SetTapPlanter() {
		SetPlanter();
		if (planter != null) {
			worldToScreenNGUIObject.target = planter.transform;
			worldToScreenNGUIObject.gameObject.SetActive(true);
		}
		if (touchMove != null) {
			touchMove.stop = false;
		}
	}
	private void FinishCare() {

	}

    void Update() {
		UpdateFinger();
		UpdateBaloon();
		UpdateCare();
		UpdatePlanter();
		skipButton.SetActive(SaveData.instance.data.tutorial > 0);
    }

	private void SetCare() {
		if (care == null) {
			FurnitureManager[] furnitures = Resources.FindObjectsOfTypeAll(typeof(FurnitureManager)) as FurnitureManager[];
			if (furnitures != null) {
				for (int i=0,imax=furnitures.Length; i<imax; i++) {
					if (furnitures[i] == null) {
						continue;
					}
					if ((int) furnitures[i].buildingCategory == 0 && furnitures[i].mstBuilding != null && furnitures[i].mstBuilding.type == 1 && furnitures[i].gameObject.activeInHierarchy) {
						care = furnitures[i];
						break;
					}
				}
			}
		}
	}
	private void UpdateCare() {
		Place tut = (Place) SaveData.instance.data.tutorial;
		if (tut != Place.SkipCare) {
			return;
		}
		SetCare();
		if (care != null) {
			if (FurnitureManager.touchEventDownFurniture == null) {
				FurnitureManager.touchEventDownFurniture = care;
			}
			if (care.GetShorteningValue() <= 0) {
				SetData(Place.FinishCare);
			}
		}
	}

	private void SetPlanter() {
		if (planter == null) {
			FurnitureManager[] furnitures = Resources.FindObjectsOfTypeAll(typeof(FurnitureManager)) as FurnitureManager[];
			if (furnitures != null) {
				for (int i=0,imax=furnitures.Length; i<imax; i++) {
					if (furnitures[i] == null) {
						continue;
					}
					if (furnitures[i].buildingCategory == ORMAccessMst.BuildingCategory.maker && furnitures[i].mstBuilding != null && furnitures[i].mstBuilding.type == 2 && furnitures[i].gameObject.activeInHierarchy) {
						planter = furnitures[i];
						break;
					}
				}
			}
		}
	}
	private void UpdatePlanter() {
		Place tut = (Place) SaveData.instance.data.tutorial;
		if (tut != Place.SkipPlant) {
			return;
		}
		SetPlanter();
		if (planter != null) {
			if (FurnitureManager.touchEventDownFurniture == null) {
				FurnitureManager.touchEventDownFurniture = planter;
			}
			if (planter.GetShorteningValue() <= 0) {
				SetData(Place.CollectPansy);
			}
		}
	}

	private void SetTapKitchen() {
		FurnitureManager[] furnitures = Resources.FindObjectsOfTypeAll(typeof(FurnitureManager)) as FurnitureManager[];
		if (furnitures != null) {
			for (int i=0,imax=furnitures.Length; i<imax; i++) {
				if (furnitures[i] == null) {
					continue;
				}
				if (furnitures[i].buildingCategory == ORMAccessMst.BuildingCategory.maker && furnitures[i].mstBuilding != null && furnitures[i].mstBuilding.type == 1 && furnitures[i].gameObject.activeInHierarchy) {
					worldToScreenNGUIObject.target = furnitures[i].transform;
					worldToScreenNGUIObject.gameObject.SetActive(true);
					break;
				}
			}
		}
		if (touchMove != null) {
			touchMove.stop = false;
		}
	}
	private void UpdateBaloon() {
	}

	private void Create() {
		if (touchMove != null) {
			touchMove.stop = true;
		}
		Tutorial = true;

		if( CageWindowManager.Instance != null ) {
			if( CageWindowManager.Instance.shopWindow != null ) {
				CageWindowManager.Instance.shopWindow.recipeFlag = false;
				CageWindowManager.Instance.shopWindow.buildingFlag = true;
				CageWindowManager.Instance.shopWindow.baseCategory = BuyDiamondWindow.Category.Decoration;
				CageWindowManager.Instance.shopWindow.selectTab = 1;
				if( CageWindowManager.Instance.shopWindow.uIScrollView != null ) {
					CageWindowManager.Instance.shopWindow.uIScrollView.enabled = false;
				}
			}

			if( CageWindowManager.Instance.careSelectWindow != null ) {
				if( CageWindowManager.Instance.careSelectWindow.uIScrollView != null ) {
					CageWindowManager.Instance.careSelectWindow.uIScrollView.enabled = false;
				}
			}

			if( CageWindowManager.Instance.recipeWindow != null ) {
				if( CageWindowManager.Instance.recipeWindow.uIScrollView != null ) {
					CageWindowManager.Instance.recipeWindow.uIScrollView.enabled = false;
				}
			}
		}

		if( SelectVegetables.Instance != null ) {
			SelectVegetables.Instance.SetCancelColliderTutorial( false );
		}

		Place tut = (Place) SaveData.instance.data.tutorial;
		if (tut == Place.NameInput) {
			if (nameInputWindow != null) {
				nameInputWindow.Open();
			}
			if (worldImage != null) {
				worldImage.StartWorldImage();
			}
		}
	}

	public void FinishWorldImage() {
	}

	private void Finish() {
		Tutorial = false;
		if (touchMove != null) {
			touchMove.stop = false;
		}

		activeFalseObject.SetActive(false);
		SetMessage(null);
		SetFinger(null);
		SetColliders(-1);
		
		if( CageWindowManager.Instance != null ) {
			if( CageWindowManager.Instance.shopWindow != null ) {
				if( CageWindowManager.Instance.shopWindow.uIScrollView != null ) {
					CageWindowManager.Instance.shopWindow.uIScrollView.enabled = true;
				}
			}

			if( CageWindowManager.Instance.careSelectWindow != null ) {
				if( CageWindowManager.Instance.careSelectWindow.uIScrollView != null ) {
					CageWindowManager.Instance.careSelectWindow.uIScrollView.enabled = true;
				}
			}

			if( CageWindowManager.Instance.recipeWindow != null ) {
				if( CageWindowManager.Instance.recipeWindow.uIScrollView != null ) {
					CageWindowManager.Instance.recipeWindow.uIScrollView.enabled = true;
				}
			}
		}

		if( SelectVegetables.Instance != null ) {
			SelectVegetables.Instance.SetCancelColliderTutorial( true );
		}
	}
	private void SetColliders(int dispIndex) {
		for (int i=0,imax=colliderList.Count; i<imax; i++) {
			if (colliderList[i] == null) {
				continue;
			}
			colliderList[i].SetActive(false);
		}
		for (int i=0,imax=colliderList.Count; i<imax; i++) {
			if (colliderList[i] == null || i != dispIndex) {
				continue;
			}
			colliderList[i].SetActive(true);
		}
	}

	private void SetAction(int dispIndex) {
		Place who = (Place) dispIndex;
		switch (who) {
		case Place.FinishCare :
			SetFinishCare();
			break;
		case Place.GetCoin		:	
		case Place.SelectPansy		:	
		case Place.SendToBox		:	
		case Place.ShopKitchen		:	
		case Place.SelectFood	:
			worldToScreenNGUIObject.gameObject.SetActive(false);
			break;
		case Place.TapPlanter :
			SetTapPlanter();
			if (planter != null) {
				fieldCamera.transform.position = planter.transform.position;
			}
			break;
		case Place.CollectPansy :
			SetTapPlanter();
			break;
		case Place.PutKitchen :
			if (touchMove != null) {
				touchMove.stop = false;
			}
			fieldCamera.transform.SetLocalPosition(-100f, 50f, 0f);
			break;
		case Place.TapKitchen :
			SetTapKitchen();
			break;
		}
	}

	public static bool SetData(Place place, bool oneBackOK = false) {
		if (Instance == null) {
			return false;
		}
		return Instance.SetData((int) place, oneBackOK);
	}
	private bool SetData(int dataIndex, bool oneBackOK = false, bool tutorialCheck = true) {
		if (tutorialCheck && !Tutorial) {
			return false;
		}
		if (dataIndex >= DataList.Count) {
			Finish();
			return false;
		}

		if (oneBackOK) {
			if (dataIndex != SaveData.instance.data.tutorial - 1) {
				if (dataIndex < SaveData.instance.data.tutorial) {
					return false;
				}
			}
		} else {
			if (dataIndex < SaveData.instance.data.tutorial) {
				return false;
			}
		}

		Data data = DataList[dataIndex];

		SaveData.instance.data.tutorial = dataIndex;
		SaveData.instance.Save();

		activeFalseObject.SetActive(true);
		SetMessage(data.messageData);
		SetFinger(data.fingerData);
		OpenPaperTutorial(data.paperName, true);
		SetColliders(dataIndex);
		SetAction(dataIndex);

		return true;
	}

	public void NextData() {
		SetData(SaveData.instance.data.tutorial + 1);
	}

	private void SetMessage(MessageData messageData) {
		bool dispFlag = messageData != null;
		window.SetActive(dispFlag);
		if (dispFlag) {
			SetMessage(messageData.message, messageData.nextMarkFlag, messageData.underFlag);
		} else {
			touchObject.SetActive(false);
		}
	}

	private void SetMessage(string message, bool nextMarkFlag, bool underFlag) {
		messageLabel.text = LocalizationCustom.Get(message);
		touchObject.SetActive(nextMarkFlag);
		nextMarkObject.SetActive(nextMarkFlag);
		window.transform.localPosition = (underFlag ? UnderWindowY : TopWindowY) * Vector3.up;
	}

	private void UpdateFinger() {
		if (fingers == null || !dispFinger) {
			return;
		}
		fingerAppearTimer -= Time.deltaTime;
		fingers.SetActive(fingerAppearTimer <= 0);
		if (!fingers.activeSelf) {
			return;
		}
		SetSpecialFinger();
		if (fingerGoalPosition != null) {
			fingerMoveLoopTimer += Time.deltaTime;
			if (fingerMoveLoopTimer > FingerMoveLoopTime) {
				fingerMoveLoopTimer = 0;
			}
			for (int i=0; i<fingerList.Count; i++) {
				float p = fingerMoveLoopTimer - 0.2f * (float) i;
				if (p > FingerMoveLoopTime) { p -= 1f; }
				if (p < 0f) { p = 0f; }
				fingerList[i].transform.localPosition = fingerStartPosition + p * (fingerGoalPosition.Value - fingerStartPosition);
			}
		}
	}

	private void SetSpecialFinger() {
		Place place = (Place) SaveData.instance.data.tutorial;
		switch (place) {
		case Place.PutKitchen : 
			fingerStartPosition = SelectBuilding.ObjectDown ? SelectBuildingFingerPosUp : SelectBuildingFingerPosDown;
			fingerGoalPosition = SelectBuilding.ObjectDown ? SelectBuildingFingerPosUp : SelectBuildingFingerPosDown;
			break;
		}
	}

	private void SetFinger(FingerData fingerData) {
		dispFinger = fingerData != null;
		fingers.SetActive(dispFinger);
		if (dispFinger) {
			SetFinger(fingerData.startPos, fingerData.goalPos, fingerData.rot, fingerData.appear);
		}
	}
	private void SetFinger(Vector3 startPos, Vector3? goalPos, Vector3 rot, float appear) {
		if (fingers == null) {
			return;
		}

		fingers.SetActive(appear <= 0);
		for (int i=0; i<fingerList.Count; i++) {
			fingerList[i].transform.localPosition = startPos;
			fingerList[i].transform.localEulerAngles = rot;
		}

		fingerStartPosition = startPos;
		fingerGoalPosition = goalPos;
		fingerMoveLoopTimer = 0f;
		fingerAppearTimer = appear;
	}

	/// <summary>
	/// 論理クラス側で記事書かせるため
	/// </summary>
	public static void OpenPaperTutorialStatic(PaperTutorialType paperTutorialType) {
		if (Instance != null) {
			Instance.OpenPaperTutorial(paperTutorialType);
		}
	}
	private void OpenPaperTutorial(PaperTutorialType paperTutorialType) {
		PaperTutorialType bitCode = (PaperTutorialType) SaveData.instance.data.paper;
		if (bitCode != PaperTutorialType.None) {
			if (bitCode.HasFlag(paperTutorialType)) {
				return;
			}
		}

		bitCode |= paperTutorialType;
		SaveData.instance.data.paper = (int) bitCode;
		SaveData.instance.Save();

		// SaveData書き換えた前提で進んでいるので何かあったら注意
		string paperName = GetPaperName(paperTutorialType);
		OpenPaperTutorial(paperName, paperTutorial, paperResources, false);
	}
	private static string GetPaperName(PaperTutorialType paperTutorialType) {
		string paperName = LocalizationCustom.Get("Sprite69");
		switch (paperTutorialType) {
		case PaperTutorialType.Animal:		paperName += "7"; break;
		case PaperTutorialType.Box:			paperName += "4"; break;
		case PaperTutorialType.Post:			paperName += "12"; break;
		case PaperTutorialType.Friend:		paperName += "13"; break;
		case PaperTutorialType.Love:			paperName += "14"; break;
		case PaperTutorialType.Vote:			paperName += "15"; break;
		case PaperTutorialType.Roulette:		paperName += "17"; break;
		case PaperTutorialType.Tidy:			paperName += "5"; break;
		case PaperTutorialType.Album:			paperName += "18"; break;
		case PaperTutorialType.Stamp:			paperName += "21"; break;
		case PaperTutorialType.Collection:	paperName += "20"; break;
		case PaperTutorialType.Babyroom:		paperName += "22"; break;
		case PaperTutorialType.BuildingSale:	paperName += "23"; break;
		case PaperTutorialType.FeatherToy:	paperName += "24"; break;

		default                  : paperName = string.Empty; break; 
		}
		return paperName;
	}

	public static bool GetPaperFlag(PaperTutorialType paperTutorialType) {
		PaperTutorialType bitCode = (PaperTutorialType) SaveData.instance.data.paper;
		if (bitCode != PaperTutorialType.None) {
			if (bitCode.HasFlag(paperTutorialType)) {
				return true;
			}
		}
		return false;
	}

	private void OpenPaperTutorial(string paperName, bool tutorialFlow) {
		if (!string.IsNullOrEmpty(paperName)) {
			this.tutorialFlow = tutorialFlow;
			paperName = LocalizationCustom.Get("Sprite69") + paperName;
			OpenPaperTutorial(paperName, paperTutorial, paperResources, tutorialFlow, orderManager);
		}
	}

	public static void OpenPaperTutorial(string paperName, GameObject paperTutorial, ResourcesBytesLoader paperResources, bool tutorialFlow, OrderManager orderManager = null) {
		if (string.IsNullOrEmpty(paperName)) {
			return;
		}
		
		// 内容書き換え
		paperName = "Sprite/Help/" + paperName;
		if (paperResources != null) {
			paperResources.Set(paperName);
		} else {
			#if UNITY_EDITOR
			Debug.LogError("paperResources is null");
			#endif
		}
		if (paperTutorial != null) {
			paperTutorial.SetActive(true);
		} else {
			#if UNITY_EDITOR
			Debug.LogError("paperTutorial is null");
			#endif
		}
		if (tutorialFlow) {
			if (orderManager != null) {
				orderManager.SetAnimalSortingOrder(false);
			} else {
				#if UNITY_EDITOR
				Debug.LogError("orderManager is null");
				#endif
			}
		}
	}

	public void EndPaper() {
		if (paperTutorial != null) {
			paperTutorial.SetActive(false);
		}
		bool flow = tutorialFlow;
		tutorialFlow = false;
		if (flow) {
			NextData();
		}
		if (flow) {
			if (orderManager != null) {
				orderManager.SetAnimalSortingOrder(true);
			} else {
				#if UNITY_EDITOR
				Debug.LogError("orderManager is null");
				#endif
			}
		}
	}

	public static void CheckStageTutorial(string paperName, GameObject paperTutorial, ResourcesBytesLoader paperResources) {
		Place tut = (Place) SaveData.instance.data.tutorial;
		if (tut != Place.PuzzleHelp) {
			return;
		}
		OpenPaperTutorial(paperName, paperTutorial, paperResources, true);
	}

	public static void OpenPaperTutorialStatic(GameObject paperTutorial, ResourcesBytesLoader paperResources, PaperTutorialType paperTutorialType) {
		PaperTutorialType bitCode = (PaperTutorialType) SaveData.instance.data.paper;
		if (bitCode != PaperTutorialType.None) {
			if (bitCode.HasFlag(paperTutorialType)) {
				return;
			}
		}
		
		bitCode |= paperTutorialType;
		SaveData.instance.data.paper = (int) bitCode;
		SaveData.instance.Save();
		
		// SaveData書き換えた前提で進んでいるので何かあったら注意
		string paperName = GetPaperName(paperTutorialType);
		OpenPaperTutorial(paperName, paperTutorial, paperResources, false);
	}

	public static void End() {
		SaveData.instance.data.tutorial = (int) CityTutorial.Place.Finish;
		SaveData.instance.Save();
	}

	public void OpenSkipConfirmation() {
		skipConfirmationWindow.openFlag = true;
	}

	public void SkipTutorial() {
		SaveData.instance.data.diamondPoint = 20;

		int orderIndex = 0;
		OrderManager.CreateNewOrder( ref orderIndex );
		OrderManager.OrderAddProgress( OrderManager.OrderType.Care, 1, 1, false, 1, -1, 0 );
		SaveData.instance.SetItemCity( ORMAccessMst.MstItemCategory.plant, 1, 2, true );
		SaveData.instance.SetItemCity( ORMAccessMst.MstItemCategory.plant, 2, 0, true );

		bool isAddNewObject = SaveData.instance.GetDefaultItem(ORMAccess.CategoryType.Maker, 97, new Vector2(-118f, 40f));
		#if UNITY_EDITOR
		Debug.LogError("Is Add New Object = " + isAddNewObject);
		#endif

		// 定型分の金額を減らす
		if (isAddNewObject) {
			SaveData.instance.data.coinNum -= 500;
		}

		#if UNITY_EDITOR
		Debug.LogError("シャッタードアの数 = " + SaveData.instance.buildingData.Count);
		#endif
		SaveData.BuildingItem item = SaveData.instance.GetBuildingItem(ORMAccess.CategoryType.Maker, 97);
		if (item == null) {
			SaveData.instance.AddBuildingItem(ORMAccess.CategoryType.Maker, 97, 0, 0, 0, 0);
			item = SaveData.instance.GetBuildingItem(ORMAccess.CategoryType.Maker, 97);
		}
		item.maxTime = 120;
		item.restTime = 120;
		item.createNo = 21;
		item.SaveBuildingItem();

		SaveData.instance.data.tutorial = (int) CityTutorial.Place.Finish;
		SceneManager2.instance.Load(SceneManager2.Scene.Cage.ToString());
	}
}
