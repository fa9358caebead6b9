/*
 * Shows the current training level, the experience gained within that level, and a fill meter for
 * progress toward the next threshold; in visit mode it hides itself.
 */
using UnityEngine;

public class TrainingLevelMeter : MonoBehaviour {

	public TrainingLevelManager trainingLevelManager;

	public UILabel nowLevel;

	public UILabel empirical;

	public UISprite meterSprite;

	void Start () {

		if(VisitManager.VisitMode)
		{
			gameObject.SetActive(false);
			return;
		}

		UpdateLevel();

	}

	public void UpdateLevel()
	{
		int tmpLevelNum = TrainingLevelManager.ChangeLevelNum() - 1;

		int tmpMaxPoint;
		int tmpNowPoint;

		if(tmpLevelNum > 0)
		{
			// Progress is measured from the previous threshold. With thresholds [10, 30, 60] and
			// an exp of 25, the index is 1, the current points are 25 − 10 = 15, the span is 30 −
			// 10 = 20, and the fill is 0.75. At level 1, the first threshold itself is the span.
			tmpNowPoint = SaveData.instance.data.trainingExp - SaveData.instance.trainingList[tmpLevelNum-1].exp;
			tmpMaxPoint = SaveData.instance.trainingList[tmpLevelNum].exp - SaveData.instance.trainingList[tmpLevelNum-1].exp;
		}
		else
		{
			tmpNowPoint = SaveData.instance.data.trainingExp;
			tmpMaxPoint = SaveData.instance.trainingList[tmpLevelNum].exp;
		}

		nowLevel.text = "" + (tmpLevelNum + 1);

		// The label reads MAX whenever the span between thresholds is zero or negative.
		if(tmpMaxPoint > 0)
		{
			empirical.text = "" + tmpNowPoint + "";
		}
		else
		{
			empirical.text = "MAX";
		}
		
		meterSprite.fillAmount = (float)tmpNowPoint / (float)tmpMaxPoint;
	}
}
