/*
 * Lets the player pick a recipe for a kitchen building and start cooking it. The static Create
 * overloads forward to the instance stored in Awake. They choose a kitchen (the one passed in, one
 * matched by item id, or the first kitchen whose createNo is 0), move the field camera to it, and
 * fill reusable RecipeItem rows with recipes for foods whose type equals the kitchen's color.
 * Picking a row opens a confirmation window. CheckMaterial then either opens a diamond charge
 * window for missing materials or starts cooking at once, and CreateByDiamond pays the shortfall
 * before starting.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeWindow : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; while it is null the static Create calls do nothing.
	/// </summary>
	private static RecipeWindow instance = null;

	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow;

	[SerializeField]
	private MessageWindow messageWindow;
	[SerializeField]
	private RecipeItem recipeItemBase;
	/// <summary>
	/// Rows are reused across openings and the list only grows; extra rows are switched off rather
	/// than destroyed.
	/// </summary>
	public List<RecipeItem> recipeItemList = new List<RecipeItem>();

	[SerializeField]
	private UISprite createFoodSprite;
	[SerializeField]
	private UILabel createFoodNameLabel;
	[SerializeField]
	private UILabel materialValueLabel;

	[SerializeField]
	private List<UISprite> notEnoughMaterialSpriteList = new List<UISprite>();
	[SerializeField]
	private List<UILabel> notEnoughMaterialNumList = new List<UILabel>();

	/// <summary>
	/// Raw shortfall returned by RecipeItem.CheckMaterial; notEnoughTimeValue is its diamond cost,
	/// ceil(notEnoughTime / 600), so 1300 gives ceil(2.17) = 3.
	/// </summary>
	private int notEnoughTime;
	private int notEnoughTimeValue;
	public const int NotEnoughTimeRate = 600;
	public const int NotEnoughTimeRateCare = 120;

	public MessageWindow confirmationMessageWindow;
	[SerializeField]
	private MessageWindow chargeMessageWindow;
	public RecipeItem currentRecipeItem;
	//	const
	private const float distanceY = 140f;

	private Vector3 pos;

	private IKitchen selectKitchen;

	public UIScrollView uIScrollView;

	[SerializeField]
	private Camera fieldCamera;


	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// 指定家具をpanに表示
	/// </summary>
	/// <param name="itemId"></param>
	public void MoveCamera(int itemId)
	{
		// Only the first building whose id matches and whose createNo is 0 is centred and stored
		// as the touched furniture.
		var cityList = CreateFurniture.makerList;

		for (int i = 0, length = cityList.Count; i < length; i++)
		{
			if (cityList[i].mstBuilding.id == itemId &&
				cityList[i].buildingItem.createNo == 0)
			{
				if (fieldCamera != null)
				{
					fieldCamera.transform.SetLocalPosition(cityList[i].transform.localPosition);
				}

				FurnitureManager.touchEventDownFurniture = cityList[i];

				break;
			}
		}
	}


	public static void Create(Tbl_User_Item userItem)
	{
		if (instance != null)
		{
			instance._Create(userItem);
		}
	}

	/// <summary>
	/// Looks only at kitchen-category buildings; if none has the item's id, the window does not
	/// open.
	/// </summary>
	public void _Create(Tbl_User_Item userItem)
	{
		IKitchen kitchen = null;
		var cityList = CreateFurniture.makerList;

		for (int i = 0, length = cityList.Count; i < length; i++)
		{
			if (cityList[i].mstBuilding.type == (int)Global.MakerBuildingCategory.Kitchen &&
				cityList[i].mstBuilding.id == userItem.item_id)
			{
				kitchen = cityList[i];
				break;
			}
		}

		if (kitchen != null)
		{
			_Create(kitchen);
		}
	}

	public static void Create(IKitchen kitchen = null)
	{
		if (instance != null)
		{
			instance._Create(kitchen);
		}
	}

	public void _Create(IKitchen kitchen = null)
	{
		RecipeItem recipeItem = null;

		// The template stays active while rows are cloned from it and is switched off at the end
		// of a full build.
		recipeItemBase.gameObject.SetActive(true);

		selectKitchen = kitchen;

		if (selectKitchen == null)
		{
			var cityList = CreateFurniture.makerList;

			for (int i = 0, length = cityList.Count; i < length; i++)
			{
				//	２つあった場合で1つ目があったGenerator
				if (cityList[i].mstBuilding.type == (int)Global.MakerBuildingCategory.Kitchen &&
				cityList[i].buildingItem != null &&
				cityList[i].buildingItem.createNo == 0)
				{
					selectKitchen = cityList[i];
					break;
				}
			}

			if (selectKitchen == null)
			{
				return;
			}
		}

		if (fieldCamera != null)
		{
			fieldCamera.transform.SetLocalPosition(selectKitchen.LocalPos);
		}

		//	▼	foodlist
		int kitchenType = selectKitchen.MstBuilding.color;

		List<Mst_Item> mstItemFoodList = SaveData.instance.GetMstItemList(ORMAccessMst.MstItemCategory.food);

		List<Mst_Item> mstItemListAll = new List<Mst_Item>();

		for (int i = 0, length = mstItemFoodList.Count; i < length; i++)
		{
			if (mstItemFoodList[i].type == kitchenType)
			{
				mstItemListAll.Add(mstItemFoodList[i]);
			}
		}
		if (mstItemListAll.Count == 0)
		{
			return;
		}
		//	▼	foodlistの中のレシピ▼
		List<Mst_Recipe> mstRecipeList = SaveData.instance.mstRecipeList;

		List<Mst_Recipe> mstRecipeShowList = new List<Mst_Recipe>();


		// Outside the city tutorial during an active event, the event item's recipe is added first
		// so it takes the top row.
		if (!CityTutorial.Tutorial)
		{
			for (int j = 0, length = mstItemListAll.Count; j < length; j++)
			{
				if (EventManager.IsActive)
				{
					if (mstItemListAll[j].id != EventManager.UseItemId)
					{
						continue;
					}

					for (int k = 0, length2 = mstRecipeList.Count; k < length2; k++)
					{
						if (mstItemListAll[j].id == mstRecipeList[k].item_id &&
							!mstRecipeShowList.Contains(mstRecipeList[k]))
						{
							mstRecipeShowList.Add(mstRecipeList[k]);
							break;
						}
					}
				}
			}
		}
		// Scrolling is turned off during either tutorial.
		uIScrollView.enabled = !(CityTutorial.Tutorial || EventTutorialManager.IsTutorial);

		// Each food adds at most one recipe, the first match in mstRecipeList; Contains keeps the
		// event recipe from being added twice.
		for (int i = 0, length = mstItemListAll.Count; i < length; i++)
		{
			for (int j = 0, length2 = mstRecipeList.Count; j < length2; j++)
			{

				if (mstItemListAll[i].id == mstRecipeList[j].item_id &&
					!mstRecipeShowList.Contains(mstRecipeList[j]))
				{
					mstRecipeShowList.Add(mstRecipeList[j]);
					break;
				}
			}
		}

		if (mstRecipeShowList.Count == 0)
		{
			return;
		}



		//	▼	foodlistの中の未入手を除いたレシピ
		int j2 = 0;
		//	city_item
		//	Rcipeは所持してればid、0は未入手、-1は生成物を持ってるから未入手
		//	itemID　-1   =   recipe_id 0
		List<int> cityItemList = SaveData.instance.GetItemCityList(ORMAccessMst.MstItemCategory.recipe);

		if (cityItemList == null)
		{
			return;
		}
		// Entry k of cityItemList belongs to recipe id k + 1, so recipe 5 reads cityItemList[4]; a
		// recipe whose id exceeds the list length gets no row.
		for (int j = 0, length = mstRecipeShowList.Count; j < length; j++)
		{
			for (int k = 0, length2 = cityItemList.Count; k < length2; k++)
			{
				if (mstRecipeShowList[j].id == k + 1)
				{
					//	最大数より現在表示数が小さければ生成、指定数以下ならそのレシピを表示
					if (recipeItemList.Count < j2 + 1)
					{
						recipeItem = Instantiate(recipeItemBase);
						recipeItem.transform.parent = recipeItemBase.transform.parent;
						recipeItem.transform.localScale = recipeItemBase.transform.localScale;
						recipeItem.transform.localEulerAngles = recipeItemBase.transform.localEulerAngles;
						recipeItem.recipeWindow = this;

						//	Scroll
						pos = recipeItemBase.transform.localPosition;
						// With j2 = 2 the row is placed 280 units below the template.
						pos.y -= j2 * distanceY;
						recipeItem.transform.localPosition = pos;
						recipeItem.gameObject.SetActive(true);
						recipeItemList.Add(recipeItem);
					}
					else
					{
						recipeItem = recipeItemList[j2];
					}

					// Per the ownership codes above, an entry of 0 marks the recipe as not owned
					// and a negative entry marks the other not-owned state.
					recipeItemList[j2].Init(mstRecipeShowList[j], cityItemList[k] == 0, cityItemList[k] < 0);

					recipeItemList[j2].gameObject.SetActive(true);

					j2++;
					break;
				}
			}
		}
		//	表示数より現在のリストが多ければ非アクティブ化
		UpdateHaveNumLabel();

		// Switches off the surplus rows from the end: with 7 rows and 4 filled, j runs 1 to 3 and
		// indices 6, 5 and 4 are hidden.
		for (int j = 1, length = (recipeItemList.Count - j2); j <= length; j++)
		{
			if (recipeItemList == null ||
				recipeItemList.Count - j < 0 ||
				recipeItemList.Count <= recipeItemList.Count - j ||
				recipeItemList[recipeItemList.Count - j] == null)
			{
				continue;
			}
			recipeItemList[recipeItemList.Count - j].gameObject.SetActive(false);
		}

		recipeItemBase.gameObject.SetActive(false);


		if (messageWindow != null)
		{
			messageWindow.openFlag = true;
		}
	}

	public void Close()
	{
		if (messageWindow != null)
		{
			messageWindow.openFlag = false;
		}
	}

	/// <summary>
	/// A null row clears the selection and returns without opening anything; otherwise the chosen
	/// sprite and name are copied and the tutorial is advanced before the confirmation window
	/// opens.
	/// </summary>
	public void SetCreateFood(RecipeItem recipeItem)
	{
		currentRecipeItem = recipeItem;

		if (currentRecipeItem == null)
		{
			return;
		}

		if (createFoodSprite != null)
		{
			createFoodSprite.atlas = currentRecipeItem.recipeItemSprite.atlas;
			createFoodSprite.spriteName = currentRecipeItem.recipeItemSprite.spriteName;
		}

		if (createFoodNameLabel != null)
		{
			createFoodNameLabel.text = currentRecipeItem.recipeNameLabel.text + LocalizationCustom.Get("684");
		}

		if (confirmationMessageWindow != null)
		{
			CityTutorial.SetData(CityTutorial.Place.StartCooking);
			EventTutorialManager.NextPhaseStatic();

			confirmationMessageWindow.closeTweenType = MessageWindow.TweenType.Scale;
			confirmationMessageWindow.openFlag = true;
		}
	}

	public void CheckMaterial()
	{
		if (currentRecipeItem == null ||
			chargeMessageWindow == null)
		{
			return;
		}

		// A result of -1 gives ceil(-1/600) = 0, so it reaches the else branch and returns without
		// cooking.
		notEnoughTime = currentRecipeItem.CheckMaterial(notEnoughMaterialSpriteList, notEnoughMaterialNumList);
		notEnoughTimeValue = Mathf.CeilToInt(notEnoughTime / (float)NotEnoughTimeRate);
		materialValueLabel.text = "x" + notEnoughTimeValue;

		// Any shortfall opens the charge window; cooking starts there only through
		// CreateByDiamond.
		if (notEnoughTimeValue > 0)
		{
			if (chargeMessageWindow != null)
			{
				chargeMessageWindow.closeTweenType = MessageWindow.TweenType.Scale;
				chargeMessageWindow.openFlag = true;
			}
		}
		else
		{
			if (notEnoughTime == -1)
			{
				return;
			}

			StartCreateFood();
		}
	}

	/// <summary>
	/// Diamonds are deducted before cooking starts, and Save runs after both so that the change is
	/// stored together.
	/// </summary>
	public void CreateByDiamond()
	{
		if (buyDiamondWindow == null)
		{
			return;
		}

		if (buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, notEnoughTimeValue))
		{
			SaveData.instance.data.diamondPoint -= notEnoughTimeValue;

			StartCreateFood();

			SaveData.instance.Save();

			SoundManager.PlaySE("UseDiamond");

			if (currentRecipeItem != null &&
				currentRecipeItem.recipe != null &&
				currentRecipeItem.materialEnoughNumList != null &&
				currentRecipeItem.materialEnoughNumList.Count >= 4)
			{
				// Passes materialEnoughNumList entries in the order 1, 0, cost, 3, 2, and only
				// when the list has at least four entries.
				ShorterWorkingWindow.SendHistory(
					ShorterWorkingWindow.Place.Recipe,
					currentRecipeItem.materialEnoughNumList[1],
					currentRecipeItem.materialEnoughNumList[0],
					notEnoughTimeValue,
					currentRecipeItem.materialEnoughNumList[3],
					currentRecipeItem.materialEnoughNumList[2],
					currentRecipeItem.recipe.id);
			}
		}
	}

	/// <summary>
	/// Relies on selectKitchen from the last _Create. Charge and confirmation windows close with no
	/// tween so they vanish together with the main window.
	/// </summary>
	public void StartCreateFood()
	{
		if (currentRecipeItem == null)
		{
			return;
		}

		CityTutorial.SetData(CityTutorial.Place.GotoPuzzle);
		EventTutorialManager.NextPhaseStatic();

		currentRecipeItem.StartCreateFood(selectKitchen);
		selectKitchen.StartCooking();

		if (messageWindow != null)
		{
			messageWindow.openFlag = false;
		}

		if (chargeMessageWindow != null)
		{
			chargeMessageWindow.closeTweenType = MessageWindow.TweenType.None;
			chargeMessageWindow.openFlag = false;
		}

		if (confirmationMessageWindow != null)
		{
			confirmationMessageWindow.closeTweenType = MessageWindow.TweenType.None;
			confirmationMessageWindow.openFlag = false;
		}
	}


	//	RecipeWindowのMessageWindowをUpdate

	private float updateTimer;
	private const float UpdateTime = 1f;

	/// <summary>
	/// UpdateHaveNumLabel resets the timer, so labels refresh about once per second, and _Create's
	/// own call restarts the count.
	/// </summary>
	void Update()
	{
		updateTimer += Time.deltaTime;

		if (updateTimer >= UpdateTime)
		{
			UpdateHaveNumLabel();
		}
	}

	private void UpdateHaveNumLabel()
	{
		updateTimer = 0f;
		for (int i = 0, length = recipeItemList.Count; i < length; i++)
		{
			if (recipeItemList[i] == null ||
				recipeItemList[i].recipe == null)
			{
				continue;
			}

			int foodNum = 0;

			recipeItemList[i].UpdateHaveNumLabel(foodNum);
		}
	}
}
