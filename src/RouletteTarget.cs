/*
 * Holds one wheel slot's parts; each frame the item display's world rotation is reset, keeping
 * icons upright while the board spins.
 */
using UnityEngine;

public class RouletteTarget : MonoBehaviour {

	/// <summary>
	/// 項目の表示オブジェクト
	/// </summary>
	public GameObject itemObject;

	public UISprite itemSprite;

	public UILabel itemNum;

	public UISprite frameSprite;

	private Vector3 rot;

	void Start () {
		
	}
	
	void Update () {
		itemObject.gameObject.transform.eulerAngles = Vector3.zero;
    }
}
