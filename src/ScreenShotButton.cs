/*
 * Captures the screen to a PNG file and shows it in a preview window with text for sharing.
 * OnClick sets click and calls SaveScreenShot, which picks a path for the platform, hides the
 * preview, moves frontPanel 10000 units down and asks Unity to write the screenshot. CaptureWait
 * polls until the file exists, then waits three more frames before calling CaptureEnd. CaptureEnd
 * moves the panel back, loads the file into a new texture scaled to textureHeight, fills the share
 * button's text and image path, and clears click. TextureZoom toggles an animated zoom of the
 * preview.
 */
using UnityEngine;
using System.IO;
using ObveZa;
using System.Collections;
using ObveZa.MonoBehaviour.WWW.Json;
using System;

public class ScreenShotButton : MonoBehaviour
{
    [SerializeField]
    private UITexture targetTexture;
    [SerializeField]
    private UIPanel frontPanel;
    [SerializeField]
    private MessageWindow screenShotWindow;
    [SerializeField]
    private ScreenShotShareButton screenShotShareButton;
    [SerializeField]
    private UILabel screenShotShareButtonLabel;

    /// <summary>
    /// Blocks new captures until CaptureEnd finishes, the path is empty or the folder can't be made.
    /// </summary>
    private bool click = false;

    private string path = string.Empty;
    private string fileName = string.Empty;
    private string folderPath = string.Empty;

    void Start()
    {
        // On Android, AbsoluteFolderPath puts the external storage directory in front of this, and
        // ScanMedia does the same with the file name added.
        folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/" + folderName;

        // The preview's starting height, kept as the long side each time CaptureEnd resizes a
        // capture.
        textureHeight = targetTexture.height;
    }

    void OnClick()
    {
        if (click)
        {
            return;
        }
        
        click = true;

        SaveScreenShot();
    }

    private const string folderName = "CatRoom";
    private const string ssName = "";
    private const string extension = ".png";
    private const float PanelOffsetY = 10000f;
    private float textureHeight;

    string Line1 { get { return LocalizationCustom.Get("273", LocalizationCustom.LocalizeType.Normal); } }
    string Line2 { get { return LocalizationCustom.Get("274", LocalizationCustom.LocalizeType.Normal); } }
    string Line3 { get { return LocalizationCustom.Get("275", LocalizationCustom.LocalizeType.Normal); } }

    //URL
    private const string AndroidURL = "http://share.example/UK/S/android";
    private const string iOSURL = "http://share.example/UK/S/ios";
    public const string Tag = "#catroom_game";

    string AbsoluteFolderPath
    {
        get { return Cross.Android.UserData.ExternalStorageDirectory + folderPath; }
    }
    string AbsolutePath
    {
        // AbsolutePath must name the same file the capture writes, because CaptureWait polls it
        // and CaptureEnd reads it.
        get { return Application.platform == RuntimePlatform.Android ? AbsoluteFolderPath + "/" + fileName : Application.persistentDataPath + "/" + fileName; }
    }

    public void SaveScreenShot()
    {
        if (targetTexture == null)
        {
            return;
        }

        // Names change once per second; two captures in the same second reuse a name, and the old
        // file is deleted below before capturing.
        string dateTime = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

        fileName = ssName + dateTime + extension;
        path = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    path = fileName;
                }
                break;
            case RuntimePlatform.Android:
                {
                    //フォルダが無かったら作る
                    if (!Directory.Exists(AbsoluteFolderPath))
                    {
                        try
                        {
                            DirectoryInfo newFolder = Directory.CreateDirectory(AbsoluteFolderPath);
                        }
                        catch
                        {
                            //アクセス権がないなどの理由により作成に失敗した
                            click = false;
                            return;
                        }
                    }
                    // On mobile the capture path is taken relative to persistentDataPath, so this
                    // path climbs four levels from there before adding folderPath.
                    var str = "../../../.." + folderPath;
                    path = str + "/" + fileName;
                }
                break;
            default:
                {
                    path = Application.persistentDataPath + "/" + fileName;
                }
                break;
        }

        if (string.IsNullOrEmpty(path))
        {
            click = false;
            return;
        }

        //画像を非表示
        targetTexture.gameObject.SetActive(false);
        try
        {
            // Deleting an older file first keeps CaptureWait from taking it for the new capture;
            // delete failures are ignored.
            if (File.Exists(AbsolutePath))
            {
                File.Delete(AbsolutePath);
            }
        }
        catch { }
        if (frontPanel != null)
        {
            frontPanel.transform.localPosition += Vector3.down * PanelOffsetY;
        }
        // The file is written later, not during this call, which is why CaptureWait polls for it.
        ScreenCapture.CaptureScreenshot(path);
        Debug.Log("path:" + path);

        StartCoroutine(CaptureWait());
    }

    IEnumerator CaptureWait()
    {
        while (!File.Exists(AbsolutePath))
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        CaptureEnd();
    }

    private void CaptureEnd()
    {
        if (frontPanel != null)
        {
            frontPanel.transform.localPosition += Vector3.up * PanelOffsetY;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // ScanMedia is given the path relative to external storage, not AbsolutePath.
            ScanMedia(folderPath + "/" + fileName);
        }

        byte[] bytes = File.ReadAllBytes(AbsolutePath);
        // LoadImage replaces the 0x0 size with the PNG's size; Apply(true, true) builds mipmaps
        // and makes the texture non-readable, freeing its CPU copy.
        Texture2D texture2d = new Texture2D(0, 0, TextureFormat.RGB24, false);
        texture2d.LoadImage(bytes);
        texture2d.Apply(true, true);
        bytes = null;
        // The previous preview texture is destroyed before replacement, so textures do not pile up
        // across captures.
        TextureRelease();
        targetTexture.mainTexture = texture2d;
        targetTexture.MakePixelPerfect();
        // Fits the long side to textureHeight: with textureHeight 400, a 1920x1080 capture becomes
        // 400x225 and a 1080x1920 one becomes 225x400.
        if (targetTexture.width > targetTexture.height)
        {
            float height = textureHeight * targetTexture.height / targetTexture.width;
            targetTexture.SetDimensions((int)textureHeight, (int)height);
        }
        else
        {
            float width = textureHeight * targetTexture.width / targetTexture.height;
            targetTexture.SetDimensions((int)width, (int)textureHeight);
        }

        targetTexture.gameObject.SetActive(true);


        screenShotWindow.openFlag = true;
        // url stays empty, so the share carries only the text and the saved image path.
        screenShotShareButton.url = string.Empty;
        screenShotShareButton.textureUrl = AbsolutePath;

        screenShotWindow.text = Line1 + "\n" + Line2;
        screenShotShareButton.text = Line1 + "\n\n" + Line2;

        //本登録
        if (SaveData.instance != null && SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.resisteredId))
        {
            // The registered id follows Line3 only when save data holds a non-empty one.
            screenShotShareButton.text += "\n\n" + Line3 + SaveData.instance.data.resisteredId;
        }

        screenShotShareButton.text += "\n\nAndroid\n" + AndroidURL;

        if (!string.IsNullOrEmpty(iOSURL))
        {
            screenShotShareButton.text += "\n\niOS\n" + iOSURL;
        }
        screenShotShareButton.text += "\n\n" + Tag;

        screenShotShareButtonLabel.text = LocalizationCustom.Get("53", LocalizationCustom.LocalizeType.Button);

        // Clearing click only now, after the preview and share data are set, lets the next OnClick
        // start a new capture.
        click = false;
    }

    //Android用
    private void ScanMedia(string fileName)
    {
        // Asks Android's media scanner to index the new PNG so other apps can list it; each Java
        // handle is disposed by its using block.
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
                {
                    using (AndroidJavaClass scanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
                    {
                        using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
                        {
                            using (AndroidJavaObject file = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                            {
                                //ここに画像とかのファイル名までのpath
                                var path = file.Call<string>("toString") + fileName;
                                Debug.Log("search path : " + path);
                                scanner.CallStatic("scanFile", applicationContext, new string[] { path }, new string[] { "image/png" }, null);
                            }
                        }
                    }
                }
            }
        }
    }

    private void TextureRelease()
    {
        if (targetTexture.mainTexture != null)
        {
            Destroy(targetTexture.mainTexture);
        }
    }


    private bool zoom = false;
    private bool zoomAnim = false;
    [SerializeField]
    private GameObject zoomFilter;

    /// <summary>
    /// zoomAnim blocks re-entry until the MoveTo's oncomplete callback runs, and zoom flips at
    /// once, so it holds the new state while the tween plays.
    /// </summary>
    private void TextureZoom()
    {
        if (zoomAnim)
        {
            return;
        }
        zoomAnim = true;

        zoomFilter.SetActive(true);

        // Zooming in moves the preview to local y 46, z -200 and doubles its scale; zooming back
        // returns it to y 133, z 0 and scale 1.
        iTween.MoveTo(targetTexture.gameObject, iTween.Hash("y", zoom ? 133f : 46f, "z", zoom ? 0f : -200f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "oncompletetarget", this.gameObject, "oncomplete", zoom ? "ZoomBackEnd" : "ZoomEnd"));
        iTween.ScaleTo(targetTexture.gameObject, iTween.Hash("scale", zoom ? Vector3.one : Vector3.one * 2f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuart));
        zoom = !zoom;
    }

    private void ZoomEnd()
    {
        zoomAnim = false;
    }

    private void ZoomBackEnd()
    {
        zoomAnim = false;
        // zoomFilter is shown when any zoom starts but hidden only after zooming back.
        zoomFilter.SetActive(false);
    }
}
