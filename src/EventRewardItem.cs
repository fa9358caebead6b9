/*
 * Fills one reward row of an event window, either as a collection reward tied to an amount of an
 * event item or as a ranking reward for a rank range. The ranking path keeps the reward list and a
 * highlighted index as shared state. SetRankingReward lists every reward in the label, colours the
 * highlighted one and shows its icon. The UpdateRewardInfo coroutine advances that index on a loop
 * with a fade, after InitializeRanking has stopped any earlier loop and reset alpha and index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventRewardItem : MonoBehaviour {

	[SerializeField]
	UISprite eventItemSprite;
	[SerializeField]
	UILabel needLabel;
	[SerializeField]
	UISprite rewardSprite;
	[SerializeField]
	UILabel rewardLabel;
	[SerializeField]
	GameObject receivedObject;

	/// <summary>
	/// Turned into [RRGGBBAA] label colour tags: selectColor marks the highlighted reward,
	/// otherColor the others.
	/// </summary>
	[SerializeField]
	Color selectColor = Color.white;
	[SerializeField]
	Color otherColor = Color.white;

	/// <summary>
	/// Index into eventReward of the highlighted reward; the collect path leaves it at 0.
	/// </summary>
	int rewardIdx;
	List<EventManager.EventReward> eventReward;

	Coroutine coroutine;

	const float alphaTime = 0.5f;

	//報酬回収
	public void InitializeCollect(EventManager.EventReward eventReward, int current, bool isReceived, int eventItemId)
	{
		eventItemSprite.atlas = MainManager.instance.atlasList.GetItemAtlas(SaveData.instance.GetMstItem(eventItemId));
		eventItemSprite.spriteName = "item_" + eventItemId;
		needLabel.text = eventReward.value.ToString();

		rewardIdx = 0;
		string rewardColor = ColorUtility.ToHtmlStringRGBA(selectColor);
		// A collect row shows a single reward in the highlight colour, and [-] closes the colour
		// tag.
		rewardLabel.text = "[" + rewardColor + "]" +  BuyDiamondWindow.GetItemNameCity(eventReward.rewardCategory, eventReward.rewardId) + " x" + eventReward.rewardVolume + "[-]";
		BuyDiamondWindow.SetSpriteName(rewardSprite, eventReward.rewardCategory, eventReward.rewardId, false);
		// These item-like categories get an 80-pixel icon, and every other category gets 60.
		if(
			eventReward.rewardCategory == BuyDiamondWindow.Category.Building ||
			eventReward.rewardCategory == BuyDiamondWindow.Category.Maker ||
			eventReward.rewardCategory == BuyDiamondWindow.Category.Interior ||
			eventReward.rewardCategory == BuyDiamondWindow.Category.Decoration ||
			eventReward.rewardCategory == BuyDiamondWindow.Category.Goods
		)
		{
			rewardSprite.width = 80;
			rewardSprite.height = 80;
		}
		else
		{
			rewardSprite.width = 60;
			rewardSprite.height = 60;
		}
		receivedObject.SetActive(isReceived);
	}

	//ランキング報酬
	public void InitializeRanking(List<EventManager.EventReward> eventReward, int upperRank)
	{
		this.eventReward = eventReward;

		// Rank range from upperRank to the value of the first entry, so the list needs at least
		// one element.
		needLabel.text = EventManager.GetRankingText(upperRank) + "\n～\n" + EventManager.GetRankingText(eventReward[0].value);

		// Stops a loop left by an earlier call, so two coroutines never advance the same index.
		if(coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}

		rewardSprite.alpha = 1f;
		rewardIdx = 0;

		SetRankingReward();

		receivedObject.SetActive(false);
		// The loop only starts when there is another reward to switch to.
		if(eventReward.Count > 1)
		{
			coroutine = StartCoroutine(UpdateRewardInfo());
		}
	}

	void SetRankingReward()
	{
		rewardLabel.text = string.Empty;
		for(int i = 0, max = eventReward.Count; i < max; i++)
		{
			if(i > 0)
			{
				rewardLabel.text += "\n";
			}

			string rewardColor = string.Empty;

			if(rewardIdx == i)
			{
				rewardColor = ColorUtility.ToHtmlStringRGBA(selectColor);
			}
			else
			{
				rewardColor = ColorUtility.ToHtmlStringRGBA(otherColor);
			}

			rewardLabel.text += "[" + rewardColor + "]" 
				+ BuyDiamondWindow.GetItemNameCity(eventReward[i].rewardCategory, eventReward[i].rewardId) + " x" + eventReward[i].rewardVolume + "[-]";
		}

		BuyDiamondWindow.SetSpriteName(rewardSprite, eventReward[rewardIdx].rewardCategory, eventReward[rewardIdx].rewardId, false);
	}

	IEnumerator UpdateRewardInfo()
	{
		while(true)
		{
			// Each pass holds for 2 seconds, fades the icon out over alphaTime, switches reward,
			// then fades it back in.
			yield return new WaitForSeconds(2f);

			float count = 0f;
			while(count < alphaTime)
			{
				count += Time.deltaTime;
				rewardSprite.alpha = Mathf.Lerp(1f, 0f, count/alphaTime);
				yield return null;
			}
			rewardSprite.alpha = 0f;

			yield return null;

			// Wraps around: with 3 rewards, index 2 becomes 0.
			rewardIdx = (rewardIdx + 1) % eventReward.Count;

			SetRankingReward();

			count = 0f;
			while(count < alphaTime)
			{
				count += Time.deltaTime;
				rewardSprite.alpha = Mathf.Lerp(0f, 1f, count/alphaTime);
				yield return null;
			}

			rewardSprite.alpha = 1f;
		}
	}
}
