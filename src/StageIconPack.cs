/*
 * Numbers the icons of one map sheet. SetStageIndex first copies icons from the prefab pack when
 * this pack has none. It then numbers and initialises each icon and registers it with the stage
 * icon manager by its place within one loop of the map.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップ1枚分のステージアイコン
/// </summary>
public class StageIconPack : MonoBehaviour
{
	public List<StageIcon> stageIconList = new List<StageIcon>();
	// アイコンを持つプレハブ. アイコンの無いパックはここから作る
	public StageIconPack stageIconPack;
	public StageMapManager stageMapManager;
	// 最初のアイコンの1つ前のステージ番号
	public int startStageNo;
	// 下へスクロールして作られた
	public bool backFlag;

	public void Init()
	{
		SetStageIndex(0);
	}

	/// <summary>
	/// loopNum周目のマップとして番号を振る
	/// </summary>
	public void SetStageIndex(int loopNum)
	{
		CopyIcons();
		// Stages in one loop of the whole map; this is 0 without a map manager, so no loop offset
		// or registration happens.
		int loopStage = stageMapManager != null ? stageMapManager.mapNum * StageMapManager.NormalStageNum : 0;
		for (int i = 0; i < stageIconList.Count; i++)
		{
			StageIcon icon = stageIconList[i];
			if (icon == null) continue;
			// For example, startStageNo 20, i 0, loopStage 100 and loopNum 2 give stage 221.
			icon.stageIndex = startStageNo + i + 1 + loopStage * loopNum;
			icon.stageSelectManager = StageMapManager.stageSelectManager;
			icon.Init();
			if (stageMapManager != null && loopStage > 0)
			{
				// (221 - 1) % 100 = 20, so the same spot in every loop writes the same slot, and
				// the last one numbered wins.
				stageMapManager.stageIconManager.SetStageIcon((icon.stageIndex - 1) % loopStage, icon);
			}
		}
	}

	// A pack made from the creator base takes its icons and numbering from the prefab.
	void CopyIcons()
	{
		// Copying happens at most once, and a pack that already has icons keeps its own.
		if (stageIconList.Count > 0 || stageIconPack == null)
		{
			return;
		}
		startStageNo = stageIconPack.startStageNo;
		foreach (StageIcon original in stageIconPack.stageIconList)
		{
			if (original == null) continue;
			StageIcon icon = Instantiate(original) as StageIcon;
			icon.transform.parent = transform;
			// Scale and position are set again after parenting, so the copy sits at the original's
			// local place inside this pack.
			icon.transform.localScale = original.transform.localScale;
			icon.transform.localPosition = original.transform.localPosition;
			icon.gameObject.SetActive(true);
			stageIconList.Add(icon);
		}
	}
}
