/*
 * Drives the album screen: capturing a framed screenshot of one floor, browsing and deleting saved
 * images two per page, sharing an image with a one-time diamond reward, and stamping images in an
 * editor with undo and redo. A capture begins with SelectCapture, which hides the menu while a
 * floor is picked, and continues in SelectCaptureFloor. That method switches cameras and panels
 * into capture mode, fills the frame, and sets the deleteObjectAction and finishCaptureAction
 * callbacks before starting the inherited Capture coroutine. The finish callback loads the saved
 * file into the result window. pathList, currentPage and isAlbum are shared by browsing, the
 * result window and the reward logic, and undoList and redoList hold the editor's placed stamps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using MonoBehaviour = ObveZa.MonoBehaviour.MonoBehaviour;

public class AlbumManager : ScreenShotManager
{
    [SerializeField]
    private MessageWindow selectWindow;
    [SerializeField]
    private MessageWindow albumWindow;
    [SerializeField]
    private MessageWindow resultWindow;
    [SerializeField]
    private GameObject uiPanel;
    [SerializeField]
    private GameObject albumPanel;
    [SerializeField]
    private Camera[] offCamera;
    [SerializeField]
    private Camera onCamera;
    [SerializeField]
    private GameObject offObject;
    [SerializeField]
    private GameObject frameObject;
    [SerializeField]
    private UISprite catSprite;
    [SerializeField]
    private UILabel dayLabel;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel savePassLabel;
    [SerializeField]
    private AlbumFloor albumFloor;
    [SerializeField]
    private UISprite[] frameSprites;
    [SerializeField]
    private GameObject cancelButton;
    [SerializeField]
    private GameObject[] selectHideObjects;
    /// <summary>
    /// Local positions of selectHideObjects recorded in Start; Cancel restores these absolute
    /// values, so repeated SelectCapture shifts never add up.
    /// </summary>
    private Vector3[] selectHideObjectPosition;
    [SerializeField]
    private MessageWindow menuWindow;
    [SerializeField]
    private UITexture targetTexture;
    public static bool IsSelectingFloor = false;
    /// <summary>
    /// Distance used to push panels out of view by moving them instead of deactivating them.
    /// </summary>
    private const float PanelOffsetY = 10000.0f;
    /// <summary>
    /// Taken from targetTexture's height in Start and used as the long-side size when any image is
    /// fitted into targetTexture or editTexture.
    /// </summary>
    private float textureHeight;
    private const string initialKey = "AlbumManager.Initial";
    private const string shareInitialKey = "AlbumManager.ShareInitial";

    // Use this for initialization
    protected override void Start () {
		base.Start ();
        // The album notice is raised while either flag is still 0, and only initialKey is set
        // here. shareInitialKey becomes 1 only through ClickShareroomButton, so until then the
        // notice is raised on every Start.
        if (PlayerPrefs.GetInt(initialKey, 0) == 0 || PlayerPrefs.GetInt(shareInitialKey, 0) == 0)
        {
            PlayerPrefs.SetInt(initialKey, 1);
            PlayerPrefs.Save();
            UINotice.SetNotice(UINoticeType.Album, 1);
        }
        // shareFlag stays visible until the share room has been visited once.
        shareFlag.SetActive(PlayerPrefs.GetInt(shareInitialKey, 0) == 0);

        selectHideObjectPosition = new Vector3[selectHideObjects.Length];
        for (int i = 0, max = selectHideObjects.Length; i < max; ++i)
        {
            selectHideObjectPosition[i] = selectHideObjects[i].transform.localPosition;
        }
        textureHeight = targetTexture.height;
    }

    void Update()
    {
        // The label text is reassigned every frame, so it follows any language change without
        // further handling.
        if (savePassLabel != null) savePassLabel.text = LocalizationCustom.Get("854");
    }

    public void OpenSelect()
    {
        UINotice.SetNotice(UINoticeType.Album, 0);
        CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Album);

        selectWindow.openFlag = true;
        // Cancel also restores the hidden objects and reopens the menu window, so opening the
        // select window always starts from the normal layout.
        Cancel();
        // Clearing isAlbum means the reward objects may show while the select window is open.
        isAlbum = false;
        SetRewardObject();
    }

    public void Cancel()
    {
        for (int i = 0, max = selectHideObjects.Length; i < max; ++i)
        {
            selectHideObjects[i].transform.localPosition = selectHideObjectPosition[i];
        }
        cancelButton.SetActive(false);
        CageWindowManager.CancelFunctionStatic();

        // The open tween is set to None for this one open, so the menu appears at once; it is then
        // set back to Scale for later opens.
        menuWindow.openTweenType = MessageWindow.TweenType.None;
        menuWindow.openFlag = true;
        menuWindow.openTweenType = MessageWindow.TweenType.Scale;
    }

    public void SelectCapture()
    {
        IsSelectingFloor = true;
        if(ExtensionManager.Instance != null)ExtensionManager.Instance.SetFloorArrow(true);
        cancelButton.SetActive(true);
        for (int i = 0, max = selectHideObjects.Length; i < max; ++i)
        {
            // The shift is relative, so calling this twice before Cancel would move the objects 2
            // × 10000 down; Cancel still puts them back, because it writes the stored positions.
            selectHideObjects[i].transform.localPosition += Vector3.down * PanelOffsetY;
        }
        selectWindow.openFlag = false;

        // The close tween is set to None for the same reason as in Cancel: the menu vanishes at
        // once, and Scale is set again afterwards.
        menuWindow.closeTweenType = MessageWindow.TweenType.None;
        menuWindow.openFlag = false;
        menuWindow.closeTweenType = MessageWindow.TweenType.Scale;
    }

    public void SelectCaptureFloor(int floorId)
    {
        if (targetTexture == null)
        {
            return;
        }
        // The file name has second resolution, so two captures within the same second get the same
        // name.
        string fileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        this.fileName = System.String.Empty + fileName + extension;

        Cancel();
        // Capture mode must be undone by SetObjectInfo(false) in deleteObjectAction; otherwise
        // uiPanel stays shifted 10000 down.
        SetObjectInfo(true);
        int favoriteAnimalId = SaveData.instance.data.favoriteAnimalId;
        // An unset favorite (0 or negative) falls back to id 1 so the sprite lookup always gets a
        // positive id.
        if (favoriteAnimalId <= 0) favoriteAnimalId = 1;
        CatManager.SetImageNGUI(catSprite, favoriteAnimalId);
        if (LocalizationCustom.GetLanguage() == "Japanese")
        {
            dayLabel.text = DateTime.Now.ToString("yyy/M/d");
        }
        else
        {
            dayLabel.text = DateTime.Now.ToString("MMM/d/yyy");
        }
        string userName = SaveData.instance.data.userName;
        if (string.IsNullOrEmpty(userName))
        {
            userName = LocalizationCustom.Japanese() ? "ななし" : "No Name";
        }
        nameLabel.text = userName;
        // Random.Range with ints excludes the upper bound, so this yields 0 or 1, and the
        // increment gives frame_album_1 or frame_album_2 for all frame sprites.
        int randomNum = UnityEngine.Random.Range(0, 2);
        ++randomNum;
        for (int i = 0, max = frameSprites.Length; i < max; ++i)
        {
            frameSprites[i].spriteName = "frame_album_" + randomNum;
        }
        sendParams.Clear();
        // The parameters returned for the floor are kept until FinishShare sends them once to the
        // share-room endpoint.
        sendParams = albumFloor.Initialize(floorId);

        // Runs when the capture no longer needs the scene setup: it leaves capture mode, tears
        // down the floor and turns the floor arrow off.
        deleteObjectAction = () =>
        {
            SetObjectInfo(false);
            albumFloor.Destroy();
            if (ExtensionManager.Instance != null) ExtensionManager.Instance.SetFloorArrow(false);
        };
        finishCaptureAction = () =>
        {
            // The image is read back from the file Capture wrote and decoded into a fresh texture.
            // Apply with makeNoLongerReadable true frees the CPU copy of the pixels.
            Byte[] bytes = File.ReadAllBytes(AbsoluteFilePath);
            Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
            texture.LoadImage(bytes);
            texture.Apply(true, true);
            bytes = null;
            // The previous texture is destroyed before assignment so repeated captures do not
            // leave textures behind.
            TextureRelease();
            targetTexture.mainTexture = texture;
            targetTexture.MakePixelPerfect();
            // Fits the image so its long side equals textureHeight. For example, 1920×1080 with
            // textureHeight 600 gives 600 × 1080 / 1920 = 337.5, so the size is 600×337; 1080×1920
            // gives 337×600.
            if (targetTexture.width > targetTexture.height)
            {
                float offsetHeight = textureHeight * targetTexture.height / targetTexture.width;
                targetTexture.SetDimensions((int)textureHeight, (int)offsetHeight);
            }
            else
            {
                float offsetWidth = textureHeight * targetTexture.width / targetTexture.height;
                targetTexture.SetDimensions((int)offsetWidth, (int)textureHeight);
            }

            SetRewardObject();
            SetShareInfo(AbsoluteFilePath);
            // A fresh capture cannot be deleted from the result window; only images opened from
            // the album (ClickItem) show the delete button.
            deleteButtonObject.SetActive(false);
            resultWindow.openFlag = true;
            // Action category 1 is logged after a capture; FinishShare logs 2.
            SendAction(1);
        };

        StartCoroutine(Capture(0, 0));
    }

    /// <summary>
    /// capture true enables only onCamera, hides offObject, pushes uiPanel down and shows the album
    /// panel and frame; false reverses each step. Calls must alternate true and false, because the
    /// panel move is relative.
    /// </summary>
    private void SetObjectInfo(bool capture)
    {
        for (int i = 0, max = offCamera.Length; i < max; ++i)
        {
            offCamera[i].enabled = !capture;
        }
        onCamera.enabled = capture;
        offObject.SetActive(!capture);
        if (uiPanel != null)
        {
            uiPanel.transform.localPosition += capture ? Vector3.down * PanelOffsetY : Vector3.up * PanelOffsetY;
        }
        albumPanel.SetActive(capture);
        frameObject.SetActive(capture);
    }

    private void TextureRelease()
    {
        // Only textures this class created should reach here. ClickItem assigns an album item's
        // texture, and that texture would be destroyed by the next capture.
        if (targetTexture.mainTexture != null)
        {
            GameObject.Destroy(targetTexture.mainTexture);
        }
    }

    [SerializeField]
    private AlbumItem[] albumItem;

    [SerializeField]
    private UILabel pageLabel;

    [SerializeField]
    private GameObject prevButton;

    [SerializeField]
    private GameObject nextButton;

    private int currentPage;
    private bool isAlbum;

    /// <summary>
    /// Images per album page; paging and the page label depend on it.
    /// </summary>
    private int pageItemNum { get { return 2; } }

    public void OpenAlbum()
    {
        // CreateFolder runs first because Directory.GetFiles throws when the folder does not
        // exist.
        CreateFolder();
        string[] files = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
        pathList.Clear();
        for (int i = 0, max = files.Length; i < max; ++i)
        {
            // The filter is a substring match on the extension, not a suffix check.
            if (!string.IsNullOrEmpty(files[i]) && files[i].Contains(extension))
            {
                pathList.Add(files[i]);
            }
        }
        currentPage = 0;
        SetAlbumItem();
        albumWindow.openFlag = true;
        CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Stamp);
    }

    private void SetAlbumItem()
    {
        // Clamps to the last page. C# integer division truncates toward zero, so with 0 files (0 -
        // 1) / 2 is 0; with 5 files the last page index is (5 - 1) / 2 = 2.
        if (currentPage > (pathList.Count - 1) / pageItemNum)
        {
            currentPage = (pathList.Count - 1) / pageItemNum;
        }
        int index = 0;
        for (int i = 0, max = pathList.Count; i < max; ++i)
        {
            // Page p shows indices 2p and 2p + 1. The break stops early if fewer AlbumItem slots
            // exist than pageItemNum.
            if (i >= currentPage * pageItemNum && i < (currentPage + 1) * pageItemNum)
            {
                albumItem[index].Initialize(pathList[i]);
                albumItem[index].gameObject.SetActive(true);
                ++index;
            }
            if (index >= albumItem.Length)
            {
                break;
            }
        }
        // Slots not filled on this page, such as the second slot on a last page with one image,
        // are hidden.
        for (int i = index, max = albumItem.Length; i < max; ++i)
        {
            albumItem[i].gameObject.SetActive(false);
        }
        prevButton.SetActive(currentPage > 0);
        nextButton.SetActive(currentPage < (pathList.Count - 1) / pageItemNum);
        if (pathList.Count > 0)
        {
            // With pageItemNum 2, (Count + 1) / 2 is the page count rounded up. For example, 5
            // files on page index 2 shows 3/3.
            pageLabel.text = (currentPage + 1) + "/" + (((pathList.Count + 1) / pageItemNum));
        }
        else
        {
            pageLabel.text = "0/0";
        }
    }

    public void ClickPrev()
    {
        // No lower clamp is applied here; the method depends on prevButton being shown only when
        // currentPage > 0.
        --currentPage;
        SetAlbumItem();
    }

    public void ClickNext()
    {
        // Overshooting is corrected by the clamp in SetAlbumItem.
        ++currentPage;
        SetAlbumItem();
    }

    private List<string> sendParams = new List<string>();
    private List<string> pathList = new List<string>();
    private string currentImagePath = string.Empty;

    public void ClickItem(Texture texture, string imagePath)
    {
        // Stored so DeleteImage knows which file to remove.
        currentImagePath = imagePath;
        targetTexture.mainTexture = texture;
        targetTexture.MakePixelPerfect();
        if (targetTexture.width > targetTexture.height)
        {
            float offsetHeight = textureHeight * targetTexture.height / targetTexture.width;
            targetTexture.SetDimensions((int)textureHeight, (int)offsetHeight);
        }
        else
        {
            float offsetWidth = textureHeight * targetTexture.width / targetTexture.height;
            targetTexture.SetDimensions((int)offsetWidth, (int)textureHeight);
        }
        // isAlbum true hides the reward objects and blocks the reward in FinishShare, so sharing a
        // stored image earns nothing.
        isAlbum = true;
        resultWindow.openFlag = true;
        SetRewardObject();
        SetShareInfo(imagePath);
        deleteButtonObject.SetActive(true);
    }

    public void DeleteImage()
    {
        // After the deletion and rescan, SetAlbumItem's clamp moves back a page if needed. For
        // example, deleting the only image on page index 1 of 3 leaves 2 files, and (2 - 1) / 2 =
        // 0.
        if (File.Exists(currentImagePath))
        {
            File.Delete(currentImagePath);
        }
        // albumを再取得
        string[] files = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
        pathList.Clear();
        for (int i = 0, max = files.Length; i < max; ++i)
        {
            if (!string.IsNullOrEmpty(files[i]) && files[i].Contains(extension))
            {
                pathList.Add(files[i]);
            }
        }
        // itemを更新
        SetAlbumItem();
        resultWindow.openFlag = false;
    }

    private string Line1
    {
        get
        {
            return LocalizationCustom.Get("273");
        }
    }
    private string Line2
    {
        get
        {
            return LocalizationCustom.Get("274");
        }
    }
    private string Line3
    {
        get
        {
            return LocalizationCustom.Get("275");
        }
    }

    private const string rewardKey = "AlbumManager.IsReward";
    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0, and the setter saves at once, so the flag survives a
    /// restart.
    /// </summary>
    public static bool IsReward {
        get {
            return PlayerPrefs.GetInt(rewardKey, 0) == 1;
        }
        set {
            PlayerPrefs.SetInt(rewardKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    [SerializeField]
    private GameObject shareObject;

    [SerializeField]
    private GameObject deleteButtonObject;

    [SerializeField]
    private ScreenShotShareButton screenShotShareButton;

    [SerializeField]
    private UILabel shareWindowLabel;

    private const string AndroidURL = "https://share.example/android";
    private const string iOSURL = "https://share.example/ios";

    /// <summary>
    /// Diamonds granted by one rewarded share.
    /// </summary>
    private int rewardNum { get { return 1; } }

    private void SetShareInfo(string imagePath)
    {
        shareObject.SetActive(true);
        // The url is cleared and the image path is passed as textureUrl, so the share carries the
        // image file itself.
        screenShotShareButton.url = string.Empty;
        screenShotShareButton.textureUrl = imagePath;
        // The window always shows both lines. The share text includes the second line only for
        // Japanese, then the Android link and then hashtags chosen by language.
        shareWindowLabel.text = Line1 + '\n' + Line2;
        screenShotShareButton.text = Line1 + '\n';
        if (LocalizationCustom.GetLanguage() == "Japanese")
        {
            screenShotShareButton.text += Line2;
        }
        screenShotShareButton.text += "\n\nAndroid\n" + AndroidURL;
        screenShotShareButton.text += "\n\n";
        if (LocalizationCustom.GetLanguage() == "Japanese")
        {
            screenShotShareButton.text += "#キャットルーム #猫 #ねこ #ネコ #ねこ部 #にゃんこ #にゃんすたぐらむ #子猫  #スコティッシュフォールド #三毛猫 #マンチカン";
        }
        else
        {
            screenShotShareButton.text += "#catroom #cat #catsofinstagram #kitty #catstagram #meow #gato";
        }
    }

    [SerializeField]
    private GameObject[] shareRewardObjects;
    [SerializeField]
    private MessageWindow finishShareWindow;
    [SerializeField]
    private GameObject finishShareWindowReward;
    [SerializeField]
    private GameObject finishShareWindowCamera;

    public void FinishShare()
    {
        // A reward is given only if IsReward is set and the shared image is a fresh capture.
        // Otherwise the camera variant of the finish window is shown.
        finishShareWindowReward.SetActive(IsReward && !isAlbum);
        finishShareWindowCamera.SetActive(!(IsReward && !isAlbum));
        if (finishShareWindowReward.activeSelf)
        {
            // IsReward is cleared right after granting rewardNum, so the reward is one-time until
            // something sets the flag again.
            SaveData.instance.data.diamondPoint += rewardNum;
            IsReward = false;
        }
        finishShareWindow.openFlag = true;
        SetRewardObject();
        SendAction(2);
        // The floor parameters from SelectCaptureFloor are posted once and cleared, so sharing
        // again sends nothing more.
        if (sendParams.Count > 0)
        {
            JsonOperation jsonOperation = JsonManager.Create(URL.CreateShareroom, sendParams.ToArray());
            jsonOperation.Start();
            sendParams.Clear();
        }
    }

    private void SetRewardObject()
    {
        for (int i = 0, max = shareRewardObjects.Length; i < max; ++i)
        {
            shareRewardObjects[i].SetActive(IsReward && !isAlbum);
        }
    }

    /// <summary>
    /// Logs a user action with a snapshot of level, diamonds, coins and normal-mode stars. Category
    /// 1 follows a capture and 2 follows a share.
    /// </summary>
    public static void SendAction(int actionCategory)
    {
        JsonOperation jsonOperation = JsonManager.Create(
            URL.InsertUserAction_2,
            "device_id", Global.deviceId,
            "user_state01", SaveData.instance.GetCurrentLevelNum().ToString(),
            "user_state02", SaveData.instance.data.diamondPoint.ToString(),
            "user_state03", SaveData.instance.data.coinNum.ToString(),
            "user_state04", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(),
            "action_category", actionCategory.ToString(),
            "app_ver", ObveZa.MonoBehaviour.WWW.Json.Post.AppVer
        );
        jsonOperation.Start();
    }

    [SerializeField]
    private MessageWindow editWindow;
    [SerializeField]
    private MessageWindow editConfirmWindow;
    [SerializeField]
    private UITexture editTexture;
    [SerializeField]
    private BoxCollider undoCollider;
    [SerializeField]
    private BoxCollider redoCollider;
    [SerializeField]
    private UISprite undoSprite;
    [SerializeField]
    private UISprite redoSprite;
    [SerializeField]
    private UISprite stampBase;
    [SerializeField]
    private AlbumStampItem[] albumStampItems;

    /// <summary>
    /// Stamp type placed by SetStamp; OpenEdit sets it to the first item.
    /// </summary>
    private AlbumStampItem currentAlbumStampItem;
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Transform capturePanel;
    private GameObject captureObject;
    /// <summary>
    /// Album item being edited; its texture is put back on editTexture after a save.
    /// </summary>
    private AlbumItem currentAlbumItem;

    [ContextMenu("SetAlbumStampItems")]
    public void SetAlbumStampItems()
    {
        // Editor-only helper that collects every AlbumStampItem below this object, including
        // inactive ones.
        albumStampItems = this.transform.GetComponentsInChildren<AlbumStampItem>(true);
    }

    public void OpenEdit(AlbumItem albumItem)
    {
        currentAlbumItem = albumItem;
        editTexture.mainTexture = albumItem.uiTexture.mainTexture;
        editTexture.MakePixelPerfect();
        if (editTexture.width > editTexture.height)
        {
            float offsetHeight = textureHeight * editTexture.height / editTexture.width;
            editTexture.SetDimensions((int)textureHeight, (int)offsetHeight);
        }
        else
        {
            float offsetWidth = textureHeight * editTexture.width / editTexture.height;
            editTexture.SetDimensions((int)offsetWidth, (int)textureHeight);
        }
        // Needs at least one entry in albumStampItems.
        ClickStampItem(albumStampItems[0]);
        SetEditButton();
        editWindow.openFlag = true;
    }

    public void EditRevert()
    {
        // Destroys every stamp in both lists, last first, which returns the editor to the plain
        // image.
        for (int i = undoList.Count - 1; i >= 0; --i)
        {
            DestroyObject(undoList[i]);
            undoList[i] = null;
            undoList.RemoveAt(i);
        }
        for (int i = redoList.Count - 1; i >= 0; --i)
        {
            DestroyObject(redoList[i]);
            redoList[i] = null;
            redoList.RemoveAt(i);
        }
        SetEditButton();
    }

    public void EditSave()
    {
        editConfirmWindow.openFlag = true;
    }

    public void Save()
    {
        // A copy of the edited texture is placed at 1.2 scale at the centre of capturePanel.
        // Capture is started with the source texture's pixel size, and deleteObjectAction destroys
        // the copy afterwards.
        captureObject = Instantiate(editTexture.gameObject);
        captureObject.transform.SetParent(capturePanel, false);
        captureObject.transform.SetLocalPosition(0.0f, 0.0f);
        captureObject.transform.SetLocalScale(1.2f);

        string fileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        this.fileName = System.String.Empty + fileName + extension;
        CreateFolder();
        try
        {
            // A file that already has this second's name is removed first; any failure here is
            // ignored and the capture still goes ahead.
            if (File.Exists(AbsoluteFilePath))
            {
                File.Delete(AbsoluteFilePath);
            }
        }
        catch { }

        // action
        deleteObjectAction = () =>
        {
            if (captureObject != null)
            {
                DestroyObject(captureObject);
                captureObject = null;
            }
        };
        finishCaptureAction = () =>
        {
            editConfirmWindow.openFlag = false;
            // albumを再取得
            string[] files = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
            pathList.Clear();
            for (int i = 0, max = files.Length; i < max; ++i)
            {
                if (!string.IsNullOrEmpty(files[i]) && files[i].Contains(extension))
                {
                    pathList.Add(files[i]);
                }
            }
            // itemを更新
            SetAlbumItem();
            // editTexture shows the album item's texture again once the new file exists.
            editTexture.mainTexture = currentAlbumItem.uiTexture.mainTexture;
        };
        StartCoroutine(Capture(editTexture.mainTexture.width, editTexture.mainTexture.height));

    }

    public void EditUndo()
    {
        // Undo moves the newest stamp to redoList as an inactive copy and destroys the original.
        // It relies on undoCollider being disabled while undoList is empty.
        GameObject g = CreateCopy(undoList[undoList.Count - 1]);
        g.SetActive(false);
        redoList.Add(g);
        DestroyObject(undoList[undoList.Count - 1]);
        undoList.RemoveAt(undoList.Count - 1);
        SetEditButton();
    }

    public void EditRedo()
    {
        // Redo reverses this: an active copy goes back onto undoList and the inactive one is
        // destroyed.
        GameObject g = CreateCopy(redoList[redoList.Count - 1]);
        g.SetActive(true);
        undoList.Add(g);
        DestroyObject(redoList[redoList.Count - 1]);
        redoList.RemoveAt(redoList.Count - 1);
        SetEditButton();
    }

    private void SetEditButton()
    {
        // The buttons are enabled only when their list is non-empty, which keeps EditUndo and
        // EditRedo from indexing an empty list.
        undoCollider.enabled = undoList.Count > 0;
        undoSprite.color = undoCollider.enabled ? Color.white : Color.gray;
        redoCollider.enabled = redoList.Count > 0;
        redoSprite.color = redoCollider.enabled ? Color.white : Color.gray;
    }

    /// <summary>
    /// Returns a clone under the same parent with the same local position, scale and rotation, so
    /// it shows exactly where the source did.
    /// </summary>
    private GameObject CreateCopy(GameObject g)
    {
        GameObject result = Instantiate(g);
        result.transform.SetParent(g.transform.parent, false);
        result.transform.localPosition = g.transform.localPosition;
        result.transform.localScale = g.transform.localScale;
        result.transform.localEulerAngles = g.transform.localEulerAngles;
        return result;
    }

    public void CloseEdit()
    {
        // Closing discards every stamp, placed or undone.
        EditRevert();
        editWindow.openFlag = false;
    }

    public void ClickStampItem(AlbumStampItem albumStampItem)
    {
        currentAlbumStampItem = albumStampItem;
        for (int i = 0, max = albumStampItems.Length; i < max; ++i)
        {
            albumStampItems[i].SetFrame(currentAlbumStampItem == albumStampItems[i]);
        }
    }

    private const int firstStampDepth = 15;

    public void SetStamp()
    {
        UISprite newStamp = Instantiate(stampBase);
        newStamp.spriteName = currentAlbumStampItem.stampIcon.spriteName;
        newStamp.transform.SetParent(stampBase.transform.parent, false);
        // Each new stamp is drawn above the ones before it: the first stamp gets depth 15 and the
        // third gets 17.
        newStamp.depth = firstStampDepth + undoList.Count;
        // The stamp is placed where the pointer is, converted through the UI camera.
        newStamp.transform.position = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        newStamp.gameObject.SetActive(true);
        undoList.Add(newStamp.gameObject);
        // Placing a new stamp destroys the redo history, as usual for undo stacks.
        for (int i = redoList.Count - 1; i >= 0; --i)
        {
            DestroyObject(redoList[i]);
            redoList[i] = null;
            redoList.RemoveAt(i);
        }
        SetEditButton();
    }

    /// <summary>
    /// Active stamps in placement order; the newest is last.
    /// </summary>
    private List<GameObject> undoList = new List<GameObject>();
    /// <summary>
    /// Inactive copies of undone stamps; the most recently undone is last.
    /// </summary>
    private List<GameObject> redoList = new List<GameObject>();
    [SerializeField]
    private GameObject shareFlag;

    public void ClickShareroomButton()
    {
        ShareroomManager.VisitShareroom();
        // Setting this key hides shareFlag and stops the album notice condition on later starts.
        PlayerPrefs.SetInt(shareInitialKey, 1);
    }
}
