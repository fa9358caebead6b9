/*
 * Receives animation callbacks: SmokeEnd calls extensionManager.Set when a manager is assigned,
 * and FinishAnime hides this object when the extension animation ends.
 */
using UnityEngine;

public class ExtensionAnime : MonoBehaviour
{
    //参照用
    [SerializeField]
    ExtensionManager extensionManager;

    /// <summary>
    /// お家が設置されるタイミングで呼び出す
    /// </summary>
    public void SmokeEnd()
    {
        if (extensionManager != null)
        {
            extensionManager.Set();
        }
    }

    /// <summary>
    /// 増築アニメ終了時に呼ばれるよ
    /// </summary>
    public void FinishAnime()
    {
        this.gameObject.SetActive(false);
    }
}
