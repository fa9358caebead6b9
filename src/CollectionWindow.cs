/*
 * Builds a grid of collection slots once at start and refreshes them whenever the window opens.
 * Init clones one background row per type and four item slots per row, gives each slot the id
 * row*4+column, and keeps the slots in a list in that order. OpenCollectionWindow then gives each
 * slot its saved count and a flag. The flag comes from comparing against the manager's previous
 * underscore-separated count string. Afterwards it saves the counts and replaces that string. If
 * the window opens before Start has run Init, the list is empty and no slot is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CollectionWindow : MonoBehaviour
{
	public MessageWindow collectionWindow;
	public GameObject scrollBgBase;
	public CollectionItem collectionItemBase;
	public CollectionManager collectionManager;
	public const int NumType = 11;
	public const int Num = 4;
	private const int FrameWidth = 400;

	private List<CollectionItem> saveCollectionList = new List<CollectionItem>();

	private void Start()
	{
		Init();
	}
	//-----------------------------------------------------------

	public void OpenCollectionWindow()
	{
		collectionWindow.openFlag = true;

		collectionManager.GetItemCheckAll();

		string collectionListString = collectionManager.oldCollectionListString;
		// TrimEnd drops a trailing separator so Split gives no empty last entry; for example
		// "0_3_" becomes ["0","3"].
		string[] strList = collectionListString.TrimEnd('_').Split('_');
		bool openFlag = false;
		int num = 0;
		for (int i = 0, n = saveCollectionList.Count; i < n; i++)
		{
			if (saveCollectionList[i] == null) { continue; }
			openFlag = false;
			// Slots past the end of the saved count list are treated as count zero.
			num = SaveData.instance.collectionNumList.Count > i ? SaveData.instance.collectionNumList[i] : 0;
			if (strList.Length > i)
			{
				// The flag is set only when the previous count was zero or less and the current
				// count is positive, meaning newly obtained since the last opening; for example
				// old "0" and num 2 give true.
				openFlag = int.Parse(strList[i]) <= 0 && num > 0;
			}
			// 数値取得して表示
			saveCollectionList[i].Init(num, openFlag);
		}

		if (SaveData.instance != null && SaveData.instance.data != null)
		{
			SaveData.instance.SaveCollectionNumList();
		}
		if (collectionManager != null)
		{
			// This runs after the save call, so the next opening compares against the string that
			// the save left in data.
			collectionManager.oldCollectionListString = SaveData.instance.data.collectionNum;
		}

	}

	//-----------------------------------------------------------

	/// <summary>
	/// コレクション一覧
	/// </summary>
	private void Init()
	{
		// Without both templates nothing is built and the slot list stays empty.
		if (!collectionItemBase || !scrollBgBase) { return; }

		float HeightBuffer = 140.0f;
		// 背景
		int i;
		for (i = 0; i < NumType; i++)
		{
			GameObject createObj = GameObject.Instantiate(scrollBgBase) as GameObject;
			createObj.transform.parent = scrollBgBase.transform.parent;
			createObj.transform.localScale = Vector3.one;
			Vector3 localPos = scrollBgBase.transform.localPosition;
			// Each row sits 140 units below the previous one; row 2 is at the template's y minus
			// 280.
			localPos.y = scrollBgBase.transform.localPosition.y - ((float)i * HeightBuffer);
			createObj.transform.localPosition = localPos;
		}
		scrollBgBase.SetActive(false);

		//---------------------------------------			

		// フレーム枠
		float WidthBuffer = -((float)FrameWidth / 2.0f) + (collectionItemBase.sprite.width * 0.5f);
		// The first slot's centre sits half a sprite width inside the left edge of the 400-wide
		// frame, and columns step 100 to the right; with an 80-wide sprite, x is -160, -60, 40,
		// 140.
		float squareBuffer = 100.0f;
		int j;
		for (i = 0; i < NumType; i++)
		{
			for (j = 0; j < Num; j++)
			{
				CollectionItem createObj = GameObject.Instantiate(collectionItemBase) as CollectionItem;
				createObj.name = "Collection " + ((i * Num) + j);
				createObj.transform.parent = collectionItemBase.transform.parent;
				createObj.transform.localScale = Vector3.one;
				Vector3 localPos = collectionItemBase.transform.localPosition;
				localPos.y = collectionItemBase.transform.localPosition.y - ((float)i * HeightBuffer);
				localPos.x = WidthBuffer + ((float)j * squareBuffer);
				createObj.transform.localPosition = localPos;

				// The ids run from 0 to 43 and match this slot's index in saveCollectionList,
				// which OpenCollectionWindow relies on.
				createObj.SetType((i * Num) + j);
				saveCollectionList.Add(createObj);
			}
		}

		// The templates are hidden so that only their clones are shown.
		collectionItemBase.gameObject.SetActive(false);
	}
}
