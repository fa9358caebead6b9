/*
 * Extends the back-button quit dialog with a private Positive method that quits through
 * MainManager.
 */
using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// 端末が戻るボタンでアプリログ終了確認用Dialog
    /// </summary>
    [ExecuteInEditMode]
    public class AndroidButtonDialogQuitCustom : AndroidButtonDialogQuit
    {
        private void Positive()
        {
            MainManager.instance.ApplicationQuit();
        }
    }

}
