using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeList : MonoBehaviour
{
	private void Start()
	{
		// Makes one copy of the template prize for each non-null entry with piece_id above zero in
		// the chosen game mode's roulette list, then hides the template. It stops early when there
		// is no template or no information for that mode.
		if (this.prize == null || !WheelGame.CheckInformation(this.gameMode))
		{
			return;
		}
		int num = (int)this.gameMode;
		Prize prize = null;
		this.prizeList.Clear();
		int i = 0;
		int count = WheelGame.GameInformationList[num].roulette_list.Count;
		while (i < count)
		{
			if (!(WheelGame.GameInformationList[num].roulette_list[i] == null))
			{
				if (WheelGame.GameInformationList[num].roulette_list[i].piece_id > 0)
				{
					prize = UnityEngine.Object.Instantiate<Prize>(this.prize);
					prize.transform.name = "Prize" + (i + 1);
					prize.transform.parent = this.prize.transform.parent;
					prize.transform.localScale = this.prize.transform.localScale;
					prize.transform.localEulerAngles = this.prize.transform.localEulerAngles;
					this.pos = this.prize.transform.localPosition;
					// The offset uses the number of prizes already placed, not the entry index, so
					// skipped entries leave no gaps: valid entries 0 and 2 get x offsets of 0 and
					// 70.
					this.pos.x += 70f * (float)this.prizeList.Count;
					prize.transform.localPosition = this.pos;
					prize.roulette_list = WheelGame.GameInformationList[num].roulette_list[i];
					this.prizeList.Add(prize);
				}
			}
			i++;
		}
		this.prize.gameObject.SetActive(false);
	}

	private void Update()
	{
	}

	[SerializeField]
	private WheelGame.GameMode gameMode;

	[SerializeField]
	private Prize prize;

	private const float DistanceX = 70f;

	[SerializeField]
	private List<Prize> prizeList = new List<Prize>();

	private Vector3 pos;
}
