using UnityEngine;

/// <summary>
/// Holds only references to the parts of one login-bonus entry; it has no behaviour of its own.
/// </summary>
public class LoginBonusBase : MonoBehaviour {
	public UISprite	icon;			// アイテムアイコン.
	public UISprite	frame;			// アイテムフレーム.
	public GameObject	check;		// チェックマーク用.

	public UISprite		filter;		// 暗くするフィルタ.
	public UILabel		desLabel;	// 説明ラベル.
}
