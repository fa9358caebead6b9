/*
 * Forwards landing and leaving contacts to a StationaryMove, ignoring objects tagged "Animal".
 * Only null is passed on, not the collision itself.
 */
using UnityEngine;

public class CollisionCheck2D : MonoBehaviour {

	[SerializeField]
	private StationaryMove stationaryMove;

	//着地を取得
	private void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "Animal") { return; }
		stationaryMove.OnCollisionEnter2D(null);
	}

	//着地してない
	private void OnCollisionExit2D(Collision2D col){
		if (col.gameObject.tag == "Animal") { return; }
		stationaryMove.OnCollisionExit2D(null);
	}
		
}
