/*
 * Shows a list of rewards in a message window. Open lays out one GetItem per reward in a row,
 * reuses clones from earlier calls, hides the extras, resets the scroll panel and opens the
 * window. Close schedules CompleteClose, which advances the tutorial once the window has finished
 * closing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetWindow : MonoBehaviour
{
	[SerializeField]
	private MessageWindow window;
	[SerializeField]
	private UIPanel scrollPanel;
	[SerializeField]
	private GetItem itemBase;

	private List<GetItem> itemList = new List<GetItem>();

	private const float getIconSpan = 150f;
	private const float leftLimit = -150f;

	public void Open(List<EventManager.EventReward> rewardList)
	{
		// A null or empty list returns without opening the window.
		if(rewardList == null || rewardList.Count == 0)
			return;

		// Centers the row. Example: 3 rewards give 150 × 0.5 × -2 = -150; 4 give -225, which is
		// clamped to -150 so the row extends to the right.
		float leftPos = getIconSpan * 0.5f * -(rewardList.Count - 1);
		if(leftPos < leftLimit)
			leftPos = leftLimit;
		
		// The template is active only while clones are made and is hidden afterwards, so it never
		// shows as a cell itself.
		itemBase.gameObject.SetActive(true);
		for(int i=0,max=rewardList.Count;i<max;i++)
		{
			if(itemList.Count <= i)
			{
				var clone = UnityEngine.Object.Instantiate<GetItem>(itemBase);
				clone.transform.SetParent(itemBase.transform.parent, false);
				itemList.Add(clone);
			}
			itemList[i].gameObject.SetActive(true);
			itemList[i].transform.SetLocalPositionX(leftPos + i * getIconSpan);
			itemList[i].Initialize(rewardList[i]);
		}
		
		for(int i=rewardList.Count,max=itemList.Count;i<max;i++)
		{
			itemList[i].gameObject.SetActive(false);
		}
		itemBase.gameObject.SetActive(false);
		
		scrollPanel.transform.SetLocalPositionY(0f);
		scrollPanel.clipOffset = new Vector2(0f, 0f);
		window.openFlag = true;
	}

	public void Close()
	{
		window.closeFinishMethodList.Clear();
		// Clearing first leaves CompleteClose as the only close-finish entry.
		window.closeFinishMethodList.Add(new CallMethod(gameObject, "CompleteClose"));
		window.openFlag = false;
	}

	private void CompleteClose()
	{
		// 次のフェーズへ
		EventTutorialManager.NextPhaseStatic();
	}
}
