/*
 * Shows one stage's icon on the map. Init reads the saved star list for the 1-based stageIndex. It
 * shows either the lock or the frame sprite, depending on IsOpen, and fills the star sprites. A
 * click on an open icon passes it to the StageSelectManager, which loads the Stage scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージマップのステージアイコン
/// </summary>
public class StageIcon : MonoBehaviour
{
	public UISprite sprite;
	public UISprite lockIcon;
	public UILabel stageNoLabel;
	public List<UISprite> starList = new List<UISprite>();
	public StageSelectManager stageSelectManager;
	// 1から始まるステージ番号
	public int stageIndex;
	// アイコンの枠の絵の番号. 0なら絵はそのまま
	public int imageIndex;

	public void Init()
	{
		List<int> stageStars = WorldManager.GetStageStars();
		// A stage with no saved entry shows 0 stars. For example, stageIndex 5 with 3 saved
		// entries gives 0.
		int star = stageIndex >= 1 && stageIndex <= stageStars.Count ? stageStars[stageIndex - 1] : 0;
		bool open = IsOpen();

		lockIcon.gameObject.SetActive(!open);
		sprite.gameObject.SetActive(open);
		if (imageIndex > 0)
		{
			sprite.spriteName = "stage_icon_" + imageIndex;
		}
		stageNoLabel.text = stageIndex.ToString();
		for (int i = 0; i < starList.Count; i++)
		{
			if (starList[i] == null) continue;
			// Stars fill from the left: with 2 stars, slots 0 and 1 show result_star_1 and the
			// rest show result_star_2.
			starList[i].spriteName = star > i ? "result_star_1" : "result_star_2";
		}
	}

	// Cleared stages and the next one are open.
	bool IsOpen()
	{
		// For example, with 3 saved stages and 10 in total, stages 1 to 4 are open.
		return stageIndex >= 1 && stageIndex <= WorldManager.GetStageStarsCount() + 1 && stageIndex <= WorldManager.GetStageTotal();
	}

	void OnClick()
	{
		if (!IsOpen())
		{
			return;
		}
		stageSelectManager.OpenReadyWindow(this, null);
	}
}
