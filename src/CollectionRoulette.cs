/*
 * Runs a prize wheel. CreateTarget builds one slot per piece group from the static roulette_list
 * table for a given wheel id, skipping prizes the save data already owns, and lays out a frame
 * sprite and an icon for each slot. CatStart draws the winning slot by weight and sets how far the
 * board must turn. Update spins and slows the board every frame, tracks which slot sits under the
 * finger, and on stopping draws a piece inside that slot and shows it through EnterItem. GetItem
 * reports the win in two passes, one right after the stop and one from EndFinish, and each prize
 * category is sent in only one of them. Start fetches a server table that replaces the built-in
 * rows, and the price row is read again whenever that table reference changes.
 */
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ルーレット.
/// </summary>
public class CollectionRoulette : MonoBehaviour
{
    /// <summary>
    /// When true, every slot is drawn and hit-tested with the same width (1 / slot count). When
    /// false, a slot's width is its percentage / 100. CatStart, Update and CreateTarget all branch
    /// on this flag, so it must not change between building the wheel and finishing a spin.
    /// </summary>
    public static bool DispPercentageEqualFlag = true;

    /// <summary>
    /// ルーレット確率リスト.
    /// </summary>
    [Serializable]
    public class RouletteList
    {
        /// <summary>
        /// Row id. It is stored per piece in Category.rowId and sent as the reported id of the
        /// chosen piece.
        /// </summary>
        public int id;
        /// <summary>
        /// Wheel id. CreateTarget keeps only rows whose value equals its rouletteNum argument.
        /// </summary>
        public int gacca_id;
        /// <summary>
        /// 0 marks the price row. A positive value groups rows into one slot. A negative value is a
        /// fallback row that is used only when no positive row with the same absolute value
        /// survives filtering.
        /// </summary>
        public int piece_id;
        /// <summary>
        /// Draw weight of this piece inside its slot. Single-piece slots hold -1, which still
        /// resolves to piece 0 in Update.
        /// </summary>
        public int piece_weight;
        public string name;
        /// <summary>
        /// For the price row this is the price. For other rows, the first row of each group
        /// supplies the slot's percentage.
        /// </summary>
        public int weight;
        /// <summary>
        /// Prize category, cast to BuyDiamondWindow.Category. For the price row it selects the
        /// currency.
        /// </summary>
        public int e_cat;
        /// <summary>
        /// Item id. For cds rows it is a 1-based index into SaveData.collectionNumList, and for cat
        /// rows it is compared with tbl_user_catList item_id.
        /// </summary>
        public int e_id;
        /// <summary>
        /// Amount shown as "x" plus the value when greater than 0, and sent as the item volume.
        /// </summary>
        public int e_vol;
    }

    /// <summary>
    /// ガシャ景品詳細リスト.
    /// </summary>
    [Serializable]
    public class Category
    {
        /// <summary>
        /// Copied from the first row of the group. It is not read again in this class.
        /// </summary>
        public int id = 1;
        public int r_id = 1;
        /// <summary>
        /// Sort key for slot order. For a fallback slot it holds the negated piece_id, so it sorts
        /// into the place of the group it replaces.
        /// </summary>
        public int p_id = -1;
        /// <summary>
        /// p_weight, category, itemId, itemNum and rowId are parallel lists indexed by piece, so they must
        /// always be appended together.
        /// </summary>
        public List<int> p_weight = new List<int>();
        /// <summary>
        /// Prize category of each piece. GetItem uses it to decide which of its two calls reports
        /// the win.
        /// </summary>
        public List<BuyDiamondWindow.Category> category = new List<BuyDiamondWindow.Category>();
        public List<int> itemId = new List<int>();
        public List<int> itemNum = new List<int>();
        public List<int> rowId = new List<int>();
        /// <summary>
        /// Weight of the whole slot, taken from the first row that created it. CatStart uses it to
        /// draw the slot, and GetItem uses it for the reported point value.
        /// </summary>
        public float percentage;
    }

    /// <summary>
    /// ルーレット確率リスト.
    /// </summary>
    [Serializable]
    public class LoadRouletteList
    {
        /// <summary>
        /// Shape of the server response that LoadCollectionRouletteSuccess deserializes.
        /// </summary>
        public List<RouletteList> gacca_list = new List<RouletteList>();
    }

    /// <summary>
    /// One entry per wheel slot, sorted by p_id. Update and GetItem index it with targetNo and
    /// pieceListNo.
    /// </summary>
    public List<Category> categoryList = new List<Category>();
    /// <summary>
    /// Spawned slot objects, added in the same order as categoryList, so index i on the board
    /// matches categoryList[i].
    /// </summary>
    public List<RouletteTarget> targetList = new List<RouletteTarget>();
    public CatManager catIconSprite = null;

    public MessageWindow getItemWindow = null;
    public MessageWindow getItemWindowfirst = null;
    public UISprite getItemSprite = null;
    public UISprite getItemSpritefirst = null;
    public UILabel getItemNumLabel = null;
    public UILabel getItemNumLabelfirst = null;

    public BoxCollider startButtonCollider = null;

    public GameObject baloon = null;
    public UILabel baloonLabel = null;

    public RouletteTarget targetBase = null;
    public UISprite finger = null;
    public GameObject board = null;

    /// <summary>
    /// Cleared by CatStart at each spin and set by a successful table load.
    /// </summary>
    public static bool RouletteBonusFlag = false;
    public static string RoulettePrize;

    /// <summary>
    /// Index of the slot currently under the finger. When the board stops, this slot, not prizeNo,
    /// is the one that pays out.
    /// </summary>
    public int targetNo = 0;
    /// <summary>
    /// Slot picked by CatStart's weighted draw. The stopping angle is aimed inside it.
    /// </summary>
    public int prizeNo = 0;
    /// <summary>
    /// Piece chosen within the winning slot by the weighted draw in Update.
    /// </summary>
    public int pieceListNo = 0;
    public float randomPercentage = 0;
    /// <summary>
    /// Degrees the board must turn before slowing down. CatStart sets it from the target angle plus
    /// a 230 degree lead and the current angle.
    /// </summary>
    public float rotPrizeZ = 0;
    /// <summary>
    /// Degrees turned since CatStart. Compared with rotPrizeZ to start braking.
    /// </summary>
    public float rotTotal = 0;
    public float rotSpeed = 20;
    /// <summary>
    /// Speed captured when the spin starts. Update compares rotSpeed with a third of it to switch
    /// the cat to walking.
    /// </summary>
    public float rotSpeedBuff = 20;
    /// <summary>
    /// Amount added to rotSpeed each frame while braking. The rouletteFlag setter recalculates it
    /// as -rotSpeed / rotFrame.
    /// </summary>
    public float minusSpeed = -1f * 0.1f;
    /// <summary>
    /// Frames the braking phase lasts. With rotSpeed 20, the step is -20/300 ≈ -0.067, so the board
    /// stops about 300 frames after braking starts.
    /// </summary>
    public float rotFrame = 300;
    /// <summary>
    /// Ensures the one-time angle correction in Update runs only on the first braking frame.
    /// </summary>
    public bool minusStart = false;

    /// <summary>
    /// Finger rest angle, captured in CreateTarget. ReturnFinger tweens the finger back to it.
    /// </summary>
    public float fingerRotZ = 0;
    public float fingerTime = 0.2f;
    public float fingerMove = 25;

    /// <summary>
    /// Lower bounds for the finger kick. They keep the kick visible when the speed is high and the
    /// divided values become tiny.
    /// </summary>
    public float timeMin = 0.05f;
    public float moveMin = 10;

    /// <summary>
    /// Radius at which slot icons are placed around the board centre.
    /// </summary>
    public float distance = 65;

    /// <summary>
    /// Preset poses used by Change3D for the tilted and flat layouts.
    /// </summary>
    private Vector3 board3DRot = new Vector3(66, 0, 0);
    private Vector3 cat3DPos = new Vector3(0, -62, -1000);
    private Vector3 cat2DPos = new Vector3(0, -145, -1000);
    private Vector3 finger3DPos = new Vector3(-6, 60, 0);
    private Vector3 finger2DPos = new Vector3(-6, 220, 0);
    private Vector3 baloon3DPos = new Vector3(0, -155, 0);
    private Vector3 baloon2DPos = new Vector3(0, -250, 0);

    public bool RouletteFlag = false;
    /// <summary>
    /// Setting true re-derives the braking step from the current rotSpeed, so callers must assign
    /// rotSpeed before raising the flag.
    /// </summary>
    public bool rouletteFlag
    {
        get
        {
            return RouletteFlag;
        }

        set
        {
            RouletteFlag = value;
            if (value == true)
            {
                // Example: rotSpeed 20 and rotFrame 300 give minusSpeed ≈ -0.0667 degrees per
                // frame.
                minusSpeed = -1f * rotSpeed / rotFrame;
                rotSpeedBuff = rotSpeed;
            }
        }
    }

    public NormalTweetButton tweetButton = null;

    public UILabel priceLabel = null;
    public BuyDiamondButton collectionRouletteButton = null;

    public UILabel coinNum = null;

    /// <summary>
    /// Set by FallTweenEnd once every drop tween has finished, and cleared when a spin stops.
    /// Together with rouletteFlag it gates the start button.
    /// </summary>
    public bool rouletteOkFlag = false;

    /// <summary>
    /// While true, CreateTarget skips rebuilding the slots and only replays the drop animation.
    /// </summary>
    public bool createFlag = false;

    /// <summary>
    /// Builds the tweet text, starts the asynchronous table load, then reads the price from
    /// whatever table is current at that moment.
    /// </summary>
    private void Start()
    {
        tweetButton.text = LocalizationCustom.Get("329", LocalizationCustom.LocalizeType.Normal);
        if (!string.IsNullOrEmpty(Global.tweetURL_android))
        {
            tweetButton.text += "\n\nAndroid\n" + Global.tweetURL_android;
        }
        if (!string.IsNullOrEmpty(Global.tweetURL_ios))
        {
            tweetButton.text += "\n\niOS\n" + Global.tweetURL_ios;
        }
        tweetButton.text += "\n\n#catroom_game";

        // 猫が出ない場合は、猫アイコンも出ない.
        if (!MainManager.instance.catFlag && catIconSprite != null)
        {
            catIconSprite.gameObject.SetActive(false);
        }

        // The request completes later, so the loop below still reads the table as it was before
        // the response.
        LoadCollectionRoulette();

        // 抽選価格UPDATE.
        for (int i = 0; i < roulette_list.Count; i++)
        {
            if (roulette_list[i] == null)
            {
                continue;
            }

            // The price row carries the price in weight and the currency in e_cat. The first
            // Update rewrites this label with an "x" prefix through UpdateGachaPrice.
            if (roulette_list[i].piece_id == 0)
            {
                RoulettePrice = roulette_list[i].weight;
                PayItem = roulette_list[i].e_cat;
                priceLabel.text = RoulettePrice.ToString();
                break;
            }
        }
    }

    /// <summary>
    /// Refreshes the UI every frame. While spinning, it turns the board, finds the slot under the
    /// finger, brakes after rotPrizeZ, and on stop picks a piece and shows the prize.
    /// </summary>
    private void Update()
    {
        if (startButtonCollider != null)
        {
            // The start button can be pressed only after the drop animation has finished and while
            // no spin is running.
            startButtonCollider.enabled = !rouletteFlag && rouletteOkFlag;
        }

        baloonLabel.text = LocalizationCustom.Get("330", LocalizationCustom.LocalizeType.Normal);

        rouletteButtonLabel.text = LocalizationCustom.Get("331", LocalizationCustom.LocalizeType.Normal);
        loginWindow.text = LocalizationCustom.Get("332", LocalizationCustom.LocalizeType.Normal);

        UpdateGachaPrice();

        if (coinNum != null)
        {
            coinNum.text = SaveData.instance.data.coinNum.ToString();
        }

        // ルーレット回転.
        if (!rouletteFlag)
        {
            return;
        }

        // Vector3.back turns the board clockwise by rotSpeed degrees per frame.
        board.transform.localEulerAngles += Vector3.back * rotSpeed;

        rotTotal += rotSpeed;

        int roundValue = 1;
        // Truncates to one decimal, e.g. 123.47 becomes 123.4. A result of 0 is treated as 360, so
        // rotTarget below becomes 0 instead of 1.
        double rot = ToRoundDown(board.transform.localEulerAngles.z, roundValue);
        if (rot == 0)
        {
            rot = 360;
        }

        float totalMin = 0;
        float totalMax = 0;
        // Converts the angle into the fraction of the circle under the finger. Example: z = 270
        // gives 1 - 0.75 = 0.25.
        double rotTarget = 1 - (rot / 360f);

        // 1 / slot count, so cumulative widths reach 1 when the flag is on.
        float equalPercentage = GetEqualPercentage(1);

        int oldTarget = targetNo;

        // Walks the slots as cumulative intervals [totalMin, totalMax]. The matching slot is
        // enlarged 1.5x and every other slot is reset to the base scale.
        for (int i = 0; i < categoryList.Count; i++)
        {
            if (categoryList[i] == null)
            {
                continue;
            }

            totalMin = totalMax;

            if (DispPercentageEqualFlag)
            {
                totalMax += equalPercentage;
            }
            else
            {
                totalMax += categoryList[i].percentage / 100;
            }
            // The last slot always ends at 1, so rounding in the widths cannot leave a gap at the
            // end of the circle.
            if (i == categoryList.Count - 1)
            {
                totalMax = 1;
            }

            // Both ends are inclusive. A value exactly on a boundary matches both neighbours, and
            // the later slot ends up as targetNo.
            if (rotTarget >= totalMin && rotTarget <= totalMax)
            {
                targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale * 1.5f;
                targetNo = i;
                continue;
            }

            targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
        }

        // rotTotal has reached the target distance, so braking starts and continues every frame
        // until rotSpeed drops to 0 or below.
        if (rotTotal >= rotPrizeZ)
        {
            if (!minusStart)
            {
                minusStart = true;
                // On the first braking frame the board turns one extra step of rotSpeed minus the
                // overshoot past rotPrizeZ.
                board.transform.localEulerAngles += Vector3.back * (rotSpeed - (rotTotal - rotPrizeZ));
            }
            rotSpeed += minusSpeed;
        }

        // Stopped. This ends the spin, blocks the start button until the next drop animation, and
        // snaps the board to the truncated angle that decided targetNo.
        if (rotSpeed <= 0)
        {
            rouletteFlag = false;
            rouletteOkFlag = false;
            this.rot = board.transform.localEulerAngles;
            this.rot.z = (float)rot;
            board.transform.localEulerAngles = this.rot;

            if (catIconSprite != null)
            {
                catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
            }

            // Sums the piece weights of the winning slot for the draw below.
            int total = 0;
            for (int i = 0; i < categoryList[targetNo].p_weight.Count; i++)
            {
                total += (int)categoryList[targetNo].p_weight[i];
            }

            pieceListNo = 0;

            // Sequential weighted draw. Example: weights 30,25,15,10 give total 80. Piece 0 wins
            // when Range(0,80) < 30, with probability 30/80. Otherwise total becomes 50 and piece
            // 1 wins with 25/50 of the remaining 50/80, which is 25/80 overall. If no piece
            // passes, pieceListNo stays 0.
            for (int i = 0; i < categoryList[targetNo].p_weight.Count; i++)
            {
                if (categoryList[targetNo].p_weight[i] > UnityEngine.Random.Range(0, total))
                {
                    pieceListNo = i;
                    break;
                }
                total -= (int)categoryList[targetNo].p_weight[i];
            }

            EnterItem();
        }
        else
        {
            if (catIconSprite != null && catIconSprite.motionType == CatManager.MotionType.Run)
            {
                // The cat switches from running to walking once the speed falls to a third of the
                // starting speed.
                if (rotSpeed <= rotSpeedBuff / 3f)
                {
                    catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
                    catIconSprite.SetDirection(1);
                }
            }
        }

        // When the pointer crosses into a new slot, the finger kicks and then springs back through
        // ReturnFinger.
        if (targetNo != oldTarget)
        {
            // Kick size and duration shrink as speed grows, and the speed is clamped to at least
            // 1. Example: at speed 20, 25/20 = 1.25 degrees is raised to moveMin 10, and 0.2/20 =
            // 0.01 s is raised to timeMin 0.05.
            float pinRot = rotSpeed < 1f ? 1f : rotSpeed;
            float fingerM = fingerMove / pinRot;
            float fingerT = fingerTime / pinRot;

            // 一定値以下にならない.
            if (fingerT < timeMin)
            {
                fingerT = timeMin;
            }
            if (fingerM < moveMin)
            {
                fingerM = moveMin;
            }

            iTween.RotateTo(finger.gameObject, iTween.Hash(
                "z", fingerRotZ + fingerM,
                "islocal", true, "time", fingerT, "easetype", iTween.EaseType.easeOutBack,
                "oncompletetarget", gameObject, "oncomplete", "ReturnFinger"
                ));
        }
    }

    /// <summary>
    /// Returns defaultValue split evenly across the slots when equal display is on and there are
    /// slots. Otherwise it returns defaultValue unchanged. Callers pass 1 for fractions or 100 for
    /// percentages.
    /// </summary>
    private float GetEqualPercentage(float defaultValue)
    {
        float percentage = defaultValue;
        if (DispPercentageEqualFlag && categoryList != null && categoryList.Count > 0)
        {
            percentage = percentage / categoryList.Count;
        }

        return percentage;
    }

    /// <summary>
    /// oncomplete target of the finger kick in Update. It uses the same speed-scaled, floored
    /// duration to rotate back to fingerRotZ.
    /// </summary>
    private void ReturnFinger()
    {
        float pinRot = rotSpeed < 1f ? 1f : rotSpeed;
        float fingerT = fingerTime / pinRot;

        // 一定値以下にならない.
        if (fingerT < timeMin)
        {
            fingerT = timeMin;
        }

        iTween.RotateTo(finger.gameObject, iTween.Hash(
            "z", fingerRotZ,
            "islocal", true,
            "time", fingerT,
            "easetype", iTween.EaseType.easeOutBack
            ));
    }

    /// <summary>
    /// 値変更通知.
    /// </summary>
    private void OnValidate()
    {
        // Assigning true again reruns the setter, so inspector edits to rotSpeed or rotFrame
        // during a spin recompute the braking step.
        if (rouletteFlag && rotSpeed > 0)
        {
            rouletteFlag = true;
        }
    }

    /// <summary>
    /// Called with false from EnterItem and with true from EndFinish. It reports the prize only
    /// when the flag matches the category range check, so each category goes out in one of the two
    /// calls.
    /// </summary>
    private void GetItem(bool sceneLoadFlag)
    {
        // True for categories whose enum values lie from collection to comic inclusive. These are
        // reported from EndFinish, and the rest are reported straight after the stop.
        bool dfFlag = (int)categoryList[targetNo].category[pieceListNo] >= (int)BuyDiamondWindow.Category.collection &&
            (int)categoryList[targetNo].category[pieceListNo] <= (int)BuyDiamondWindow.Category.comic;
        if (sceneLoadFlag != dfFlag)
        {
            return;
        }

        // チーズ余裕チェック.
        int suggestion = BuyDiamondWindow.GetItem(categoryList[targetNo].category[pieceListNo], categoryList[targetNo].itemId[pieceListNo], categoryList[targetNo].itemNum[pieceListNo], 0, true);

        // Sum of all slot percentages, used as the denominator for the point value.
        float totalPercentage = 0;
        for (int i = 0; i < categoryList.Count; i++)
        {
            totalPercentage += (int)categoryList[i].percentage;
        }

        float totalP = 0;
        for (int i = 0; i < categoryList[targetNo].p_weight.Count; i++)
        {
            totalP += categoryList[targetNo].p_weight[i];
        }

        // The slot's share of the total times the piece's share of the slot, scaled by 1000.
        // Example: slot 5 of 100 and piece 30 of 80 give 0.05 × 0.375 × 1000 = 18.75, sent as 18.
        float Gacca_point = 0;
        if (totalP <= 0)
        {
            // Slots with only -1 weights fall back to the slot share alone. Example: 45 of 100
            // gives 450.
            Gacca_point = categoryList[targetNo].percentage / totalPercentage * 1000;
        }
        else
        {
            Gacca_point = categoryList[targetNo].percentage / totalPercentage * (categoryList[targetNo].p_weight[pieceListNo] / totalP) * 1000;
        }

        // The reported id is the table row id of the chosen piece.
        BuyDiamondWindow.SendUserItemsData((int)categoryList[targetNo].category[pieceListNo] /*category*/,
            (int)5 /*app_type*/,
            categoryList[targetNo].itemId[pieceListNo] /*Item_id*/,
            categoryList[targetNo].itemNum[pieceListNo] /*Item_volume*/,
            suggestion,
            PayItem,
            categoryList[targetNo].rowId[pieceListNo],
            (int)Gacca_point, RoulettePrice);
    }

    /// <summary>
    /// Truncates toward zero at iDigits decimals. Example: (123.456, 1) gives 123.4, and (-1.25, 1)
    /// gives -1.2.
    /// </summary>
    public static double ToRoundDown(double dValue, int iDigits)
    {
        double dCoef = System.Math.Pow(10, iDigits);

        return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                            System.Math.Ceiling(dValue * dCoef) / dCoef;
    }

    /// <summary>
    /// Squashes the panel vertically over 0.5 s, then calls EndFinish.
    /// </summary>
    private void EndAnime()
    {
        iTween.ScaleTo(activeFalseObject, iTween.Hash(
            "y", 0,
            "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack,
            "oncompletetarget", gameObject, "oncomplete", "EndFinish"
            ));
    }

    /// <summary>
    /// Hides the panel and filter, then sends the deferred report for categories from collection to
    /// comic.
    /// </summary>
    private void EndFinish()
    {
        activeFalseObject.SetActive(false);
        fillterPanelObject.SetActive(false);
        GetItem(true);
    }

    /// <summary>
    /// Rebuilds the slots for wheel rouletteNum unless createFlag is set, then drops the items,
    /// board, finger and cat into place. The start button unlocks once every drop tween has
    /// finished.
    /// </summary>
    public void CreateTarget(int rouletteNum)
    {
        if (!createFlag)
        {
            RouletteTarget obj = null;
            targetBase.gameObject.SetActive(true);

            // Reset only on rebuild. FallTween below increments it once for each tween it starts.
            fallCount = 0;

            // Captures the finger's current angle as its rest angle for ReturnFinger.
            fingerRotZ = finger.transform.localEulerAngles.z;

            for (int i = 0; i < targetList.Count; i++)
            {
                Destroy(targetList[i].gameObject);
            }

            targetList.Clear();

            if (roulette_list != null && roulette_list.Count > 0)
            {
                categoryList.Clear();
                Category category = null;
                int target = -1;

                // Owned-collection filtering is applied only when the save data and its collection
                // list exist.
                bool selectBase = SaveData.instance != null && SaveData.instance.collectionNumList != null;

                for (int i = 0; i < roulette_list.Count; i++)
                {
                    if (roulette_list[i] == null)
                    {
                        continue;
                    }

                    // ルーレットの種類が違う場合.
                    if (rouletteNum != roulette_list[i].gacca_id)
                    {
                        continue;
                    }

                    // 中身がないものはリストに入れない、抽選価格はリストに入れない.
                    if (roulette_list[i].piece_id == 0)
                    {
                        continue;
                    }

                    // -1はリストに入れない.
                    if (roulette_list[i].piece_id < 0)
                    {
                        continue;
                    }

                    // Skips cds prizes the player already has, meaning the 1-based e_id slot in
                    // collectionNumList is above 0. Out-of-range ids are kept.
                    if (selectBase && roulette_list[i].e_cat == (int)BuyDiamondWindow.Category.cds && (roulette_list[i].e_id - 1) >= 0 && SaveData.instance.collectionNumList.Count > (roulette_list[i].e_id - 1) && SaveData.instance.collectionNumList[(roulette_list[i].e_id - 1)] > 0)
                    {
                        continue;
                    }

                    // Skips cat prizes already present in the player's cat list.
                    if (roulette_list[i].e_cat == (int)BuyDiamondWindow.Category.cat)
                    {
                        bool isCat = false;
                        for (int j = 0; j < SaveData.instance.tbl_user_catList.Count; j++)
                        {
                            if (SaveData.instance.tbl_user_catList[j] == null)
                            {
                                continue;
                            }

                            if (SaveData.instance.tbl_user_catList[j].item_id == roulette_list[i].e_id)
                            {
                                isCat = true;
                                break;
                            }
                        }

                        if (isCat)
                        {
                            continue;
                        }
                    }

                    category = new Category();

                    target = -1;
                    // Looks for an existing slot with this piece_id so that rows sharing it become
                    // pieces of one slot.
                    for (int piece = 0; piece < categoryList.Count; piece++)
                    {
                        if (categoryList[piece] == null)
                        {
                            continue;
                        }

                        if (roulette_list[i].piece_id == categoryList[piece].p_id)
                        {
                            target = piece;
                            break;
                        }
                    }

                    // The first row of a group creates the slot and fixes its id, percentage and
                    // p_id. Later rows only append to the five parallel piece lists.
                    if (target == -1)
                    {
                        category.id = roulette_list[i].id;
                        category.r_id = roulette_list[i].gacca_id;
                        category.p_id = roulette_list[i].piece_id;
                        category.p_weight.Add(roulette_list[i].piece_weight);
                        category.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
                        category.itemId.Add(roulette_list[i].e_id);
                        category.itemNum.Add(roulette_list[i].e_vol);
                        category.rowId.Add(roulette_list[i].id);
                        category.percentage = roulette_list[i].weight;
                        categoryList.Add(category);
                    }
                    else
                    {
                        categoryList[target].p_weight.Add(roulette_list[i].piece_weight);
                        categoryList[target].category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
                        categoryList[target].itemId.Add(roulette_list[i].e_id);
                        categoryList[target].itemNum.Add(roulette_list[i].e_vol);
                        categoryList[target].rowId.Add(roulette_list[i].id);
                    }
                }
            }

            // Second pass for negative piece_id rows. A slot is added only when no slot with the
            // matching positive p_id exists, meaning all of that group's rows were filtered out
            // above.
            for (int i = 0; i < roulette_list.Count; i++)
            {
                if (roulette_list[i] == null)
                {
                    continue;
                }

                if (roulette_list[i].piece_id < 0 && rouletteNum == roulette_list[i].gacca_id)
                {
                    bool isCheck = false;
                    for (int j = 0; j < categoryList.Count; j++)
                    {
                        if (categoryList[j] == null)
                        {
                            continue;
                        }

                        if (-categoryList[j].p_id == roulette_list[i].piece_id)
                        {
                            isCheck = true;
                            break;
                        }
                    }

                    if (isCheck == false)
                    {
                        Category countB = new Category();
                        countB.id = roulette_list[i].id;
                        countB.r_id = roulette_list[i].gacca_id;
                        // Stored as positive so the fallback sorts into the same position as the
                        // group it replaces.
                        countB.p_id = roulette_list[i].piece_id * -1;
                        countB.p_weight.Add(roulette_list[i].piece_weight);
                        countB.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
                        countB.itemId.Add(roulette_list[i].e_id);
                        countB.itemNum.Add(roulette_list[i].e_vol);
                        countB.rowId.Add(roulette_list[i].id);
                        countB.percentage = roulette_list[i].weight;
                        categoryList.Add(countB);
                    }
                }
            }

            // Orders slots by p_id ascending, which sets their order around the wheel.
            categoryList.Sort((Category cat1, Category cat2) =>
            {
                return cat1.p_id - cat2.p_id;
            });

            // ルーレット配置.
            float min = 0;
            // Running start and end of each slot as a fraction of the circle, computed the same
            // way as the hit test in Update.
            float max = 0;

            float equalPercentage = GetEqualPercentage(1);
            double rad = 0;

            for (int i = 0; i < categoryList.Count; i++)
            {
                if (categoryList[i] == null)
                {
                    continue;
                }

                // Each slot is a copy of targetBase under the same parent, with the same
                // transform.
                obj = Instantiate(targetBase) as RouletteTarget;
                obj.transform.parent = targetBase.transform.parent;
                obj.transform.localPosition = targetBase.transform.localPosition;
                obj.transform.localScale = targetBase.transform.localScale;
                obj.transform.localEulerAngles = targetBase.transform.localEulerAngles;

                min = max;

                if (DispPercentageEqualFlag)
                {
                    max += equalPercentage;
                }
                else
                {
                    max += categoryList[i].percentage / 100;
                }

                if (i == categoryList.Count - 1)
                {
                    max = 1;
                }

                BuyDiamondWindow.SetSpriteName(obj.itemSprite, categoryList[i].category[0], categoryList[i].itemId[0], true);
                // Each frame sprite is filled up to the cumulative end of its slot, and later
                // slots sit at lower depth. Earlier slots therefore cover the start of later
                // fills, leaving only each slot's own wedge visible.
                obj.frameSprite.depth = (targetBase.frameSprite.depth - i) - 1;

                obj.frameSprite.fillAmount = max;
                // Odd slots are recoloured white so neighbouring wedges alternate.
                if (i % 2 == 1)
                {
                    obj.frameSprite.color = new Color(1, 1, 1);
                }

                // Icon and count come from the slot's first piece.
                obj.itemNum.text = categoryList[i].itemNum[0] > 0 ? "x" + categoryList[i].itemNum[0].ToString() : string.Empty;

                // Angle of the slot's midpoint in radians, offset by 90 degrees. Example: min 0
                // and max 0.5 give 360 × 0.25 + 90 = 180 degrees, so the icon sits at (-65, 0).
                rad = (Math.PI * (360 * (min + (max - min) / 2) + 90)) / 180;
                pos.x = (float)Math.Cos(rad) * distance;
                pos.y = (float)Math.Sin(rad) * distance;
                pos.z = 0;

                obj.itemObject.gameObject.transform.localPosition = pos;
                obj.gameObject.SetActive(true);

                targetList.Add(obj);
            }

            targetBase.gameObject.SetActive(false);
        }

        // Item icons and counts drop in one after another, each FallDelay later than the one
        // before.
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == null)
            {
                continue;
            }

            FallTween(targetList[i].itemSprite.gameObject, (i + 1) * FallDelay, iTween.EaseType.easeOutBounce);
            FallTween(targetList[i].itemNum.gameObject, (i + 1) * FallDelay, iTween.EaseType.easeOutBounce);
        }

        FallTween(board.gameObject, 0, iTween.EaseType.easeOutBack);
        FallTween(finger.gameObject, 0, iTween.EaseType.easeOutBack);

        if (catIconSprite != null)
        {
            FallTween(catIconSprite.transform.parent.gameObject, 0, iTween.EaseType.easeOutBack);

            // ここでネコの状態を更新する感じで.
            catIconSprite.ChangeCatCage();
            // Resets the cat to its default scale and sleeping pose before the next spin.
            catIconSprite.SetDefaultScale();
            catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
        }

        // Clears any highlight scale left over from a previous spin.
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == null)
            {
                continue;
            }

            targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
        }
    }

    /// <summary>
    /// Scratch vectors reused by CreateTarget, FallTween and Update to avoid new allocations.
    /// </summary>
    private Vector3 pos;
    private Vector3 rot;

    private int fallCount = 0;

    /// <summary>
    /// Drop tween settings: duration in seconds, starting local y, and per-item stagger in seconds.
    /// </summary>
    private const float FallTime = 2f;
    private const float FallTop = 400f;
    private const float FallDelay = 0.1f;

    /// <summary>
    /// Moves target up to y = FallTop, then tweens it back to its original y. Each call counts one
    /// pending tween that FallTweenEnd later releases.
    /// </summary>
    private void FallTween(GameObject target, float delay, iTween.EaseType easeType)
    {
        fallCount++;
        float pos = target.transform.localPosition.y;
        this.pos = target.transform.localPosition;
        this.pos.y = FallTop;
        target.transform.localPosition = this.pos;

        iTween.MoveTo(target, iTween.Hash(
            "y", pos,
            "islocal", true, "time", FallTime, "delay", delay, "easetype", easeType,
            "oncompletetarget", gameObject, "oncomplete", "FallTweenEnd"
            ));
    }

    /// <summary>
    /// When the last pending drop finishes, the wheel becomes ready to spin.
    /// </summary>
    private void FallTweenEnd()
    {
        fallCount--;

        if (fallCount <= 0)
        {
            rouletteOkFlag = true;
        }
    }

    /// <summary>
    /// Starts a spin. It draws the prize slot by percentage and aims the stopping angle inside it.
    /// </summary>
    private void CatStart()
    {
        if (catIconSprite != null)
        {
            catIconSprite.ChangeMotion(CatManager.MotionType.Run);
            catIconSprite.SetDirection(1);
        }

        // rotSpeed must be set before rouletteFlag, because the setter derives minusSpeed from it.
        rotSpeed = 20;
        rouletteFlag = true;
        RouletteBonusFlag = false;

        // Uniform draw in [0, 100) compared against cumulative slot percentages.
        randomPercentage = UnityEngine.Random.value * 100;

        float totalMax = 0;
        float equalPercentage = GetEqualPercentage(100);

        for (int i = 0; i < categoryList.Count; i++)
        {
            if (categoryList[i] == null)
            {
                continue;
            }

            // Cumulative percentage. The last slot is forced to 100 so a draw always lands in some
            // slot.
            totalMax += categoryList[i].percentage;

            if (i == categoryList.Count - 1)
            {
                totalMax = 100;
            }

            if (randomPercentage < totalMax)
            {
                if (DispPercentageEqualFlag)
                {
                    // Aims at a random point inside slot i's equal-width wedge. Example: 5 slots
                    // give 20 each, so i = 2 with a random 0.5 gives (40 + 10) × 3.6 = 180
                    // degrees.
                    rotPrizeZ = ((i * equalPercentage) + (UnityEngine.Random.value * equalPercentage)) * 3.6f;
                }
                else
                {
                    // With proportional widths the drawn percentage maps straight to degrees.
                    rotPrizeZ = (randomPercentage) * 3.6f;
                }
                prizeNo = i;
                break;
            }
        }
        // Adds a 230 degree lead and the current angle, so rotTotal in Update is measured from
        // where the board is now.
        rotPrizeZ += 230 + board.transform.localEulerAngles.z;
        rotTotal = 0;
        minusStart = false;
    }

    /// <summary>
    /// Static, so the chosen layout carries over to every instance. It starts true, and the first
    /// Change3D switches to flat.
    /// </summary>
    private static bool board3DFlag = true;

    /// <summary>
    /// Toggles between the tilted and flat poses for board, finger, balloon and cat.
    /// </summary>
    private void Change3D()
    {
        board3DFlag = !board3DFlag;
        if (board3DFlag)
        {
            board.transform.eulerAngles = board3DRot;
            finger.transform.localPosition = finger3DPos;
            baloon.transform.localPosition = baloon3DPos;
            if (catIconSprite != null)
            {
                catIconSprite.transform.parent.transform.localPosition = cat3DPos;
            }
        }
        else
        {
            board.transform.eulerAngles = Vector3.zero;
            finger.transform.localPosition = finger2DPos;
            baloon.transform.localPosition = baloon2DPos;
            if (catIconSprite != null)
            {
                catIconSprite.transform.parent.transform.localPosition = cat2DPos;
            }
        }
    }

    /// <summary>
    /// Opens the wheel panel, resets the board angle and builds wheel 1.
    /// </summary>
    private void TouchStart()
    {
        activeFalseObject.SetActive(true);

        activeFalseObject.transform.localScale = Vector3.one;

        fillterPanelObject.SetActive(true);

        board.transform.eulerAngles = Vector3.zero;

        CreateTarget(1);
    }

    public GameObject activeFalseObject = null;
    public GameObject fillterPanelObject = null;
    public GameObject rouletteButtonObject = null;
    public UILabel rouletteButtonLabel = null;
    public MessageWindow loginWindow = null;

    private static bool UnityAdsOK = false;

    /// <summary>
    /// Marks the ad as completed, opens wheel 1 and closes the login window.
    /// </summary>
    private void UnityAdsResult()
    {
        UnityAdsOK = true;

        TouchStart();
        loginWindow.openFlag = false;
    }

    /// <summary>
    /// ツイート成功.
    /// </summary>
    private void TwitterSuccsess()
    {
        // Same panel setup as TouchStart, but it forces a rebuild and opens wheel 2.
        activeFalseObject.SetActive(true);

        activeFalseObject.transform.localScale = Vector3.one;

        fillterPanelObject.SetActive(true);

        board.transform.eulerAngles = Vector3.zero;

        createFlag = false;

        getItemWindowfirst.Close();

        CreateTarget(2);
    }

    /// <summary>
    /// Shows the won piece's icon and count, then sends the immediate half of the report.
    /// </summary>
    private void EnterItem()
    {
        // 項目
        BuyDiamondWindow.SetSpriteName(getItemSprite, categoryList[targetNo].category[pieceListNo], categoryList[targetNo].itemId[pieceListNo], false);

        // The count is hidden when the amount is 0 or less.
        getItemNumLabel.text = categoryList[targetNo].itemNum[pieceListNo] > 0 ? "x" + categoryList[targetNo].itemNum[pieceListNo] : string.Empty;

        getItemWindow.openFlag = true;
        GetItem(false);

    }

    public GameObject gachaLock = null;

    /// <summary>
    /// Static price and currency, updated from the price row of the current table.
    /// </summary>
    public static int RoulettePrice = DefaultRoulettePrice;
    public static int PayItem = (int)BuyDiamondWindow.Category.item;
    private const int DefaultRoulettePrice = 300;

    public UISprite payItemSprite = null;

    /// <summary>
    /// Built-in table used until a server list replaces it. Row piece_id 0 is the price row,
    /// positive piece_ids form slots, and negative ones are fallbacks for the matching slot.
    /// </summary>
    public static List<RouletteList> roulette_list = new List<RouletteList>()
    {
        new RouletteList() { id = 0, gacca_id = 1, weight = DefaultRoulettePrice, piece_id = 0, piece_weight = -1, name = "ガチャ価格", e_cat = (int)BuyDiamondWindow.Category.item, e_id = -1, e_vol = -1 },
        new RouletteList() { id = 1, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 30, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 5, e_vol = 0 },
        new RouletteList() { id = 2, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 25, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 6, e_vol = 0 },
        new RouletteList() { id = 3, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 15, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 7, e_vol = 0 },
        new RouletteList() { id = 4, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 8, e_vol = 0 },
        new RouletteList() { id = 5, gacca_id = 1, weight = 45, piece_id = 2, piece_weight = -1, name = "コイン", e_cat = (int)BuyDiamondWindow.Category.item, e_id = -1, e_vol = 150 },

        new RouletteList() { id = 6, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 15, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 15, e_vol = 0 },
        new RouletteList() { id = 7, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 16, e_vol = 0 },
        new RouletteList() { id = 8, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 17, e_vol = 0 },
        new RouletteList() { id = 9, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 18, e_vol = 0 },
        new RouletteList() { id = 10, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 35, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 14, e_vol = 0 },
        new RouletteList() { id = 11, gacca_id = 1, weight = 15, piece_id = 4, piece_weight = -1, name = "コイン", e_cat = (int)BuyDiamondWindow.Category.item, e_id = -1, e_vol = 300 },

        new RouletteList() { id = 12, gacca_id = 1, weight = 1, piece_id = 5, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 19, e_vol = 0 },
        new RouletteList() { id = 13, gacca_id = 1, weight = 20, piece_id = 6, piece_weight = -1, name = "ハート", e_cat = (int)BuyDiamondWindow.Category.heart, e_id = -1, e_vol = 3 },

        new RouletteList() { id = 14, gacca_id = 1, weight = 1, piece_id = 7, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 20, e_vol = 0 },

        new RouletteList() { id = 15, gacca_id = 1, weight = 8, piece_id = 8, piece_weight = -1, name = "チーズ", e_cat = (int)BuyDiamondWindow.Category.item2, e_id = -1, e_vol = 1 },

        new RouletteList() { id = 16, gacca_id = 1, weight = 5, piece_id = -1, piece_weight = -1, name = "チーズ", e_cat = (int)BuyDiamondWindow.Category.item2, e_id = -1, e_vol = 1 },
        new RouletteList() { id = 17, gacca_id = 1, weight = 5, piece_id = -3, piece_weight = -1, name = "チーズ", e_cat = (int)BuyDiamondWindow.Category.item2, e_id = -1, e_vol = 1 },
        new RouletteList() { id = 18, gacca_id = 1, weight = 1, piece_id = -5, piece_weight = -1, name = "チーズ", e_cat = (int)BuyDiamondWindow.Category.item2, e_id = -1, e_vol = 2 },
        new RouletteList() { id = 19, gacca_id = 1, weight = 1, piece_id = -7, piece_weight = -1, name = "チーズ", e_cat = (int)BuyDiamondWindow.Category.item2, e_id = -1, e_vol = 2 },

        new RouletteList() { id = 20, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 21, e_vol = 0 },
        new RouletteList() { id = 21, gacca_id = 1, weight = 5, piece_id = 1, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 22, e_vol = 0 },
        new RouletteList() { id = 22, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 23, e_vol = 0 },
        new RouletteList() { id = 23, gacca_id = 1, weight = 5, piece_id = 3, piece_weight = 10, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 24, e_vol = 0 },
        new RouletteList() { id = 24, gacca_id = 1, weight = 1, piece_id = 5, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 25, e_vol = 0 },
        new RouletteList() { id = 25, gacca_id = 1, weight = 1, piece_id = 5, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 26, e_vol = 0 },
        new RouletteList() { id = 26, gacca_id = 1, weight = 1, piece_id = 5, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 27, e_vol = 0 },
        new RouletteList() { id = 27, gacca_id = 1, weight = 1, piece_id = 5, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 28, e_vol = 0 },
        new RouletteList() { id = 28, gacca_id = 1, weight = 1, piece_id = 7, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 29, e_vol = 0 },
        new RouletteList() { id = 29, gacca_id = 1, weight = 1, piece_id = 7, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 30, e_vol = 0 },
        new RouletteList() { id = 30, gacca_id = 1, weight = 1, piece_id = 7, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 31, e_vol = 0 },
        new RouletteList() { id = 31, gacca_id = 1, weight = 1, piece_id = 7, piece_weight = 20, name = "コレクション", e_cat = (int)BuyDiamondWindow.Category.cds, e_id = 32, e_vol = 0 },
    };

    private LoadRouletteList loadRouletteList;

    /// <summary>
    /// Requests the wheel table for this device. The result arrives through
    /// LoadCollectionRouletteSuccess or LoadCollectionRouletteFailure.
    /// </summary>
    private void LoadCollectionRoulette()
    {
        List<string> formData = new List<string>();

        formData.Add("device_id");
        formData.Add(Global.deviceId);

        var op = JsonManager.Create(URL.LoadGaccaList, LoadCollectionRouletteSuccess, LoadCollectionRouletteFailure, null, formData.ToArray());
        op.Start();
    }

    private void LoadCollectionRouletteSuccess(JsonOperation jo)
    {
        // A null response or null list is passed to the failure handler.
        loadRouletteList = jo.GetJson<LoadRouletteList>();

        if (loadRouletteList == null || loadRouletteList.gacca_list == null)
        {
            LoadCollectionRouletteFailure(jo);
            return;
        }

        // An empty list keeps the current table.
        if (loadRouletteList != null && loadRouletteList.gacca_list.Count > 0)
        {
            if (roulette_list != null || roulette_list.Count > 0)
            {
                roulette_list.Clear();
            }

            // Replaces the static table reference. UpdateGachaPrice notices the new reference and
            // reads the price again.
            roulette_list = loadRouletteList.gacca_list;
            RouletteBonusFlag = true;
        }
    }

    /// <summary>
    /// A failed load leaves the current table in place.
    /// </summary>
    private void LoadCollectionRouletteFailure(JsonOperation jo)
    {
    }

    /// <summary>
    /// Does nothing until a price row has been read. Otherwise it writes the price and currency
    /// into the shared buy-button entry and opens the buy window.
    /// </summary>
    private void OpenCollectionRouletteWindow()
    {
        if (!LoadGachaPriceFlag)
        {
            return;
        }

        // 抽選関数に渡す情報
        int openRouletteNum = 19;

        // 抽選価格.
        if (BuyDiamondButton.itemList[openRouletteNum] != null)
        {
            BuyDiamondButton.itemList[openRouletteNum].itemPrice = RoulettePrice;
            // Diamonds when the price row's category is item, otherwise item currency.
            BuyDiamondButton.itemList[openRouletteNum].currency = (PayItem == (int)BuyDiamondWindow.Category.item ? BuyDiamondButton.CurrencyType.diamond : BuyDiamondButton.CurrencyType.item);
            payItemSprite.spriteName = BuyDiamondWindow.SetSpriteName(payItemSprite, (BuyDiamondWindow.Category)PayItem, -1, false);

            collectionRouletteButton.OpenBuyWindow();
        }
    }

    private bool LoadGachaPriceFlag = false;
    private List<RouletteList> priceSourceList = null;

    /// <summary>
    /// Scans for the price row and records which list it came from.
    /// </summary>
    private void UpdateGachaPrice()
    {
        // Runs every frame until a price row is found in the current table. A table loaded after
        // that is read again.
        if (!LoadGachaPriceFlag || priceSourceList != roulette_list)
        {
            for (int i = 0; i < roulette_list.Count; i++)
            {
                if (roulette_list[i] == null)
                {
                    continue;
                }

                if (roulette_list[i].piece_id == 0)
                {
                    RoulettePrice = roulette_list[i].weight;
                    PayItem = roulette_list[i].e_cat;
                    priceLabel.text = "x" + RoulettePrice.ToString();
                    LoadGachaPriceFlag = true;
                    // Keeping the list reference lets a later table replacement trigger a new
                    // scan.
                    priceSourceList = roulette_list;
                    break;
                }
            }
        }
    }
}
