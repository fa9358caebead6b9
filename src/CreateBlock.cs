/*
 * One cell of a stage editor grid, whose blockmode indexes parallel tables of sprite names to
 * choose its main, front and plate sprites. ChangeBubbleColor(int) updates shared counts of mode
 * 23 and mode 19 cells before switching mode. ChangeBubbleColor() then redraws the cell and keeps
 * clearPanelNum equal to the number of plated cells. Clicking a cell applies Palette.SelectMode,
 * or returns the cell to mode 0 if it already holds that mode.
 */
using UnityEngine;

public class CreateBlock : MonoBehaviour {
	public UISprite sprite;
	public UISprite backGround;
	public UISprite flontSprite;
	public UISprite plateSprite;
	public int plateLife;

	public int indexX = 0;
	public int indexY = 0;

	/// <summary>
	/// These counts are shared by every cell and change as cells enter or leave a counted mode;
	/// CreateBlockManager zeroes them before loading or clearing.
	/// </summary>
	public static int clearPanelNum = 0;
	public static int clearBlockNum = 0;
	public static int clearFlowerNum = 0;

	public int blockmode = 0;

	/// <summary>
	/// Entry i is the stage data character for mode i, matching what the managers decode, e.g. d is
	/// 9 and a is 23.
	/// </summary>
	public static readonly string[] ModeString = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "d", "e", "f", "g", "h", "x", "y", "z", "&", "%", "種", "!", "#", "$", "a"};

	/// <summary>
	/// Indexed by blockmode 0 to 23; an empty entry, as for mode 12, hides the main sprite.
	/// </summary>
	public static readonly string[] SpriteName = { "block_1_1", "block_1_1", "block_1_1",
													"block_11_1", "block_11_1", "block_11_1",
													"block_1_1","block_1_1","block_1_1",
													"block_20_1", "block_20_1", "block_20_1",
													"",
													"block_19_1", "block_1_1",
													"block_1_1","block_23_1", "block_30_1",
													"block_31_1", "block_35_1", "block_29_1",
													"block_29_1", "block_29_1","block_8_1"};
	/// <summary>
	/// Same indexing as SpriteName; modes 20, 21 and 22 show digit sprites in front.
	/// </summary>
	public static readonly string[] FrontSpriteName = { "", "", "",
													"", "", "",
													"block_12_1", "block_12_1", "block_12_1", 
													"", "", "",
													"",
													"block_22_1",
													"block_27_1", "block_27_1", "",
													"", "", "",
													"num_3","num_5","num_7",""};
	// Use this for initialization
	void Start () {
	}
	public void ChangeBubbleColor (int type){

		// Counts move only on a real change into or out of mode 23 or 19, so reapplying the same
		// mode leaves them unchanged.
		if (blockmode == 23 && type != 23) {
			clearBlockNum --;
		}
		if (blockmode != 23 && type == 23) {
			clearBlockNum ++;
		}

		if (blockmode == 19 && type != 19) {
			clearFlowerNum --;
		}
		if (blockmode != 19 && type == 19) {
			clearFlowerNum ++;
		}

		blockmode = type;
		ChangeBubbleColor ();
	}
	public void ChangeBubbleColor () {
		// Checkerboard background, e.g. indexX 3 and indexY 1 give (3+1)%2 = 0, so bg_block, while
		// indexX 2 and indexY 1 give bg_block_2.
		if ((indexX + (indexY % 2)) % 2 == 0)
			backGround.spriteName = "bg_block";
		else
			backGround.spriteName = "bg_block_2";

		if (SpriteName [blockmode] != string.Empty) {
			sprite.gameObject.SetActive (true);
			sprite.spriteName = SpriteName [blockmode];
		} else {
			sprite.gameObject.SetActive (false);
		}

		if (FrontSpriteName [blockmode] != string.Empty) {
			flontSprite.gameObject.SetActive (true);
			flontSprite.spriteName = FrontSpriteName [blockmode];
			// Mode 15 uses the same front sprite as mode 14, turned 90 degrees about z.
			if (blockmode == 15) {
				flontSprite.transform.eulerAngles = Vector3.forward * 90f;
			} else {
				flontSprite.transform.eulerAngles = Vector3.zero;
			}
		} else {
			flontSprite.gameObject.SetActive (false);
		}

		// Modes 1, 4, 7 and 10 give a one-hit plate and 2, 5, 8 and 11 a two-hit plate.
		// clearPanelNum rises only when the cell had no plate, so a change from mode 1 to mode 2
		// keeps the count. Any other mode lowers it only if a plate was present.
		if (blockmode == 1 || blockmode == 4 || blockmode == 7||blockmode == 10) {
			if(plateLife <= 0) clearPanelNum ++;
			plateLife = 1;
			plateSprite.spriteName = "block_6_1";
			plateSprite.gameObject.SetActive (true);
		}
		else if (blockmode == 2 || blockmode == 5 || blockmode == 8||blockmode == 11) {
			if(plateLife <= 0) clearPanelNum ++;
			plateLife = 2;
			plateSprite.spriteName = "block_6_2";
			plateSprite.gameObject.SetActive (true);
		} else {
			if (plateLife >= 1)
				clearPanelNum--;
			plateLife = 0;
			plateSprite.gameObject.SetActive (false);
		}
	}
	void OnClick () {
		// A click with the cell's own mode toggles it back to 0. Any other selection replaces the
		// mode, and a zero or negative selection maps to 0.
		if (blockmode == Palette.SelectMode) {
			if(Palette.SelectMode != 0)
				ChangeBubbleColor (0);
		} else {
			if(Palette.SelectMode > 0)
				ChangeBubbleColor (Palette.SelectMode);
			else
				ChangeBubbleColor (0);
		}
	}

}
