using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The event's tutorial scene: the player cooks a dish at the kitchen and grows a plant in the
/// planter, step by step, then gets a reward. Each step moves on when the furniture or window
/// it waits for calls NextPhaseStatic. At the end the event counts the tutorial as done and the
/// player goes back to the room.
/// </summary>
public class EventTutorialManager : MonoBehaviour
{
	public enum Phase
	{
		TapKitchen,		// キッチンをタップ
		SelectRecipe,	// 料理を選ぶ
		StartCooking,	// 料理を始める
		CollectFood,	// できた料理を受け取る
		TapPlanter,		// プランターをタップ
		SelectPlant,	// 植える物を選ぶ
		StartPlant,		// 植える
		CollectPlant,	// 収穫する
		Reward,			// ごほうび
		Finish,
	}

	// Message of each phase (the room tutorial's texts); empty for none.
	private static readonly string[] PhaseMessage = { "t22", "t24", string.Empty, string.Empty, "t12", "t13", string.Empty, "t16", string.Empty, string.Empty };

	private static EventTutorialManager Instance = null;

	[SerializeField]
	private GameObject messageObject;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private GetWindow getWindow;

	private Phase phase = Phase.TapKitchen;
	private MessageWindow[] messageWindowList;

	/// <summary>
	/// The tutorial scene is running.
	/// </summary>
	public static bool IsTutorial
	{
		get { return Instance != null && Instance.phase < Phase.Finish; }
	}

	public static void NextPhaseStatic()
	{
		if (Instance != null)
		{
			Instance.NextPhase();
		}
	}

	/// <summary>
	/// A window in front keeps taps off the furniture.
	/// </summary>
	public static bool CheckWindowOpen()
	{
		if (Instance == null || Instance.messageWindowList == null)
		{
			return false;
		}
		for (int i = 0, l = Instance.messageWindowList.Length; i < l; i++)
		{
			MessageWindow window = Instance.messageWindowList[i];
			if (window != null && window.enabled && window.denieTouchFlag && window.GetWindowActiveInHierarchy())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the furniture the current step is about reacts: the kitchen (maker of type 1) while
	/// cooking, the planter (other makers) while planting.
	/// </summary>
	public static bool CanFurnitureTap(Mst_Building mstBuilding)
	{
		if (Instance == null)
		{
			return true;
		}
		if (mstBuilding == null || mstBuilding.category != 1)
		{
			return false;
		}
		switch (Instance.phase)
		{
			case Phase.TapKitchen:
			case Phase.CollectFood:
				return mstBuilding.type == 1;
			case Phase.TapPlanter:
			case Phase.CollectPlant:
				return mstBuilding.type != 1;
		}
		return false;
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Start()
	{
		messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];
		SaveData.instance.data.eventTutorialPhase = 0;
		SetPhase(Phase.TapKitchen);
	}

	public void NextPhase()
	{
		if (phase >= Phase.Finish)
		{
			return;
		}
		SetPhase(phase + 1);
	}

	private void SetPhase(Phase next)
	{
		phase = next;

		string message = PhaseMessage[(int)phase];
		if (messageObject != null)
		{
			messageObject.SetActive(!string.IsNullOrEmpty(message));
		}
		if (messageLabel != null)
		{
			messageLabel.text = string.IsNullOrEmpty(message) ? string.Empty : LocalizationCustom.Get(message);
		}

		if (phase == Phase.Reward)
		{
			GiveReward();
		}
		else if (phase == Phase.Finish)
		{
			Finish();
		}
	}

	/// <summary>
	/// One diamond for finishing; closing GetWindow moves on to Finish.
	/// </summary>
	private void GiveReward()
	{
		List<EventManager.EventReward> rewardList = new List<EventManager.EventReward>
		{
			new EventManager.EventReward(1, 0, BuyDiamondWindow.Category.Diamond, 0, 1),
		};
		for (int i = 0, l = rewardList.Count; i < l; i++)
		{
			BuyDiamondWindow.GetItem(rewardList[i].rewardCategory, rewardList[i].rewardId, rewardList[i].rewardVolume, 0, false);
		}
		if (getWindow != null)
		{
			getWindow.Open(rewardList);
		}
		else
		{
			NextPhase();
		}
	}

	/// <summary>
	/// The event sees its tutorial done (EventManager.IsFinishTutorial) and the player is back in
	/// the room.
	/// </summary>
	private void Finish()
	{
		SaveData.instance.data.eventTutorialId = EventManager.mstEvent != null ? EventManager.mstEvent.id : 0;
		SaveData.instance.data.eventTutorialPhase = 1;
		SaveData.instance.Save();
		SceneManager2.instance.Load("Cage");
	}
}
