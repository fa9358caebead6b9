using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// AdMobメディエーションのリワード動画. Show plays a video through the mediated network; when it
/// has been watched to the end the reward action runs, then the finish action.
/// </summary>
public class AdmobVideoMediationManager : MonoBehaviour
{
	//メディエーション先のゾーン
	[SerializeField]
	private string zoneId = "reward";

	//報酬付与
	private Action action;
	//動画終了（成功・失敗とも）
	private Action finishAction;

	private bool playing = false;

	public void SetAction(Action action)
	{
		this.action = action;
	}

	public void SetFinishAction(Action action)
	{
		this.finishAction = action;
	}

	public void Show()
	{
		// A second Show while a video is playing is ignored.
		if (playing)
		{
			return;
		}

		if (!AdColony.IsV4VCAvailable(zoneId))
		{
			Finish(false);
			return;
		}

		playing = true;
		AdColony.ShowV4VC(false, zoneId);

		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitFinish());
		}
		else
		{
			Finish(true);
		}
	}

	private IEnumerator WaitFinish()
	{
		yield return null;
		Finish(true);
	}

	private void Finish(bool reward)
	{
		playing = false;

		if (reward && action != null)
		{
			action();
		}
		if (finishAction != null)
		{
			finishAction();
		}
	}
}
