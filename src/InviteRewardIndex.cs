using UnityEngine;

/// <summary>
/// 招待報酬リストの1行（RewardIndexに達成ラベルを足したもの）
/// </summary>
public class InviteRewardIndex : RewardIndex {
	public UILabel	clearLabel;		// 達成済み
}
