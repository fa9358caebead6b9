/*
 * Shows a small preview of one user-made stage. Init strips newlines, plus signs and double quotes
 * from the raw text, splits the rest on commas into sections read by Get, shows the maker's name
 * and lays out the preview. blockArrangement places a new copy of blockBase for each cell, decodes
 * modes as the editor does, then hides the template. Play passes this stage to the stage-select
 * ready window.
 */
using UnityEngine;
using DataOffset = StageData.DataOffset;

public class UserStage : MonoBehaviour {
	public UILabel producerNameLabel;
	public CreateBlock blockBase;
	public string[] stagedata;
	public string data;
	public string userName;
	public int id;
	public StageSelectManager stageSelectManager;

	float blockOffsetX = 17f;
	float blockOffsetY = 17f;

	public void Init () {
		// e.g. "ab"+ then a newline then "cd","e" becomes abcd,e and splits into two sections.
		string param = data.Replace ("\n", string.Empty);
		param = param.Replace ("+", string.Empty);
		param = param.Replace ("\"", string.Empty);
		stagedata = param.Split (',');
		producerNameLabel.text = userName;
		blockArrangement ();
	}

	public void blockArrangement () {
		int dataWidth = 9;
		// Fixed 9-wide layout covering rows 1 to 9 only, since h stops below i-1 = 10; row 2
		// column 4 reads index 22.
		for (int i = 11, h = 1; h < i-1; h++) {
			for (int wBonus = 0; wBonus < dataWidth; wBonus++) {
				char data = Get(DataOffset.Blocks)[h * dataWidth + wBonus];

				CreateBlock clone = BlocksInstantiate (h, wBonus);

				if (data >= '0' && data <= '8') {
					int result = data - '0';
					clone.ChangeBubbleColor (result);
				} else {
					SetOtherBlock (data, clone);
				}
				// Only the base block sprite is swapped, for one of block_1_1 to block_5_1,
				// because integer Random.Range excludes its maximum of 6.
				if (clone.sprite.spriteName == "block_1_1") {
					clone.sprite.spriteName = "block_" + UnityEngine.Random.Range (1, 6) + "_1";
				}
			}
		}
		blockBase.gameObject.SetActive (false);
	}

	void SetOtherBlock (char data, CreateBlock clone){
		switch (data) {
		case 'd':
			clone.ChangeBubbleColor (9);
			break;
		case 'e':
			clone.ChangeBubbleColor (10);
			break;
		case 'f':
			clone.ChangeBubbleColor (11);
			break;
		case 'g':
			clone.ChangeBubbleColor (12);
			break;
		case 'h':
			clone.ChangeBubbleColor (13);
			break;
		case 'x':
			clone.ChangeBubbleColor (14);
			break;
		case 'y':
			clone.ChangeBubbleColor (15);
			break;
		case 'z':
			clone.ChangeBubbleColor (16);
			break;
		case '&':
			clone.ChangeBubbleColor (17);
			break;
		case '%':
			clone.ChangeBubbleColor (18);
			break;
		case '種':
			clone.ChangeBubbleColor (19);
			break;
		case '!':
			clone.ChangeBubbleColor (20);
			break;
		case '#':
			clone.ChangeBubbleColor (21);
			break;
		case '$':
			clone.ChangeBubbleColor (22);
			break;
		case 'a':
			clone.ChangeBubbleColor (23);
			break;
		}
	}

	public void Play () {
		stageSelectManager.OpenReadyWindow (null, this);
	}

	/// <summary>
	/// Casts the offset to pick a section, so the split data needs more parts than that index.
	/// </summary>
	public string Get(DataOffset offset)
	{
		return stagedata[(int)offset];
	}

	/// <summary>
	/// Each call makes a new copy at 17-unit steps, with row 1 at blockBase's position.
	/// </summary>
	CreateBlock BlocksInstantiate (int i, int j){
		CreateBlock block = Instantiate(blockBase.gameObject).GetComponent<CreateBlock> ();
		block.transform.parent = blockBase.transform.parent;
		Vector3 pos = block.transform.localPosition;
		pos.x = blockBase.transform.localPosition.x + blockOffsetX * j;
		pos.y = blockBase.transform.localPosition.y - blockOffsetY * (i - 1);
		block.transform.localPosition = pos;
		block.transform.localScale = blockBase.transform.localScale;
		block.indexX = j;
		block.indexY = i;
		return block;
	}
}
