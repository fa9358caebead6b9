/*
 * Shows the cat list window in two modes. OpenList displays owned cats plus any pending baby,
 * sorted for viewing. OpenNewBaby displays candidates for the next baby and locks cats that
 * already have a child. Tapping a row calls SelectNextbaby, which opens a confirmation window, and
 * DecideNextBaby passes the stored choice to BabyroomManager. Rows are pooled in
 * babyroomListItemList and reused across opens. isNextBaby records the last mode so that
 * ClickClose knows what to do.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BabyroomListWindow : MonoBehaviour
{
	[SerializeField] BabyroomManager	babyroomManager;
	[SerializeField] MessageWindow		listWindow;					
	[SerializeField] BabyroomListItem		babyroomListItemBase;
	[SerializeField] UIGrid					scrollGrid;
	[SerializeField] GameObject				newBabyObject;				// ネクストベビーを決めるWindow

	/// <summary>
	/// Set by whichever Open method ran last. ClickClose reads it.
	/// </summary>
	bool isNextBaby = false;							// ネクストベビー選択中かどうか
	[SerializeField] MessageWindow		confirmationWindow;			// ネクストベビーの選択確認Window	
	[SerializeField] UISprite				selectAnimalSprite;			// ネクストベビーにしようとしているにゃんこ
	[SerializeField] UILabel				nameLabel;					// 同上にゃんこの名前
	/// <summary>
	/// Written by SelectNextbaby and read by DecideNextBaby, so a selection must come before the
	/// decision.
	/// </summary>
	int selectNextBaby = 0;							//  選択中のベビーID
	
	List<BabyroomListItem> babyroomListItemList = new List<BabyroomListItem>();


	//  一覧を表示
	public void  OpenList()
	{
		List<Tbl_User_Item> userAnimals = new List<Tbl_User_Item>();
		isNextBaby = false;

		// 表示する猫一覧を作成
		userAnimals.AddRange( SaveData.instance.oRMAccess.GetDataItemList( ORMAccess.CategoryType.Cat ) );
		// 子猫（卵）を追加
		//  これはItem扱いにしないと走らなくなった
		if( SaveData.instance.data.babyId > 0 ) {
			// Added only when SaveData holds a babyId above 0, so the pending baby appears as a
			// row like any cat.
			userAnimals.Add( new Tbl_User_Item( 1, SaveData.instance.data.babyId, 0, 0, 0, 1, 0, -1, 0, 0, 0, 0, 0, string.Empty ) );
		}
		//  並び順
		userAnimals.Sort( (a,b) => {
				//  item_id が若い順に取得
				if( a.item_id < b.item_id ) {
					return -1;
				}
				else if( a.item_id > b.item_id ) {
					return 1;
				}
				//  猫ID = 子供IDは、子供が先に来るように並び替える
				else {
					// Rows with equal item_id are ordered by state03 ascending. For item_id 5 with
					// state03 values 7 and 2, the row with 2 comes first.
					if( a.state03 < b.state03 ) {
						return -1;
					}
					else if( a.state03 > b.state03 ) {
						return 1;
					}
				}
				return 0;
			}
		);


		//表示するにゃんこの情報をセット------------------------------------------
		babyroomListItemBase.gameObject.SetActive( true );
		//  必要数、生成
		for( int i = 0, imax = userAnimals.Count; i < imax; i ++ ) {
			// The pool grows only when this list needs more rows than earlier opens created.
			if( i >= babyroomListItemList.Count ) {
				BabyroomListItem newUserListItem;
				newUserListItem = (BabyroomListItem)Instantiate( babyroomListItemBase );
				
				// Each clone is parented beside the template, with false so it keeps its local
				// layout under the grid.
				newUserListItem.transform.SetParent( babyroomListItemBase.transform.parent, false );
				
				babyroomListItemList.Add( newUserListItem );
			}
			//  情報を入れる
			babyroomListItemList[i].CreateBabyroomList( userAnimals[i] );
			//  表示
			babyroomListItemList[i].gameObject.SetActive( true );
		}
		//  余ってる見えなく
		for( int i = userAnimals.Count, imax = babyroomListItemList.Count; i < imax; i ++ ) {
			// Rows left over from an earlier, longer list are hidden rather than destroyed.
			babyroomListItemList[i].gameObject.SetActive( false );
		}
		// The template stays active only while it is being cloned, so it never shows as a row of
		// its own.
		babyroomListItemBase.gameObject.SetActive( false );

		// The grid is laid out again after rows change visibility.
		scrollGrid.Reposition();

		newBabyObject.SetActive( false );

		// Window表示
		listWindow.openFlag = true;
	}

	//  ネクストベビー選択
	public void OpenNewBaby()
	{
		List<Tbl_User_Item> userAnimals = SaveData.instance.oRMAccess.GetDataItemList( ORMAccess.CategoryType.Cat );
		List<int> nextBabyId = new List<int>();
		isNextBaby = true;

		// 元からいる子供達を除外する(猫IDで排除)
		for( int i = userAnimals.Count - 1; i >= 0; i -- ) {
			// The loop runs backwards so that RemoveAt does not skip entries. A cat with state05
			// above 0 is dropped and its item_id noted. For example, if an entry for item_id 4 has
			// state05 2, it is removed, and any remaining item_id 4 entry is shown locked and
			// cannot be tapped.
			if( userAnimals[i].state05 > 0 ) {
				nextBabyId.Add( userAnimals[i].item_id );
				userAnimals.RemoveAt( i );
			}
		}

		//表示するにゃんこの情報をセット------------------------------------------
		babyroomListItemBase.gameObject.SetActive( true );
		//  必要数、生成
		for( int i = 0, imax = userAnimals.Count; i < imax; i ++ ) {
			if( i >= babyroomListItemList.Count ) {
				BabyroomListItem newUserListItem;
				newUserListItem = (BabyroomListItem)Instantiate( babyroomListItemBase );
				
				newUserListItem.transform.SetParent( babyroomListItemBase.transform.parent, false );
				
				babyroomListItemList.Add( newUserListItem );
			}
			//  情報を入れる
			babyroomListItemList[i].CreateNextBaby( userAnimals[i], nextBabyId.Contains( userAnimals[i].item_id ) );
			//  表示
			babyroomListItemList[i].gameObject.SetActive( true );
		}
		//  余ってる見えなく
		for( int i = userAnimals.Count, imax = babyroomListItemList.Count; i < imax; i ++ ) {
			babyroomListItemList[i].gameObject.SetActive( false );
		}
		babyroomListItemBase.gameObject.SetActive( false );

		scrollGrid.Reposition();

		// The next-baby panel is shown only in this mode; OpenList hides it.
		newBabyObject.SetActive( true );

		// Window表示
		listWindow.openFlag = true;
	}

	//  ネクストベビー  選択確認用のWindow
	public void SelectNextbaby( int animalId )
	{
		selectNextBaby = animalId;

		confirmationWindow.openFlag = true;

		CatManager.SetImageNGUI( selectAnimalSprite, animalId );
		// The label shows the name from the cat master data for the chosen id.
		nameLabel.text = SaveData.instance.GetMstCat( animalId ).GetName( LocalizationCustom.LocalizeType.Normal );
	}
	//  ネクストベビー  確認用のWindow YES
	public void  DecideNextBaby()
	{
		babyroomManager.DecideNextBaby( selectNextBaby );

		// After the choice is handed over, both the list and the confirmation window close.
		listWindow.openFlag = false;
		confirmationWindow.openFlag = false;
	}

	//  Closeボタンタッチ
	public void ClickClose()
	{
		if( isNextBaby ) {
			// In next-baby mode, Close loads the "Cage" scene instead of just hiding the list.
			SceneManager2.instance.Load("Cage");
		}
		else {
			listWindow.openFlag = false;
		}
	}

}
