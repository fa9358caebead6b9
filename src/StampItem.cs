/*
 * Fills one NGUI list cell with a stamp, either a plain owned stamp or a shop entry that also
 * shows price and sold-out state. InitializeShop parses the entry's stamp ids, passes the first
 * one's record to InitializeList, then draws the price and purchase state. InitializeList calls
 * CreateStamp, which clears the parent's children and loads the stamp prefab through a lazily
 * created StampLoader. Click reports the current id to clickAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StampItem : MonoBehaviour {
	[SerializeField]
	GameObject stampParent;
	[SerializeField]
	GameObject checkMark;
	[SerializeField]
	GameObject animationObject;


	public System.Action<int> clickAction;

	int stampId;

	StampLoader stampLoader;


	// リスト用初期化
	public bool InitializeList ( StampShopWindow.StampDto stampDto ) {
		if ( stampDto == null ) return false;
		
		if ( stampDto.needVer > 78 ) return false;

		// Skips the rebuild when this cell already holds the same stamp.
		if ( stampId == stampDto.id ) return true;

		stampId = stampDto.id;
		// For shop cells this stamp id is overwritten afterwards with the shop entry id.
		id = stampDto.id;

		CreateStamp ( id );

		animationObject.SetActive ( stampDto.animation != 0 );


		return true;
	}


	[SerializeField]
	UISprite moneyTypeSprite;

	[SerializeField]
	UILabel moneyLabel;

	[SerializeField]
	GameObject soldOutObject;

	[SerializeField]
	BoxCollider buttonCollider;

	// ショップ用初期化
	public bool InitializeShop ( StampShopWindow.StampShopDto stampShopDto ) {
		if ( stampShopDto == null ) return false;
		
		if ( stampShopDto.needVer > 78 ) return false;

		if ( stampShopDto.moneyType > 2 || stampShopDto.moneyType < 0 ) return false;


		id = stampShopDto.id;


		// This local shadows the stampId field; for example "3,x,5" parses to [3,5].
		var stampId = ConvertToIntList ( stampShopDto.stampId );

		if ( stampId == null || stampId.Count == 0 ) return false;


		// Only the first parsed stamp id is displayed.
		if ( !InitializeList ( StampShopWindow.GetStampDto ( stampId [ 0 ] ) ) ) {
			return false;
		}

		// Sets id again because InitializeList replaced it with the stamp id, so Click reports the
		// shop entry id.
		id = stampShopDto.id;


		switch ( stampShopDto.moneyType ) {
		case 0:
			moneyTypeSprite.spriteName = "coin";
			break;
		case 1:
			moneyTypeSprite.spriteName = "diamond";
			break;

		case 2:
			moneyTypeSprite.spriteName = "coin_omedeto";
			break;
		}

		moneyLabel.text = stampShopDto.money.ToString ();

		if ( soldOutObject != null ) {
			// Only isBuy == 1 shows sold out, while the collider below is enabled only for 0, so
			// any other value hides the mark and blocks clicks.
			soldOutObject.SetActive ( stampShopDto.isBuy == 1 );
		}

		if ( buttonCollider != null ) {
			buttonCollider.enabled = stampShopDto.isBuy == 0;
		}


		return true;
	}


	// 取得したスタンプIDのスタンプを生成して反映させる
	void CreateStamp ( int stampid ) {
		// Runs backwards so that child indexes stay valid while children are destroyed.
		for ( int i = stampParent.transform.childCount - 1; i >= 0; i-- ) {
			GameObject.DestroyObject ( stampParent.transform.GetChild ( i ).gameObject );
		}

		if ( stampLoader == null ) {
			stampLoader = new StampLoader ( ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle );
		}

		stampLoader.Load ( stampid, delegate ( GameObject r ) {
			if ( r == null )
				return;

			GameObject stamp = GameObject.Instantiate<GameObject> ( r );

			var t = stamp.transform;

			t.SetParent ( stampParent.transform, false );

			// Disables every sprite animation and Animator under the parent, so the stamp shows as
			// a still image.
			var animation = stampParent.GetComponentsInChildren<Cross.NGUISpriteSimpleAnimation> ( true );

			if ( animation != null ) {
				for ( int i = 0, max = animation.Length; i < max; i++ ) {
					animation [ i ].enabled = false;
				}
			}

			var animation2d = stampParent.GetComponentsInChildren<Cross.NGUI2DSpriteSimpleAnimation> ( true );

			if ( animation2d != null ) {
				for ( int i = 0, max = animation2d.Length; i < max; i++ ) {
					animation2d [ i ].enabled = false;
				}
			}


			var animator = stampParent.GetComponentsInChildren<Animator> ( true );

			if ( animator != null ) {
				for ( int i = 0, max = animator.Length; i < max; i++ ) {
					animator [ i ].enabled = false;
				}
			}
			

		});
	}



	// チェックマークの表示切替
	public void SetCheck ( bool active ) {
		if ( checkMark != null ) {
			checkMark.SetActive ( active );
		}
	}


	// 使用されるスタンプのID
	public int id { get; private set; }
	

	// クリックされた
	public void Click () {
		if ( clickAction != null ) {
			// Sends the stamp id for list cells and the shop entry id for shop cells.
			clickAction ( this.id );
		}
	}


	// 文字列のIntを分解してリストに変換
	List<int> ConvertToIntList ( string str ) {
		if ( string.IsNullOrEmpty( str ) ) {
			return new List<int> ();
		}

		var buf = str.Split (  new char [] { ',' }  );

		var list = new List<int> ();

		for ( int i = 0, max = buf.Length; i < max; i++ ) {
			int temp = 0;
			// Pieces that are not integers are dropped.
			if ( System.Int32.TryParse ( buf [ i ], out temp ) ) {
				list.Add ( temp );
			}
		}

		return list;
	}
}
