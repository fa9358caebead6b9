/*
 * Builds the editable stage grid from stored stage data. StartCreate sizes or reuses the numY by
 * numX array and zeroes the shared counters. For each inner row it then places a copy of blockBase
 * and sets its mode from one character of the current stage's block string. Rows 0 and numY-1 are
 * never filled, so every loop runs over rows 1 to numY-2.
 */
using UnityEngine;

public class CreateBlockManager : MonoBehaviour {
	public CreateBlock[,] blocks;
	public CreateBlock blockBase;

	public int numX;
	public int numY;

	protected float bubbleOffsetY = 52f;
	protected float bubbleOffsetX = 52f;

	public void StartCreate () {
		StageModeManager.CreateFlag = false;
		StageModeManager.TryFlag = true;
		Application.targetFrameRate = 60;

		// The array is kept only while its size still matches numY by numX; otherwise a new one is
		// made and every cell is created again.
		if (blocks == null || blocks.GetLength (0) != numY || blocks.GetLength (1) != numX) {
			blocks = new CreateBlock[numY, numX];
		} else {
			// A rebuild reuses the blocks: back to mode 0 first, so the counters count the new grid only.
			Clear ();
		}
		CreateBlock.clearPanelNum = 0;
		CreateBlock.clearBlockNum = 0;
		CreateBlock.clearFlowerNum = 0;

		for (int i = 1; i < numY - 1; i++) {
			for (int j = 0; j < numX; j++) {
				// Characters are read row by row with numX per row, e.g. with numX 9, row 1 column
				// 0 is index 9; the stage number is reduced by one to pick the StageData entry.
				char data = StageData.Get(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Blocks)[i * numX + j];

				BlocksInstantiate (i, j);

				// Digits 0 to 8 map straight to modes 0 to 8; other characters go through
				// SetOtherBlock.
				if (data >= '0' && data <= '8') {
					int result = data - '0';
					blocks [i, j].ChangeBubbleColor (result);
				} else {
					SetOtherBlock (data, i, j);
				}
			}
		}

		blockBase.gameObject.SetActive (false);
	}

	/// <summary>
	/// Maps letter and symbol codes to modes 9 to 23 in ModeString order; an unlisted character
	/// leaves the cell as it is.
	/// </summary>
	void SetOtherBlock (char data, int i, int j){
		switch (data) {
		case 'd':
			blocks [i, j].ChangeBubbleColor (9);
			break;
		case 'e':
			blocks [i, j].ChangeBubbleColor (10);
			break;
		case 'f':
			blocks [i, j].ChangeBubbleColor (11);
			break;
		case 'g':
			blocks [i, j].ChangeBubbleColor (12);
			break;
		case 'h':
			blocks [i, j].ChangeBubbleColor (13);
			break;
		case 'x':
			blocks [i, j].ChangeBubbleColor (14);
			break;
		case 'y':
			blocks [i, j].ChangeBubbleColor (15);
			break;
		case 'z':
			blocks [i, j].ChangeBubbleColor (16);
			break;
		case '&':
			blocks [i, j].ChangeBubbleColor (17);
			break;
		case '%':
			blocks [i, j].ChangeBubbleColor (18);
			break;
		case '種':
			blocks [i, j].ChangeBubbleColor (19);
			break;
		case '!':
			blocks [i, j].ChangeBubbleColor (20);
			break;
		case '#':
			blocks [i, j].ChangeBubbleColor (21);
			break;
		case '$':
			blocks [i, j].ChangeBubbleColor (22);
			break;
		case 'a':
			blocks [i, j].ChangeBubbleColor (23);
			break;
		}
	}

	/// <summary>
	/// Returns true when some mode 23 cell has only mode 12 cells below it down to the last inner
	/// row. Example with numY 12: mode 23 at row 8 and mode 12 at rows 9 and 10 reaches k+1 = 11
	/// and returns true. A mode 23 cell on the last inner row finds the never-filled row below null
	/// and also returns true.
	/// </summary>
	public bool CheckClearBlock () {
		for (int i = 1; i < numY - 1; i++) {
			for (int j = 0; j < numX; j++) {
				if (blocks [i, j].blockmode == 23) {
					int k = i + 1;
					while (i < numY - 1) {
						if (blocks [k, j] == null) {
							return true;
						}
						if (blocks [k, j].blockmode != 12) {
							break;
						}
						if (k + 1 >= numY - 1) {
							return true;
						}
						k++;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A cell is created only for an empty slot but is always repositioned: each column steps 52
	/// right and each row 52 down, with row 1 at blockBase's own position, e.g. row 3 column 2 sits
	/// at +104, -104.
	/// </summary>
	void BlocksInstantiate (int i, int j){
		if (blocks [i, j] == null) {
			blocks [i, j] = Instantiate(blockBase.gameObject).GetComponent<CreateBlock> ();
			blocks [i, j].transform.parent = blockBase.transform.parent;
		}
		Vector3 pos = blocks [i, j].transform.localPosition;
		pos.x = blockBase.transform.localPosition.x + bubbleOffsetX * j;
		pos.y = blockBase.transform.localPosition.y - bubbleOffsetY * (i - 1);
		blocks [i, j].transform.localPosition = pos;
		blocks [i, j].transform.localScale = blockBase.transform.localScale;
		blocks[i, j].sprite.transform.localEulerAngles = Vector3.zero;
		blocks [i, j].indexX = j;
		blocks [i, j].indexY = i;
		blocks [i, j].name = "Bubble" + i + "_" + j;
	}

	/// <summary>
	/// Needs every inner cell to exist, so StartCreate must have built the grid at the current
	/// size.
	/// </summary>
	public void Clear () {
		for (int i = 1; i < numY - 1; i++) {
			for (int j = 0; j < numX; j++) {
				blocks [i, j].ChangeBubbleColor (0);
			}
		}
		CreateBlock.clearPanelNum = 0;
		CreateBlock.clearBlockNum = 0;
		CreateBlock.clearFlowerNum = 0;
	}
}
