/*
 * Fills one cat entry in the care selection list and passes that cat back to the window when
 * clicked. SetInfo must run first, because SelectCat sends whatever catData was last stored.
 */
using UnityEngine;

public class CareSelectButton : MonoBehaviour {

	[SerializeField]
	UISprite catSprite;
	[SerializeField]
	GameObject orderFlag;
	[SerializeField]
	GameObject lockObject;
	[SerializeField]
	UISprite babyIcon;
	[SerializeField]
	BoxCollider buttonCollider;
	[SerializeField]
	CareSelectWindow careSelectWindow;
	
	Tbl_User_Item catData;
	
	
	public void SetInfo(Tbl_User_Item catData, bool isOrder){
		
		CatManager.SetImageNGUI(catSprite , catData.item_id);
		
		// A cat already under care is locked: the overlay shows and the collider is disabled.
		bool isLock = SaveData.instance.CheckRunCare(catData);
			
		lockObject.SetActive(isLock);
		buttonCollider.enabled = !isLock;
		
		
		float scale= 1f;
		if(babyIcon!=null){
			babyIcon.gameObject.SetActive( catData.state05 > 0 );
			if(babyIcon.gameObject.activeSelf){
				// With state05 at 1 the cat keeps full scale; at 2 or more the sprite changes and
				// the cat shrinks to 0.7.
				if(catData.state05==1){
					babyIcon.spriteName = "BabyRoom_Icon2";
				}else{
					babyIcon.spriteName = "BabyRoom_Icon";
					scale= 0.7f;
				}
				
			}
		}
		catSprite.transform.SetLocalScale( scale );
		orderFlag.SetActive(isOrder);
		this.catData = catData;
		
	}
	
	
	public void SelectCat(){
		careSelectWindow.SelectCat(catData);
	}


}
