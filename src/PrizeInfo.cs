/*
 * Shows a prize row of a trophy cup plus up to two items, redrawing it every frame from the public
 * cupId and prize1/prize2 fields, so other code only has to set those values. Start caches the
 * local positions of the three sprites as placed in the scene, and Update treats them as fixed
 * slots. When no cup is shown, the item sprites slide left into the cup's slot. The second prize
 * appears only while the first is active, and the plus label appears whenever either prize is
 * visible.
 */
using UnityEngine;

/// <summary>
/// 賞品用クラス
/// </summary>
public class PrizeInfo : MonoBehaviour
{
	[SerializeField]
	private GuildManager guildManager;
	[SerializeField]
	private UISprite cupSprite;
	[SerializeField]
	private UILabel cupPlusLabel;
	[SerializeField]
	private UISprite prize1Sprite;
	[SerializeField]
	private UISprite prize2Sprite;
	[SerializeField]
	private UILabel prize1NumLabel;
	[SerializeField]
	private UILabel prize2NumLabel;

	/// <summary>
	/// 賞品カップID
	/// </summary>
	public int cupId = -1;

	/// <summary>
	/// 賞品1種類
	/// </summary>
	public BuyDiamondWindow.Category prize1Category = BuyDiamondWindow.Category.None;

	/// <summary>
	/// 賞品1ID
	/// </summary>
	public int prize1ItemId = -1;

	/// <summary>
	/// 賞品1個数
	/// </summary>
	public int prize1Num = 0;

	/// <summary>
	/// 賞品2種類
	/// </summary>
	public BuyDiamondWindow.Category prize2Category = BuyDiamondWindow.Category.None;

	/// <summary>
	/// 賞品2ID
	/// </summary>
	public int prize2ItemId = -1;

	/// <summary>
	/// 賞品2個数
	/// </summary>
	public int prize2Num = 0;

	/// <summary>
	/// These slots are captured once in Start; a sprite that is not assigned leaves its slot at
	/// Vector3.zero.
	/// </summary>
	private Vector3 cupPos;
	private Vector3 prize1Pos;
	private Vector3 prize2Pos;

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		// 座標を保存しておく
		if (cupSprite != null)
		{
			cupPos = cupSprite.transform.localPosition;
		}
		if (prize1Sprite != null)
		{
			prize1Pos = prize1Sprite.transform.localPosition;
		}
		if (prize2Sprite != null)
		{
			prize2Pos = prize2Sprite.transform.localPosition;
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// カップ画像
		if (cupSprite != null)
		{
			cupSprite.spriteName = GetCupSprite();
			// GetCupSprite returns an empty name for any cupId outside 1 to 5, including the
			// default -1, so the cup is hidden.
			cupSprite.gameObject.SetActive(!string.IsNullOrEmpty(cupSprite.spriteName));
		}

		// 賞品1画像
		if (prize1Sprite != null)
		{
			if (prize1Category != BuyDiamondWindow.Category.None)			{
				BuyDiamondWindow.SetSpriteName(prize1Sprite, prize1Category, prize1ItemId, false);
				prize1Sprite.gameObject.SetActive(!string.IsNullOrEmpty(prize1Sprite.spriteName));
			}
			else
			{
				prize1Sprite.gameObject.SetActive(false);
			}
		}
		if (prize1NumLabel != null)
		{
			// A count of zero or below shows an empty label rather than "0".
			prize1NumLabel.text = (prize1Num > 0)? prize1Num.ToString() : string.Empty;
		}

		// 賞品2画像
		if (prize2Sprite != null)
		{
			if (prize2Category != BuyDiamondWindow.Category.None)			{
				BuyDiamondWindow.SetSpriteName(prize2Sprite, prize2Category, prize2ItemId, false);
				// This also requires the first prize to be active, so a second prize never shows
				// on its own.
				prize2Sprite.gameObject.SetActive(!string.IsNullOrEmpty(prize2Sprite.spriteName) && (prize1Sprite != null && prize1Sprite.gameObject.activeInHierarchy));
			}
			else
			{
				prize2Sprite.gameObject.SetActive(false);
			}
		}
		if (prize2NumLabel != null)
		{
			prize2NumLabel.text = (prize2Num > 0)? prize2Num.ToString() : string.Empty;
		}

		// 賞品画像の座標調整
		if (cupSprite == null || string.IsNullOrEmpty(cupSprite.spriteName))
		{
			if (prize1Sprite != null)
			{
				prize1Sprite.transform.localPosition = cupPos;
			}
			if (prize2Sprite != null)
			{
				// Moves prize2 by the same offset as prize1 to keep their spacing: with the cup at
				// x 0, prize1 at 100 and prize2 at 200, prize1 moves to 0 and prize2 to 100.
				prize2Sprite.transform.localPosition = prize2Pos + (cupPos - prize1Pos);
			}
		}
		else
		{
			if (cupSprite != null)
			{
				// The cached slots are restored every frame, so a row that gets a cup back returns
				// to its original layout.
				cupSprite.transform.localPosition = cupPos;
			}
			if (prize1Sprite != null)
			{
				prize1Sprite.transform.localPosition = prize1Pos;
			}
			if (prize2Sprite != null)
			{
				prize2Sprite.transform.localPosition = prize2Pos;
			}
		}

		// プラスラベル表示
		if (cupPlusLabel != null)
		{
			// Reads activeInHierarchy after the SetActive calls above, so the label follows this
			// frame's prize state.
			cupPlusLabel.gameObject.SetActive((prize1Sprite != null && prize1Sprite.gameObject.activeInHierarchy) || (prize2Sprite != null && prize2Sprite.gameObject.activeInHierarchy));
		}
	}

	/// <summary>
	/// カップスプライト名取得
	/// </summary>
	private string GetCupSprite()
	{
		switch (cupId)
		{
		case 1:	return "trophy_wood";
		case 2:	return "trophy_iron";
		case 3:	return "trophy_copper";
		case 4:	return "trophy_silver";
		case 5:	return "trophy_gold";
		default:
			break;
		}
		return string.Empty;
	}
}
