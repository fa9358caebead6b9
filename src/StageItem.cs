/*
 * Shows how many of its item the player holds, re-read every frame until update is cleared; a
 * count of zero or less shows blank.
 */
using UnityEngine;

/// <summary>
/// 準備画面のアイテムの枠. 所持数とチェック
/// </summary>
public class StageItem : MonoBehaviour
{
	public BuyDiamondButton buyButton;
	public UISprite checkSprite;
	public UILabel numLabel;
	public BlockManager.Type type;
	// ReadyWindow.Playで止める. それまで所持数を表示し直す
	public bool update = true;

	void Update()
	{
		if (!update)
		{
			return;
		}
		int num = BlockManager.GetItemPoint(type);
		numLabel.text = num > 0 ? num.ToString() : string.Empty;
	}
}
