/*
 * Drives a cat in the paradise scene on top of CatManager. Only a cat flagged isMyCat can be held
 * and dragged, while a tap on any other cat shows its profile, and releasing a held cat reports
 * its position through ParadiseManager.MoveMyCat. Above the cat, text bubbles, a loaded stamp, an
 * emotion sprite and the profile panel share one display slot. Each Show method activates its own
 * panel and hides the others, and the stamp, emotion and profile hide themselves after DispTime
 * through a coroutine that restarts on each call. Sorting order follows screen height unless an
 * area supplies its own.
 */
using UnityEngine;
using System.Collections;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class ParadiseCatManager : CatManager {
  [SerializeField]
  private ParadiseManager paradiseManager;
  public int networkId;
  public int areaIndex;

  public bool isMyCat;

  public bool useAreaSortingOrder;
  public int areaSortingOrder;
  public Transform sortingParent;

  /// <summary>
  /// Number of text bubbles kept at once, their vertical spacing, and the seconds a stamp, emotion,
  /// profile or my-cat marker stays visible.
  /// </summary>
  private const int TextNum = 2;
  private const float TextSpan = 60f;
  private const float DispTime = 5f;
  private bool isProfileTouch;

  [SerializeField]
  GameObject textParent;
  [SerializeField]
  ParadiseTextItem textObjectBase;
  private Coroutine stampCoroutine;

  [SerializeField]
  GameObject stampParent;
  [SerializeField]
  GameObject stampObject;
  private StampLoader stampLoader;
  private Coroutine emotionCoroutine;

  [SerializeField]
  UISprite emotionSprite;

  [SerializeField]
  UISprite flagSprite;
  [SerializeField]
  UILabel nameLabel;
  [SerializeField]
  GameObject profileObject;
  Coroutine profileCoroutine;

  CatManager.MotionType[] motions = new CatManager.MotionType[] {
    CatManager.MotionType.None,
    CatManager.MotionType.Look,
    CatManager.MotionType.Sleep,
    CatManager.MotionType.Scratch,
  };
  private List<ParadiseTextItem> textObjectList = new List<ParadiseTextItem>();

  /// <summary>
  /// Velocity is the offset divided by the motion's duration, so the cat reaches the touch point in
  /// one motion cycle. Beyond DistanceRun it runs; otherwise it walks.
  /// </summary>
  public override void SetTouchVelocity(Vector3 touchPos, bool checkLoveMax = false) {
    CatManager.MotionType motion;
    float distance = Vector3.Distance(touchPos, gameObject.transform.localPosition);
    Vector3 val = touchPos - gameObject.transform.localPosition;
    if (distance > DistanceRun) {
      motion = CatManager.MotionType.TouchRun;
    } else {
      motion = CatManager.MotionType.TouchWalk;
    }

    velocity = val / catMotion[(int)motion].motionTime;
    SetDirection(velocity.x);
    ChangeMotion(motion);
  }

  /// <summary>
  /// Holding still for 0.5 seconds of accumulated frame time catches the player's own cat, while
  /// other cats and an already caught cat reset the counter.
  /// </summary>
  protected override void TouchEventStationary() {
    if (catchFlag || !isMyCat) {
      count = 0;
      return;
    }
    count += Time.deltaTime;
    if (count >= 0.5f) {
      SetStationary();
    }
  }

  /// <summary>
  /// For other cats, a touch arms the profile tap and a move disarms it, so only a touch that lifts
  /// while still armed shows the profile.
  /// </summary>
  protected override void TouchEventDown() {
    if (!isMyCat) {
      isProfileTouch = true;
      return;
    }
    base.TouchEventDown();
  }
  protected override void TouchEventMove() {
    if (!isMyCat) {
      isProfileTouch = false;
      return;
    }
    base.TouchEventMove();
  }

  protected override void TouchEventUp() {
    if (!isMyCat) {
      if (isProfileTouch) {
        ShowProfile();
      }
      isProfileTouch = false;
      return;
    }
    // The held cat's position is reported before the base class handles the release.
    if (catchFlag) {
      paradiseManager.MoveMyCat(gameObject.transform.localPosition);
    }
    base.TouchEventUp();
  }

  protected override void SetStationary() {
    count = 0f;
    // 操作猫を動かないように　＊＊＊
    TouchMove.OtherCatch = true;
    catchFlag = true;
    ChangeMotion(CatManager.MotionType.Catch);
    SoundManager.PlaySE("AnimalCatch");
  }

  /// <summary>
  /// Only a release after a catch plays the release sound and reports the position. A cat in care
  /// keeps its current motion instead of returning to idle.
  /// </summary>
  protected override void InitStationary() {
    count = 0f;
    if (catchFlag) {
      SoundManager.PlaySE("AnimalRelease");
      paradiseManager.MoveMyCat(gameObject.transform.localPosition);
      // 操作猫を動かせるように　＊＊＊
      TouchMove.OtherCatch = false;
    }
    catchFlag = false;
    catSprite.color = Color.white;
    if (!careFlag) {
      if (!fatFlag) { ChangeMotion(CatManager.MotionType.None); }
      else { ChangeMotion(CatManager.MotionType.FatNone); }
    }
  }

  public void SetUIObject() {
    if (visitorNameObject.transform.parent != sendExpStarObject) {
      visitorNameObject.transform.SetParent(sendExpStarObject.transform);
    }
    visitorNameObject.SetActive(true);
  }
  public void DeleteUIObject() {
    if (visitorNameObject != null) {
      Destroy(visitorNameObject);
    }
  }

  /// <summary>
  /// Reuses the first bubble that is not in use. Otherwise it recycles the oldest once TextNum
  /// bubbles exist, or else clones the template beside it.
  /// </summary>
  public void ShowText(string text) {
    textParent.SetActive(true);
    stampParent.SetActive(false);
    emotionSprite.gameObject.SetActive(false);
    profileObject.SetActive(false);
    ParadiseTextItem item = null;
    for (int i = 0, length = textObjectList.Count; i < length; i++) {
      if (textObjectList[i].isUse) {
        continue;
      }
      item = textObjectList[i];
      textObjectList.RemoveAt(i);
      break;
    }
    if (item == null) {
      if (textObjectList.Count >= TextNum) {
        item = textObjectList[0];
        textObjectList.RemoveAt(0);
      } else {
        item = GameObject.Instantiate<ParadiseTextItem>(textObjectBase);
        item.transform.SetParent(textObjectBase.transform.parent, false);
      }
    }
    // The shown item moves to the end of the list and the loop stacks from the end, so the newest
    // bubble sits at y 0 and the one before it at 60.
    item.Initialize(text);
    textObjectList.Add(item);
    int index = 0;
    for (int i = textObjectList.Count - 1; i >= 0; i--) {
      textObjectList[i].transform.SetLocalPositionY(index * TextSpan);
      index++;
    }
  }
  private void StopText() {
    for (int i = 0, length = textObjectList.Count; i < length; i++) {
      textObjectList[i].Stop();
    }
  }

  public void ShowStamp(int id) {
    textParent.SetActive(false);
    stampParent.SetActive(true);
    emotionSprite.gameObject.SetActive(false);
    profileObject.SetActive(false);
    StopText();
    // The loader is created on first use. The callback ignores a null result, replaces any stamp
    // already shown and restarts the hide timer.
    if (stampLoader == null) {
      stampLoader = new StampLoader(URL.AssetBundle);
    }
    stampLoader.Load(id, (obj) => {
      if (obj == null) {
        return;
      }
      if (stampObject != null) {
        DestroyObject(stampObject);
      }
      stampObject = GameObject.Instantiate<GameObject>(obj);
      stampObject.transform.SetParent(stampParent.transform, false);
      stampObject.SetActive(true);

      if (stampCoroutine != null) {
        StopCoroutine(stampCoroutine);
        stampCoroutine = null;
      }
      stampCoroutine = StartCoroutine(UpdateDispStamp());
    });
  }

  IEnumerator UpdateDispStamp() {
    yield return new WaitForSeconds(DispTime);
    if (stampObject != null) {
      DestroyObject(stampObject);
    }
    stampParent.SetActive(false);
  }

  public void ShowEmotion(int id) {
    textParent.SetActive(false);
    stampParent.SetActive(false);
    emotionSprite.gameObject.SetActive(true);
    profileObject.SetActive(false);
    StopText();
    // The sprite name is built from the id, so id 3 selects Emotion_3.
    emotionSprite.spriteName = "Emotion_" + id.ToString();

    // Stopping the running timer lets a new emotion stay for the full DispTime instead of
    // vanishing when the earlier timer expires.
    if (emotionCoroutine != null) {
      StopCoroutine(emotionCoroutine);
      emotionCoroutine = null;
    }
    emotionCoroutine = StartCoroutine(UpdateDispEmotion());
  }

  IEnumerator UpdateDispEmotion() {
    yield return new WaitForSeconds(DispTime);
    emotionSprite.gameObject.SetActive(false);
  }

  public void SetProfile(string country, string name) {
    // Flag sprites are named by the upper-cased country string, so jp selects JP.
    flagSprite.spriteName = country.ToUpper();
    nameLabel.text = name;
  }
  private void ShowProfile() {
    textParent.SetActive(false);
    stampParent.SetActive(false);
    emotionSprite.gameObject.SetActive(false);
    profileObject.SetActive(true);
    StopText();
    profileObject.SetActive(true);
    if (profileCoroutine != null) {
      StopCoroutine(profileCoroutine);
      profileCoroutine = null;
    }
    profileCoroutine = StartCoroutine(UpdateDispProfile());
  }
  IEnumerator UpdateDispProfile() {
    yield return new WaitForSeconds(DispTime);
    profileObject.SetActive(false);
  }

  /// <summary>
  /// The screen touch is converted to world space and then to the parent's local space. The cat
  /// moves only when CheckOutPlaza accepts that point, and its z is then set to twice catPosZ.
  /// </summary>
  protected override void SetCatchPosition(Vector3 touchPos) {
    Vector3 val = camera.ScreenToWorldPoint(touchPos);
    val = transform.parent.InverseTransformPoint(val);
    if (ParadiseManager.CheckOutPlaza(val)) {
      gameObject.transform.localPosition = val;
      touchPos = gameObject.transform.localPosition;
      touchPos.z = catPosZ * 2;
      gameObject.transform.localPosition = touchPos;
    }
  }

  /// <summary>
  /// Without area control, the order comes from the cat's height under sortingParent, so lower cats
  /// draw on top: local y -250 gives 250 / 10 = 25 by integer division. A cat in care with
  /// useAreaSortingOrder uses the area's fixed order.
  /// </summary>
  protected override void SetSortingOrder() {
    if (!careFlag || !useAreaSortingOrder) {
      Vector3 val = sortingParent.InverseTransformPoint(transform.position);
      catSprite.sortingOrder = Mathf.RoundToInt(-val.y) / 10;
    } else {
      catSprite.sortingOrder = areaSortingOrder;
    }
    UpdateCatEffectOrder();
  }

  /// <summary>
  /// When shown, the marker hides itself after DispTime.
  /// </summary>
  public void SetMyCatObject(bool active) {
    myCatObject.SetActive(active);
    if (active) {
      StartCoroutine(UpdateMyCatObject());
    }
  }

  [SerializeField]
  GameObject myCatObject;

  IEnumerator UpdateMyCatObject() {
    yield return new WaitForSeconds(DispTime);
    myCatObject.SetActive(false);
  }
}
