using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 猫のお願い. A cat of the room asks for something (care at a furniture type, plants, dishes or
/// new furniture); the game's actions count it up through OrderAddProgress, and the order window
/// pays the reward once it is done and brings the next order.
/// An order is one Tbl_User_Item row of category Order: item_id its serial number, use_flag Get
/// while it runs and Cage1 once paid, state01 its place in OrderList, state02 the cat, state03 the
/// place (SaveData.BuildingArrayType), state04 the target (furniture type or item id, 0 any),
/// state05 the count needed, state06 the count done, state07 the OrderType, state08 the cat's
/// identity number + 1 (0 any copy) and state09 the reward in coins.
/// </summary>
public class OrderManager : MonoBehaviour
{
	public enum OrderType
	{
		Funiture	= 1,	// 家具を買う
		Plant		= 2,	// 植物を育てる
		Cooking		= 3,	// 料理を作る
		Care		= 4,	// 家具でお世話する
	}

	/// <summary>
	/// お願いの内容.
	/// </summary>
	public class Order
	{
		public OrderType orderType;
		public int targetId;
		public int needNum;
		public int animalId;	// 0: a cat of the room
		public int rewardCoin;

		public Order(OrderType orderType, int targetId, int needNum, int animalId, int rewardCoin)
		{
			this.orderType = orderType;
			this.targetId = targetId;
			this.needNum = needNum;
			this.animalId = animalId;
			this.rewardCoin = rewardCoin;
		}
	}

	/// <summary>
	/// The orders in the order they come; the first is the tutorial's (cat 1 cared for at a
	/// furniture of type 1). After the last one they start again.
	/// </summary>
	public static readonly List<Order> OrderList = new List<Order>()
	{
		new Order(OrderType.Care,		1,	1,	1,	100),
		new Order(OrderType.Plant,		1,	2,	0,	150),
		new Order(OrderType.Funiture,	0,	1,	0,	200),
		new Order(OrderType.Cooking,	21,	1,	0,	300),
		new Order(OrderType.Care,		2,	2,	0,	300),
		new Order(OrderType.Plant,		2,	3,	0,	200),
		new Order(OrderType.Cooking,	22,	2,	0,	400),
		new Order(OrderType.Funiture,	0,	2,	0,	400),
	};

	[SerializeField] private MessageWindow messageWindow;
	[SerializeField] private UILabel orderLabel;
	[SerializeField] private UILabel progressLabel;
	[SerializeField] private UILabel rewardLabel;
	[SerializeField] private UISprite animalSprite;
	[SerializeField] private UISprite targetSprite;
	[SerializeField] private GameObject receiveButton;
	// 部屋に出ているお願いの猫
	[SerializeField] private List<SpriteRenderer> animalSpriteRendererList = new List<SpriteRenderer>();

	// チュートリアルの紙より後ろに置く
	private const int BackSortingOrder = -1000;
	private List<int> defaultSortingOrderList;

	private Tbl_User_Item currentOrder;

	#region ウィンドウ

	/// <summary>
	/// お願いウィンドウを開く. With no order yet the first one is made.
	/// </summary>
	public void Open()
	{
		currentOrder = GetCurrentOrder();
		if (currentOrder == null)
		{
			int orderIndex = GetNextOrderIndex();
			CreateNewOrder(ref orderIndex);
			currentOrder = GetCurrentOrder();
		}
		SetInfo();

		if (messageWindow != null)
		{
			messageWindow.openFlag = true;
		}
	}

	private void SetInfo()
	{
		if (currentOrder == null)
		{
			return;
		}
		if (orderLabel != null)
		{
			orderLabel.text = LocalizationCustom.Get("ordertype" + currentOrder.state07, LocalizationCustom.LocalizeType.Normal);
		}
		if (progressLabel != null)
		{
			progressLabel.text = currentOrder.state06 + "/" + currentOrder.state05;
		}
		if (rewardLabel != null)
		{
			rewardLabel.text = "x" + currentOrder.state09;
		}
		if (animalSprite != null && currentOrder.state02 > 0)
		{
			CatManager.SetImageNGUI(animalSprite, currentOrder.state02);
		}
		if (targetSprite != null)
		{
			bool item = currentOrder.state07 == (int)OrderType.Plant || currentOrder.state07 == (int)OrderType.Cooking;
			targetSprite.gameObject.SetActive(item);
			if (item)
			{
				BuyDiamondWindow.SetSpriteName(targetSprite, BuyDiamondWindow.Category.Food, currentOrder.state04);
			}
		}
		if (receiveButton != null)
		{
			receiveButton.SetActive(IsComplete(currentOrder));
		}
	}

	/// <summary>
	/// ボタン：報酬を受け取る. Pays the coins, counts the city mission and brings the next order.
	/// </summary>
	public void ClickReceive()
	{
		if (currentOrder == null || !IsComplete(currentOrder))
		{
			return;
		}

		SaveData.instance.data.coinNum += currentOrder.state09;
		currentOrder.use_flag = (int)ORMAccess.UseFlagType.Cage1;
		SaveData.instance.oRMAccess.UpdateOrderData(currentOrder);
		CityMissionManager.AddMissionProgress(CityMissionManager.MissionType.FinishOrder);
		SaveData.instance.Save();
		SoundManager.PlaySE("GetCoin");

		int orderIndex = currentOrder.state01 + 1;
		CreateNewOrder(ref orderIndex);
		currentOrder = GetCurrentOrder();
		SetInfo();
	}

	public void ClickClose()
	{
		if (messageWindow != null)
		{
			messageWindow.openFlag = false;
		}
	}

	/// <summary>
	/// お願いの猫を前（true）か、チュートリアルの紙の後ろ（false）に.
	/// </summary>
	public void SetAnimalSortingOrder(bool front)
	{
		if (defaultSortingOrderList == null)
		{
			defaultSortingOrderList = new List<int>();
			for (int i = 0, max = animalSpriteRendererList.Count; i < max; i++)
			{
				defaultSortingOrderList.Add(animalSpriteRendererList[i] != null ? animalSpriteRendererList[i].sortingOrder : 0);
			}
		}
		for (int i = 0, max = animalSpriteRendererList.Count; i < max; i++)
		{
			if (animalSpriteRendererList[i] != null)
			{
				animalSpriteRendererList[i].sortingOrder = front ? defaultSortingOrderList[i] : BackSortingOrder;
			}
		}
	}

	#endregion

	#region お願いのデータ

	private static bool IsRunning(Tbl_User_Item order)
	{
		return order != null && order.use_flag == (int)ORMAccess.UseFlagType.Get;
	}

	private static bool IsComplete(Tbl_User_Item order)
	{
		return IsRunning(order) && order.state06 >= order.state05;
	}

	// 受けているお願い (the newest one that is not paid yet)
	private static Tbl_User_Item GetCurrentOrder()
	{
		Tbl_User_Item current = null;
		List<Tbl_User_Item> list = SaveData.instance.GetRunOrderList();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (IsRunning(list[i]) && (current == null || list[i].item_id > current.item_id))
			{
				current = list[i];
			}
		}
		return current;
	}

	// 次に出すお願い: the one after the newest order made
	private static int GetNextOrderIndex()
	{
		Tbl_User_Item newest = null;
		List<Tbl_User_Item> list = SaveData.instance.GetRunOrderList();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] != null && (newest == null || list[i].item_id > newest.item_id))
			{
				newest = list[i];
			}
		}
		return newest != null ? newest.state01 + 1 : 0;
	}

	/// <summary>
	/// お願いを作る: OrderList[orderIndex] (taken round when past the end) becomes a running order,
	/// and orderIndex moves on to the next one. Nothing is made while an order is still running.
	/// </summary>
	public static void CreateNewOrder(ref int orderIndex)
	{
		if (SaveData.instance == null || OrderList.Count == 0)
		{
			return;
		}
		orderIndex = ((orderIndex % OrderList.Count) + OrderList.Count) % OrderList.Count;
		if (GetCurrentOrder() != null)
		{
			return;
		}

		int serialNo = 1;
		List<Tbl_User_Item> list = SaveData.instance.GetRunOrderList();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (list[i] != null && list[i].item_id >= serialNo)
			{
				serialNo = list[i].item_id + 1;
			}
		}

		Order order = OrderList[orderIndex];
		int animalId = order.animalId;
		int identityCode = 0;
		if (animalId <= 0)
		{
			// 部屋の猫から1匹
			List<Tbl_User_Item> cats = SaveData.instance.tbl_user_catList;
			if (cats != null && cats.Count > 0)
			{
				Tbl_User_Item cat = cats[Random.Range(0, cats.Count)];
				animalId = cat.item_id;
				identityCode = cat.state03 + 1;
			}
		}

		Tbl_User_Item row = new Tbl_User_Item((int)ORMAccess.CategoryType.Order, serialNo, (int)ORMAccess.UseFlagType.Get,
			orderIndex, animalId, (int)SaveData.BuildingArrayType.Home, order.targetId, order.needNum, 0,
			(int)order.orderType, identityCode, order.rewardCoin, 0, string.Empty);
		SaveData.instance.oRMAccess.InsertNewOrder(new List<Tbl_User_Item>() { row });

		orderIndex = (orderIndex + 1) % OrderList.Count;
	}

	/// <summary>
	/// お願いの猫の個体番号: the number kept in state08 (plus one), or for an order for any copy the
	/// first copy of that cat the player has.
	/// </summary>
	public static int GetOrderIdentityNo(int animalId, int state08)
	{
		if (state08 > 0)
		{
			return state08 - 1;
		}
		if (SaveData.instance != null && SaveData.instance.tbl_user_catList != null)
		{
			Tbl_User_Item cat = SaveData.instance.tbl_user_catList.Find(c => c != null && c.item_id == animalId);
			if (cat != null)
			{
				return cat.state03;
			}
		}
		return 0;
	}

	/// <summary>
	/// お願いを進める. id is the furniture type (Care) or item id (Plant, Cooking), num how many were
	/// done (or, with isSet, the count to set). For Care, animalId and identityNo name the cat that
	/// was cared for (-1: any); arrayType the place (-1: any).
	/// </summary>
	public static void OrderAddProgress(OrderType orderType, int id, int num, bool isSet = false, int animalId = -1, int arrayType = -1, int identityNo = 0)
	{
		if (SaveData.instance == null || SaveData.instance.oRMAccess == null)
		{
			return;
		}

		List<Tbl_User_Item> list = SaveData.instance.GetRunOrderList();
		for (int i = 0, max = list.Count; i < max; i++)
		{
			Tbl_User_Item order = list[i];
			if (!IsRunning(order) || IsComplete(order) || order.state07 != (int)orderType)
			{
				continue;
			}
			if (order.state04 != 0 && order.state04 != id)
			{
				continue;
			}
			if (arrayType >= 0 && order.state03 != arrayType)
			{
				continue;
			}
			// An order for any copy of the cat takes every copy.
			if (animalId >= 0 && (order.state02 != animalId || (order.state08 > 0 && GetOrderIdentityNo(order.state02, order.state08) != identityNo)))
			{
				continue;
			}

			order.state06 = System.Math.Min(isSet ? num : order.state06 + num, order.state05);
			SaveData.instance.oRMAccess.UpdateOrderData(order);
		}
	}

	#endregion
}
