/*
 * Runs one racer each frame: its pose, a hurdle, a food stop, stamina and the finish display.
 * Update compares the racer's local x with hurdleobj and foodobj and switches the pose objects
 * (run, hurdle, eat, giveUp and others) on and off. It writes runspeed.staminaFlag (0 normal, 1
 * tired with sweat, 2 exhausted), which RunSpeed reads to set movement. TapPoint.OnPress changes
 * jumpFlag, eatNum and staminaCurrent for the player. For dress-up, Init collects child DressUp
 * components into per-type lists. SetDress then picks an item number per type and pushes it to
 * those components.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ちんちくりんくんの管理スクリプト
/// </summary>
public class RootHumSter : MonoBehaviour
{
    public bool cpuFlag = false;//cpuフラグ
    public Mst_Race_Rival rivalData;
    /// <summary>
    /// At Start a CPU racer clears the hurdle on its own when Random.Range(0, 100) is below
    /// cpuLevel * 10. With 5 that is 50 of the 100 values. Each eating frame also has a cpuLevel *
    /// 2 percent chance of an extra bite.
    /// </summary>
    public int cpuLevel = 5;
    /// <summary>
    /// Food left at the food stop. It falls by 1 + gluttonous / 100 per eating frame, using integer
    /// division. Above 600 it shows food_1_1, 301 to 600 food_1_2, 1 to 300 food_1_3, and at 0 or
    /// less the sprite is hidden.
    /// </summary>
    public int eatNum = 1000;
    public int gluttonous;
    /// <summary>
    /// Scales stamina recovery by (100 + guts) / 100. In RunSpeed the tired speed divisor is 2 -
    /// guts / 100.
    /// </summary>
    public int guts;
    public float staminaMAX = 100f;
    public float staminaCurrent = 100f;
    /// <summary>
    /// Recovery from exhaustion goes on until staminaCurrent / staminaMAX reaches this ratio. With
    /// 1 that means full stamina.
    /// </summary>
    private float staminaRecover = 1f;
    public GameObject run;
    public GameObject hurdle;
    public GameObject eat;
    public GameObject giveUp;
    public GameObject playerMark;//playerマーク
    public GameObject sweat;
    public GameObject none;
    public GameObject stroke;
    public GameObject jump;

    /// <summary>
    /// Set by a press inside the hurdle window or by the CPU roll. While it is set, reaching 0 to
    /// 50 units past hurdleobj plays the hurdle pose.
    /// </summary>
    public bool jumpFlag = false;
    public MessageWindow hukidashi;//吹き出し
    public GameObject hukidashi2;
    public GameObject hukidashi2_2;
    private float animationTime;
    public UISprite food;
    public UILabel animationLabel;
    public GameObject hurdleobj;
    public GameObject foodobj;
    public RunSpeed runspeed;
    [SerializeField] private UISprite staminaGauge;
    private bool missFlag;//miss後 動かず時間を測る
    private float missTime;

    //レース結果
    public int ranking;//順位 初期値
    /// <summary>
    /// While set, Update pins the racer at x 2990, shows the rank and returns before any other
    /// per-frame step.
    /// </summary>
    public bool goleFlag;//ゴールフラグ
    public MessageWindow rankWindow;
    public UISprite rankSprite;

    //textureドレスアップslot
    [System.Serializable]
    public class DressUpList
    {
        [HideInInspector]
        public string name;
        public List<DressUp> dressupList = new List<DressUp>();
    }

    //Dress
    [System.Serializable]
    public class Dress
    {
        [HideInInspector]
        public string name;
        [HideInInspector]
        public DressUp.Type type;
        public int itemNo;
        public Dress(string name, DressUp.Type type, int itemNo)
        {
            this.name = name;
            this.type = type;
            this.itemNo = itemNo;
        }
    }
    [SerializeField]
    private List<DressUpList> dressUpListList = new List<DressUpList>();
    [SerializeField]
    private List<Dress> dressList = new List<Dress>();
    [SerializeField]
    private bool dressSet;
    /// <summary>
    /// Starts true and is not changed here; the slider and step handlers below do nothing when it
    /// is false.
    /// </summary>
    private bool debug = true;
    [SerializeField]
    private List<UIProgressBar> volumeList = new List<UIProgressBar>();
    private void OnValidate ()
    {
        // Lets a dressSet tick in the inspector rebuild the lists without entering play mode.
        Init();
    }

    void Start () {
        if (cpuFlag) {
            if (Random.Range (0, 100) < (cpuLevel * 10)) {
                jumpFlag = true;
            }
            hukidashi2.SetActive (false);
        }
        // Init must run before SetDress so that dressList and dressUpListList exist for the item
        // numbers to land in.
        Init ();
        SetDress ();
    }

    private void Init()
    {
        if (dressSet)
        {
            dressSet = false;
            dressUpListList = new List<DressUpList>();
            DressUpList dressupList = new DressUpList();

            dressList = new List<Dress>();
			var allDressList = new List<DressUp> ();
			// The true argument also collects DressUp components on inactive children.
			allDressList.AddRange(GetComponentsInChildren<DressUp>(true));
            DressUp.Type type = DressUp.Type.Max;

            // Only the first three enum values are built; Type.Max is never included.
            for (int t = 0; t < 3; ++t)
            {
                type = (DressUp.Type)t;
                dressupList = new DressUpList();
                dressupList.name = type.ToString();

                // Each type starts at item 0 until SetDress replaces it.
                dressList.Add(new Dress(type.ToString(), type, 0));
                for (int i = 0, max = allDressList.Count; i < max; ++i)
                {
                    // Each DressUp is filed under its own type; null entries and other types are
                    // skipped.
                    if (allDressList[i] == null || allDressList[i].type != type) continue;

                    allDressList[i].Set();
                    dressupList.dressupList.Add(allDressList[i]);
                }
                dressUpListList.Add(dressupList);
            }
        }
        // Every Init call refills stamina, including the one from OnValidate.
        staminaCurrent = staminaMAX;
    }
    public void SetDress ()
	{
		// Without SaveData.instance, the item numbers already in dressList are kept but are still
		// applied by the loop below.
		if (SaveData.instance != null) {
			DressUp.Type type = DressUp.Type.Max;
			for (int i = 0, max = 3; i < max; ++i)
			{
				type = (DressUp.Type)i;
                // A CPU with rivalData wears the rival's items. A player, or a CPU without
                // rivalData, wears the saved dress.
                if (cpuFlag && rivalData != null)
                {
                    switch (type)
                    {
                        case DressUp.Type.clothes:
                            ChangeDressItemNo(type, rivalData.clothes_item);
                            break;
                        case DressUp.Type.face:
                            ChangeDressItemNo(type, rivalData.face_item);
                            break;
                        case DressUp.Type.head:
                            ChangeDressItemNo(type, rivalData.head_item);
                            break;

                    }

                }
                else
                {
                    ChangeDressItemNo(type, SaveData.instance.GetUseDress(type));
                }
            }
		}
        
		// Out-of-range numbers were rejected above, so each type pushes either its new or its
		// previous item number.
		for (int i = 0, max = dressList.Count; i < max; ++i) {
			if (dressList [i] == null)
				continue;
			ChangeDress (dressList [i].type);
		}
	}

	void Update () {
		if (cpuFlag) {
			playerMark.SetActive (false);	
		} else {
            playerMark.SetActive(true);
            // The player's button flag is cleared here each frame and set again further down only
            // by states that need it.
            tapPoint.changeSpriteFlag = false;
        }

		//ゴールフラグ
		if (goleFlag) {
			// Position is reset every frame while goleFlag holds, so no movement carries the racer
			// past the finish spot.
			transform.localPosition = Vector3.right * 2990;
			run.SetActive (false);
			giveUp.SetActive (false);
			rankWindow.transform.localPosition = new Vector3 (2690f, -17.8f, 0);
			rankWindow.Open ();
			//順位によって表情
			switch (ranking) {
			case 1:
				rankSprite.spriteName = "race_ranking_1";
				jump.SetActive (true);
				break;
			case 2:
				rankSprite.spriteName = "race_ranking_2";
				stroke.SetActive (true);
				break;
			case 3:
				rankSprite.spriteName = "race_ranking_3";
				none.SetActive (true);
				break;
			case 4:
				rankSprite.spriteName = "race_ranking_4";
				giveUp.SetActive (true);
				hukidashi2_2.SetActive (false);
				break;
			default:
				break;
			}
			return;
		}

		//ハードルに当たった時
		if(!hurdle.activeSelf && jumpFlag){
			// Hit window: hurdle x to hurdle x + 50, for example 1000 to 1050. hurdleobj is hidden
			// and animationTime restarts the 1.5 s pose timer below.
			if (transform.localPosition.x >= hurdleobj.transform.localPosition.x) {
				if (transform.localPosition.x <= hurdleobj.transform.localPosition.x + 50) {
					run.SetActive (false);
					hurdle.SetActive (true);	
					hurdleobj.SetActive (false);
					hukidashi.Close ();
					animationTime = 0;
				}
			}
		}


		//餌処理
		if (eatNum > 0) {
			// Eating starts at food x + 40 and repeats every frame until eatNum reaches 0. Player
			// taps take 10 more off per press.
			if (transform.localPosition.x >= foodobj.transform.localPosition.x + 40f) {
				run.SetActive (false);
				eat.SetActive (true);
				// Integer division: gluttonous 150 gives 1 + 1 = 2 per frame, and 99 gives just 1.
				eatNum -= (1 + gluttonous / 100);
				if (cpuFlag) {
					if (Random.Range (0, 100) < cpuLevel * 2) {
						eatNum -= (1 + gluttonous / 100);
					}
				} else {
                    tapPoint.changeSpriteFlag = true;
                }
			}	
		}else if(!hurdle.activeSelf && eatNum <= 0)
		{
				run.SetActive (true);
				eat.SetActive (false);
		}
		// Exhausted: the give-up pose shows, and hukidashi2_2 is shown only for the player.
		if (runspeed.staminaFlag == 2) {
			run.SetActive (false);
			giveUp.SetActive (true);
			hukidashi2_2.SetActive (!cpuFlag);
			if (!cpuFlag) {
                tapPoint.changeSpriteFlag = true;
            }
		}

		//餌残量
		if (eatNum <= 0) {
			food.enabled = false;
		} else if (eatNum <= 300) {
			food.spriteName = "food_1_3";
		} else if (eatNum <= 600) {
			food.spriteName = "food_1_2";
		} else {
			food.spriteName = "food_1_1";
		}

		if (hurdle.activeSelf) {
			animationTime += Time.deltaTime;
			// After 1.5 s of the hurdle pose the racer lands 300 units further on.
			if (animationTime >= 1.5f) {
				run.SetActive (true);
				hurdle.SetActive (false);
				transform.localPosition += (Vector3.right * 300);
			}
		} else {
			float gauge = staminaCurrent / staminaMAX;
			if(!cpuFlag)
			{
			staminaGauge.fillAmount = gauge;
			}
			if (runspeed.staminaFlag != 2) {
					// Between 0.2 and 0.6 the flag is left as it was. For example, falling to 0.1
					// sets flag 1, and recovering to 0.5 keeps it 1 until the ratio passes 0.6. At
					// 0 or below the flag becomes 2.
					if (gauge > 0.6f) {
						runspeed.staminaFlag = 0;
						sweat.SetActive (false);
					} else if (gauge > 0.2f) {
						sweat.SetActive (false);
					}else if (gauge > 0f) {
						runspeed.staminaFlag = 1;
						sweat.SetActive (true);
					}else{
						runspeed.staminaFlag = 2;
					}
			} else {
				// Holding the timer at 2 keeps RunSpeed past its 1-second reset, so speed stays at
				// foundationspeed and tap boosts are dropped.
				runspeed.timer = 2f;
				// The player regains staminaMAX * 0.07 per second times the guts factor; the CPU
				// regains 0.35. With MAX 100 and guts 0, that is 7 or 35 per second, about 14 s or
				// 3 s from empty.
				if (staminaCurrent / staminaMAX < staminaRecover) {
					if (!cpuFlag) {
						staminaCurrent += (staminaMAX * staminaRecover) * 0.07f * Time.deltaTime * ((100 + guts) / 100f);
                        tapPoint.changeSpriteFlag = true;
                    } else {
						staminaCurrent += (staminaMAX * staminaRecover) *0.35f * Time.deltaTime * ((100 + guts) / 100f);
					}
				}else{
					// Full recovery returns the flag to 0 and shows the run pose again.
					runspeed.staminaFlag = 0;
					run.SetActive (true);
					giveUp.SetActive (false);
				}
			}
		}

		//ハードルタップ
		if (!jumpFlag
			&& transform.localPosition.x >= hurdleobj.transform.localPosition.x - 60
			&& transform.localPosition.x <= hurdleobj.transform.localPosition.x) {
			if (cpuFlag) {
				hukidashi.gameObject.SetActive (false);
				hukidashi.Open ();
			} else {
				hukidashi.Open ();
			}
		} else {
			// Leaving the window while hukidashi is still open counts as a miss. A good tap closes
			// it first through TapPoint, so no miss follows.
			if (hukidashi.openFlag) {
				missFlag = true;
				AnimationLabelMiss ();
				hukidashi.Close ();
                tapPoint.changeSpriteFlag = true;
			}
		}

		if (missFlag) {
			// The miss penalty begins at hurdle x + 80. It hides the hurdle and shows the give-up
			// pose until missTime passes 3 s.
			if (transform.localPosition.x >= hurdleobj.transform.localPosition.x + 80) {
				hurdleobj.SetActive (false);
				run.SetActive (false);
				giveUp.SetActive (true);
				hukidashi2_2.SetActive (false);
				missTime += Time.deltaTime;
				if (missTime > 3f) {
					missFlag = false;
					run.SetActive (true);
					giveUp.SetActive (false);
				}
			}
		}
		//走っていたらステータスが減る処理
		if (RaceModeManager.CurrentMode == RaceModeManager.Mode.Run) {
			if (!eat.activeSelf) {
				if (runspeed.staminaFlag != 2) {
					// The drain is per frame and scales with speed. Speed 2.5 costs 0.1 per frame,
					// and nothing drains while eating or exhausted.
					staminaCurrent -= 0.04f * runspeed.currentspeed.x;		
				}
			}
		}
	}

	public void AnimationLabelGood ()
	{
		animationLabel.text = "Good!";
		animationLabel.enabled = true;
		animationLabel.transform.localPosition = new Vector3 (132f, 37f, 0f);
		// iTween moves the label up to y 70, then calls AnimationLabelEnd on this object to hide
		// it.
		iTween.MoveTo (animationLabel.gameObject, iTween.Hash ("y", 70f, "islocal", true, "oncomplete", "AnimationLabelEnd", "oncompletetarget", gameObject));
	}

	void AnimationLabelMiss ()
	{
		animationLabel.text = "Miss";
		animationLabel.enabled = true;
		animationLabel.transform.localPosition = new Vector3 (132f, 37f, 0f);
		iTween.MoveTo (animationLabel.gameObject, iTween.Hash ("y", 70f, "islocal", true, "oncomplete", "AnimationLabelEnd", "oncompletetarget", gameObject));
	}

	void AnimationLabelEnd ()
	{
		animationLabel.enabled = false;
	}

    /// <summary>
    /// Each handler forwards its fixed type to ChangeVolume, which reads the slider that fired
    /// through UIProgressBar.current.
    /// </summary>
    public void ChangeVolumehead()
    {
        if (!debug) return;
        ChangeVolume(DressUp.Type.head);
    }
    public void ChangeVolumeclothes()
    {
        if (!debug) return;
        ChangeVolume(DressUp.Type.clothes);
    }
    public void ChangeVolumeface()
    {
        if (!debug) return;
        ChangeVolume(DressUp.Type.face);
    }

    /// <summary>
    /// The string is parsed as a type index, and the item goes up by one. It wraps past TypeItemMax
    /// to 0, so with a max of 3, item 3 becomes 0. Strings that fail to parse do nothing.
    /// </summary>
    private void Up(string index)
    {
        if (!debug) return;
        int i = 0;
        if (int.TryParse(index, out i))
        {
            DressUp.Type type = (DressUp.Type)i;
            int itemNo = dressList[i].itemNo + 1;
            if (itemNo > DressUp.TypeItemMax[i])
            {
                itemNo = 0;
            }
            if (ChangeDressItemNo(type, itemNo))
            {
                ChangeStep(i, itemNo);//ドレスアップ変化した
            }
        }
    }
    private void Down(string index)
    {
        if (!debug) return;
        int i = 0;
        if (int.TryParse(index, out i))
        {
            DressUp.Type type = (DressUp.Type)i;
            // Going below 0 wraps to TypeItemMax.
            int itemNo = dressList[i].itemNo - 1;
            if (itemNo < 0)
            {
                itemNo = DressUp.TypeItemMax[i];
            }
            if (ChangeDressItemNo(type, itemNo))
            {
                ChangeStep(i, itemNo);//ドレスアップ変化した
            }
        }
    }
    private void ChangeStep(int i, int itemNo)
    {
        if (!debug) return;
        // Item number to slider value: with 5 steps each item is 1/4, so item 2 gives 0.5.
        float value = 1f / (volumeList[i].numberOfSteps - 1f) * itemNo;
        volumeList[i].value = value;
    }
    public void ChangeVolume(DressUp.Type type)
    {
        if (!debug) return;
        ChangeStep(type);
    }
    private void ChangeStep(DressUp.Type type)
    {
        if (!debug) return;
        // Slider value back to item number, truncated: 0.5 with 5 steps gives 0.5 / 0.25 = 2.
        int itemNo = (int)(UIProgressBar.current.value / (1f / (UIProgressBar.current.numberOfSteps - 1f)));
        ChangeDressItemNo(type, itemNo);
    }

    void ChangeDress(DressUp.Type type)
	{
		int i = (int)type;
		// Returns without change if the lists were never built for this type index.
		if (dressUpListList == null || dressUpListList.Count <= i)
		{
			return;
		}
        for (int add = 0, max = dressUpListList[i].dressupList.Count; add < max; ++add)
        {
            if (dressUpListList[i].dressupList[add] == null) continue;
            var change = dressList[i].itemNo;
            dressUpListList[i].dressupList[add].ItemNo= change;
        }
	}

    /// <summary>
    /// 服の番号を変更
    /// </summary>
	public bool ChangeDressItemNo(DressUp.Type type, int itemNo)
	{
        // An invalid number returns false and leaves the current item as it was.
        if (!CheckDress(type, itemNo)) return false;
        
		dressList[(int)type].itemNo = itemNo;
        return true;
	}

	// idと服の番号とそのタイプのもっているアイテム数を照らし合わせる
	public bool CheckDress(DressUp.Type type , int itemNo)
	{
		// The valid range is 0 to TypeItemMax inclusive, and dressList must already hold an entry
		// for the type.
		if (dressList == null || dressList.Count <= (int)type || itemNo < 0 || itemNo > DressUp.TypeItemMax[(int)type])
		{
			return false;
		}
        return true;
	}

    public TapPoint tapPoint;
}
