/*
 * One entry in the visit list: it shows a user's cat and bed, and a click asks VisitManager to
 * visit that user.
 */
using UnityEngine;

public class VisitUserButton : MonoBehaviour {

	public VisitManager visitManager;

	public CatManager cat;
	
	public UISprite bed;
	
	public UILabel userName;
	
	public int userId;
	public int catId = 1;
	public int bedId = 1;
	
	private void Start() {
		
		cat.ChangeAtlas(catId, -1);
		
		bed.spriteName = BuyDiamondWindow.GetItemSpriteName(BuyDiamondWindow.Category.Building, bedId);	
	}
	
	private void OnClick() {
		
		// Stored statically so the name survives the scene reload.
		VisitManager.FriendName = userName.text;
		
		visitManager.SetVisitCage(userId);
	}
}
