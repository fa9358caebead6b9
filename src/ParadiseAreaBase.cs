/*
 * Base for a paradise building area that sets up its display from a status record and a server
 * time, then seats cats in numbered slots. Initialize picks a locked, under-construction or built
 * display, and only a built building reaches the subclass Initialize hook. Slot capacity comes
 * from catNums indexed by building level, and useCatList holds the cats currently seated. The
 * user's own cat goes through StartUserUse and FinishUserUse, which guard on isUse before
 * delegating to StartUse and FinishUse. Subclasses supply StartAnimation and may override
 * FinishAnimation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ParadiseAreaBase : MonoBehaviour {
  public abstract int buildingId { get; }
  [SerializeField]
  private ParadiseManager paradiseManager;
  [SerializeField]
  private GameObject[] levelObjects;
  /// <summary>
  /// Slot capacity per level, indexed by level minus one: level 1 holds 4 cats, level 2 holds 9 and
  /// level 3 holds 16.
  /// </summary>
  protected int[] catNums = new int[] { 4, 9, 16 };

  private DateTime serverTime = DateTime.Now;
  private DateTime deviceTime = DateTime.Now;

  public bool isConstruct { get; private set; }
  public bool isLock { get; private set; }
  public ParadiseManager.ParadiseBuildingStatus buildingStatus { get; private set; }

  /// <summary>
  /// Server time advanced by the device time elapsed since the last set. If it was set to 12:00
  /// when the device read 09:00, reading it at device time 09:05 gives 12:05.
  /// </summary>
  public DateTime currentTime {
    get {
      return serverTime + (DateTime.Now - deviceTime);
    }

    private set {
      serverTime = value;
      deviceTime = DateTime.Now;
    }
  }

  /// <summary>
  /// Returns true only when the building is still under construction; a locked level 0 or a
  /// finished building returns false.
  /// </summary>
  public bool Initialize(ParadiseManager.ParadiseBuildingStatus buildingStatus, DateTime datetime, GameObject constructionPrefab, GameObject lockPrefab) {
    this.buildingStatus = buildingStatus;
    currentTime = datetime;
    if (buildingStatus.level == 0) {
      SetLevelActive(0);
      CreatePrefabInstance(lockPrefab);
      isLock = true;
    } else {
      if (buildingStatus.FinishDatetime > currentTime) {
        SetLevelActive(0);
        CreatePrefabInstance(constructionPrefab);
        isConstruct = true;
        return true;
      } else {
        // A level above the number of level objects activates nothing, so the last object is shown
        // and the stored level is clamped to the object count; level 5 with three objects becomes
        // 3.
        if (!SetLevelActive(buildingStatus.level)) {
          levelObjects[levelObjects.Length - 1].SetActive(true);
          buildingStatus.level = levelObjects.Length;
        }
        Initialize();
      }
    }
    return false;
  }

  protected virtual void Initialize() {
  }

  /// <summary>
  /// Level n activates object n-1 and hides the rest, so level 0 or a level past the array hides
  /// all of them and returns false.
  /// </summary>
  bool SetLevelActive(int level) {
    if (levelObjects == null || levelObjects.Length == 0) {
      return false;
    }
    bool activeFlag = false;
    for (int i = 0, length = levelObjects.Length; i < length; i++) {
      levelObjects[i].SetActive(level - 1 == i);
      activeFlag = activeFlag || levelObjects[i].activeSelf;
    }
    return activeFlag;
  }

  void CreatePrefabInstance(GameObject prefab) {
    if (prefab == null) {
      return;
    }
    GameObject go = GameObject.Instantiate<GameObject>(prefab);
    go.transform.SetParent(gameObject.transform, false);
    go.transform.SetLocalPosition(Vector3.zero);
    go.SetActive(true);
  }

  public void Click() {
    paradiseManager.ClickAreaObject(this);
  }

  public bool isUse { get; protected set; }
  protected List<ParadiseCatManager> useCatList = new List<ParadiseCatManager>();
  public bool CheckUse(ParadiseCatManager cat) {
    if (useCatList == null || useCatList.Count == 0) {
      return false;
    }
    for (int i = 0, length = useCatList.Count; i < length; i++) {
      if (useCatList[i].networkId == cat.networkId) {
        return true;
      }
    }
    return false;
  }

  protected bool ContainsIndex(int index) {
    if (useCatList == null || useCatList.Count == 0) {
      return false;
    }
    for (int i = 0, length = useCatList.Count; i < length; i++) {
      if (useCatList[i].areaIndex == index) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Free slots at the current level; level 2 with three seated cats gives 9 - 3 = 6.
  /// </summary>
  public int GetEmptyNum() {
    return catNums[buildingStatus.level - 1] - useCatList.Count;
  }

  public void StartUserUse(ParadiseCatManager cat) {
    if (isUse || useCatList.Count >= catNums[buildingStatus.level - 1]) {
      return;
    }
    isUse = true;
    StartUse(cat);
  }

  /// <summary>
  /// Draws random slot indices in [0, capacity) until it finds one that no seated cat holds, then
  /// marks the cat as cared for and seats it.
  /// </summary>
  public void StartUse(ParadiseCatManager cat) {
    int index = -1;
    while (true) {
      index = UnityEngine.Random.Range(0, catNums[buildingStatus.level - 1]);
      if (!ContainsIndex(index)) {
        break;
      }
    }
    cat.areaIndex = index;
    cat.careFlag = true;
    useCatList.Add(cat);
    StartAnimation(cat);
  }

  protected abstract void StartAnimation(ParadiseCatManager cat);

  public void FinishUserUse(ParadiseCatManager cat) {
    if (!isUse) {
      return;
    }
    isUse = false;
    FinishUse(cat);
  }

  public void FinishUse(ParadiseCatManager cat) {
    cat.careFlag = false;
    cat.useAreaSortingOrder = false;
    useCatList.Remove(cat);
    FinishAnimation(cat);
  }

  protected virtual void FinishAnimation(ParadiseCatManager cat) {
  }
}
