/*
 * Shows a stage's goals when the stage begins. It builds one localized line for each objective the
 * current stage has and opens the message window only when at least one line was written.
 * Endless-event stages show no message. Listed tutorial stages also show none while the stage
 * number is greater than the number of saved star entries. After two seconds of timer, Update
 * clears the window's open flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionWindow : MonoBehaviour
{
	public MissionWindow()
	{
		// Stage numbers treated as tutorials, for normal and for difficult stages; Open compares
		// them with saved star counts.
		List<int> list = new List<int>();
		list.Add(1);
		list.Add(2);
		list.Add(3);
		list.Add(4);
		list.Add(5);
		list.Add(6);
		list.Add(7);
		list.Add(8);
		list.Add(10);
		list.Add(34);
		list.Add(314);
		list.Add(358);
		this.TutorialStageList = list;
		list = new List<int>();
		list.Add(1);
		this.TutorialDifficultStageList = list;
	}

	private void Start()
	{
	}

	public void Open()
	{
		if (StageData.EndlessEventFlag)
		{
			return;
		}
		int stageNumber = WorldManager.GetStageNumber();
		int i = 0;
		int count = this.TutorialStageList.Count;
		while (i < count)
		{
			// For example, stage 34 when 20 star entries are saved makes Open return without a
			// message.
			if (this.TutorialStageList[i] == stageNumber && this.TutorialStageList[i] > SaveData.instance.data.stageStars.Count)
			{
				return;
			}
			i++;
		}
		int stageNumber2 = WorldManager.GetStageNumber();
		int j = 0;
		int count2 = this.TutorialDifficultStageList.Count;
		while (j < count2)
		{
			if (this.TutorialDifficultStageList[j] == stageNumber2 && this.TutorialDifficultStageList[j] > SaveData.instance.stageStarsData.difficult.Count)
			{
				return;
			}
			j++;
		}
		// Lines are appended to whatever text the window already holds. Before each later line, a
		// newline is added only if text already exists, so the first line has no leading break.
		if (this.blockManager.plateTotal > 0)
		{
			this.window.text += LocalizationCustom.Get("366", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.blockManager.clearBlockExist > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("367", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.blockManager.enemyTotal > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("368", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.blockManager.flowerNeed > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			// Flower goals use a different string when the stage mode has colored flowers.
			if (this.stageModeManager.ColorFlower)
			{
				this.window.text += LocalizationCustom.Get("670", LocalizationCustom.LocalizeType.Normal);
			}
			else
			{
				this.window.text += LocalizationCustom.Get("369", LocalizationCustom.LocalizeType.Normal);
			}
		}
		if (this.blockManager.ribbonTotal > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("370", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.blockManager.loopPlateTotal > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("371", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.blockManager.cloverNeed > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("667", LocalizationCustom.LocalizeType.Normal);
		}
		int num = 0;
		// The color goal counts when the remaining color totals add up to more than zero; for
		// example {0, 2, 1} gives 3 and adds the line.
		for (int k = 0; k < this.stageModeManager.colorRestTotals.Count; k++)
		{
			num += this.stageModeManager.colorRestTotals[k];
		}
		if (num > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("372", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.stageModeManager.scoreStar1 > 0)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			this.window.text += LocalizationCustom.Get("373", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.stageModeManager.timeGauge.maxTime > 0f)
		{
			if (!string.IsNullOrEmpty(this.window.text))
			{
				this.window.text += "\n";
			}
			// The NGUI color tag makes the time-limit line, and anything appended after it, red.
			this.window.text += "[FF0000]";
			this.window.text += LocalizationCustom.Get("374", LocalizationCustom.LocalizeType.Normal);
		}
		if (!string.IsNullOrEmpty(this.window.text))
		{
			this.window.Open();
		}
	}

	private void Update()
	{
		// The timer starts counting from the first Update, not from Open, and nothing here resets
		// it.
		this.timer += Time.deltaTime;
		if (this.window.openFlag && this.timer >= 2f)
		{
			this.window.openFlag = false;
		}
	}

	public MessageWindow window;

	public BlockManager blockManager;

	public StageModeManager stageModeManager;

	public UILabel bossLabel;

	private float timer;

	private const float closeTime = 2f;

	private readonly List<int> TutorialStageList;

	private readonly List<int> TutorialDifficultStageList;
}
