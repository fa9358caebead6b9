/*
 * Runs one puzzle board. Init reads the stage data into a grid of pooled blocks, plates, holes and
 * door cells, and TouchBlock handles each tap by building a release list, letting item blocks fire
 * and neighbours take hits, counting mission progress, removing blocks and refilling through
 * ApplyGravity. Rows 0 and numY-1 are margins, so the scans over blocks run over rows 1 to numY-2.
 * Removed blocks go to a pool that NewBlock reuses. After each counted touch the time bombs count
 * down, the colours are dealt again if no move is left, and the blockReleaseFuncs handlers read
 * releaseScore, comboCount and the mission counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// パズルの盤面. ステージデータからブロックを並べ、タッチで消し、落として補充し、ミッションの残りを数える
/// </summary>
public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// 準備画面のアイテムで最初から置けるブロック
	/// </summary>
	public enum Type
	{
		Bomb,				// 3x3を消す
		CrossRelease,		// 一列を消す
		SameColorRelease,	// 同じ色を全部消す
		Total
	}

	/// <summary>
	/// Drawing data per block type: spriteNames holds one sprite or one per colour, and
	/// frontSpriteName is an overlay, empty for none; Block.UpdateSprite reads both.
	/// </summary>
	public class BlockAttribute
	{
		public List<string> spriteNames = new List<string>();
		public string frontSpriteName;
		// Called by ReleaseEffect when the release tween of this type starts and ends.
		public Action<Block> releaseTweenStartMethodListBlock;
		public Action<Block> releaseTweenFinishMethodListBlock;

		public BlockAttribute(string frontSpriteName, params string[] spriteNames)
		{
			this.frontSpriteName = frontSpriteName;
			this.spriteNames.AddRange(spriteNames);
		}
	}

	/// <summary>
	/// ReadyWindowでチェックしたアイテム. 次のInitで盤面に置いて空にする
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();

	public Block blockBase;
	public UISprite plateBase;
	// 残りタッチ数
	public UILabel restTouch;
	public int numX = 9;
	public int numY = 11;
	public float blockOffsetX = 52f;
	public float blockOffsetY = 52f;
	public float fallTime = 0.2f;

	public ReleaseEffect releaseEffect;
	public TypeChangeEffect typeChangeEffect;
	public EnemyExplosion enemyExplosion;
	public LineReleaseEffect lineReleaseEffect;
	public NineReleaseEffect nineReleaseEffect;
	public RainbowBlockEffect rainbowBlockEffect;
	public TimeBombBlockEffect timeBombBlockEffect;
	public DamageEffect damageEffect;
	public FlowerEffect flowerEffect;

	public List<LockDoor> lockDoorList = new List<LockDoor>();

	/// <summary>
	/// Filled by InitAttribute; a block given a type without an entry here makes the dictionary
	/// lookup in Block.UpdateSprite throw.
	/// </summary>
	public Dictionary<BlockType, BlockAttribute> blockAttributeList = new Dictionary<BlockType, BlockAttribute>();
	// Run after every release that used a touch (score, missions).
	public List<Action> blockReleaseFuncs = new List<Action>();
	// [行, 列]. 行0とnumY-1は使わない
	public Block[,] blocks;

	[HideInInspector] public bool stopFlag;
	/// <summary>
	/// Goes up by one for each touch within ComboTime seconds of the previous one, otherwise starts
	/// again at 1.
	/// </summary>
	[HideInInspector] public int comboCount;
	// 直前の消去の点数 (GameManagerがコンボ数を掛けて足す)
	[HideInInspector] public int releaseScore;
	[HideInInspector] public int releaseTotal;
	// 直前の消去で消えた色ごとの数
	[HideInInspector] public int[] releaseColorCounts = new int[ColorMax];
	/// <summary>
	/// Touches left; it only counts down when the stage sets a touch total.
	/// </summary>
	[HideInInspector] public int restTouchNum;
	/// <summary>
	/// Number of colours dealt, 1 to ColorMax after the clamp in Init.
	/// </summary>
	[HideInInspector] public int colorTotal;

	// ミッションの残り
	[HideInInspector] public int plateTotal;
	/// <summary>
	/// Clear blocks still to collect; Init takes the larger of the stage total and the ones already
	/// placed.
	/// </summary>
	[HideInInspector] public int clearBlockExist;
	[HideInInspector] public int enemyTotal;
	/// <summary>
	/// Sum of flowerNeeds; it drops only when a flower of a still-needed kind is released.
	/// </summary>
	[HideInInspector] public int flowerNeed;
	[HideInInspector] public int[] flowerNeeds = new int[3];
	[HideInInspector] public int ribbonTotal;
	// No block code of the stage data makes a loop plate, so this stays 0 with today's data.
	[HideInInspector] public int loopPlateTotal;
	[HideInInspector] public int cloverNeed;

	public const int ColorMax = 6;
	/// <summary>
	/// A tapped colour group smaller than this does nothing and costs no touch.
	/// </summary>
	const int MinGroup = 2;
	// A tapped group this large leaves its tapped block changed into an item block.
	const int LineGroup = 5;
	/// <summary>
	/// Groups of 7 or 8 make a bomb and 9 or more a rainbow; GetItemType checks the largest
	/// threshold first.
	/// </summary>
	const int BombGroup = 7;
	const int RainbowGroup = 9;
	const int ScorePerBlock = 10;
	const float ComboTime = 1.0f;
	const int EnemyLife = 2;
	const int TimeBombDamage = 3;
	/// <summary>
	/// Mode 12 is a cell with no block and no plate; gravity and the door code skip it.
	/// </summary>
	const int HoleMode = 12;

	private static readonly BlockType[] FlowerTypes = { BlockType.FlowerA, BlockType.FlowerB, BlockType.FlowerC };
	/// <summary>
	/// Starting counts for modes 20, 21 and 22.
	/// </summary>
	private static readonly int[] TimeBombCounts = { 3, 5, 7 };

	private bool[,] holes;
	/// <summary>
	/// The shut door covering each cell, null when open; IsHole treats a covered cell like a hole,
	/// so blocks fall past it.
	/// </summary>
	private LockDoor[,] doorCells;
	/// <summary>
	/// Hits each cell's plate still takes; 0 means no plate or a broken one.
	/// </summary>
	private int[,] plateLife;
	private UISprite[,] plateSprites;
	private bool touchLimit;
	private int clearBlockTotal;
	/// <summary>
	/// Starting at -ComboTime makes the first touch give comboCount 1: at Time.time 0 it is 0 + 1,
	/// later it is reset to 1.
	/// </summary>
	private float lastReleaseTime = -ComboTime;
	/// <summary>
	/// The tapped block, used as the starting point of the flower and time bomb effects.
	/// </summary>
	private Block touchBlock;
	/// <summary>
	/// Blocks to remove this touch; Release keeps each one once.
	/// </summary>
	private List<Block> releaseList = new List<Block>();
	private List<Block> hitList = new List<Block>();
	private List<Block> pool = new List<Block>();

	void Awake()
	{
		InitAttribute();
	}

	void InitAttribute()
	{
		// Awake and Init both call this; without the guard the second Add of a key would throw.
		if (blockAttributeList.Count > 0)
		{
			return;
		}
		// block_6 is the plate, so the sixth colour is block_7.
		string[] colors = { "block_1_1", "block_2_1", "block_3_1", "block_4_1", "block_5_1", "block_7_1" };
		// Colour-bearing types get all six names so blockColor chooses the sprite; the other types
		// have one.
		blockAttributeList.Add(BlockType.Normal, new BlockAttribute(string.Empty, colors));
		blockAttributeList.Add(BlockType.Lock, new BlockAttribute("block_12_1", colors));
		blockAttributeList.Add(BlockType.Box, new BlockAttribute(string.Empty, "block_11_1"));
		blockAttributeList.Add(BlockType.Ribbon, new BlockAttribute("block_22_1", "block_19_1"));
		blockAttributeList.Add(BlockType.Enemy, new BlockAttribute(string.Empty, "block_20_1"));
		blockAttributeList.Add(BlockType.Clover, new BlockAttribute(string.Empty, "block_23_1"));
		blockAttributeList.Add(BlockType.Seed, new BlockAttribute(string.Empty, "block_35_1"));
		blockAttributeList.Add(BlockType.FlowerA, new BlockAttribute(string.Empty, "block_36_1"));
		blockAttributeList.Add(BlockType.FlowerB, new BlockAttribute(string.Empty, "block_37_1"));
		blockAttributeList.Add(BlockType.FlowerC, new BlockAttribute(string.Empty, "block_38_1"));
		blockAttributeList.Add(BlockType.TimeBomb, new BlockAttribute(string.Empty, "block_29_1"));
		blockAttributeList.Add(BlockType.ClearBlock, new BlockAttribute(string.Empty, "block_8_1"));
		blockAttributeList.Add(BlockType.LineX, new BlockAttribute("block_27_1", colors));
		blockAttributeList.Add(BlockType.LineY, new BlockAttribute("block_27_1", colors));
		blockAttributeList.Add(BlockType.Bomb, new BlockAttribute(string.Empty, "block_31_1"));
		blockAttributeList.Add(BlockType.Rainbow, new BlockAttribute(string.Empty, "block_30_1"));
	}

	// 盤面の作成
	public void Init()
	{
		InitAttribute();
		// Only the first manager with effects set fills the shared static prototypes; later ones
		// leave them as they are.
		if (ReleaseEffect.original == null && releaseEffect != null) ReleaseEffect.original = releaseEffect;
		if (TypeChangeEffect.original == null && typeChangeEffect != null) TypeChangeEffect.original = typeChangeEffect;
		if (EnemyExplosion.original == null && enemyExplosion != null) EnemyExplosion.original = enemyExplosion;

		// The index passed to StageData is one less than the stage number.
		int stage = WorldManager.GetStageNumber() - 1;
		// An unparsable or zero colour total gives 1 colour, and 8 gives ColorMax, 6.
		colorTotal = Mathf.Clamp(GetData(stage, StageData.DataOffset.BlockColorTotal), 1, ColorMax);
		restTouchNum = GetData(stage, StageData.DataOffset.TouchTotal);
		// A stage with no touch total has no touch limit.
		touchLimit = restTouchNum > 0;
		clearBlockTotal = GetData(stage, StageData.DataOffset.ClearBlockExistTotal);
		flowerNeeds[0] = GetData(stage, StageData.DataOffset.ClearBlockA);
		flowerNeeds[1] = GetData(stage, StageData.DataOffset.ClearBlockB);
		flowerNeeds[2] = GetData(stage, StageData.DataOffset.ClearBlockC);
		string data = StageData.Get(stage, StageData.DataOffset.Blocks);

		// Pools the old blocks and destroys the plate sprites before the arrays are replaced; on
		// the first Init blocks is still null and nothing happens.
		ClearBoard();
		plateTotal = 0;
		blocks = new Block[numY, numX];
		holes = new bool[numY, numX];
		doorCells = new LockDoor[numY, numX];
		plateLife = new int[numY, numX];
		plateSprites = new UISprite[numY, numX];

		// Only rows 1 to numY-2 are read, at character i * numX + j, so the first numX characters
		// are skipped: with numX 9, cell (1, 0) reads character 9.
		for (int i = 1; i < numY - 1; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				// Same codes as the stage editor (CreateBlock.ModeString); an unknown one is a plain block.
				int index = i * numX + j;
				// Cells past the end of a short string get mode 0, a normal block with no plate.
				int mode = index < data.Length ? Array.IndexOf(CreateBlock.ModeString, data[index].ToString()) : 0;
				CreateCell(i, j, mode < 0 ? 0 : mode);
			}
		}

		// Doors come after all cells so they can take the already placed blocks behind them.
		InitDoors();
		UseStartCreateBlocks();

		int seedNum = CountType(BlockType.Seed);
		// When the stage sets no flower counts, each seed on the board, including any behind
		// doors, is needed as flower A.
		if (flowerNeeds[0] + flowerNeeds[1] + flowerNeeds[2] <= 0)
		{
			flowerNeeds[0] = seedNum;
		}
		flowerNeed = flowerNeeds[0] + flowerNeeds[1] + flowerNeeds[2];
		enemyTotal = CountType(BlockType.Enemy);
		ribbonTotal = CountType(BlockType.Ribbon);
		cloverNeed = CountType(BlockType.Clover);
		// CountType also counts clear blocks held behind doors.
		clearBlockExist = Math.Max(clearBlockTotal, CountType(BlockType.ClearBlock));
		loopPlateTotal = 0;

		stopFlag = false;
		comboCount = 0;
		releaseScore = 0;
		releaseTotal = 0;
		lastReleaseTime = -ComboTime;
		// Dealt again before play so the first board has a move.
		ShuffleIfNoMove();
		UpdateRestTouch();

		blockBase.gameObject.SetActive(false);
		if (plateBase != null)
		{
			plateBase.gameObject.SetActive(false);
		}
	}

	int GetData(int stage, StageData.DataOffset offset)
	{
		int value;
		// A missing or non-numeric value leaves value at 0, so each count defaults to 0.
		int.TryParse(StageData.Get(stage, offset), out value);
		return value;
	}

	void ClearBoard()
	{
		if (blocks == null)
		{
			return;
		}
		for (int i = 0; i < numY; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				if (blocks[i, j] != null) ReturnBlock(blocks[i, j]);
				if (plateSprites[i, j] != null) Destroy(plateSprites[i, j].gameObject);
			}
		}
		foreach (LockDoor door in lockDoorList)
		{
			if (door == null) continue;
			// Blocks held behind a door are not in blocks, so they are pooled here.
			foreach (Block block in door.effectBlockList) ReturnBlock(block);
			door.effectBlockList.Clear();
		}
	}

	void CreateCell(int i, int j, int mode)
	{
		if (mode == HoleMode)
		{
			holes[i, j] = true;
			return;
		}
		// Modes 0-11 come in threes: no plate, a one-life plate, a two-life plate.
		if (mode < HoleMode && mode % 3 > 0)
		{
			// For example mode 7 is a lock block on a one-life plate (7 % 3 = 1), and mode 3 is a
			// box with no plate.
			SetPlate(i, j, mode % 3);
		}

		// Modes 0 to 2 and any mode not listed below keep a normal block with life 0.
		BlockType type = BlockType.Normal;
		int life = 0;
		if (mode >= 3 && mode <= 5) type = BlockType.Box;
		else if (mode >= 6 && mode <= 8) type = BlockType.Lock;
		else if (mode >= 9 && mode <= 11) { type = BlockType.Enemy; life = EnemyLife; }
		else if (mode == 13) type = BlockType.Ribbon;
		else if (mode == 14) type = BlockType.LineX;
		else if (mode == 15) type = BlockType.LineY;
		else if (mode == 16) type = BlockType.Clover;
		else if (mode == 17) type = BlockType.Rainbow;
		else if (mode == 18) type = BlockType.Bomb;
		else if (mode == 19) type = BlockType.Seed;
		else if (mode >= 20 && mode <= 22) { type = BlockType.TimeBomb; life = TimeBombCounts[mode - 20]; }
		else if (mode == 23) type = BlockType.ClearBlock;

		Block block = NewBlock();
		// Every block gets a random colour, even types that draw a single sprite.
		block.SetType(type, UnityEngine.Random.Range(0, colorTotal), life);
		Place(block, i, j, false);
	}

	void SetPlate(int i, int j, int life)
	{
		plateLife[i, j] = life;
		// plateTotal counts plated cells, not hits: a two-life plate counts once.
		plateTotal++;
		if (plateBase == null)
		{
			return;
		}
		UISprite plate = Instantiate(plateBase) as UISprite;
		plate.transform.parent = plateBase.transform.parent;
		plate.transform.localScale = plateBase.transform.localScale;
		// Shifted one unit on z from the cell position; door sprites use the opposite direction.
		plate.transform.localPosition = CellPosition(i, j) + Vector3.forward;
		plate.gameObject.SetActive(true);
		// The sprite name carries the remaining life, here 1 or 2.
		plate.spriteName = "block_6_" + life;
		plateSprites[i, j] = plate;
	}

	void UseStartCreateBlocks()
	{
		for (int i = 0; i < startCreateBlocks.Count; i++)
		{
			// The list is searched again for each item, so an earlier item, no longer Normal, is
			// never picked twice; with no normal block the rest are dropped.
			List<Block> normals = FindType(BlockType.Normal);
			if (normals.Count <= 0)
			{
				break;
			}
			Block block = normals[UnityEngine.Random.Range(0, normals.Count)];
			switch (startCreateBlocks[i])
			{
			case Type.Bomb:
				block.SetType(BlockType.Bomb, block.blockColor, 0);
				// The stock goes down only while above 0; nothing is saved here.
				if (SaveData.instance.data.bombPoint > 0) SaveData.instance.data.bombPoint--;
				break;
			case Type.CrossRelease:
				block.SetType(UnityEngine.Random.Range(0, 2) == 0 ? BlockType.LineX : BlockType.LineY, block.blockColor, 0);
				if (SaveData.instance.data.crossPoint > 0) SaveData.instance.data.crossPoint--;
				break;
			case Type.SameColorRelease:
				block.SetType(BlockType.Rainbow, block.blockColor, 0);
				if (SaveData.instance.data.rainbowPoint > 0) SaveData.instance.data.rainbowPoint--;
				break;
			}
		}
		// Cleared so the items are placed by this Init only.
		startCreateBlocks.Clear();
	}

	/// <summary>
	/// アイテムの所持数
	/// </summary>
	public static int GetItemPoint(Type type)
	{
		switch (type)
		{
		case Type.Bomb:
			return SaveData.instance.data.bombPoint;
		case Type.CrossRelease:
			return SaveData.instance.data.crossPoint;
		case Type.SameColorRelease:
			return SaveData.instance.data.rainbowPoint;
		}
		// Total and any other value give 0.
		return 0;
	}

	// 鍵付きの扉
	void InitDoors()
	{
		foreach (LockDoor door in lockDoorList)
		{
			if (door == null) continue;
			// Nonzero entries of the pattern mark the door's cells, offset from door.x and door.y.
			int[,] field = LockDoor.fieldList[(int)door.fieldType];
			door.effectBlockList.Clear();
			foreach (UISprite sprite in door.lockFieldSpriteList)
			{
				if (sprite != null) Destroy(sprite.gameObject);
			}
			door.lockFieldSpriteList.Clear();
			door.startBlock = null;
			for (int fy = 0; fy < field.GetLength(0); fy++)
			{
				for (int fx = 0; fx < field.GetLength(1); fx++)
				{
					int i = door.y + fy;
					int j = door.x + fx;
					// Cells outside the playable rows or columns, and holes, are not covered.
					if (field[fy, fx] == 0 || i < 1 || i >= numY - 1 || j < 0 || j >= numX || holes[i, j])
					{
						continue;
					}
					// The cell is shut: its block waits behind the door and other blocks fall past it.
					doorCells[i, j] = door;
					if (blocks[i, j] != null)
					{
						door.effectBlockList.Add(blocks[i, j]);
						if (door.startBlock == null) door.startBlock = blocks[i, j];
						// The block leaves the grid but stays shown at its cell until the door
						// opens.
						blocks[i, j] = null;
					}
					if (door.lockFieldSpriteBase != null)
					{
						UISprite sprite = Instantiate(door.lockFieldSpriteBase) as UISprite;
						sprite.transform.parent = door.lockFieldSpriteBase.transform.parent;
						sprite.transform.localScale = door.lockFieldSpriteBase.transform.localScale;
						sprite.transform.localPosition = CellPosition(i, j) + Vector3.back;
						sprite.gameObject.SetActive(true);
						door.lockFieldSpriteList.Add(sprite);
					}
				}
			}
			if (door.lockFieldSpriteBase != null)
			{
				door.lockFieldSpriteBase.gameObject.SetActive(false);
			}
			// Shown again on each Init, even if it was opened in an earlier round.
			door.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Opens the doors of lockType: a Score door once score reaches its needScore, a Key door when
	/// block was released next to it.
	/// </summary>
	public void BreakDoor(Block block, int score, LockDoor.LockType lockType)
	{
		// Gravity runs only when a door opened, since the freed cells join their columns again.
		if (OpenDoors(block, score, lockType))
		{
			ApplyGravity();
		}
	}

	bool OpenDoors(Block block, int score, LockDoor.LockType lockType)
	{
		if (doorCells == null)
		{
			return false;
		}
		bool opened = false;
		foreach (LockDoor door in lockDoorList)
		{
			if (door == null || !door.gameObject.activeSelf || door.lockType != lockType) continue;
			// Score doors compare the passed score; key doors need the block to touch one of the
			// door's cells.
			if ((lockType == LockDoor.LockType.Score && score >= door.needScore) ||
				(lockType == LockDoor.LockType.Key && block != null && NextToDoor(block, door)))
			{
				OpenDoor(door);
				opened = true;
			}
		}
		return opened;
	}

	bool NextToDoor(Block block, LockDoor door)
	{
		int[] dx = { 1, -1, 0, 0 };
		int[] dy = { 0, 0, 1, -1 };
		for (int k = 0; k < 4; k++)
		{
			int i = block.y + dy[k];
			int j = block.x + dx[k];
			// Checks rows 0 to numY-1, not only the playable ones.
			if (i >= 0 && i < numY && j >= 0 && j < numX && doorCells[i, j] == door)
			{
				return true;
			}
		}
		return false;
	}

	void OpenDoor(LockDoor door)
	{
		for (int i = 0; i < numY; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				if (doorCells[i, j] == door) doorCells[i, j] = null;
			}
		}
		// Nothing falls into a shut cell, so each block goes back to its own cell.
		foreach (Block block in door.effectBlockList)
		{
			// Each held block still has the x and y it was placed with.
			blocks[block.y, block.x] = block;
		}
		door.effectBlockList.Clear();
		foreach (UISprite sprite in door.lockFieldSpriteList)
		{
			if (sprite != null) Destroy(sprite.gameObject);
		}
		door.lockFieldSpriteList.Clear();
		// Hidden, and OpenDoors skips inactive doors, so a door opens at most once a round.
		door.gameObject.SetActive(false);
		SoundManager.PlaySE("Box");
	}

	// タッチ
	public void TouchBlock(Block block)
	{
		// Ignored while disabled, stopped, before the first Init, or with no touches left.
		if (!enabled || stopFlag || blocks == null || block == null || IsTouchOut())
		{
			return;
		}
		// A block not in its cell, such as one behind a door, is ignored.
		if (block.y < 1 || block.y >= numY - 1 || block.x < 0 || block.x >= numX || blocks[block.y, block.x] != block)
		{
			return;
		}

		touchBlock = block;
		releaseList.Clear();
		hitList.Clear();
		for (int c = 0; c < ColorMax; c++) releaseColorCounts[c] = 0;
		BlockType itemType = BlockType.Normal;

		// An item block goes off from a single tap; LineX and LineY are also group types, but this
		// branch is taken first for them.
		if (IsItem(block.type))
		{
			Release(block);
		}
		else if (IsGroup(block.type))
		{
			List<Block> group = FindGroup(block);
			if (group.Count < MinGroup)
			{
				return;
			}
			// A group of 6 gives a line block, 8 a bomb, 10 a rainbow.
			itemType = GetItemType(group.Count);
			for (int i = 0; i < group.Count; i++)
			{
				// The tapped block of a large group stays and becomes the item block.
				if (group[i] != block || itemType == BlockType.Normal) Release(group[i]);
			}
			// The kept block is not in releaseList, so its neighbours are hit here rather than in
			// the loop below.
			if (itemType != BlockType.Normal) HitNext(block);
		}
		else
		{
			return;
		}

		// Item blocks reached by a release go off in turn, and can reach further ones.
		for (int i = 0; i < releaseList.Count; i++)
		{
			if (IsItem(releaseList[i].type)) Fire(releaseList[i]);
		}
		// Colour blocks hit what is next to them: obstacles break, seeds grow, flowers are picked.
		int releaseCount = releaseList.Count;
		// The count is fixed first, so blocks added by these hits, such as boxes or flowers, do
		// not hit their own neighbours.
		for (int i = 0; i < releaseCount; i++)
		{
			if (IsGroup(releaseList[i].type)) HitNext(releaseList[i]);
		}

		// Counted before removal, while each block's type and cell still hold.
		for (int i = 0; i < releaseList.Count; i++)
		{
			CountRelease(releaseList[i]);
		}
		for (int i = 0; i < releaseList.Count; i++)
		{
			RemoveBlock(releaseList[i]);
		}
		// A removed block keeps its cell number, so a key door next to it still opens.
		for (int i = 0; i < releaseList.Count; i++)
		{
			// A key door opened here puts its blocks back before gravity runs.
			OpenDoors(releaseList[i], 0, LockDoor.LockType.Key);
		}

		if (itemType != BlockType.Normal)
		{
			block.changeType = itemType;
			if (typeChangeEffect != null) TypeChangeEffect.Create(block);
			// Set after the removals, so the tapped cell keeps this block as the new item.
			block.SetType(itemType, block.blockColor, 0);
		}

		int released = releaseList.Count;
		ApplyGravity();
		// A touch is spent only after an accepted release.
		if (touchLimit)
		{
			restTouchNum--;
		}
		// Runs after gravity; a bomb reaching 0 takes TimeBombDamage touches.
		CountDownTimeBombs();
		ShuffleIfNoMove();
		UpdateRestTouch();

		// Touches at 3.0 s and 3.8 s give 2; a third at 5.0 s gives 1 again.
		comboCount = (Time.time - lastReleaseTime <= ComboTime) ? comboCount + 1 : 1;
		lastReleaseTime = Time.time;
		// For example 12 released blocks give 120; collected clear blocks and exploded bombs are
		// not in releaseList.
		releaseScore = released * ScorePerBlock;
		releaseTotal += released;
		SoundManager.PlaySE("TouchSound", true);

		// A copy, since a handler may add or remove handlers.
		List<Action> funcs = new List<Action>(blockReleaseFuncs);
		for (int i = 0; i < funcs.Count; i++)
		{
			funcs[i]();
		}
	}

	public bool IsTouchOut()
	{
		// Without a touch limit this is always false.
		return touchLimit && restTouchNum <= 0;
	}

	static bool IsGroup(BlockType type)
	{
		// Line blocks join colour groups, so a group of that colour sweeps them in and they fire
		// later.
		return type == BlockType.Normal || type == BlockType.LineX || type == BlockType.LineY;
	}

	static bool IsItem(BlockType type)
	{
		return type == BlockType.LineX || type == BlockType.LineY || type == BlockType.Bomb || type == BlockType.Rainbow;
	}

	static BlockType GetItemType(int groupCount)
	{
		if (groupCount >= RainbowGroup) return BlockType.Rainbow;
		if (groupCount >= BombGroup) return BlockType.Bomb;
		if (groupCount >= LineGroup) return UnityEngine.Random.Range(0, 2) == 0 ? BlockType.LineX : BlockType.LineY;
		return BlockType.Normal;
	}

	/// <summary>
	/// 同じ色でつながっているブロック (上下左右)
	/// </summary>
	public List<Block> FindGroup(Block start)
	{
		List<Block> group = new List<Block>();
		group.Add(start);
		// The list grows while it is walked, so it ends holding the whole group, each block once
		// through Contains.
		for (int n = 0; n < group.Count; n++)
		{
			foreach (Block next in GetNext(group[n]))
			{
				// Matches the start block's colour, so line blocks of that colour join.
				if (IsGroup(next.type) && next.blockColor == start.blockColor && !group.Contains(next))
				{
					group.Add(next);
				}
			}
		}
		return group;
	}

	List<Block> GetNext(Block block)
	{
		List<Block> list = new List<Block>();
		int[] dx = { 1, -1, 0, 0 };
		int[] dy = { 0, 0, 1, -1 };
		for (int k = 0; k < 4; k++)
		{
			// GetBlock gives null outside the playable rows and columns.
			Block next = GetBlock(block.y + dy[k], block.x + dx[k]);
			if (next != null) list.Add(next);
		}
		return list;
	}

	Block GetBlock(int i, int j)
	{
		if (i < 1 || i >= numY - 1 || j < 0 || j >= numX)
		{
			return null;
		}
		return blocks[i, j];
	}

	void Release(Block block)
	{
		if (!releaseList.Contains(block))
		{
			releaseList.Add(block);
		}
	}

	void Fire(Block block)
	{
		switch (block.type)
		{
		case BlockType.LineX:
			// LineX strikes the whole row, LineY below the whole playable column.
			for (int j = 0; j < numX; j++) Strike(GetBlock(block.y, j));
			if (lineReleaseEffect != null) lineReleaseEffect.Create(block);
			break;
		case BlockType.LineY:
			for (int i = 1; i < numY - 1; i++) Strike(GetBlock(i, block.x));
			if (lineReleaseEffect != null) lineReleaseEffect.Create(block);
			break;
		case BlockType.Bomb:
			// A 3x3 square around the bomb; off-board cells come back null and are skipped by
			// Strike.
			for (int i = block.y - 1; i <= block.y + 1; i++)
			{
				for (int j = block.x - 1; j <= block.x + 1; j++) Strike(GetBlock(i, j));
			}
			if (nineReleaseEffect != null) nineReleaseEffect.Create(block);
			break;
		case BlockType.Rainbow:
			// The most common colour among group blocks not already released.
			int color = GetMostColor();
			for (int i = 1; i < numY - 1; i++)
			{
				for (int j = 0; j < numX; j++)
				{
					Block target = blocks[i, j];
					if (target != null && IsGroup(target.type) && target.blockColor == color && !releaseList.Contains(target))
					{
						Release(target);
						if (rainbowBlockEffect != null) rainbowBlockEffect.Create(target);
					}
				}
			}
			break;
		}
	}

	int GetMostColor()
	{
		int[] counts = new int[ColorMax];
		for (int i = 1; i < numY - 1; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				if (blocks[i, j] != null && IsGroup(blocks[i, j].type) && !releaseList.Contains(blocks[i, j])) counts[blocks[i, j].blockColor]++;
			}
		}
		// Ties go to the lowest colour index, and an empty count gives colour 0.
		int most = 0;
		for (int c = 1; c < ColorMax; c++)
		{
			if (counts[c] > counts[most]) most = c;
		}
		return most;
	}

	// An item block's area: colour and item blocks go, the rest take a hit.
	void Strike(Block target)
	{
		if (target == null || releaseList.Contains(target))
		{
			return;
		}
		// Item blocks in the area are released here and fire later in the TouchBlock loop.
		if (IsGroup(target.type) || IsItem(target.type))
		{
			Release(target);
		}
		else
		{
			Hit(target);
		}
	}

	void HitNext(Block block)
	{
		foreach (Block next in GetNext(block))
		{
			if (!releaseList.Contains(next)) Hit(next);
		}
	}

	// Each block takes at most one hit a touch.
	void Hit(Block target)
	{
		// hitList holds each block once per touch, so no block takes two hits from the same tap.
		if (hitList.Contains(target))
		{
			return;
		}
		hitList.Add(target);
		switch (target.type)
		{
		case BlockType.Lock:
			// A lock is not removed; it becomes a normal block of its colour.
			ChangeType(target, BlockType.Normal);
			break;
		case BlockType.Box:
		case BlockType.Ribbon:
		case BlockType.Clover:
			Release(target);
			break;
		case BlockType.Enemy:
			// With EnemyLife 2 and one hit per touch, an enemy takes two touches unless an item
			// area releases it at once.
			target.life--;
			if (target.life <= 0)
			{
				Release(target);
			}
			else if (damageEffect != null)
			{
				damageEffect.Create(target);
			}
			break;
		case BlockType.Seed:
			// The seed becomes the kind with the most still needed: needs of 0, 3 and 3 give
			// FlowerB.
			ChangeType(target, FlowerTypes[GetNeedFlower()]);
			break;
		case BlockType.FlowerA:
		case BlockType.FlowerB:
		case BlockType.FlowerC:
			Release(target);
			if (flowerEffect != null) flowerEffect.Create(touchBlock, target);
			break;
		case BlockType.TimeBomb:
			// Defused by a release next to it.
			Release(target);
			if (timeBombBlockEffect != null) timeBombBlockEffect.Create(touchBlock, target);
			break;
		}
	}

	void ChangeType(Block block, BlockType type)
	{
		block.changeType = type;
		if (typeChangeEffect != null) TypeChangeEffect.Create(block);
		block.SetType(type, block.blockColor, 0);
	}

	int GetNeedFlower()
	{
		// Ties go to the lowest index.
		int most = 0;
		for (int k = 1; k < flowerNeeds.Length; k++)
		{
			if (flowerNeeds[k] > flowerNeeds[most]) most = k;
		}
		return most;
	}

	void CountRelease(Block block)
	{
		if (IsGroup(block.type))
		{
			releaseColorCounts[block.blockColor]++;
		}
		// Every released block hits the plate under it, obstacles included.
		HitPlate(block.y, block.x);
		switch (block.type)
		{
		case BlockType.Enemy:
			enemyTotal--;
			if (enemyExplosion != null) EnemyExplosion.Create(block);
			// An enemy returns early, so it gets the explosion and no ReleaseEffect.
			return;
		case BlockType.Ribbon:
			ribbonTotal--;
			break;
		case BlockType.Clover:
			cloverNeed--;
			break;
		case BlockType.FlowerA:
		case BlockType.FlowerB:
		case BlockType.FlowerC:
			int kind = Array.IndexOf(FlowerTypes, block.type);
			// A flower beyond what is needed is removed without lowering the counts.
			if (flowerNeeds[kind] > 0)
			{
				flowerNeeds[kind]--;
				flowerNeed--;
			}
			break;
		}
		if (releaseEffect != null) ReleaseEffect.Create(block);
	}

	void HitPlate(int i, int j)
	{
		if (plateLife[i, j] <= 0)
		{
			return;
		}
		plateLife[i, j]--;
		if (plateLife[i, j] <= 0)
		{
			// Counted once, when the plate's life reaches 0.
			plateTotal--;
		}
		if (plateSprites[i, j] != null)
		{
			plateSprites[i, j].gameObject.SetActive(plateLife[i, j] > 0);
			plateSprites[i, j].spriteName = "block_6_" + plateLife[i, j];
		}
	}

	// 落下と補充
	void ApplyGravity()
	{
		// While clear blocks are still needed and none is on the board, the next new block is one.
		bool spawnClearBlock = clearBlockExist > CountType(BlockType.ClearBlock);
		// Each column is rebuilt on its own: its blocks are gathered bottom-up and laid again from
		// the bottom, skipping holes and shut cells.
		for (int j = 0; j < numX; j++)
		{
			List<Block> column = new List<Block>();
			for (int i = numY - 2; i >= 1; i--)
			{
				if (!IsHole(i, j) && blocks[i, j] != null)
				{
					column.Add(blocks[i, j]);
					blocks[i, j] = null;
				}
			}
			int index = 0;
			int spawnCount = 0;
			Block topSpawn = null;
			for (int i = numY - 2; i >= 1; i--)
			{
				if (IsHole(i, j))
				{
					continue;
				}
				Block block;
				if (index < column.Count)
				{
					// column[0] is the lowest block, so blocks keep their order as they settle.
					block = column[index++];
				}
				else
				{
					block = NewBlock();
					block.SetType(BlockType.Normal, UnityEngine.Random.Range(0, colorTotal), 0);
					// New blocks drop in from above the board.
					spawnCount++;
					// The first new block in a column starts at row 0's position, the next one a
					// row higher, so the last one made starts highest.
					block.transform.localPosition = CellPosition(1 - spawnCount, j);
					topSpawn = block;
				}
				// Tweens from the current position to the cell when they differ.
				Place(block, i, j, true);
			}
			// A new clear block starts at the top, so it has the whole column to come down.
			if (spawnClearBlock && topSpawn != null)
			{
				// Colour 0, since a clear block has one sprite; at most one is made per call.
				topSpawn.SetType(BlockType.ClearBlock, 0, 0);
				spawnClearBlock = false;
			}
		}
		// Collection may call ApplyGravity again; the cycle ends when no clear block lands at the
		// bottom.
		CollectClearBlocks();
	}

	bool IsHole(int i, int j)
	{
		return holes[i, j] || doorCells[i, j] != null;
	}

	// A clear block in the lowest cell of its column is taken.
	void CollectClearBlocks()
	{
		bool collected = false;
		for (int j = 0; j < numX; j++)
		{
			// Walks up from the bottom and stops at the first non-hole cell through the break.
			for (int i = numY - 2; i >= 1; i--)
			{
				if (IsHole(i, j))
				{
					continue;
				}
				Block block = blocks[i, j];
				if (block != null && block.type == BlockType.ClearBlock)
				{
					if (clearBlockExist > 0) clearBlockExist--;
					if (releaseEffect != null) ReleaseEffect.Create(block);
					RemoveBlock(block);
					collected = true;
				}
				break;
			}
		}
		if (collected)
		{
			ApplyGravity();
		}
	}

	void CountDownTimeBombs()
	{
		bool exploded = false;
		// FindType builds a new list, so RemoveBlock inside the loop leaves it as it is; bombs
		// behind doors do not count down.
		foreach (Block block in FindType(BlockType.TimeBomb))
		{
			block.life--;
			if (block.life > 0)
			{
				block.UpdateSprite();
				continue;
			}
			// The bomb goes off and takes touches away.
			if (touchLimit)
			{
				// Floored at 0: with 2 touches left the bomb leaves 0.
				restTouchNum = Math.Max(0, restTouchNum - TimeBombDamage);
			}
			if (timeBombBlockEffect != null) timeBombBlockEffect.CreateRestTouch(block);
			RemoveBlock(block);
			exploded = true;
		}
		if (exploded)
		{
			ApplyGravity();
		}
	}

	// With no group and no item block left, the colours are dealt again.
	void ShuffleIfNoMove()
	{
		// Up to ten deals; if none gives a move the board stays as dealt, and blocks other than
		// normal ones keep their colour.
		for (int n = 0; n < 10 && !HasMove(); n++)
		{
			foreach (Block block in FindType(BlockType.Normal))
			{
				block.SetType(BlockType.Normal, UnityEngine.Random.Range(0, colorTotal), 0);
			}
		}
	}

	bool HasMove()
	{
		for (int i = 1; i < numY - 1; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				Block block = blocks[i, j];
				if (block == null) continue;
				// Any item block counts as a move.
				if (IsItem(block.type)) return true;
				if (!IsGroup(block.type)) continue;
				foreach (Block next in GetNext(block))
				{
					if (IsGroup(next.type) && next.blockColor == block.blockColor) return true;
				}
			}
		}
		return false;
	}

	Block NewBlock()
	{
		Block block = null;
		if (pool.Count > 0)
		{
			// The last pooled block is reused.
			block = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
		}
		if (block == null)
		{
			block = Instantiate(blockBase) as Block;
			block.transform.parent = blockBase.transform.parent;
			block.transform.localScale = blockBase.transform.localScale;
		}
		block.blockManager = this;
		block.gameObject.SetActive(true);
		return block;
	}

	void RemoveBlock(Block block)
	{
		// The cell is cleared only if it still holds this block; a block behind a door is only
		// pooled.
		if (GetBlock(block.y, block.x) == block)
		{
			blocks[block.y, block.x] = null;
		}
		ReturnBlock(block);
	}

	void ReturnBlock(Block block)
	{
		if (block == null)
		{
			return;
		}
		block.gameObject.SetActive(false);
		// Contains stops a block returned twice from being handed out twice.
		if (!pool.Contains(block))
		{
			pool.Add(block);
		}
	}

	void Place(Block block, int i, int j, bool move)
	{
		blocks[i, j] = block;
		block.x = j;
		block.y = i;
		block.name = "Block" + i + "_" + j;
		Vector3 pos = CellPosition(i, j);
		// A block already at its cell is set directly; otherwise it falls over fallTime seconds.
		if (move && block.transform.localPosition != pos)
		{
			iTween.MoveTo(block.gameObject, iTween.Hash("position", pos, "islocal", true, "time", fallTime, "easetype", iTween.EaseType.linear));
		}
		else
		{
			block.transform.localPosition = pos;
		}
	}

	Vector3 CellPosition(int i, int j)
	{
		Vector3 pos = blockBase.transform.localPosition;
		pos.x += blockOffsetX * j;
		// Row 1 sits at blockBase's y; row 3 is 2 * blockOffsetY lower, 104 with the defaults.
		pos.y -= blockOffsetY * (i - 1);
		return pos;
	}

	List<Block> FindType(BlockType type)
	{
		List<Block> list = new List<Block>();
		for (int i = 1; i < numY - 1; i++)
		{
			for (int j = 0; j < numX; j++)
			{
				if (blocks[i, j] != null && blocks[i, j].type == type) list.Add(blocks[i, j]);
			}
		}
		return list;
	}

	int CountType(BlockType type)
	{
		int count = FindType(type).Count;
		// Blocks held behind doors are counted too.
		foreach (LockDoor door in lockDoorList)
		{
			if (door == null) continue;
			foreach (Block block in door.effectBlockList)
			{
				if (block.type == type) count++;
			}
		}
		return count;
	}

	void UpdateRestTouch()
	{
		if (restTouch != null)
		{
			// Empty when the stage has no touch limit.
			restTouch.text = touchLimit ? restTouchNum.ToString() : string.Empty;
		}
	}
}
