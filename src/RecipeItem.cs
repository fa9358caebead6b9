/*
 * Displays one cooking recipe in a list and works out what cooking it costs. Init fills in the
 * icons, labels and lock state, and builds three parallel four-slot lists: material master items,
 * needed counts, and shortfalls against the player's stock. CheckMaterial later reads the
 * shortfalls to lay out the missing materials and estimate the time to produce them; it returns -1
 * when cooking cannot start. StartCreateFood then deducts materials and coins and sets the chosen
 * kitchen to produce the recipe's item.
 */
using UnityEngine;
using System.Collections.Generic;


//--------------------------------------------------------------
//レシピ用アイテム
//--------------------------------------------------------------
public class RecipeItem : MonoBehaviour
{
	//--------------------------------------------------------------
	//レシピウィンドウ
	//--------------------------------------------------------------
	[HideInInspector]
	public	RecipeWindow	recipeWindow;
	
	public int recipeNo;

	[SerializeField]
	private UILabel newLabel;
	public UISprite recipeItemSprite;
	public	UILabel		recipeNameLabel;
	public UILabel recipeHaveNumLabel;
	[SerializeField]
	private UILabel recipeTimeLabel;
	[SerializeField]
	private UILabel recipeMoneyLabel;
	public	List<UISprite>	recipeMaterialSpriteList = new List<UISprite>();
	public	List<UILabel>	recipeMaterialNumList = new List<UILabel>();
	
	public	Mst_Recipe		recipe;

	public List<Mst_Item> mstItemList = new List<Mst_Item>();
	public List<int> materialNumList = new List<int>();
	public List<int> materialEnoughNumList = new List<int>();

	[SerializeField]
	private GameObject lockObject;
	[SerializeField]
	private BoxCollider boxCollider;

	private const float notEnoughMaterialDistanceX = 100f;
	
	//--------------------------------------------------------------
	//レシピ情報登録
	//--------------------------------------------------------------
	public	void	Init(Mst_Recipe recipe,bool lockFlag, bool newFlag)
	{
		if (recipe != null)
		{
			recipeNo = recipe.id;
		}

		if( SaveData.instance == null || SaveData.instance.mstRecipeList == null)
		{
			return;
		}

		// A recipeNo beyond the number of master recipes hides this row.
		if( SaveData.instance.mstRecipeList.Count < recipeNo)
		{
			gameObject.SetActive( false );
			return;
		}
		
		this.recipe = recipe;

		// A locked row shows its overlay and stops taking clicks, and the new label shows only on
		// unlocked rows.
		lockObject.SetActive(lockFlag);
		boxCollider.enabled = !lockFlag;
		newLabel.gameObject.SetActive(newFlag && !lockFlag);

		//名前
		Mst_Item mstItem = SaveData.instance.GetMstItem( recipe.item_id);
				
		//アイコン
		recipeItemSprite.atlas = MainManager.instance.atlasList.GetItemAtlas( mstItem );
		recipeItemSprite.spriteName = "item_" + mstItem.id;
		// The time label below truncates recipe.time divided by 60, so 150 shows as 2, followed by
		// 分 or m depending on language.
		recipeNameLabel.text = recipe.GetName(LocalizationCustom.LocalizeType.Normal);

		//調理時間
		recipeTimeLabel.text =((int)(recipe.time/60)) + (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)? "分" : "m");
		recipeMoneyLabel.text = recipe.money.ToString();

		// Slots 1 to 4 share the same index across mstItemList, materialNumList and
		// materialEnoughNumList; a null item marks an unused slot.
		mstItemList = new List<Mst_Item>();
		mstItemList.Add(SaveData.instance.GetMstItem( recipe.need_item_id_1));
		mstItemList.Add(SaveData.instance.GetMstItem( recipe.need_item_id_2));
		mstItemList.Add(SaveData.instance.GetMstItem( recipe.need_item_id_3));
		mstItemList.Add(SaveData.instance.GetMstItem( recipe.need_item_id_4));

		//必要素材アイコン
		for( int i = 0 , max = recipeMaterialSpriteList.Count ; i < max ; i ++)
		{
			if( recipeMaterialSpriteList[ i ] == null ||
				mstItemList.Count <= i)
			{
				continue;
			}

			if (mstItemList[i] != null)
			{
				recipeMaterialSpriteList[i].atlas = MainManager.instance.atlasList.GetItemAtlas(mstItemList[i]);
				recipeMaterialSpriteList[i].spriteName = "item_" + mstItemList[i].id;
				recipeMaterialSpriteList[i].gameObject.SetActive(true);
			}
			else
			{
				recipeMaterialSpriteList[i].gameObject.SetActive(false);
			}
		}
		
		materialNumList = new List<int>();
		materialNumList.Add(recipe.need_item_num_1);
		materialNumList.Add(recipe.need_item_num_2);
		materialNumList.Add(recipe.need_item_num_3);
		materialNumList.Add(recipe.need_item_num_4);

		materialEnoughNumList = new List<int>();
		materialEnoughNumList.Add(0);
		materialEnoughNumList.Add(0);
		materialEnoughNumList.Add(0);
		materialEnoughNumList.Add(0);

		//必要個数
		for( int i = 0 , max = recipeMaterialNumList.Count ; i < max ; i ++)
		{
			if( recipeMaterialNumList[ i ] == null ||
				materialNumList.Count <= i ||
				mstItemList.Count <= i)
			{
				continue;
			}
				
			recipeMaterialNumList[ i ].text = "x" + materialNumList[i];
			if (mstItemList[i] != null)
			{
				// The shortfall is the needed count minus the owned count, floored at zero:
				// needing 5 while owning 3 gives 2, and owning 7 gives 0. Slots with no item keep
				// 0.
				materialEnoughNumList[i] = materialNumList[i] - SaveData.instance.GetItemCityNum((ORMAccessMst.MstItemCategory)mstItemList[i].category, mstItemList[i].id);
				if (materialEnoughNumList[i] < 0)
				{
					materialEnoughNumList[i] = 0;
				}
			}
		}

		if (newFlag)
		{
			// Showing a new recipe clears its new mark in save data.
			SaveData.instance.ClearItemCityNew(ORMAccessMst.MstItemCategory.recipe, recipe.id);
		}
	}
	

	public void SetCreateFood()
	{
		if( recipeWindow == null)
		{
			return;
		}
		
		// Does nothing until recipeWindow is assigned; otherwise the window receives this recipe
		// as the chosen one.
		recipeWindow.SetCreateFood(this);
	}
	

	//--------------------------------------------------------------
	//不足素材の表示と調理に必要な時間の計算
	//--------------------------------------------------------------
	public int CheckMaterial( List<UISprite> spriteList , List<UILabel> numList)
	{
		if(recipe == null)
		{
			return -1;
		}

		//コインが足りないかどうかで金額のメッセージを表示
		if (recipe.money > SaveData.instance.data.coinNum)
		{
			//メッセージ表示
			if ((CageWindowManager.Instance != null) && (CageWindowManager.Instance.buyCheckWindow != null))
			{
				// The coin purchase message opens only when the window exists, but -1 is returned
				// either way.
				CageWindowManager.Instance.buyCheckWindow.SetCurrencyType(BuyDiamondButton.CurrencyType.Coin);
				CageWindowManager.Instance.buyCheckWindow.messageWindow.openFlag = true;
			}
			
			return -1;
		}

		//素材が足りるか
		int enoughMaterialNum = 0;
		int needTime = 0;

		//素材所持数による表示切替
		for( int i = 0 , max = spriteList.Count ; i < max ; i++)
		{
			// spriteList and numList are read by the same index and may have at most four entries,
			// the size of materialEnoughNumList.
			bool flag = materialEnoughNumList[i] > 0;
			spriteList[i].atlas = recipeMaterialSpriteList[i].atlas;
			spriteList[i].spriteName = recipeMaterialSpriteList[i].spriteName;
			spriteList[i].gameObject.SetActive(flag);
			numList[i].text = "x" + materialEnoughNumList[i];

			if (flag)
			{
				enoughMaterialNum++;

				// 調理アニメに必要な時間の計算
				Mst_Building mstBuilding = SaveData.instance.GetMstBuilding( 1,2,mstItemList[i].type);
				// Time per missing material is the batches needed times the item's time: a
				// shortfall of 5 with create_num 2 and time 30 gives ceil(2.5) = 3 batches, or 90.
				needTime += Mathf.CeilToInt((float)materialEnoughNumList[i] / (float)mstBuilding.create_num) * mstItemList[i].time;
			}
		}
		
		//不足素材を中央に寄せる
		Vector3 localPos;
		int cnt = 0;
		for( int i = 0 , max = spriteList.Count ; i < max ; i++)
		{
			if( spriteList[i].gameObject.activeSelf)
			{
				localPos = spriteList[i].transform.localPosition;
				// Centres the shown icons 100 apart: with three shown, x is -100, 0 and 100; with
				// one shown, x is 0.
				localPos.x = (-notEnoughMaterialDistanceX / 2) * (enoughMaterialNum - 1) + notEnoughMaterialDistanceX * cnt;
				spriteList[i].transform.localPosition = localPos;
				cnt++;
			}
		}

		return needTime;
	}


	public void StartCreateFood(IKitchen selectKitchen)
	{
		for( int i = 0 , max = mstItemList.Count ; i < max ; i++)
		{
			if (mstItemList[i] == null)
			{
				continue;
			}

			//素材の数を減らす
			SaveData.instance.AddItemCity( (ORMAccessMst.MstItemCategory)mstItemList[i].category,mstItemList[i].id,-materialNumList[i], true);
		}

		//調理費に必要なコインを減らす
		SaveData.instance.data.coinNum -= recipe.money;
		
		//食べ物を作成中にする
		SaveData.BuildingItem	buildingItem = selectKitchen.BuildingItem;

		// Coins are already deducted above. The kitchen slot is then timed from recipe.time, with
		// restTime starting equal to maxTime, and saved.
		if( buildingItem != null && recipe != null)
		{
			buildingItem.maxTime = recipe.time;
			buildingItem.restTime = recipe.time;
			buildingItem.createNo = recipe.item_id;
			buildingItem.catIdentityNo = 1;
			buildingItem.SaveBuildingItem();
		}
	}


	public void UpdateHaveNumLabel(int putNum)
	{
		// Shows the owned count of the recipe's food plus putNum: 3 owned with putNum 1 shows x4.
		recipeHaveNumLabel.text = "x" + (SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.food, recipe.item_id) + putNum );
	}
}
