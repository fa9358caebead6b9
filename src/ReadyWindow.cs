/*
 * Drives the screen shown before a stage is played. It shows the main stage with its stars, an
 * optional old slot offering a stage below three stars, and an optional challenge slot for the
 * saved challenge stage, and the player can swap either slot into the main one. A swap writes the
 * chosen stage into the static SameStage and re-runs Start, which reads and clears it. oldReady
 * and challengeReady are true while their slot shows its own stage and false while it has been
 * swapped in. UseItem toggles start items and reserves diamonds in cityHeader.diamondDummy, then
 * Play charges for them, spends a chance point and starts the stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReadyWindow : MonoBehaviour
{
    [SerializeField]
    private List<UISprite> starList = new List<UISprite>();
    [SerializeField]
    private int debugStageNo;
    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private StageModeManager stageModeManager;
    [SerializeField]
    private MessageWindow noLifeWindow;
    [SerializeField]
    private GameObject stageObject;
    [SerializeField]
    private GameObject diamondObject;
    /// <summary>
    /// Stage handed to the next Start call. Start copies it into stageNo and resets it to 0, so a
    /// value written by SetStarAndStageNum, or before this screen reloads, is used once.
    /// </summary>
    public static int SameStage = 0;
    private int stageMax = 0;
    private int stageNo = 0;
    private int star = 0;
    private BuyDiamondButton.ItemType currentItemType = BuyDiamondButton.ItemType.Max;
    [SerializeField]
    private BuyCheckWindow buyCheckWindow;
    [SerializeField]
    private CityHeader cityHeader;
    [SerializeField]
    private UILabel stageNum;
    [SerializeField]
    private StageItem rainbowBlock;
    [SerializeField]
    private StageItem bombBlock;
    [SerializeField]
    private StageItem crossBlock;
    [SerializeField]
    private UILabel itemHelpLabel;
    /// <summary>
    /// Set at the end of the first Start, so the later Start calls made by SetOldStage and
    /// SetChallengeStage skip the first-run slot setup.
    /// </summary>
    private bool initialize = false;
    [SerializeField]
    private UnityAdsButton unityAdsButton;
    [SerializeField]
    private MessageWindow adsInfoWindow;
    [SerializeField]
    private GameObject oldStageObject;
    [SerializeField]
    private UILabel oldStageDes;
    [SerializeField]
    private UILabel oldStageNum;
    [SerializeField]
    private List<UISprite> oldStarList = new List<UISprite>();
    private int oldStageNo = 0;
    private int oldStar = 0;
    /// <summary>
    /// True while the old slot shows its own stage and false while that stage has been swapped into
    /// the main slot; Play passes the negation on as oldStagePlay.
    /// </summary>
    private bool oldReady = false;
    [SerializeField]
    private GameObject oldMoveLeftButton;
    [SerializeField]
    private GameObject oldMoveRightButton;
    /// <summary>
    /// InitOldMove always sets both flags to the same value, and they gate the left and right
    /// arrows.
    /// </summary>
    private bool prevExist = false;
    private bool nextExist = false;
    /// <summary>
    /// Static, so the stage picked with the arrows survives reloads of this screen. It is cleared
    /// when that stage reaches three stars or when neither slot has a stage.
    /// </summary>
    private static int MoveOldStage = 0;
    [SerializeField]
    private GameObject paperTutorial;
    [SerializeField]
    private ResourcesBytesLoader paperResources;
    [SerializeField]
    private List<StageUnlockItem> stageUnlockItemList = new List<StageUnlockItem>();
    private const string readyHelpKey = "Stage.ReadyWindow.Help";
    [SerializeField]
    private GameObject challengeStageObject;
    [SerializeField]
    private UILabel[] challengeStageNums;
    [SerializeField]
    private UILabel challengeTimerLabel;
    [SerializeField]
    private UILabel challengeNewStageNum;
    [SerializeField]
    private List<UISprite> challengeStarList = new List<UISprite>();
    [SerializeField]
    private GameObject challengeSetButton;
    [SerializeField]
    private GameObject challengeReturnButton;
    private int challengeStageNo = 0;
    /// <summary>
    /// Same meaning as oldReady, but for the challenge slot; Play passes its negation on as
    /// challengeStagePlay.
    /// </summary>
    private bool challengeReady = false;
    private int challengeStar = 0;
    private const string challengeTutorialKey = "ReadyManager.ChallengeTutorial";

    private void Start()
    {
        stageMax = WorldManager.GetStageTotal();
        stageNo = SameStage;
        SameStage = 0;

        List<int> stageStars = WorldManager.GetStageStars();

        if (!initialize)
        {
            // On the first run, a stage other than the newest arriving through SameStage means a
            // slot was swapped in. The matching flag is cleared, and both slots fall back to the
            // newest stage.
            if (stageNo > 0 && stageNo != GetNewStage())
            {
                // Matching the saved challenge id marks the challenge slot as swapped; any other
                // stage is treated as belonging to the old slot.
                if (stageNo == SaveData.instance.data.challengeStageId)
                {
                    challengeReady = false;
                    oldReady = true;
                }
                else
                {
                    oldReady = false;
                    challengeReady = true;
                }
                
                challengeStageNo = GetNewStage();
                oldStageNo = GetNewStage();
            }
            else if(MoveOldStage > 0)
            {
                // Restores the arrow-picked old stage, where stageStars[i] belongs to stage i+1.
                // If that stage now has three stars the pick is dropped and a default is chosen
                // later.
                oldReady = true;
                challengeReady = true;

                for (int i = 0, max = stageStars.Count; i < max; i++)
                {
                    if(MoveOldStage == (i+1))
                    {
                        if (stageStars[i] < 3)
                        {
                            oldStageNo = MoveOldStage;
                            oldStar = stageStars[i];
                        }
                        else
                        {
                            MoveOldStage = 0;
                        }
                        break;
                    }
                }
            }
        }
        initialize = true;

        // With no handed-over stage, the main slot shows the newest stage.
        if (stageNo <= 0)
        {
            stageNo = GetNewStage();
        }

        WorldManager.SetStageNumber(stageNo);
        stageNum.text = "Stage:" + stageNo;

        // Stage n's stars sit at index n-1, and a missing entry counts as zero stars.
        if (stageStars != null && stageStars.Count > (stageNo - 1))
        {
            star = stageStars[stageNo - 1];
        }
        else
        {
            star = 0;
        }

        // One sprite per earned star gets result_star_1 and the rest get result_star_2. For
        // example, 2 stars on three sprites sets indexes 0 and 1 to result_star_1 and index 2 to
        // result_star_2; null entries are skipped.
        for (int i = 0, max = starList.Count; i < max; i++)
        {
            if (starList[i] == null) continue;
            if (star > i)
            {
                starList[i].spriteName = "result_star_1";
            }
            else
            {
                starList[i].spriteName = "result_star_2";
            }
        }

        // If neither slot has a stage yet, the arrow pick is discarded and both slots reset to
        // their defaults.
        if (oldStageNo <= 0 && challengeStageNo <= 0)
        {
            MoveOldStage = 0;
            SetDefaultStarAndStageNum();
        }

        // The order matters: the old slot must be settled before InitOldMove compares against it,
        // and InitChallengeStage reads both ready flags as InitOldStage leaves them.
        InitOldStage(stageStars);

        InitOldMove(stageStars);

        InitChallengeStage();

        InitStageUnlockItem();

        CheckCityTutorial();
    }

    /// <summary>
    /// Returns one past WorldManager.GetStageStarsCount(), clamped to stageMax. With a count of 5
    /// and 40 stages it returns 6; with a count of 40 it returns 40.
    /// </summary>
    private int GetNewStage()
    {
        int stageNo = WorldManager.GetStageStarsCount() + 1;
        if (stageNo > stageMax)
        {
            stageNo = stageMax;
        }
        return stageNo;
    }

    /// <summary>
    /// Runs every frame, so the arrows follow the ready flags and the timer label reflects
    /// challengeStageTimer.
    /// </summary>
    private void Update()
    {
        UpdateOldStage();
        UpdateChallengeStage();
    }

    public void Play()
    {
        // Without chance points nothing is charged or started. The ads info opens when
        // lifeVideoTimer has run out; otherwise the no-life window opens.
        if (SaveData.instance.data.chancePoint <= 0)
        {
            float loadTime = SaveData.instance.data.lifeVideoTimer;
            bool movieCost = (loadTime <= 0);
            
            if (movieCost)
            {
                unityAdsButton.OpenInfo();
            }
            else if (noLifeWindow != null)
            {
                noLifeWindow.openFlag = true;
            }
            return;
        }
        
        // A checked item with no stock is paid for now with diamonds, at the price UseItem
        // reserved in diamondDummy.
        if (rainbowBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.rainbowPoint <= 0)
        {
            SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(rainbowBlock.buyButton.itemType);
            rainbowBlock.buyButton.BuySccessItem();
        }
        if (bombBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.bombPoint <= 0)
        {
            SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(bombBlock.buyButton.itemType);
            bombBlock.buyButton.BuySccessItem();
        }
        if (crossBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.crossPoint <= 0)
        {
            SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(crossBlock.buyButton.itemType);
            crossBlock.buyButton.BuySccessItem();
        }
        // Clears the reserved-diamond preview, because the real balance has just been charged.
        cityHeader.diamondDummy = 0;
        cityHeader.diamondDummyNow = 0;
        rainbowBlock.update = false;
        bombBlock.update = false;
        crossBlock.update = false;
        stageObject.SetActive(true);
        stageModeManager.Create();
        diamondObject.SetActive(false); 
        messageWindow.openFlag = false;
        
        // Each play spends one chance point. The two flags tell the stage manager whether a
        // swapped-in old or challenge stage is being played.
        SaveData.instance.data.chancePoint -= 1;
        stageModeManager.oldStagePlay = !oldReady;
        stageModeManager.challengeStagePlay = !challengeReady;

        MainManager.instance.videoActiveTrue = true;
    }

    public void ClickMovieClose()
    {
        // Closing the ads info falls back to the no-life window when one is assigned.
        adsInfoWindow.openFlag = false;
        if (noLifeWindow != null)
        {
            noLifeWindow.openFlag = true;
        }
    }

    /// <summary>
    /// While this is Total, clicking a checked item unchecks it. Any other value makes every
    /// accepted click leave the item checked.
    /// </summary>
    public static BlockManager.Type ItemDefaultUseNo = BlockManager.Type.Total;

    public void UseItem(string itemName)
    {
        int nameNo = 0;
        int pointNo = 0;
        StageItem stageItem = null;

        // Finds the enum value whose name equals itemName. Only the three handled values map to a
        // stage item and its saved stock.
        for (int i = 0; i < (int)BlockManager.Type.Total; i++)
        {
            if ((((BlockManager.Type)i).ToString() == itemName))
            {
                nameNo = i;
                break;
            }
        }

        switch ((BlockManager.Type)nameNo)
        {
            case BlockManager.Type.SameColorRelease:
                pointNo = SaveData.instance.data.rainbowPoint;
                stageItem = rainbowBlock;
                break;

            case BlockManager.Type.Bomb:
                pointNo = SaveData.instance.data.bombPoint;
                stageItem = bombBlock;
                break;

            case BlockManager.Type.CrossRelease:
                pointNo = SaveData.instance.data.crossPoint;
                stageItem = crossBlock;
                break;
        }

        // Types other than these three have no stage item and are ignored.
        if (stageItem == null)
        {
            return;
        }
        
        int price = BuyDiamondButton.GetPriceButton(stageItem.buyButton.itemType);
        itemHelpLabel.text = BuyDiamondButton.GetDescriptionTextNonNewLine(stageItem.buyButton.itemType);
        currentItemType = stageItem.buyButton.itemType;

        // A click is accepted when the item is in stock, when diamonds minus those already
        // reserved cover the price, or when the item is already checked so it can be unchecked.
        // For example, 100 diamonds with 60 reserved cannot cover a 50-diamond item, so the buy
        // window opens instead.
        if (pointNo > 0 || SaveData.instance.data.diamondPoint - cityHeader.diamondDummy >= price || stageItem.checkSprite.gameObject.activeSelf)
        {
            // Removing first keeps startCreateBlocks free of duplicates when the item is added
            // back below.
            BlockManager.startCreateBlocks.Remove((BlockManager.Type)nameNo);

            if (stageItem.checkSprite.gameObject.activeSelf && ItemDefaultUseNo == BlockManager.Type.Total)
            {
                stageItem.checkSprite.gameObject.SetActive(false);
            }
            else
            {
                stageItem.checkSprite.gameObject.SetActive(true);
                BlockManager.startCreateBlocks.Add((BlockManager.Type)nameNo);
            }
            
            // Items without stock reserve or release their price in diamondDummy, and Play later
            // charges that amount for real.
            if (pointNo <= 0)
            {
                if (stageItem.checkSprite.gameObject.activeSelf)
                {
                    cityHeader.diamondDummy += price;
                }
                else
                {
                    cityHeader.diamondDummy -= price;
                }
            }
        }
        else
        {
            // When the item can't be afforded, the purchase prompt opens in the item's currency.
            if (buyCheckWindow != null)
            {
                buyCheckWindow.SetCurrencyType(BuyDiamondButton.GetCurrencyType(stageItem.buyButton.itemType));
                buyCheckWindow.messageWindow.openFlag = true;
            }
        }
    }

    public void BackCage()
    {
        SceneManager2.instance.Load("Cage");
    }

    private void InitOldStage(List<int> stageStars , int oldMoveStar = -1)
    {
        // With no old stage yet, the slot takes the first stage below three stars and is marked as
        // showing its own stage.
        if (oldStageNo <= 0)
        {
            oldReady = true;
            for (int i = 0, max = stageStars.Count; i < max; i++)
            {
                if (stageStars[i] < 3)
                {
                    oldStageNo = (i + 1);
                    oldStar = stageStars[i];
                    break;
                }
            }
        }

        // The old slot may not duplicate the main stage, so it moves to the next new stage,
        // clamped to stageMax, and oldReady becomes false.
        if (oldStageNo == stageNo)
        {
            oldStageNo = WorldManager.GetStageStarsCount() + 1;
            if (oldStageNo > stageMax)
            {
                oldStageNo = stageMax;
                oldStar = stageStars[stageMax - 1];
            }
            else
            {
                oldStar = 0;
            }
            oldReady = false;
        }
        else if(oldMoveStar >= 0)
        {
            oldStar = oldMoveStar;
        }

        // Whatever was assigned above, the shown star count is re-read from SaveData stageStars,
        // or set to 0 when oldStageNo is out of range.
        if (oldStageNo > 0 && oldStageNo <= SaveData.instance.data.stageStars.Count)
        {
            oldStar = SaveData.instance.data.stageStars[oldStageNo - 1];
        }
        else
        {
            oldStar = 0;
        }

        for (int i = 0, max = oldStarList.Count; i < max; i++)
        {
            if (oldStarList[i] == null) continue;
            if (oldStar > i)
            {
                oldStarList[i].spriteName = "result_star_1";
            }
            else
            {
                oldStarList[i].spriteName = "result_star_2";
            }
        }

        // The slot is hidden when no stage qualifies, and the description text changes while
        // either slot is swapped in.
        oldStageObject.SetActive((oldStageNo > 0));
        oldStageNum.text = "Stage" + oldStageNo;
        oldStageDes.text = ((oldReady == challengeReady) ? LocalizationCustom.Get("685" , LocalizationCustom.LocalizeType.Normal) : LocalizationCustom.Get("739" , LocalizationCustom.LocalizeType.Normal));
    }

    public void SetOldStage()
    {
        // Toggles the old slot into or out of the main slot. SetStarAndStageNum writes SameStage,
        // and Start then reads it as the main stage.
        oldReady = !oldReady;
        SetStarAndStageNum();
        Start();
    }

    private void SetOldStageInfo()
    {
        // Swaps the old and main stages and their stars. Example: main stage 12 with 0 stars and
        // old stage 3 with 1 star gives SameStage 3, old slot 12, star 1 and oldStar 0.
        SameStage = oldStageNo;
        oldStageNo = stageNo;

        int starSave = star;
        star = oldStar;
        oldStar = starSave;
    }

    private void InitOldMove(List<int> stageStars)
    {
        prevExist = false;
        nextExist = false;
        for (int i = 0, max = stageStars.Count; i < max; i++)
        {
            int stageNo = (i+1);
            
            if(this.stageNo == stageNo)
            {
                continue;
            }

            // Any stage other than the main one that has under three stars and differs from the
            // current old stage enables both arrows, because both arrow searches wrap around.
            if(stageStars[i] < 3)
            {
                if((oldStageNo > stageNo) || (oldStageNo < stageNo))
                {
                    prevExist = true;
                    nextExist = true;
                }
            }
        }
        UpdateOldStage();
    }

    private void UpdateOldStage()
    {
        // Arrows show only while both slots show their own stages.
        oldMoveLeftButton.SetActive((oldReady == challengeReady) && prevExist);
        oldMoveRightButton.SetActive((oldReady == challengeReady) && nextExist);
    }

    public void OldMoveLeft()
    {
        List<int> stageStars = WorldManager.GetStageStars();

        bool flag = false;
        // Walks the stages downward, skipping the main stage. After passing the current old stage,
        // it picks the next lower stage below three stars and saves it in MoveOldStage.
        for (int i = (stageStars.Count - 1); i >= 0; i--)
        {
            int stageNo = (i + 1);
            if (this.stageNo == stageNo)
            {
                continue;
            }

            if(oldStageNo == stageNo)
            {
                flag = true;
            }
            else if(flag)
            {
                if (stageStars[i] < 3)
                {
                    oldStageNo = stageNo;
                    MoveOldStage = stageNo;

                    // Rebuilds the slot and the arrows at once, so the labels update without a
                    // reload.
                    InitOldStage(stageStars , stageStars[i]);
                    InitOldMove(stageStars);
                    return;
                }
            }
        }

        // If there is no lower candidate, it wraps to the highest stage below three stars other
        // than the current one. Example: with stars 3,1,0,2, main stage 4 and old stage 2, stage 1
        // is skipped and the pick wraps to stage 3.
        for (int i = (stageStars.Count - 1); i >= 0; i--)
        {
            int stageNo = (i + 1);
            if (this.stageNo == stageNo)
            {
                continue;
            }

            if (stageStars[i] < 3)
            {
                if(oldStageNo != stageNo)
                {
                    oldStageNo = stageNo;
                    MoveOldStage = stageNo;

                    InitOldStage(stageStars , stageStars[i]);
                    InitOldMove(stageStars);
                    return;
                }
            }
        }
    }

    public void OldMoveRight()
    {
        List<int> stageStars = WorldManager.GetStageStars();

        bool flag = false;
        // Mirror of OldMoveLeft walking upward: after the current old stage, it picks the next
        // higher stage below three stars.
        for (int i = 0,max = stageStars.Count; i < max; i++)
        {
            int stageNo = (i + 1);
            if (this.stageNo == stageNo)
            {
                continue;
            }

            if (oldStageNo == stageNo)
            {
                flag = true;
            }
            else if (flag)
            {
                if (stageStars[i] < 3)
                {
                    oldStageNo = stageNo;
                    MoveOldStage = stageNo;

                    InitOldStage(stageStars, stageStars[i]);
                    InitOldMove(stageStars);
                    return;
                }
            }
        }

        // If there is no higher candidate, it wraps to the lowest stage below three stars other
        // than the current one and the main stage.
        for (int i = 0, max = stageStars.Count; i < max; i++)
        {
            int stageNo = (i + 1);
            if (this.stageNo == stageNo)
            {
                continue;
            }

            if (stageStars[i] < 3)
            {
                if (oldStageNo != stageNo)
                {
                    oldStageNo = stageNo;
                    MoveOldStage = stageNo;

                    InitOldStage(stageStars, stageStars[i]);
                    InitOldMove(stageStars);
                    return;
                }
            }
        }
    }

    private void InitStageUnlockItem()
    {
        // The next stage to play, one past WorldManager.GetStageStarsCount().
        int userStageNo = WorldManager.GetStageStarsCount() + 1 ;

        int stageCount = 0;
        for(int i = 0,max = SaveData.instance.mstStageItemList.Count ; i < max ; i ++)
        {
            if(SaveData.instance.mstStageItemList[i] == null)
            {
                continue;
            }

            if(stageCount >= stageUnlockItemList.Count)
            {
                break;
            }

            // Master entries for that stage or later fill the widgets in master-list order until
            // every widget is used.
            if(SaveData.instance.mstStageItemList[i].stage >= userStageNo)
            {
                stageUnlockItemList[stageCount].stageNo = SaveData.instance.mstStageItemList[i].stage;
                stageUnlockItemList[stageCount].recipe = SaveData.instance.mstStageItemList[i].recipe == 1;
                stageUnlockItemList[stageCount].recipeNo = SaveData.instance.mstStageItemList[i].recipe_id;
                stageUnlockItemList[stageCount].userStageNo = userStageNo;

                stageCount ++;
            }
        }

        // Init runs on each non-null widget, whether or not this call filled it.
        for (int i = 0, max = stageUnlockItemList.Count; i < max; i++)
        {
            if (stageUnlockItemList[i] == null) continue;
            stageUnlockItemList[i].Init();
        }
    }

    private void CheckCityTutorial()
    {
        // The tutorial id is a localized prefix plus the suffix 11, passed with the paper object
        // and its resources.
        CityTutorial.CheckStageTutorial(LocalizationCustom.Get("Sprite69",LocalizationCustom.LocalizeType.Normal) + "11", paperTutorial, paperResources);
    }

    public void EndPaper()
    {
        // Hides the paper tutorial when it is assigned; CityTutorial.End is called either way.
        if (paperTutorial != null)
        {
            paperTutorial.SetActive(false);
        }
        CityTutorial.End();
    }

    private void InitChallengeStage()
    {
        int challengeStageId = SaveData.instance.data.challengeStageId;
        
        // The challenge slot exists only while a challenge stage is saved. Otherwise it is hidden
        // and nothing else is set.
        challengeStageObject.SetActive((challengeStageId > 0));
        
        if(!challengeStageObject.activeSelf)
        {
            return;
        }

        // An unset slot takes the saved challenge stage and starts out showing its own stage.
        if(challengeStageNo <= 0)
        {
            challengeReady = true;
            challengeStageNo = SaveData.instance.data.challengeStageId;
        }

        if (challengeStageNo > 0 && challengeStageNo <= SaveData.instance.data.stageStars.Count)
        {
            challengeStar = SaveData.instance.data.stageStars[challengeStageNo - 1];
        }
        else
        {
            challengeStar = 0;
        }

        // The set button shows only while both slots show their own stages, and the return button
        // shows in every other case.
        challengeSetButton.SetActive(!(!challengeReady || !oldReady));
        challengeReturnButton.SetActive(!challengeReady || !oldReady);
        
        for (int i = 0, max = challengeStarList.Count; i < max; i++)
        {
            if (challengeStarList[i] == null) continue;
            if (challengeStar > i)
            {
                challengeStarList[i].spriteName = "result_star_1";
            }
            else
            {
                challengeStarList[i].spriteName = "result_star_2";
            }
        }

        challengeNewStageNum.text = "Stage" + challengeStageNo.ToString();
        for (int i = 0, max = challengeStageNums.Length; i < max; i++)
        {
            challengeStageNums[i].text = "Stage" + challengeStageNo;
        }

        // Called on every init, but the tutorial itself opens only once.
        SetChallengeTutorial();
    }

    public void SetChallengeStage()
    {
        // Same flow as SetOldStage, for the challenge slot.
        challengeReady = !challengeReady;
        SetStarAndStageNum();
        Start();
    }

    private void SetChallengeStageInfo()
    {
        // Swaps the challenge and main stages and their stars, as SetOldStageInfo does for the old
        // slot.
        SameStage = challengeStageNo;
        challengeStageNo = stageNo;

        int starSave = star;
        star = challengeStar;
        challengeStar = starSave;
    }

    private void UpdateChallengeStage()
    {
        float challengeStageTimer = SaveData.instance.data.challengeStageTimer;

        // Treats the timer as seconds and formats it as hours, minutes and seconds with two digits
        // each, with hours taken modulo 60. For example, 3725 gives 01:02:05.
        challengeTimerLabel.text = ((int)(challengeStageTimer / 60 / 60) % 60).ToString("00") + ":" + ((int)(challengeStageTimer / 60) % 60).ToString("00") + ":" + ((int)(challengeStageTimer) % 60).ToString("00");
    }

    private void SetStarAndStageNum()
    {
        // Equal flags, including both false after a second toggle, mean no swap is active. Both
        // slots return to their defaults, and Start shows the newest stage because SameStage stays
        // 0.
        if (oldReady == challengeReady)
        {
            SetDefaultStarAndStageNum();
        }
        else if (!oldReady)
        {
            // Old slot swapped in: after the swap, the challenge slot (if present) mirrors the old
            // slot and so shows the previous main stage.
            SetOldStageInfo();
            if (challengeStageNo > 0)
            {
                challengeStageNo = oldStageNo;
                challengeStar = oldStar;
            }
        }
        else if (!challengeReady)
        {
            // Challenge slot swapped in: the old slot, if present, mirrors the challenge slot in
            // the same way.
            SetChallengeStageInfo();
            if (oldStageNo > 0)
            {
                oldStageNo = challengeStageNo;
                oldStar = challengeStar;
            }
        }
    }

    /// <summary>
    /// Resets both slots: the old slot to the arrow choice or the first stage below three stars,
    /// the challenge slot to the saved challenge stage. MoveOldStage must index into the star
    /// list.
    /// </summary>
    private void SetDefaultStarAndStageNum()
    {
        oldReady = true;
        challengeReady = true;

        oldReady = true;
        List<int> stageStars = WorldManager.GetStageStars();
        if (MoveOldStage > 0)
        {
            oldStageNo = MoveOldStage;
            oldStar = stageStars[oldStageNo - 1];
        }
        else
        {
            for (int i = 0, max = stageStars.Count; i < max; i++)
            {
                if (stageStars[i] < 3)
                {
                    oldStageNo = (i + 1);
                    oldStar = stageStars[i];
                    break;
                }
            }
        }

        // challengeStar keeps its previous value when the saved id is out of range.
        challengeStageNo = SaveData.instance.data.challengeStageId;
        if (challengeStageNo > 0 && challengeStageNo <= SaveData.instance.data.stageStars.Count)
        {
            challengeStar = SaveData.instance.data.stageStars[challengeStageNo - 1];
        }

        // Fills stageNo with the newest stage, as GetNewStage does, only when it is unset.
        if (stageNo <= 0)
        {
            stageNo = WorldManager.GetStageStarsCount() + 1;
            if (stageNo > stageMax)
            {
                stageNo = stageMax;
            }
        }
    }

    private void SetChallengeTutorial()
    {
        int firstTutorial = PlayerPrefs.GetInt(challengeTutorialKey , 0);
        
        // The flag is written and saved before opening, so the paper tutorial appears only once
        // while that PlayerPrefs value is kept.
        if (firstTutorial == 0)
        {
            PlayerPrefs.SetInt(challengeTutorialKey, 1);
            PlayerPrefs.Save();

            CityTutorial.OpenPaperTutorial(LocalizationCustom.Get("Sprite69" , LocalizationCustom.LocalizeType.Normal) + "19", paperTutorial, paperResources, true);
        }
    }
}
