using UnityEngine;

/// <summary>
/// Only one of the count label or the rank label is used per entry, as the layout note states.
/// </summary>
public class RewardIndex : MonoBehaviour {
	public UILabel	getCountLabel;	// 獲得個数
	public UILabel	getRankLabel;	// 獲得順位
	// 共通
	public UILabel	itemNameLabel;	// アイテムラベル
	public UISprite icon;			// アイテムアイコン

	/*==================================================
	 * レイアウトは以下のようになる.
	 * 
	 * コイン　→　　x1
	 * 
	 * バトル順位　→　5位
	 * 
	 * ・どちらか一方しか使用しない
	 *================================================*/


	// データ番号
	public int	id;

	public int	presentType;
	public int	presentId;
	public int	elementVolume;

	void Start () {
	}

	private void Update(){}
}
