/*
 * On every contact enter, stay and exit, reports this object's local position to a CatManager and
 * then snaps it back to its parent's origin. Each report therefore carries only the drift since
 * the previous reset.
 */
using UnityEngine;

public class CollisionCheck2DAnimal : MonoBehaviour {

	[SerializeField]
	private CatManager catManager;

	//着地を取得
	private void OnCollisionEnter2D(Collision2D col){
		CheckCollision();
	}

private void OnCollisionStay2D(Collision2D col){
	CheckCollision();
}

	//着地してない
	private void OnCollisionExit2D(Collision2D col){
		CheckCollision();
	}

	private void CheckCollision(){
		catManager.CollisionBuilding(transform.localPosition);
		transform.localPosition = Vector3.zero;
	}

		
}
