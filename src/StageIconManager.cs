using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージマップのアイコン一覧
/// </summary>
public class StageIconManager : MonoBehaviour
{
	// One loop of the map, stage n at n-1 (StageMapManager reads them that way).
	public List<StageIcon> stageIconList = new List<StageIcon>();

	public void SetStageIcon(int index, StageIcon stageIcon)
	{
		while (stageIconList.Count <= index)
		{
			stageIconList.Add(null);
		}
		stageIconList[index] = stageIcon;
	}
}
