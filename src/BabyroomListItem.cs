/*
 * One icon row in the baby room lists. CreateBabyroomList fills it for the plain list, and
 * CreateNextBaby fills it for the next-baby picker. Both store the cat's values through SetIcon,
 * which picks the baby badge, the icon scale and the lock overlay. Tapping forwards the stored
 * animalId to the owning window.
 */
using UnityEngine;
using System;

public class BabyroomListItem :MonoBehaviour
{
	[SerializeField]	BabyroomListWindow babyroomListWindow;
	[SerializeField]				UISprite				animalIcon;	//	猫アイコン
	[SerializeField]				GameObject				fosteringObject;   //  里親
	[SerializeField]				GameObject				growthObject;      //  成長中
	[SerializeField]				GameObject				lockObject;   //  未入手
	[SerializeField]				UISprite				babyIcon;	//	子供/成猫アイコン
	[SerializeField]				BoxCollider				buttonCollider;

	// 定義用.
	[NonSerialized]   //  習得順IDはユーザーデータ側の為、ここではstid
	public int      animalId;
	[NonSerialized]   //  対象の猫のstid
	public int   	identityNo;
	[NonSerialized]   //  赤ちゃんチェック
	public int   	babyFlag;
	[NonSerialized]   //  既に持ってる猫チェック（1匹目のネクストベビーに対して既にほかを持っている猫をアイコンにタップ禁止）
	public bool   	possesionFlag;


	//  一覧で使ってるビジュアルを生成
	public void  CreateBabyroomList( Tbl_User_Item userAnimal  )
	{
		SetIcon( userAnimal.item_id, userAnimal.state03, userAnimal.state05, false );

		// A state05 of -1 shows the foster marker and a positive value shows the growing marker. A
		// value of 0 shows neither.
		fosteringObject.SetActive( userAnimal.state05 == -1 );
		growthObject.SetActive( userAnimal.state05 > 0 );
		buttonCollider.enabled = false;
	}
	//  Next Baby一覧で使ってるビジュアルを生成
	public void  CreateNextBaby( Tbl_User_Item userAnimal, bool possesionFlag  )
	{
		SetIcon( userAnimal.item_id, userAnimal.state03, userAnimal.state05, possesionFlag );

		fosteringObject.SetActive( false );
		growthObject.SetActive( false );
		// SetIcon has already set the lock overlay from possesionFlag, so tapping is enabled only
		// for cats that are not flagged.
		buttonCollider.enabled = !lockObject.activeSelf;
	}
	void  SetIcon( int animalId, int identityNo, int babyFlag, bool possesionFlag  )
	{
		this.animalId = animalId;
		this.identityNo = identityNo;
		this.babyFlag = babyFlag;
		this.possesionFlag = possesionFlag;

		// アイコン
		if( animalId > 0 ) {
			CatManager.SetImageNGUI( animalIcon, animalId );
		}

		float scale = 1;
		// 子供かどうかの判定マーク
		if( babyIcon != null ) {
			babyIcon.gameObject.SetActive( babyFlag > 0 );
			if( babyIcon.gameObject.activeSelf ) {
				// A babyFlag of 1 gets "BabyRoom_Icon2" at full scale. Any higher value, such as
				// 2, gets "BabyRoom_Icon" and shrinks the icon to 0.7.
				if( babyFlag == 1 ) {
					babyIcon.spriteName = "BabyRoom_Icon2";
				}
				else {
					babyIcon.spriteName = "BabyRoom_Icon";
					scale = 0.7f;
				}
			}
		}
		//  消えた猫表示
		if( babyFlag < 0 ) {
			// A negative babyFlag also shrinks the icon to 0.7 with no badge, while 0 keeps scale
			// 1.
			scale = 0.7f;
		}
		animalIcon.transform.SetLocalScale( scale );
		//  未入手
		if( lockObject != null ) 
		{
			// The overlay is shown exactly when possesionFlag is true.
			lockObject.SetActive( possesionFlag );
		}
	}


	//  アイコンタップ
	//	NEXT_BABYWindowで子猫をタップ
	public void SelectAnimal()
	{
		babyroomListWindow.SelectNextbaby( animalId );
	}
}
