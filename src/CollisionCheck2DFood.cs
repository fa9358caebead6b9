/*
 * Tracks which food furniture overlaps this trigger. When another collider carrying this same
 * component with a FurnitureManager enters or leaves, that manager is added to or removed from the
 * CatManager's city food list. An instance without a CatManager only acts as the side being
 * detected.
 */
using UnityEngine;

public class CollisionCheck2DFood : MonoBehaviour {

	[SerializeField]
	private CatManager catManager;
	[SerializeField]
	private FurnitureManager furnitureManager;

    //着地を取得
	private void OnTriggerEnter2D(Collider2D col){
		if (catManager != null) {
			CollisionCheck2DFood checkCol = col.GetComponent<CollisionCheck2DFood> ();
			if (checkCol != null && checkCol.furnitureManager != null) {
				catManager.AddCityFoodList (checkCol.furnitureManager);
			}
		}
	}

	//着地してない
	private void OnTriggerExit2D(Collider2D col){
		if (catManager != null) {
			CollisionCheck2DFood checkCol= col.GetComponent<CollisionCheck2DFood> ();
			if (checkCol != null && checkCol.furnitureManager != null) {
				catManager.RemoveCityFoodList (checkCol.furnitureManager);
			}
		}
	}


}
