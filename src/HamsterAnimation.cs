/*
 * Drives a dressable hamster on top of CatManager's motion logic. Init gathers the child DressUp
 * parts into one list per dress type and binds child Animators to motion slots by GameObject name.
 * The dressSet and animatorSet flags are one-shot triggers that Init clears. dressList holds the
 * chosen item number per type, and each Update pushes those numbers into every part of that type
 * before running the base update. The update then copies the hurdle and swing sprite names from
 * cageManager. ChangeAnimator leaves only the animator for the current motion active, remapping
 * some motions through SpecialMoveActionList. Slider-driven dress stepping runs only while the
 * private debug flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ハムスターアニメーション
/// </summary>
public class HamsterAnimation : CatManager
{
    [System.Serializable]
    public class DressUpList
    {
        [HideInInspector] public string name;
        public List<DressUp> dressupList = new List<DressUp>();
    }

    [System.Serializable]
    public class Dress
    {
        public Dress(string name, DressUp.Type type, int itemNo)
        {
            this.name = name;
            this.type = type;
            this.itemNo = itemNo;
        }

        [HideInInspector] public string name;
        [HideInInspector] public DressUp.Type type;
        public int itemNo;
    }

    [SerializeField] private bool dressSet = false;
    [SerializeField] private bool animatorSet = false;
    [SerializeField] private bool debugVolumeSet = false;
    private bool debug = false;
    [SerializeField] private UISprite hurdleSprite1;
    [SerializeField] private UISprite hurdleSprite2;
    [SerializeField] private UISprite swingSprite1;
    [SerializeField] private UISprite swingSprite2;
    [SerializeField] private List<DressUpList> dressUpListList = new List<DressUpList>();
    [SerializeField] private List<Dress> dressList = new List<Dress>();
    /// <summary>
    /// Each row is a motion name and the animator name used in its place; for example, TouchRun
    /// shows the "Run" animator.
    /// </summary>
    readonly private string[,] SpecialMoveActionList = new string[,]
    {
        {"StrokeStomach", "Stroke"},
        {"Stroll", "Scratch"},
        {"TouchWalk", "Walk"},
        {"TouchRun", "Run"},
        {"SeeToy", "Stroke"},
        {"ChaseToy", "Run"},
    };

    [SerializeField] private List<UIProgressBar> volumeList = new List<UIProgressBar>();

    private void OnValidate()
    {
        Init();
    }

    /// <summary>
    /// OnEnable sets animatorSet but not dressSet, so the dress lists come from serialized data
    /// unless dressSet was toggled through OnValidate. After Init, SetDress applies the saved
    /// outfit.
    /// </summary>
    private new void OnEnable()
    {
        InitOnEnable();

        animatorSet = true;
        debugVolumeSet = true;
        Init();
        animationFlag = true;
        catMotion[(int)MotionType.ChaseToy].motionTime = 1.3f;
        SetDress();
    }

    private void Init()
    {
        if (dressSet == true)
        {
            dressSet = false;
            dressUpListList = new List<DressUpList>();

            DressUpList dressUpList = new DressUpList();
            dressList = new List<Dress>();
            var dressUpListTmp = new List<DressUp>();
            dressUpListTmp.AddRange(GetComponentsInChildren<DressUp>(true));
            var dressUpType = DressUp.Type.Max;
            // One DressUpList and one Dress are added per type, in enum order. Index i therefore
            // equals (int)type, which ChangeDress, CheckDress and ChangeDressItemNo rely on when
            // they index by type.
            for (int i = 0, min = (int)DressUp.Type.Max; i < min; ++i)
            {
                dressUpType = (DressUp.Type)i;
                dressUpList = new DressUpList();
                dressUpList.name = dressUpType.ToString();
                dressList.Add(new Dress(dressUpType.ToString(), dressUpType, 0));

                for (int j = 0, max = dressUpListTmp.Count; j < max; ++j)
                {
                    if (dressUpListTmp[j] == null || dressUpListTmp[j].type != dressUpType)
                    {
                        continue;
                    }

                    // Set is called on each part as it is grouped, so every part found is prepared
                    // once per rebuild.
                    dressUpListTmp[j].Set();
                    dressUpList.dressupList.Add(dressUpListTmp[j]);
                }
                dressUpListList.Add(dressUpList);
            }
        }

        if (animatorSet == true)
        {
            animatorSet = false;

            var animatorList = new List<Animator>();
            animatorList.AddRange(GetComponentsInChildren<Animator>(true));
            for (int i = 0, max = catMotion.Count; i < max; ++i)
            {
                for (int j = 0, max2 = animatorList.Count; j < max2; ++j)
                {
                    if (animatorList[j] == null)
                    {
                        continue;
                    }

                    // A motion slot is bound to the first animator whose GameObject name equals
                    // the MotionType name at that index; slots with no match keep their previous
                    // animator.
                    if (animatorList[j].name == ((MotionType)i).ToString())
                    {
                        catMotion[i].animator = animatorList[j];
                        catMotion[i].motionName = animatorList[j].name;
                        break;
                    }
                }
            }
        }

        if (debug == true && debugVolumeSet == true)
        {
            for (int i = 0, min = (int)DressUp.Type.Max; i < min; ++i)
            {
                var dressUpType = (DressUp.Type)i;
                volumeList[i].onChange.Clear();
                // Each slider is wired by method name, for example "ChangeVolumehead". Its step
                // count is TypeItemMax + 1, so a maximum of 4 gives 5 steps, one per item 0
                // through 4.
                volumeList[i].onChange.Add(new EventDelegate(this, "ChangeVolume" + dressUpType.ToString()));
                volumeList[i].numberOfSteps = DressUp.TypeItemMax[(int)dressUpType] + 1;
                volumeList[i].value = 0;
            }
        }
    }

    public void SetDress()
    {
        if (SaveData.instance != null)
        {
            var dressUpType = DressUp.Type.Max;
            for (int i = 0, min = (int)DressUp.Type.Max; i < min; ++i)
            {
                dressUpType = (DressUp.Type)i;
                // Saved numbers that fail CheckDress are rejected, and that type keeps its current
                // item.
                ChangeDressItemNo(dressUpType, SaveData.instance.GetUseDress(dressUpType));
            }
        }
    }

    protected override void Update()
    {
        for (int i = 0, max = dressList.Count; i < max; ++i)
        {
            if (dressList[i] == null)
            {
                continue;
            }
            // The chosen item numbers are reapplied to the parts every frame, before the base
            // update.
            ChangeDress(dressList[i].type);
        }

        base.Update();

        UpdateHurdle();
        UpdateSwing();
    }

    protected override void ChangeAnimator()
    {
        var currentMotion = string.Empty;
        for (int i = 0, max = catMotion.Count; i < max; ++i)
        {
            if (catMotion[i] == null || catMotion[i].animator == null)
            {
                continue;
            }

            // motionType is the current motion. It is remapped through the table, then each
            // animator is active only if its motionName matches the result.
            currentMotion = motionType.ToString();
            for (int j = 0, max2 = SpecialMoveActionList.GetLength(0); j < max2; ++j)
            {
                if (SpecialMoveActionList[j, 0] == null)
                {
                    continue;
                }
                if (SpecialMoveActionList[j, 0] == currentMotion)
                {
                    currentMotion = SpecialMoveActionList[j, 1];
                    break;
                }
            }

            catMotion[i].animator.gameObject.SetActive(catMotion[i].motionName == currentMotion);
        }
    }

    private void ChangeDress(DressUp.Type type)
    {
        var typeNum = (int)type;
        if (dressUpListList == null || dressUpListList.Count <= typeNum)
        {
            return;
        }

        for (int i = 0, max = dressUpListList[typeNum].dressupList.Count; i < max; ++i)
        {
            if (dressUpListList[typeNum].dressupList[i] == null)
            {
                continue;
            }

            // Every part of the type gets the same item number; ChangeDress returns early if the
            // dress lists hold no entry for the type.
            dressUpListList[typeNum].dressupList[i].ItemNo = dressList[typeNum].itemNo;
        }
    }

    public bool ChangeDressItemNo(DressUp.Type type, int itemNo)
    {
        if (CheckDress(type, itemNo) == false)
        {
            return false;
        }

        dressList[(int)type].itemNo = itemNo;
        return true;
    }

    public bool CheckDress(DressUp.Type type, int itemNo)
    {
        // Valid item numbers run from 0 to TypeItemMax inclusive, and dressList must already hold
        // a slot for the type.
        if (dressList == null || dressList.Count <= (int)type || itemNo < 0 || itemNo > DressUp.TypeItemMax[(int)type])
        {
            return false;
        }

        return true;
    }

    private void UpdateHurdle()
    {
        if (hurdleFlag == false || cageManager == null || cageManager.hurdle == null)
        {
            return;
        }

        if (hurdleSprite1 != null)
        {
            // Both hurdle sprites mirror the cage hurdle's item sprite.
            hurdleSprite1.spriteName = cageManager.hurdle.itemSprite.spriteName;
        }
        if (hurdleSprite2 != null)
        {
            hurdleSprite2.spriteName = cageManager.hurdle.itemSprite.spriteName;
        }
    }

    private void UpdateSwing()
    {
        if (swingFlag == false || cageManager == null || cageManager.swing == null)
        {
            return;
        }

        if (swingSprite1 != null)
        {
            swingSprite1.spriteName = cageManager.swing.itemSprite.spriteName;
        }
        if (swingSprite2 != null)
        {
            // The second swing sprite takes the swing's roof sprite, not its item sprite.
            swingSprite2.spriteName = cageManager.swing.roof.spriteName;
        }
    }

    private void Up(string index)
    {
        if (debug == false)
        {
            return;
        }

        int indexNum = 0;
        if (int.TryParse(index, out indexNum) == true)
        {
            var type = (DressUp.Type)indexNum;
            // The index wraps around: with a maximum of 4, stepping up from 4 gives 0. Down
            // mirrors this, so stepping down from 0 gives 4.
            var itemNo = dressList[indexNum].itemNo + 1;
            if (itemNo > DressUp.TypeItemMax[indexNum])
            {
                itemNo = 0;
            }

            if (ChangeDressItemNo(type, itemNo) == true)
            {
                ChangeStep(indexNum, itemNo);
            }
        }
    }

    private void Down(string index)
    {
        if (debug == false)
        {
            return;
        }

        int indexNum = 0;
        if (int.TryParse(index, out indexNum) == true)
        {
            var type = (DressUp.Type)indexNum;
            var itemNo = dressList[indexNum].itemNo - 1;
            if (itemNo < 0)
            {
                itemNo = DressUp.TypeItemMax[indexNum];
            }

            if (ChangeDressItemNo(type, itemNo) == true)
            {
                ChangeStep(indexNum, itemNo);
            }
        }
    }

    private void ChangeStep(int i, int itemNo)
    {
        if (debug == false)
        {
            return;
        }

        // The item is converted to slider position as itemNo / (steps - 1); with 5 steps, item 2
        // gives 0.5.
        var value = 1f / (volumeList[i].numberOfSteps - 1) * itemNo;
        volumeList[i].value = value;
    }

    public void ChangeVolume(DressUp.Type type)
    {
        if (debug == false)
        {
            return;
        }

        ChangeStep(type);
    }

    public void ChangeVolumehead()
    {
        if (debug == false)
        {
            return;
        }

        ChangeVolume(DressUp.Type.head);
    }

    public void ChangeVolumeclothes()
    {
        if (debug == false)
        {
            return;
        }

        ChangeVolume(DressUp.Type.clothes);
    }

    public void ChangeVolumeface()
    {
        if (debug == false)
        {
            return;
        }

        ChangeVolume(DressUp.Type.face);
    }

    private void ChangeStep(DressUp.Type type)
    {
        if (debug == false)
        {
            return;
        }

        // This inverts the mapping for the slider raising onChange (UIProgressBar.current): 0.5 /
        // (1 / 4) = 2. The cast to int truncates the quotient.
        var value = UIProgressBar.current.value / (1f / (UIProgressBar.current.numberOfSteps - 1));

        ChangeDressItemNo(type, (int)value);
    }
}
