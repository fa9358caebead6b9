using UnityEngine;

/// <summary>
/// ステージを選んでStageシーンの準備画面へ進む
/// </summary>
public class StageSelectManager : MonoBehaviour
{
	// マップのカメラを合わせるアイコン
	public StageIcon targetStageIcon;
	// 選んだアイコン
	public StageIcon stageIcon;

	void Awake()
	{
		StageMapManager.stageSelectManager = this;
	}

	/// <summary>
	/// マップのアイコンか投稿ステージを開く
	/// </summary>
	public void OpenReadyWindow(StageIcon stageIcon, UserStage userStage)
	{
		if (userStage != null)
		{
			StageData.userStage = userStage.stagedata;
		}
		else if (stageIcon != null)
		{
			StageData.userStage = null;
			this.stageIcon = stageIcon;
			WorldManager.SetStageNumber(stageIcon.stageIndex);
			ReadyWindow.SameStage = stageIcon.stageIndex;
		}
		else
		{
			return;
		}
		SceneManager2.instance.Load("Stage");
	}

	// The iTween at the end of StageMapManager's stage-open motion calls this by name.
	void SetNextStageReadyWindow()
	{
		OpenReadyWindow(stageIcon, null);
	}
}
