using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cross;

public class ScreenShotManager : MonoBehaviour
{
    protected Action deleteObjectAction = null;
    protected Action finishCaptureAction = null;

    protected string AbsoluteFilePath { get { return AbsoluteFolderPath + "/" + fileName; } }

    protected const string folderName = "CatRoom";
    protected const string ssName = "";
    protected const string extension = ".png";
    protected string folderPath = string.Empty;
    protected string fileName = string.Empty;

    protected virtual void Start()
    {
        // フォルダ名を先に決めておく
        folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "/" + folderName;
    }

    protected void SimpleCapture()
    {
        var timestamp = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        fileName = string.Empty + timestamp + extension;
        StartCoroutine(Capture());
    }

    protected IEnumerator Capture(int texWidth = 0, int texHeight = 0)
    {
        CreateFolder();

        // 同じファイルが存在していたら、削除する.
        try
        {
            if (File.Exists(AbsoluteFilePath))
            {
                File.Delete(AbsoluteFilePath);
            }
        }
        catch { }

        yield return new WaitForEndOfFrame();

        float width = 3f; // 枚のぞき窓の横　
        float height = 5f; // 枚のぞき窓の縦
        Vector3 inner = Vector3.zero;
        if (width > height)
        {
            // 横長
            inner.Set(width, height, (height / width));
        }
        else
        {
            // 縦長
            inner.Set(width, height, (width / height));
        }

        Vector3 outer = Vector3.zero;
        if (Screen.width > Screen.height)
        {
            // 横長
            outer.Set(Screen.width, Screen.height, ((float)Screen.height / (float)Screen.width));
        }
        else
        {
            // 縦長
            outer.Set(Screen.width, Screen.height, ((float)Screen.width / (float)Screen.height));
        }

        Vector2 changeAspect = Vector2.zero;

        if (inner.z > outer.z)
        {
            if (outer.x > outer.y)
            {
                changeAspect = new Vector2((outer.y / inner.y) * (inner.x / outer.x), 1);
            }
            else
            {
                changeAspect = new Vector2(1, (outer.x / inner.x) * (inner.y / outer.y));
            }

        }
        else
        {
            if (inner.x > inner.y)
            {
                changeAspect = new Vector2(1, (outer.x / inner.x) * (inner.y / outer.y));
            }
            else
            {
                if (inner.x < inner.y)
                {
                    changeAspect = new Vector2((outer.y / inner.y) * (inner.x / outer.x), 1);
                }
            }
        }

        if (texWidth == 0 || texHeight == 0)
        {
            texWidth = (int)(Screen.width * changeAspect.x);
            texHeight = (int)(Screen.height * (changeAspect.y * 0.6f));
        }

        Texture2D tex = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect((1f - changeAspect.x) * 0.5f * (Screen.width),
            (1f - changeAspect.y * 0.6f) * 0.5f * (Screen.height),
            (Screen.width * changeAspect.x), (Screen.height * (changeAspect.y * 0.6f))), 0, 0);
        tex.Apply();

        // ファイルセーブ
        byte[] bytes = tex.EncodeToPNG();
        Debug.Log(Convert.ToBase64String(bytes));
        Destroy(tex);

        try
        {
            File.WriteAllBytes(AbsoluteFilePath, bytes);
        }
        catch
        {
            //フォルダが作成できないなどで保存に失敗した
            if (deleteObjectAction != null)
            {
                deleteObjectAction();
            }
            yield break;
        }

        // 画像のパスを通知する.
        Debug.Log("path:" + AbsoluteFilePath);


        // 削除
        StartCoroutine(CaptureWait());

        yield break;
    }

    protected void CreateFolder()
    {
        // 保存先パスへのフォルダを作成する
		try
        {
			if (!Directory.Exists(AbsoluteFolderPath))
			{
				DirectoryInfo di = Directory.CreateDirectory(AbsoluteFolderPath);
			}
		}
		catch { }
    }

    protected string AbsoluteFolderPath { get { return Cross.Android.UserData.ExternalStorageDirectory + folderPath; } }

    IEnumerator CaptureWait()
    {
        while (!File.Exists(AbsoluteFilePath))
        {
            yield return null;
        }

        if (deleteObjectAction != null)
        {
            deleteObjectAction();
        }

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        // 一応もう一回待つ
        yield return new WaitForEndOfFrame();

        CaptureEnd();

        yield break;
    }

    void CaptureEnd()
    {
        // ギャラリー更新
        ScanMedia(folderPath + "/" + fileName);

        if (finishCaptureAction != null)
        {
            finishCaptureAction(); finishCaptureAction = null;
        }
    }

    /// <summary>
    /// ギャラリーに配置するため更新
    /// </summary>
    /// <param name="fileName"></param>
    protected void ScanMedia(string fileName)
    {
#if UNITY_EDITOR || !UNITY_ANDROID
        Debug.Log("ScanMedia" + fileName);
#else
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaClass mediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
        using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
        using (AndroidJavaObject externalPath = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            // Absolute path to external storage
            string externalStoragePath = externalPath.Call<string>("toString");
            string absoluteFileName = externalStoragePath + fileName;

            Debug.Log("search path : " + absoluteFileName);
            mediaScannerConnection.CallStatic("scanFile", context, new string[] { absoluteFileName }, new string[] { "image/png" }, null);
        }
#endif
    }
}
