/*
 * Runs one piece of furniture in the event tutorial, in memory only. Start looks up master data by
 * the serialized id, maps its category code to a CategoryType, creates a BuildingItem, and
 * asynchronously loads and attaches an animation prefab. Each frame UpdateMeter counts the item's
 * restTime down and drives the progress bar, time label, completion flag and idle animation.
 * UpdatePlanter then pins the planted crop's animation to a growth stage. Taps go from
 * TouchEventDown/Move/Up into FurnitureTap, which opens a recipe, collects a finished product, or
 * plants and harvests through TapCrop. Most of these actions advance EventTutorialManager's phase;
 * StartPlant and StartCooking are public entry points that begin production.
 */
using System;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventTutorialFurniture : MonoBehaviour, IKitchen, IPlanter, IShorterFurniture
{
	/// <summary>
	/// Replaced in Start from mstBuilding.category, so this Building default only matters before
	/// Start runs.
	/// </summary>
	ORMAccess.CategoryType categoryType = ORMAccess.CategoryType.Building;

	private const string BuildingSpritePath = "Sprite/Building/";
	private const string AnimationSpritePath = "Sprite/Animation/"; 
	private const string FlagSpritePath = "Sprite/Flag/";

	/// <summary>
	/// Keys the master-data lookup in Start and names the animation asset "Building_" + id, e.g. id
	/// 7 loads "Building_7".
	/// </summary>
	[SerializeField]
	private int id;

	#region アニメーション関係

	[SerializeField]
	[Header("アニメーション関係")]
	private Material defaultSpriteMaterial;			//	スプライト用マテリアル

	[SerializeField]
	private GameObject animationParent;				//	アニメーション再生オブジェクトの親
	
	[SerializeField]
	private FurnitureAnimation furnitureAnimation;	//	再生するアニメーション
	
	private AssetResourcesLoader<GameObject> furnitureLoader;

	private Animator buildingAnimator;

	public ORMAccessMst.BuildingCategory buildingCategory;

	/// <summary>
	/// When true, animationParent's X scale is set to -1 after the animation loads, mirroring the
	/// furniture.
	/// </summary>
	[SerializeField]
	private bool reverce;
	#endregion

	#region アイテム生成など

	[SerializeField]
	[Header("アイテム生成など")]
	private SpriteRenderer flagSpriteRenderer;			//	フラグスプライト

	[SerializeField]
	private BoxCollider flagBoxCollider;				//	フラグタップ範囲
	
	[SerializeField]
	private GameObject sendMeterObject;					//	オーブン・加工機扉スプライトを子で持つオブジェクト
	
	[SerializeField]
	private GameObject meterObject;						//	進行バー本体　
	
	[SerializeField]
	private UISprite meterFrontSprite;					//	ゲージ部分
	
	[SerializeField]
	private UILabel timeLabel;							//	時間表記

	/// <summary>
	/// Created in Start; SetFlagSprite sends no request while it is already loading.
	/// </summary>
	AssetResourcesLoader<Sprite> spriteLoader;			//	通常・特殊スプライトロード

	/// <summary>
	/// Filled in Start; if no master row exists the object is deactivated, so Unity never calls
	/// Update with it unset.
	/// </summary>
	Mst_Building mstBuilding = null;
	//	家具に関する情報
	SaveData.BuildingItem buildingItem = null;
	public Tbl_User_Item UserItem {get {return null;}}



	/// <summary>
	/// Computed once in InitMeter from the meter's own and its parent's local position, then added
	/// to the furniture's local position every frame.
	/// </summary>
	Vector3 defaultMeterPos = Vector3.zero;		//	内部で進捗バーの座標を保持する。おおもとの座標からの差分

	/// <summary>
	/// InitMeter sets this to true only when both meter objects are assigned; until then
	/// UpdateMeter returns at once.
	/// </summary>
	bool meter = false;					//	進捗バー関連の処理を行なわない場合（飾り・調理器具）はfalse
	float eventCount = 0.0f;

	private Vector3 pos = Vector3.zero;

	private Touch touch;
	private bool touchMoveFlag = false;
	private bool touchDownFlag = false;

	private AssetResourcesLoader<GameObject> plantLoader;	//	植え付け中のオブジェクト
	private GameObject planterObject;						//	プレイヤーが植え付けた時に生成される作物オブジェクト
	private Animator planterAnimator;						//	生成されたオブジェクトのAnimator
	private SpriteRenderer[] planterSpriteRenderers;		//	生成されたオブジェクトの子に存在するスプライト

	#endregion

	[SerializeField]
	private Camera myCamera;
	[SerializeField]
	private Camera targetCamera;

	void Start()
	{
		mstBuilding = SaveData.instance.GetMstBuilding(this.id);
		// Without master data nothing else can be configured, so the furniture is switched off and
		// Start ends.
		if(mstBuilding == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// Only category codes 0, 1, 2 and 4 are handled; any other code, including 3, deactivates
		// the furniture.
		switch(mstBuilding.category)
		{
		case 0:
			categoryType = ORMAccess.CategoryType.Building;
			break;
		case 1:
			categoryType = ORMAccess.CategoryType.Maker;
			break;
		case 2:
			categoryType = ORMAccess.CategoryType.Decoration;
			break;
		case 4:
			categoryType = ORMAccess.CategoryType.Goods;
			break;
		default:
			gameObject.SetActive(false);
			return;
		}

		// UpdateMeter reads this to hide the meter for plain buildings that hold no product.
		buildingCategory = ORMAccessMst.ConvertBuildingCategory(mstBuilding.category);
		buildingItem = new SaveData.BuildingItem(categoryType, mstBuilding.id, -1, 0f, 0, 0);

		//	アイテム生成などのスプライトローダー作成
		spriteLoader = new AssetResourcesLoader<Sprite>(URL.AssetBundle, FlagSpritePath);

		// アニメーションのスタート
		if(this.furnitureAnimation != null)
		{
			// A FurnitureAnimation left in the scene is destroyed so the one from the loaded
			// prefab takes its place.
			Destroy(this.furnitureAnimation.gameObject);
			this.furnitureAnimation = null;
		}
		
		this.furnitureLoader = new AssetResourcesLoader<GameObject>(URL.AssetBundle, "Animation/");	//	家具アニメーション情報を持った親オブジェクトのローダー作成
		// The callback runs when the load finishes; a null result leaves buildingAnimator unset,
		// and later calls check it for null before playing.
		this.furnitureLoader.Load("Building_" + id.ToString(), (GameObject r) => {
			if(r == null)
				return;
			
			var clone = UnityEngine.Object.Instantiate(r);
			clone.SetActive(true);
			
			buildingAnimator = clone.GetComponentInChildren<Animator>();
			if(buildingAnimator != null && buildingItem != null)
			{
				// With an item in production, anim_type 1 starts in "run"; with none, anim_types 5
				// and 6 start in "cool". A negative createNo matches neither branch.
				if(buildingItem.createNo > 0)
				{
					if(mstBuilding.anim_type == 1)	//	製造機器が生産中ならば即動かす
					{
						buildingAnimator.Play("run");
					}
				}
				else if(buildingItem.createNo == 0)
				{
					if(mstBuilding.anim_type == 5 || mstBuilding.anim_type == 6)
					{
						buildingAnimator.Play("cool");
					}
				}
			}
			
			
			this.furnitureAnimation = clone.GetComponent<FurnitureAnimation>();
			if(this.furnitureAnimation != null)
			{
				// Attaches the prefab under animationParent, or under the furniture when it is
				// unset, and resets its local transform to sit at the parent's origin with unit
				// scale.
				this.furnitureAnimation.transform.parent = (this.animationParent == null) ? transform : this.animationParent.transform;
				this.furnitureAnimation.transform.localScale = Vector3.one;
				this.furnitureAnimation.transform.localEulerAngles = Vector3.zero;
				this.furnitureAnimation.transform.localPosition = Vector3.zero;
				
				
				// Null entries are skipped; every other listed renderer gets
				// defaultSpriteMaterial.
				for(int i = 0, max = this.furnitureAnimation.spriteRendererList.Count; i < max; ++i)
				{
					if(this.furnitureAnimation.spriteRendererList[i] == null)
						continue;
					
					this.furnitureAnimation.spriteRendererList[i].material = defaultSpriteMaterial;
				}
			}

			// Runs whether or not a FurnitureAnimation was found; each step is skipped when the
			// object it needs is not set.
			if(animationParent != null) animationParent.transform.SetLocalScaleX(reverce ? -1f : 1f);
			if(furnitureAnimation != null) StationaryMove.TileCheck(gameObject, furnitureAnimation.spriteRendererList);	//	置かれた家具のsortingOrderを反映させる。

		}, 1);

		// Runs synchronously, before the animation load above has finished.
		InitMeter();
	}

	void Update()
	{
		// The meter runs first, so UpdatePlanter reads the restTime that was already decremented
		// this frame.
		UpdateMeter();
		UpdatePlanter();
	}

	public Mst_Building MstBuilding{ get{return this.mstBuilding;} }
	public SaveData.BuildingItem BuildingItem{ get{return this.buildingItem;} }

	public Vector3 LocalPos { get{ return this.transform.localPosition; } }

	//	進捗バーを初期化する
	public void	InitMeter()
	{
		// Both objects are required; if either is missing, meter stays false and the bar is never
		// driven.
		if(sendMeterObject == null || meterObject == null)
			return;

		// Captured before re-parenting. Example: meter at (0,1,0) under a parent at (2,0,0) gives
		// an offset of (2,1,0).
		defaultMeterPos = meterObject.transform.localPosition + meterObject.transform.parent.localPosition;
		if(meterObject.transform.parent != sendMeterObject)
		{
			meterObject.transform.SetParent(sendMeterObject.transform);
		}

		this.meter = true;

		// Draws the bar once right away so it shows the correct state before the first Update.
		UpdateMeter();
	}
	private float eventTime
	{
		get
		{
			return 5f;
		}
	}
	//	バーを更新する(Update毎に行う)
	void	UpdateMeter()
	{
		if(!meter)
			return;

		// Keeps the meter attached to the furniture. Example: offset (2,1,0) with the furniture at
		// (5,0,0) puts the meter at (7,1,0).
		meterObject.transform.localPosition = defaultMeterPos + gameObject.transform.localPosition;

		if(buildingItem != null)
		{
			//	制作中のとき・・・
			if(buildingItem.restTime > 0.0f)
			{
				// Can overshoot below zero on the last frame; the checks below treat any value of
				// 0 or less as finished.
				buildingItem.restTime -= Time.deltaTime;
			}

			float restTime = buildingItem.restTime;

			//	現在のゲージ量を求める
			if(buildingItem.maxTime > 0.0f)
			{
				// Example: restTime 30 with maxTime 120 fills the gauge to 0.75. The label below
				// shows restTime 3725 as 01:02:05, with hours taken modulo 60.
				meterFrontSprite.fillAmount = 1.0f - (restTime/buildingItem.maxTime);
				// 00:00:00の形式で残り時間を表記する
				timeLabel.text = ((int)(restTime/60f/60f) % 60).ToString("00") + ":" + ((int)(restTime/60f) % 60).ToString("00") + ":" + ((int)(restTime%60)).ToString("00");
			}

			// A plain building with no product always hides the meter; everything else shows it
			// only while time remains.
			if(buildingCategory == ORMAccessMst.BuildingCategory.building && buildingItem != null && buildingItem.createNo == 0)
			{
				//	通常建物が製造物を持っていない時はメーターを隠す
				meterObject.SetActive(false);
			}
			else
			{
				meterObject.SetActive(restTime > 0);
			}
			
			//	製造が完了していればフラグを表示する
			if(flagSpriteRenderer != null)
			{
				// The flag shows only when production is finished and an item number is set; its
				// sprite is refreshed only while it is visible.
				flagSpriteRenderer.gameObject.SetActive(restTime <= 0 && buildingItem.createNo > 0);
				if(flagSpriteRenderer.gameObject.activeInHierarchy)
				{
					SetFlagSprite();
				}
			}
			
			// After the product is cleared, anim_types 5 and 6 go back to "stop". The state check
			// keeps Play from restarting the clip every frame.
			if(buildingItem.restTime <= 0.0f && buildingItem.createNo == 0)
			{
				if(mstBuilding.anim_type == 5 || mstBuilding.anim_type == 6)
				{
					if(buildingAnimator != null)
					{
						var idleName = "stop";
						if(!buildingAnimator.GetCurrentAnimatorStateInfo(0).IsName(idleName))
						{
							buildingAnimator.Play(idleName);
						}
					}
				}
			}
		}
	}
	//	家具の種類によってフラグのスプライトを適用させる
	void	SetFlagSprite()
	{
		if(flagSpriteRenderer == null)
			return;

		//	スプライト名はフラグ名と完全に一致しているため、現在より違う場合（かつ、まだロードされてない場合）にのみロードするようにする。
		var spriteName = string.Empty;
		// Only Maker furniture gets a name built from the product, e.g. createNo 12 gives
		// "flag_item_12".
		if(categoryType == ORMAccess.CategoryType.Maker)
		{
			spriteName = "flag_item_" + buildingItem.createNo;
		}

		// Reloads only when the shown sprite's name differs; if the loader is busy the request is
		// skipped and tried again on a later frame.
		if(flagSpriteRenderer.sprite == null || flagSpriteRenderer.sprite.name != spriteName)
		{
			if(spriteLoader != null && !spriteLoader.IsLoading)
			{
				this.spriteLoader.Load(spriteName, (Sprite r) => {
					flagSpriteRenderer.sprite = r;
				});
			}
		}
	}
	
	// タッチ開始
	void TouchEventDown()
	{
		// While a tutorial window is open the press is not recorded, so the matching release
		// cannot count as a tap.
		if(EventTutorialManager.CheckWindowOpen())
			return;
		
		this.touchDownFlag = true;
		this.touchMoveFlag = false;
	}
	
	// タッチ移動
	void TouchEventMove()
	{
		// タッチを移動したので移動有りにする
		this.touchMoveFlag = true;
	}
	
	// タッチ終了
	void TouchEventUp()
	{
		// A tap is a press and release with no move in between; the release always clears the
		// press flag.
		if(this.touchDownFlag == true && this.touchMoveFlag == false)
		{
			FurnitureTap();
		}

		this.touchDownFlag = false;
	}
	//	家具をタップした
	public void FurnitureTap()
	{
		// The tap animation and sound play before the tutorial permission check, so a blocked tap
		// still gives feedback.
		if(buildingAnimator != null && mstBuilding.anim_type == 2)
		{
			buildingAnimator.Play("tap");
		}

		PlaySound();
		
		// EventTutorialManager decides whether this furniture may act in the current tutorial
		// phase.
		if(!EventTutorialManager.CanFurnitureTap(mstBuilding))
			return;
		
		//	装飾品は複数タップ不可
		if(categoryType == ORMAccess.CategoryType.Decoration)
		{
			return;
		}
		//	生産機器は生産物があれば回収し、なければレシピを開く
		else if(categoryType == ORMAccess.CategoryType.Maker)
		{
			// Maker type 1 collects products or opens recipes; any other Maker type goes through
			// TapCrop with the vegetable selector allowed.
			if(mstBuilding.type == 1)
			{
				//	生産中
				if(buildingItem != null && buildingItem.createNo > 0)
				{
					// An unfinished product makes the tap do nothing.
					if(buildingItem.restTime <= 0f)
					{
						var mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);
						if(mstItem != null)
						{
							// Raised to at least 1, so the collection, inventory, effect and
							// progress calls below never receive a count below 1.
							if(buildingItem.catIdentityNo <= 0)
							{
								buildingItem.catIdentityNo = 1;
							}
							CollectionListWindow.AddCollect(mstItem.id, buildingItem.catIdentityNo);
							// Always stored under the food category, whereas TapCrop uses the
							// item's own category.
							SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.food, mstItem.id, buildingItem.catIdentityNo, true);
							
							SaveData.instance.AddHarvestCount();

							HarvestEffect.Instance.SetHarvestEffect(
								1,
								iTween.EaseType.linear,
								iTween.EaseType.easeOutBack,
								HarvestEffect.EffectType.Box,
								GetWorldPosFromTargetCamera(),
								Vector3.one,
								"item_" + mstItem.id.ToString(),
								buildingItem.catIdentityNo,
								true,
								null,
								0,
								0.5f,
								string.Empty,
								MainManager.instance.atlasList.GetItemAtlas(mstItem)
								);
							
							OrderManager.OrderAddProgress(OrderManager.OrderType.Cooking, mstItem.id, buildingItem.catIdentityNo);
							EventManager.AddProgress(null, mstItem.id, buildingItem.catIdentityNo);
							SoundManager.PlaySE("FoodHarvest");

							// チュートリアルの次のフェーズへ以降（フェーズ変更はメソッドの中で実施）
							EventTutorialManager.NextPhaseStatic();

							if(buildingAnimator != null)
							{
								if(mstBuilding.anim_type == 1 || mstBuilding.anim_type == 5)
								{
									buildingAnimator.Play("stop");
								}
							}

							// Clearing createNo returns the furniture to idle, so the next tap
							// opens the recipe window; restTime is already 0 or less at this
							// point.
							buildingItem.createNo = 0;
							buildingItem.catIdentityNo = 0;
						}
					}
				}
				else
				{
					// With nothing produced, the recipe window receives this furniture and the
					// tutorial advances.
					RecipeWindow.Create(this);
					// チュートリアルの次のフェーズへ以降（フェーズ変更はメソッドの中で実施）
					EventTutorialManager.NextPhaseStatic();
					SoundManager.PlaySE("TouchSound");
				}
			}
			else
			{
				TapCrop(true);
			}
			
			return;
		}
		else if(categoryType == ORMAccess.CategoryType.Goods)
		{
			SoundManager.PlaySE("TouchSound");
			return;
		}
	}
	
	//	作物の収穫・植え付け関連のメソッド
	private bool TapCrop(bool selectVegetablesOpen)
	{
		// Returns true only when a finished crop was harvested.
		if(buildingItem == null)
			return false;

		if(buildingItem.createNo > 0)
		{
			// Tapping a crop that has not finished growing does nothing and returns false.
			if(buildingItem.restTime <= 0f)
			{
				var mstItem = SaveData.instance.GetMstItem(buildingItem.createNo);
				if(mstItem != null)
				{
					CollectionListWindow.AddCollect(mstItem.id, 1);
					SaveData.instance.LoadItemCityList((ORMAccessMst.MstItemCategory)mstItem.category);
					// Adds create_num items, while the effect shows create_num multiplied by
					// catIdentityNo.
					SaveData.instance.AddItemCity((ORMAccessMst.MstItemCategory)mstItem.category, mstItem.id, mstBuilding.create_num, true);
					SaveData.instance.AddHarvestCount();
					HarvestEffect.Instance.SetHarvestEffect(
						1,
						iTween.EaseType.linear,
						iTween.EaseType.easeOutBack,
						HarvestEffect.EffectType.Box,
						GetWorldPosFromTargetCamera(),
						Vector3.zero,
						"item_" + mstItem.id.ToString(),
						mstBuilding.create_num * buildingItem.catIdentityNo,
						true,
						null,
						0,
						0.5f,
						string.Empty,
						MainManager.instance.atlasList.GetItemAtlas(mstItem));
					// Resetting all four fields stops UpdatePlanter and makes the meter and flag
					// hide on the next frame.
					buildingItem.createNo = 0;
					buildingItem.maxTime = 0f;
					buildingItem.restTime = 0f;
					buildingItem.catIdentityNo = 0;
					OrderManager.OrderAddProgress(OrderManager.OrderType.Plant, mstItem.id, 1);
					// チュートリアルの次のフェーズへ以降（フェーズ変更はメソッドの中で実施）
					EventTutorialManager.NextPhaseStatic();
					SoundManager.PlaySE("CropHarvest");
					
					//	作物オブジェクトを削除する
					if(planterObject != null)
					{
						DestroyObject(planterObject);
						planterObject = null;
					}
					
					return true;
				}
			}
		}
		else if(selectVegetablesOpen == true && SelectVegetables.Instance != null)
		{
			// チュートリアルの次のフェーズへ以降（フェーズ変更はメソッドの中で実施）
			EventTutorialManager.NextPhaseStatic();
			SelectVegetables.Instance.Open(this);
			SoundManager.PlaySE("TouchSound");
		}
		
		return false;
	}
	
	public void StartPlant(Mst_Item plant)
	{
		// Setting both times to the plant's time starts the gauge at 0, e.g. time 60 counts down
		// from 60 seconds.
		buildingItem.maxTime = plant.time;
		buildingItem.restTime = plant.time;
		buildingItem.createNo = plant.id;
		
		if(buildingAnimator != null)
		{
			if(mstBuilding.anim_type == 1 || mstBuilding.anim_type == 5)
			{
				buildingAnimator.Play("run");
			}
		}
		
		CreatePlantObject(plant.id);
	}
	
	private void CreatePlantObject(int itemId)
	{
		// Created once on first use and reused for later plantings.
		if(this.plantLoader == null)
		{
			this.plantLoader = new AssetResourcesLoader<GameObject>(URL.AssetBundle, "Animation/");
		}
		
		// While a crop prefab is still loading, a new request is dropped and no crop object is
		// spawned for it.
		if(this.plantLoader.IsLoading)
			return;
		
		this.plantLoader.Load("Planter_" + itemId.ToString(), (GameObject r) => {
			if(r == null)
				return;
			
			planterObject = UnityEngine.Object.Instantiate(r);
			planterObject.SetActive(true);
			// Passing false keeps the prefab's local values, so it is placed relative to
			// animationParent or to the furniture.
			planterObject.transform.SetParent((this.animationParent == null) ? transform : this.animationParent.transform, false);
			planterObject.transform.SetLocalPositionZ(-0.1f);
			
			
			planterAnimator = planterObject.GetComponentInChildren<Animator>();
			// Includes inactive children, so renderers that are enabled later also use
			// defaultSpriteMaterial.
			planterSpriteRenderers = planterObject.GetComponentsInChildren<SpriteRenderer>(true);
			
			//	マテリアルを設定する
			for(int i = 0, max = planterSpriteRenderers.Length; i < max; ++i)
			{
				planterSpriteRenderers[i].material = defaultSpriteMaterial;
			}
		
		}, 1);
	}
	
	public void StartCooking()
	{
		// Only changes the animation; the production time is not set here.
		if(buildingAnimator != null)
		{
			if(mstBuilding.anim_type == 1 || mstBuilding.anim_type == 5)
			{
				buildingAnimator.Play("run");
			}
		}
	}

	//	植え付けた後の作物オブジェクトの更新
	void UpdatePlanter()
	{
		// Runs only for category 1, type 2 furniture that has a crop planted and whose crop
		// animator has loaded.
		if(mstBuilding == null || mstBuilding.category != 1 || mstBuilding.type != 2 || buildingItem == null || buildingItem.createNo == 0 || planterAnimator == null)
		{
			return;
		}
		
		var stateInfo = planterAnimator.GetCurrentAnimatorStateInfo(0);
		
		// A zero maxTime is refilled from the item's master time before the division below.
		if(buildingItem.maxTime == 0f)
		{
			var item = SaveData.instance.GetMstItem(buildingItem.createNo);
			if(item != null)
			{
				buildingItem.maxTime = item.time;
			}
		}
		
		// Growth rate from the remaining time. Example: restTime 40 of 120 gives 0.667, which
		// falls in the 0.66 stage.
		var preRate = 1f - (buildingItem.restTime / buildingItem.maxTime);
		
		if(preRate > 1f)
		{
			preRate = 1f;
		}
		
		var normalizedTime = stateInfo.normalizedTime;
		var change = false;
		// Each stage pins the clip once it reaches its point: below 0.33 it stays at frame 0, then
		// 0.33, then 0.66, and 0.99 when fully grown. Before reaching that point the clip plays on
		// freely.
		if(preRate >= 1f)
		{
			if(normalizedTime >= 0.99f)
			{
				normalizedTime = 0.99f;
				change = true;
			}
		}
		else if(preRate >= 0.66f && preRate < 1f)
		{
			if(normalizedTime >= 0.66f)
			{
				normalizedTime = 0.66f;
				change = true;
			}
		}
		else if(preRate >= 0.33f && preRate < 0.66f)
		{
			if(normalizedTime >= 0.33f)
			{
				normalizedTime = 0.33f;
				change = true;
			}
		}
		else if(preRate < 0.33f)
		{
			if(normalizedTime >= 0f)
			{
				normalizedTime = 0f;
				change = true;
			}
		}
		
		if(change)
		{
			// Restarts "run" at the pinned normalized time on the default layer.
			planterAnimator.Play("run", -1, normalizedTime);
		}
		
		// Crop renderers copy the first furniture renderer's sortingOrder every frame; this is
		// skipped when there is no furniture animation or its list is empty.
		for(int i = 0, max = (furnitureAnimation != null && furnitureAnimation.spriteRendererList.Count > 0) ? planterSpriteRenderers.Length : 0; i < max; ++i)
		{
			planterSpriteRenderers[i].sortingOrder = furnitureAnimation.spriteRendererList[0].sortingOrder;
		}
	}
	
	//	時間短縮ウィンドウを開く
	public void Shortening()
	{
		ShorterWorkingWindow.OpenWindow(this);
	}
	
	//	時間短縮時に減る石の数
	public int GetShorteningValue()
	{
		return 0;
	}
	
	//	スピードアップ成功時のコールバック
	public void SuccessShortening()
	{
		// A zero restTime makes the next UpdateMeter treat production as finished: the meter
		// hides, and the flag shows if an item is set.
		if(buildingItem != null)
		{
			buildingItem.restTime = 0f;
			SoundManager.PlaySE("BuildingComplete");
		}
	}

	/// <summary> 	
	/// ターゲットのカメラを使ったWorld座標取得  	
	/// </summary> 	
	/// <returns>座標(x, y, 0)</returns> 	
	public Vector3 GetWorldPosFromTargetCamera()
	{
		// サブカメラからビューポート座標に変換	
		Vector2 viewportPos = myCamera.WorldToViewportPoint(transform.position);
		
		// ビューポート座標からワールド座標に変換	
		return targetCamera.ViewportToWorldPoint(viewportPos);
	}
	//================================================================================
	// サウンド
	//================================================================================

	private void PlaySound()
	{
		if(mstBuilding == null)
		{
			return;
		}

		// A named sound takes precedence; otherwise sound_id picks a fixed clip, ids 9 and 10
		// share "Piano", and unlisted ids play nothing.
		if(!string.IsNullOrEmpty(mstBuilding.sound_name))
		{
			SoundManager.PlaySE(mstBuilding.sound_name, true);
			return;
		}
		
		switch(mstBuilding.sound_id)
		{
		case 1:
			SoundManager.PlaySE("Do", true);
			break;
		case 2:
			SoundManager.PlaySE("Re", true);
			break;
		case 3:
			SoundManager.PlaySE("Mi", true);
			break;
		case 4:
			SoundManager.PlaySE("Fa", true);
			break;
		case 5:
			SoundManager.PlaySE("Sol", true);
			break;
		case 6:
			SoundManager.PlaySE("La", true);
			break;
		case 7:
			SoundManager.PlaySE("Si", true);
			break;
		case 8:
			SoundManager.PlaySE("Do_High", true);
			break;
		case 9:
			SoundManager.PlaySE("Piano", true);
			break;
		case 10:
			SoundManager.PlaySE("Piano", true);
			break;
		case 11:
			SoundManager.PlaySE("MusicBox", true);
			break;
		case 12:
			SoundManager.PlaySE("Santa", true);
			break;
		case 13:
			SoundManager.PlaySE("Clock", true);
			break;
		case 14:
			SoundManager.PlaySE("BigStuffedToy", true);
			break;
		case 15:
			SoundManager.PlaySE("SantaCatDoll", true);
			break;
		case 16:
			SoundManager.PlaySE("OrangeCatDoll", true);
			break;
		}
	}
}
