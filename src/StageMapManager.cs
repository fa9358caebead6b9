/*
 * Builds and scrolls a vertical stage-select map whose background pages are 800 units tall and
 * repeat in a cycle of mapNum pages. Start works out how far the player may scroll, places the
 * icons and camera, and may play the unlock animation for the next stage. Update then reuses the
 * same few background objects and stage icon packs as the camera moves, so only a handful exist at
 * once. In Normal mode icon packs are loaded from Resources one page at a time. In Difficult mode
 * a single template pack is copied once for every page.
 */
using UnityEngine;
using System.Collections.Generic;

using Cross.Android.Analytics;
using static WorldManager;

public class StageMapManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it. InitTouchMovePos and PlayStageParticle dereference it,
    /// so it must be assigned before Start runs.
    /// </summary>
    public static StageSelectManager stageSelectManager;

	/// <summary>
	/// Set by SetNextStageMotion. InitNextStageMotion reads it during the next Start and clears it,
	/// so the unlock animation plays once per request.
	/// </summary>
	public static bool autoNextStageOpen = false;

    public TouchMove touchMove;
    public UIPanel oldDraggablePanel;
    public GameObject oldDragUpper;
    public StageIconManager stageIconManager;
    public ParticleSystem stageParticle;
    public CatManager catIcon;
    /// <summary>
    /// The few background objects that Update moves up or down as the camera scrolls. Each entry's
    /// stageNo is the absolute page it currently shows.
    /// </summary>
    public List<StageSelectMapBg> stageSelectMapBgList = new List<StageSelectMapBg>();
    /// <summary>
    /// Indexed by page modulo mapNum. Awake fills it with mapNum nulls so that any slot can be
    /// assigned directly.
    /// </summary>
    public List<StageIconPack> stageIconParentList = new List<StageIconPack>();
    /// <summary>
    /// Holds the loaded prefab component for each page slot, with the same indexing and padding as
    /// stageIconParentList.
    /// </summary>
    private List<StageIconPack> stageIconPrefabList = new List<StageIconPack>();
    [SerializeField] private List<UISprite> fingerList = new List<UISprite>();

	// バグ修正のために残しているソース。
	private List<StageIcon> oldStageIconList = new List<StageIcon>();

	public int mapNo;
    public int mapNum;
    public UICamera bgCamera;
    public UIDraggableCamera draggableCamera;
    public StageIconPack stageIconCreaterBase;
    public UISprite underSprite;
    public UISprite cloudSprite;
    
	/// <summary>
	/// One flag per page slot, marking slots whose pack has been created. Only the Normal path of
	/// InitStageIcon allocates it, and Update and StageIconPrefabLoad both index it.
	/// </summary>
	private bool[] stageIconCreatedArray = null;
    /// <summary>
    /// Camera height divided by 800 and truncated, giving the page the camera is on. Update copies
    /// the previous value into curBgIndexOld before recomputing, so a difference between the two
    /// means the camera crossed a page boundary.
    /// </summary>
    public int curBgIndex = 0;
    public int curBgIndexOld = 0;
    [SerializeField] private StageIconPack difficultIconPack;
    [SerializeField] private bool difficult = false;
    private Vector3 pos;
    /// <summary>
    /// Highest page the player may reach. Pages above it have their backgrounds and icon packs
    /// hidden.
    /// </summary>
    public int limitStageNo = 0;

    /// <summary>
    /// Shifts the cloud sprite and the camera's upper clamp slightly below the page-based height.
    /// </summary>
    const float CloudOffsetY = -30f;

    public const int NormalStageNum = 25;
    public const int DifficultStageNum = 21;
    /// <summary>
    /// Same value as the per-row offset used in OldInitStageIcon.
    /// </summary>
    private const float CopyOffsetY = 560f;
    private const float UpperOffsetY = 200f;

    /// <summary>
    /// Width of the cat sprite in map units. MoveCatIconPoint uses it to stop the cat one body
    /// width short of a touched point.
    /// </summary>
    private float catScale;

    /// <summary>
    /// ステージマップのデータ
    /// </summary>
    public static readonly List<StageMap> StageMapList = new List<StageMap>()
    {
        new StageMap(Mode.Normal, "map_", 1, 8, 400, 400),
        new StageMap(Mode.Difficult, "bg_d_", 2, 8, 200, 200),
    };

    /// <summary>
    /// 現在のステージマップの情報
    /// </summary>
    public static StageMap CurrentStageMap
    {
        // Indexes StageMapList by the numeric value of CurrentMode, so Normal maps to entry 0 and
        // Difficult to entry 1. It returns null when the list has no entry for that mode, and the
        // callers in this class use the result without a null check.
        get
        {
            if (StageMapList == null || StageMapList.Count <= 0 || StageMapList.Count <= (int)CurrentMode)
            {
                return null;
            }

            return StageMapList[(int)CurrentMode];
        }
    }

    /// <summary>
    /// 現在のステージモードのタイプ
    /// </summary>
    public static Mode CurrentMode = Mode.Normal;

	/// <summary>
	/// Pads both slot lists to mapNum entries before Start and Update index them by page slot.
	/// </summary>
	void Awake(){
		for(int i = 0; i < mapNum; ++i){
			stageIconPrefabList.Add(null);
            stageIconParentList.Add(null);
		}
    }
	
    void Start()
    {
        // Each 25 earned stage entries unlock one more page, plus one. For example, 60 entries
        // give 60/25 + 1 = 3. The cap keeps the value below the page count: with 100 stages the
        // limit is 100/25 - 1 = 3.
        limitStageNo = SaveData.instance.data.stageStars.Count / 25 + 1;
        if (limitStageNo >= StageData.stageTotal / 25)
        {
            limitStageNo = StageData.stageTotal / 25 - 1;
        }

        if (cloudSprite)
        {
            // Puts the cloud partway up the page above the last reachable one. For example, with
            // limitStageNo 3 it sits at 3*800 + 400 - 30 = 2770.
            cloudSprite.transform.localPosition = new Vector3(0f, limitStageNo * 800f + 400f + CloudOffsetY, 0f);
        }
        // The order matters. InitTouchMovePos picks targetStageIcon, which InitCatIcon then reads.
        // InitCatIcon also overwrites the pos field that InitTouchMovePos used.
        InitStageIcon();
        InitTouchMovePos();
        InitNextStageMotion();
        InitCatIcon();

        mapNo = WorldManager.GetWorldNumber() + 1;

        // Zero-based page of the current stage, at 25 stages per page in Normal mode and 21 in
        // Difficult mode. Only the Difficult branch below uses it.
        int stageNo = (WorldManager.GetStageNumber() - 1) / (WorldManager.worldMode == WorldMode.Normal ? 25 : 21);

        if (WorldManager.worldMode == WorldMode.Normal)
        {
			// Truncates the camera height to a page, clamped at 0 so that positions below the
			// first page still start the backgrounds at page 0.
			int index = (int)(bgCamera.transform.localPosition.y / 800);
			if(index <= 0) index = 0;

			for(int i = 0; i < stageSelectMapBgList.Count; i++)            
			{
                if (!stageSelectMapBgList[i])
                {
                    continue;
                }

                // Background image numbers are 1-based and wrap every mapNum pages. For example,
                // with mapNum 8 the page 8 entry gets 8 % 8 + 1 = 1 and is placed at y = 6400.
                stageSelectMapBgList[i].bgNo = (index + i) % mapNum + 1;
                stageSelectMapBgList[i].stageNo = index + i;
                stageSelectMapBgList[i].bgName = StageMapManager.CurrentStageMap.bgName;
                Vector3 pos = stageSelectMapBgList[i].transform.localPosition;
                pos.y = (i + index) * 800;
                stageSelectMapBgList[i].transform.localPosition = pos;
                stageSelectMapBgList[i].SetSprite();
            }
		}
		else
		{
			float OffsetY = 800f;
			for(int i = 0; i < mapNum; i++)
			{
				// Difficult mode builds all mapNum pages up front from copies of the first
				// background, so Update does no recycling for it.
				var newObj = Instantiate(stageSelectMapBgList[0]);
				newObj.transform.parent = stageSelectMapBgList[0].transform.parent;
				newObj.transform.localScale = stageSelectMapBgList[0].transform.localScale;
				Vector3 newPos = stageSelectMapBgList[0].transform.localPosition;
				newPos.y = i * OffsetY;
				newObj.transform.localPosition = newPos;
				newObj.bgNo = stageNo + i + 1;
                newObj.bgName = StageMapManager.CurrentStageMap.bgName;
            }
		}

		// 初期値
		if(bgCamera != null){
			// Starts both indexes equal, so the first Update does not see a page change.
			curBgIndex = (int)(bgCamera.transform.localPosition.y / 800);
			curBgIndexOld = (int)(bgCamera.transform.localPosition.y / 800);
		}
    }

    void Update()
    {
        curBgIndexOld = curBgIndex;
		float OffsetY = 800.0f;

		curBgIndex = (int)(bgCamera.transform.localPosition.y / OffsetY);


		// 背景顔
		if(WorldManager.worldMode == WorldMode.Normal){
			// Offset from the current page to the top background slot. With 3 backgrounds, the
			// topmost visible page is curBgIndex + 2.
			int countX = stageSelectMapBgList.Count - 1;
			
			if(curBgIndex >= 0){
				// Only the direction of the change is used. One background is moved and its
				// neighbouring icon slots refreshed, however many pages the camera crossed.
				if(curBgIndex > curBgIndexOld){ // 上に移動
					// 背景取得
					int loopNum = 0;
					int indexNum = 0;
					int targetIndex = curBgIndex % mapNum;
					// Finds the background with the lowest y, which is the one now furthest below
					// the camera. It becomes the new top page.
					for(int i = 0; i < stageSelectMapBgList.Count - 1; i++) 	{
                        if (!stageSelectMapBgList[i])
                        {
                            continue;
                        }

                        if (stageSelectMapBgList[indexNum].transform.localPosition.y > stageSelectMapBgList[i + 1].transform.localPosition.y) {
							indexNum = (i + 1);
						}
					}

					// 背景移動
					stageSelectMapBgList[indexNum].bgNo  = ((curBgIndex + countX) % mapNum) + 1;
                    // The recycled background jumps to the top slot. For example, with 3
                    // backgrounds and curBgIndex 5 it moves to page 7, so y = 5600 and bgNo = 7 %
                    // 8 + 1 = 8.
                    stageSelectMapBgList[indexNum].stageNo = curBgIndex + countX;
                    Vector3 pos = stageSelectMapBgList[indexNum].transform.localPosition;
					pos.y = (curBgIndex + countX) * OffsetY;
					stageSelectMapBgList[indexNum].transform.localPosition = pos;
                    stageSelectMapBgList[indexNum].SetSprite();
					
					// ステージアイコン取得
					for(int i = 0; i < 2; ++i){
						// Prepares the two page slots above the current page, wrapping within the
						// cycle. loopNum counts how many whole cycles the page lies above the
						// base. For example, with mapNum 8 and curBgIndex 7, i = 0 gives slot 0
						// with loopNum 8/8 = 1, which is absolute page 8.
						int current = (targetIndex + i + 1) % mapNum;
                        loopNum = (curBgIndex + i + 1) / mapNum;
						if(current > mapNum || current >= stageIconCreatedArray.Length || targetIndex + i > limitStageNo){
							continue;
						}

						if(stageIconCreatedArray[current] == false){
							// Slots created here use the generic holder, with the loaded prefab
							// attached through its stageIconPack field. The Normal path of
							// InitStageIcon instantiates the prefab itself instead.
							StageIconPack newStageIconPack = Instantiate(stageIconCreaterBase) as StageIconPack;
							
							// Prefabがある場合の処理
							StageIconPrefabLoad(current + 1);
							
							newStageIconPack.stageIconPack = stageIconPrefabList[current];
							newStageIconPack.transform.parent = stageIconManager.transform;
							newStageIconPack.transform.localScale = Vector3.one;
							newStageIconPack.transform.localPosition = Vector3.zero;
							newStageIconPack.gameObject.SetActive(true);
							
							stageIconParentList[current] = newStageIconPack;

                            // 新規追加した場合は場所を再設定しておく
                            StageIconPosSet(current, loopNum);
                            // Marked only after StageIconPrefabLoad has run, because that method
                            // loads only for slots not yet marked.
                            stageIconCreatedArray[current] = true;
						}
					}

					// ステージアイコンを削除
					if(stageIconParentList[curBgIndexOld % mapNum] != null){
						// Hides the pack for the page the camera just left. Because slots are
						// reused, that object may later be repositioned for another cycle.
						stageIconParentList[curBgIndexOld % mapNum].gameObject.SetActive(false);
					}

                    // ステージアイコン更新
                    int nextDataIndex = ((curBgIndex + 2) % mapNum);
                    
                    // The pack two pages up may belong to an earlier cycle, so it is moved to the
                    // cycle of page curBgIndex + 2. StageIconPosSet also decides whether it is
                    // visible.
                    if (nextDataIndex < mapNum && stageIconParentList[nextDataIndex] != null)
                    {
                        loopNum = (curBgIndex + 2) / mapNum;
                        StageIconPosSet(nextDataIndex, loopNum);
                    }
                }
                else if (curBgIndex < curBgIndexOld)
                { // 下に移動

                    // 背景取得
                    int loopNum = 0;
                    int indexNum = 0;
                    int targetIndex = curBgIndex % mapNum;
                    for (int i = 0; i < stageSelectMapBgList.Count - 1; i++)
                    {
                        if (!stageSelectMapBgList[i])
                        {
                            continue;
                        }

                        // Mirror of the upward case: picks the background with the highest y and
                        // moves it down to the current page.
                        if (stageSelectMapBgList[indexNum].transform.localPosition.y < stageSelectMapBgList[i + 1].transform.localPosition.y)
                        {
                            indexNum = (i + 1);
                        }
                    }

                    // 背景移動
                    stageSelectMapBgList[indexNum].bgNo = targetIndex + 1;
                    stageSelectMapBgList[indexNum].stageNo = curBgIndex;
                    Vector3 pos = stageSelectMapBgList[indexNum].transform.localPosition;
                    pos.y = curBgIndex * OffsetY;
                    stageSelectMapBgList[indexNum].transform.localPosition = pos;
                    stageSelectMapBgList[indexNum].SetSprite();

                    for (int i = 0; i < 2; i++)
                    {
						// Prepares the current page slot and the one below it, without wrapping. A
						// negative slot, for example when targetIndex is 0 and i is 1, is skipped.
						int current = targetIndex - i;
						loopNum = (curBgIndex - i) / mapNum;
						if (current < 0 || curBgIndex - i > limitStageNo)
                        {
                            continue;
                        }

						if(stageIconCreatedArray[current] == false){
							StageIconPack newStageIconPack = Instantiate(stageIconCreaterBase) as StageIconPack;
							
							// Prefabがある場合の処理
							StageIconPrefabLoad(current + 1);

							newStageIconPack.stageIconPack = stageIconPrefabList[current];
							newStageIconPack.transform.parent = stageIconManager.transform;
							newStageIconPack.transform.localScale = Vector3.one;
							newStageIconPack.transform.localPosition = Vector3.zero;
                            // These packs are not activated here; StageIconPosSet sets their
                            // visibility from limitStageNo.
                            newStageIconPack.backFlag = true;
							stageIconParentList[current] = newStageIconPack;

							// 新規追加した場合は場所を再設定しておく
							StageIconPosSet(current, loopNum);
                            stageIconCreatedArray[current] = true;
						}
                    }

                    // ステージアイコンを削除
                    int oldIndex = (curBgIndexOld + 2) % mapNum;
                    if (oldIndex < mapNum && stageIconParentList[oldIndex] != null)
                    {
                        stageIconParentList[oldIndex].gameObject.SetActive(false);
                    }

                    // ステージアイコン更新
                    if (curBgIndex >= 0 && stageIconParentList[targetIndex] != null)
                    {
                        loopNum = curBgIndex / mapNum;
                        StageIconPosSet(targetIndex, loopNum);
                    }
                }
			}

			for (int i = 0; i < stageSelectMapBgList.Count; i++)
			{
                if (!stageSelectMapBgList[i])
                {
                    continue;
                }
                // Hides any background showing a page above the limit, so the map ends at the
                // cloud.
                stageSelectMapBgList[i].gameObject.SetActive(stageSelectMapBgList[i].stageNo <= limitStageNo);
			}
		}
	}

	/// <summary>
	/// Takes a 1-based stage page number and fills slot number - 1. It loads only while that slot
	/// is not marked as created, which requires stageIconCreatedArray to be allocated. The
	/// Resources asset must contain a StageIconPack component.
	/// </summary>
	private void StageIconPrefabLoad(int stageNo){
		if(stageIconCreatedArray[stageNo - 1] == false){
			GameObject obj = Resources.Load("Stage"+stageNo, typeof(GameObject)) as GameObject;
			StageIconPack stageIconPack = obj.GetComponent<StageIconPack>();
			stageIconPrefabList[stageNo - 1] = stageIconPack;
		}
	}

    private void InitStageIcon()
    {
        int mapStageIndex = CurrentStageMap.stageMax * WorldManager.GetWorldNumber();
        int startIndex = 0;
        if (WorldManager.worldMode != WorldMode.Normal)
        {
            if (difficultIconPack == null)
            {
                return;
            }
            int totalStage = CurrentStageMap.stageMax;
            // Rounds up the number of template copies needed to hold stageMax icons.
            int generateNum = totalStage / difficultIconPack.stageIconList.Count;
            if (totalStage % difficultIconPack.stageIconList.Count != 0)
            {
                generateNum++;
            }
            
            for (int i = 0; i < mapNum; i++)
            {
                StageIconPack stageIconPack = Instantiate(difficultIconPack) as StageIconPack;
                // Only the first copy loses its first two icons. Every later copy continues
                // numbering from the running total.
                if (startIndex == 0)
                {
                    Destroy(stageIconPack.stageIconList[0].gameObject);
                    stageIconPack.stageIconList.RemoveAt(0);
                    Destroy(stageIconPack.stageIconList[0].gameObject);
                    stageIconPack.stageIconList.RemoveAt(0);
                }
                stageIconPack.transform.parent = stageIconManager.transform;
                Vector3 tmpPos = stageIconPack.transform.localPosition;
                // Stacks one copy per page, divided by the manager's scale so that the spacing is
                // 800 after scaling.
                tmpPos.y = (800f * i) / stageIconManager.transform.localScale.x;
                tmpPos.x = 0f;
                stageIconPack.transform.localPosition = tmpPos;
                stageIconPack.transform.localScale = Vector3.one;
                stageIconPack.startStageNo = startIndex;
                stageIconPack.Init();
                // Running start number. For example, with a 10-icon template the copies start at
                // 0, 8 (10 - 2 = 8) and 18.
                startIndex += stageIconPack.stageIconList.Count;
            }
            // Hides the template so that only its copies are visible.
            difficultIconPack.gameObject.SetActive(false);
        }
        else
        {
			stageIconCreatedArray = new bool[mapNum];
            // Starts one page below the current stage's page, clamped to between 0 and
            // limitStageNo. For example, stage 80 gives 79/25 - 1 = 2, so with 3 backgrounds pages
            // 2, 3 and 4 are built, as far as the limit allows.
            int stage = (WorldManager.GetStageNumber() - 1) / 25;
            int current = 0, loopNum = 0;
            stage--;
            if (stage < 0)
            {
                stage = 0;
            }
            if (stage > limitStageNo)
            {
                stage = limitStageNo;
            }
			for(int i = 0; i < stageSelectMapBgList.Count; i++)
			{
                current = (stage + i) % mapNum;
                loopNum = (stage + i) / mapNum;
				if(current <= -1 || stage + i > limitStageNo){
					continue;
				}
				StageIconPrefabLoad(current + 1);
				
				StageIconPack newStageIconPack = Instantiate(stageIconPrefabList[current]) as StageIconPack;
				newStageIconPack.transform.parent = stageIconManager.transform;
				newStageIconPack.transform.localScale = Vector3.one;
				newStageIconPack.transform.localPosition = Vector3.zero;
                newStageIconPack.stageMapManager = this;
				newStageIconPack.Init();
				stageIconParentList[current] = newStageIconPack;

                // 座標を設定しておく
                StageIconPosSet(current, loopNum);
                stageIconCreatedArray[current] = true;
            }
        }
        for (int i = 0; i < fingerList.Count; i++)
        {
            if (fingerList[i] == null)
            {
                continue;
            }
            // Shows only the finger whose index equals the number of stage entries saved. With no
            // entries, finger 0 appears.
            fingerList[i].gameObject.SetActive(SaveData.instance.data.stageStars.Count == i);
        }
    }

    /// <summary>
    /// ステージ番号から座標を決める
    /// ループ経路番号も入れる
    /// </summary>
    /// <param name="mapIndex"></param>
    /// <param name="loopNum"></param>
    private void StageIconPosSet(int mapIndex, int loopNum)
    {
        // Ignores slots that are out of range or not yet created, so callers may pass any slot.
        if (stageIconParentList == null || stageIconParentList.Count <= mapIndex || stageIconParentList[mapIndex] == null)
        {
            return;
        }

        // 最終的なステージ番号
        int stageNo = mapIndex + mapNum * loopNum;

        // 座標取得
        Vector3 tmpPos = stageIconParentList[mapIndex].transform.localPosition;

        // 座標を決める
        tmpPos.y = (mapNum * 800f / stageIconManager.transform.localScale.x) * loopNum;
        tmpPos.x = 0f;
        stageIconParentList[mapIndex].transform.localPosition = tmpPos;
        stageIconParentList[mapIndex].name = "Stage " + (stageNo + 1);

        // アクティブ判定
        stageIconParentList[mapIndex].gameObject.SetActive(limitStageNo >= stageNo);

        // ステージ生成
        if (stageIconPrefabList == null || stageIconPrefabList.Count <= mapIndex || stageIconPrefabList[mapIndex] == null)
        {
            return;
        }

        // Runs only when a prefab has been loaded for this slot.
        stageIconParentList[mapIndex].SetStageIndex(loopNum);
	}

	private void OldInitStageIcon()
    {
        int mapStageIndex = CurrentStageMap.stageMax * WorldManager.GetWorldNumber();
        // Picks a 1-based frame number that wraps at frameMax. For example, with stageMax 400,
        // world 1 and imageMax 400: 400 / 400 % 8 + 1 = 2.
        int frameIndex = mapStageIndex / CurrentStageMap.imageMax % CurrentStageMap.frameMax + 1;

        StageIcon copyStageIcon = null;
        oldStageIconList.Clear();
        int goalStageTotal = WorldManager.GetStageTotal();

        // Limits the number of copies to the smaller of the world total and the per-map maximum.
        int totalIndexMax = goalStageTotal > CurrentStageMap.stageMax ? CurrentStageMap.stageMax : goalStageTotal;
        int copyStageIndex = 0;
        // Makes the number of template rows the ceiling of totalIndexMax divided by the template
        // count.
        for (int i = 0; i < (int)((totalIndexMax - 1) / stageIconManager.stageIconList.Count) + 1; i++)
        {
            for (int j = 0; j < stageIconManager.stageIconList.Count; j++)
            {
                if (stageIconManager.stageIconList[j] == null)
                {
                    continue;
                }
                // Gives absolute stage numbers that continue across rows and start after earlier
                // maps. Numbers beyond the world's total are skipped.
                copyStageIndex = j + 1 + mapStageIndex + i * stageIconManager.stageIconList.Count;
                if (copyStageIndex > goalStageTotal)
                {
                    continue;
                }
                copyStageIcon = Instantiate(stageIconManager.stageIconList[j]) as StageIcon;
                copyStageIcon.transform.parent = stageIconManager.stageIconList[j].transform.parent;
                copyStageIcon.transform.localScale = stageIconManager.stageIconList[j].transform.localScale;
                copyStageIcon.transform.localPosition = stageIconManager.stageIconList[j].transform.localPosition + Vector3.up * (float)i * 560f;
                copyStageIcon.stageIndex = copyStageIndex;
                copyStageIcon.name = copyStageIcon.stageIndex.ToString();
                copyStageIcon.imageIndex = frameIndex;
                copyStageIcon.stageSelectManager = stageSelectManager;
                copyStageIcon.Init();
                oldStageIconList.Add(copyStageIcon);
            }
        }
        // Places the drag limit 200 above the last copy. This needs at least one copy to have been
        // made.
        oldDragUpper.transform.localPosition = new Vector3(0f, oldStageIconList[oldStageIconList.Count - 1].transform.localPosition.y + 200f, 0f);
        for (int i = 0; i < stageIconManager.stageIconList.Count; i++)
        {
            if (stageIconManager.stageIconList[i] == null)
            {
                continue;
            }
            stageIconManager.stageIconList[i].gameObject.SetActive(false);
        }
        // Replaces the hidden templates with the copies, so later lookups in stageIconList see the
        // numbered icons.
        stageIconManager.stageIconList.Clear();
        stageIconManager.stageIconList.AddRange(oldStageIconList);
    }

    private void InitTouchMovePos()
    {
        stageSelectManager.targetStageIcon = null;
        int goalStageNoNum = WorldManager.GetStageNumber();
        // When every stage is cleared and the stored stage number is past the total on the last
        // map, the target steps back to the final existing stage.
        if (WorldManager.GetStageTotal() == WorldManager.GetStageStarsCount() && WorldManager.GetStageTotal() < goalStageNoNum && WorldManager.GetWorldNumber() == (WorldManager.GetStageTotal() - 1) / CurrentStageMap.stageMax)
        {
            goalStageNoNum--;
        }

        if (WorldManager.worldMode == WorldMode.Normal)
        {
            // Normal mode looks the icon up by position in stageIconList. Difficult mode searches
            // by stageIndex.
            stageSelectManager.targetStageIcon = stageIconManager.stageIconList[(goalStageNoNum - 1) % 400];
        }
        else
        {
            for (int i = 0; i < stageIconManager.stageIconList.Count; i++)
            {
                if (stageIconManager.stageIconList[i].stageIndex == goalStageNoNum)
                {
                    stageSelectManager.targetStageIcon = stageIconManager.stageIconList[i];

                    break;
                }
            }
        }

        if (stageSelectManager.targetStageIcon == null)
        {
            stageSelectManager.targetStageIcon = stageIconManager.stageIconList[0];
        }

        if (stageSelectManager.targetStageIcon)
        {
            pos = stageSelectManager.targetStageIcon.transform.localPosition;
        }


        pos.x = 0f;
        // Converts the icon's local position into the camera's space by applying the manager's
        // uniform scale.
        pos *= stageIconManager.transform.localScale.x;
        float underOffsetY = 0f;

        if(WorldManager.worldMode == WorldMode.Normal)
        {
            if (underSprite)
            {
                underOffsetY = -underSprite.height;
            }

            // Adds one full cycle of mapNum pages for each completed cycle. For example, stage 230
            // with mapNum 8 gives 229 / 25 / 8 = 1, adding 6400.
            int checkBgNo = (goalStageNoNum - 1) / 25 / mapNum;
            if (checkBgNo > 0)
            {
                pos.y = pos.y + (mapNum * 800) * checkBgNo;
            }

            if (pos.y < underOffsetY)
            {
                pos.y = underOffsetY;
            }

            // Keeps the camera from showing above the cloud at the top of the reachable pages.
            if (cloudSprite && pos.y > limitStageNo * 800 + cloudSprite.height + CloudOffsetY)
            {
                pos.y = limitStageNo * 800 + cloudSprite.height + CloudOffsetY;
            }
        }
        else
        {
            if (goalStageNoNum > 19)
            {
                // Adds 800 per 21 stages, rounded as the integer division falls. Stage 20 gives
                // 22/21 = 1 page and stage 40 gives 42/21 = 2 pages. The result is then clamped to
                // the pages that were built.
                pos.y = pos.y + 800f * ((goalStageNoNum + 2) / 21);
            }
            if (pos.y < 0)
            {
                pos.y = 0;
            }

            if (pos.y > ((mapNum - 1) * 800))
            {
                pos.y = (mapNum - 1) * 800;
            }
        }

        if(touchMove != null) {
            touchMove.camera.transform.localPosition = pos;
            AnalyticsManager.SendScreenView("StageMap" + mapNo);
        }

        if (oldDraggablePanel != null)
        {
            pos.x = 0f;
            if (pos.y < underOffsetY)
            {
                pos.y = underOffsetY;
            }
            // Together with the check above, this fixes the panel's y at underOffsetY whatever the
            // target.
            if (pos.y > underOffsetY)
            {
                pos.y = underOffsetY;
            }
            oldDraggablePanel.gameObject.transform.localPosition = pos;
            Vector4 clip = oldDraggablePanel.baseClipRegion;
            // Moving the panel by pos.y and its clip region by -pos.y keeps the visible area in
            // place.
            clip.y = -pos.y;
            oldDraggablePanel.baseClipRegion = clip;
            AnalyticsManager.SendScreenView("EventMap");
        }
    }

    private void InitNextStageMotion()
    {
		if(autoNextStageOpen == false){
			return;	
		}
		
        autoNextStageOpen = false;

        // The icon index wraps at stageMax, so it is relative to the current map.
        // PlayStageParticle uses the same calculation.
        int goalStageNoNum = WorldManager.GetStageNumber();
        // listからとってくるならmapoffsetは忘れがち
        StageIcon goalStageIcon = stageIconManager.stageIconList[(goalStageNoNum - 1) % CurrentStageMap.stageMax];

        if (!goalStageIcon.lockIcon.gameObject.activeSelf)
        {
            goalStageIcon.lockIcon.gameObject.SetActive(true);
        }
        if (goalStageIcon.sprite.gameObject.activeSelf)
        {
            goalStageIcon.sprite.gameObject.SetActive(false);
        }
        // Spins the lock twice over 1 s after a 0.5 s delay, then iTween calls PlayStageParticle
        // on this object. The scale tween below runs alongside and shrinks the lock to nothing by
        // 2 s.
        iTween.RotateTo(goalStageIcon.lockIcon.gameObject, iTween.Hash("z", 720, "time", 1f, "delay", 0.5f, "oncomplete", "PlayStageParticle", "oncompletetarget", gameObject));
        iTween.ScaleTo(goalStageIcon.lockIcon.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 1.5f, "delay", 0.5f));
    }

    private void PlayStageParticle()
    {
        int goalStageNoNum = WorldManager.GetStageNumber();
        StageIcon goalStageIcon = stageIconManager.stageIconList[(goalStageNoNum - 1) % CurrentStageMap.stageMax];
        Vector3 particlePos = goalStageIcon.transform.localPosition;
        particlePos.x *= stageIconManager.transform.localScale.x;
        particlePos.y *= stageIconManager.transform.localScale.y;
        // Converts the icon position into this object's space with the manager's scale, and sets z
        // to -100 so that the particles draw in front.
        particlePos.z = -100f;
        stageParticle.transform.localPosition = particlePos;
        stageParticle.Play();
        SoundManager.PlaySE("StageOpen");

        if (!goalStageIcon.sprite.gameObject.activeSelf)
        {
            goalStageIcon.sprite.gameObject.SetActive(true);
        }
        Vector3 goalScale = goalStageIcon.sprite.transform.localScale;
        // Records the sprite's scale before zeroing it, so the bounce tween grows it back to its
        // original size. When that finishes, SetNextStageReadyWindow is called on the select
        // manager.
        goalStageIcon.sprite.transform.localScale = Vector3.zero;
        stageSelectManager.stageIcon = stageIconManager.stageIconList[(goalStageNoNum - 1) % CurrentStageMap.stageMax];
        iTween.ScaleTo(goalStageIcon.sprite.gameObject, iTween.Hash("x", goalScale.x, "y", goalScale.y, "z", goalScale.z, "time", 1.5f, "oncomplete", "SetNextStageReadyWindow", "oncompletetarget", stageSelectManager.gameObject, "easetype", iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// Arms the one-time unlock animation for the next time a StageMapManager starts.
    /// </summary>
    public static void SetNextStageMotion()
    {
        autoNextStageOpen = true;
    }

    private void InitCatIcon()
    {
        if (catIcon == null)
        {
            return;
        }
        // The cat stays hidden until at least one stage entry is saved.
        if (SaveData.instance.data.stageStars.Count <= 0)
        {
            catIcon.gameObject.SetActive(false);
            return;
        }
        catIcon.ChangeCatCage();
        catScale = catIcon.catSprite.sprite.rect.width * stageIconManager.transform.localScale.x;
        float catOffset = catScale * 3;
        pos = stageSelectManager.targetStageIcon != null ? stageSelectManager.targetStageIcon.transform.localPosition : Vector3.zero;
        // Random.value is in [0, 1], so the offset falls between -catOffset and -catOffset/2. For
        // example, a 40-wide sprite at scale 1 gives an offset between -120 and -60, always below
        // and to the left of the target.
        pos.x += catOffset * 0.5f * Random.value - catOffset;
        pos.y += catOffset * 0.5f * Random.value - catOffset;
        pos.z = catIcon.transform.localPosition.z;
        catIcon.transform.localPosition = pos;
        if (underSprite)
        {
            // The bounds come from the first background sprite's size over mapNum pages, less 400,
            // divided by the manager's scale. The last bound also leaves room for the under sprite
            // when there is one, and subtracts a flat 800 otherwise.
            catIcon.InitWall(stageSelectMapBgList[0].sprite.width * 0.5f / stageIconManager.transform.localScale.x, (stageSelectMapBgList[0].sprite.height * mapNum - 400f) / stageIconManager.transform.localScale.y, 0f, (stageSelectMapBgList[0].sprite.height * mapNum - 400f - (400f + underSprite.height)) / stageIconManager.transform.localScale.y);
        }
        else
        {
            catIcon.InitWall(stageSelectMapBgList[0].sprite.width * 0.5f / stageIconManager.transform.localScale.x, (stageSelectMapBgList[0].sprite.height * mapNum - 400f) / stageIconManager.transform.localScale.y, 0f, (stageSelectMapBgList[0].sprite.height * mapNum - 800f) / stageIconManager.transform.localScale.y);
        }
        catIcon.CheckCollisionWall();
    }

    public void MoveCatIconPoint(Vector3 pos)
    {
        if (catIcon == null)
        {
            return;
        }

        // Stops one cat width short of the point, on the cat's side. For example, with the cat at
        // x 100, a touch at 300 and catScale 40, the target becomes 260.
        if (pos.x > catIcon.transform.localPosition.x)
        {
            pos.x -= catScale;
        }
        else
        {
            pos.x += catScale;
        }
        catIcon.SetTouchVelocity(pos, false);
    }

    /// <summary>
    /// マップの種類
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// The numeric values index StageMapList, so they must match its order.
        /// </summary>
        Normal = 0,
        Difficult = 1,
    }

    /// <summary>
    /// Settings for one mode's map. The constructor overwrites every default, so the field
    /// initialisers apply only if it is bypassed.
    /// </summary>
    public class StageMap
    {
        public Mode mode;
        public string bgName;
        public int mapMax = 4;
        public int frameMax = 8;
        public int stageMax = 50;
        public int imageMax = 50;

        public StageMap(Mode mode, string bgName, int mapMax, int frameMax, int stageMax, int imageMax)
        {
            this.mode = mode;
            this.bgName = bgName;
            this.mapMax = mapMax;
            this.frameMax = frameMax;
            this.stageMax = stageMax;
            this.imageMax = imageMax;
        }
    }
}
