/*
 * Shows a localized title for a newFlag value and passes that value to the shop window when
 * clicked.
 */
using UnityEngine;

public class ShopTitleItem : MonoBehaviour
{
    [SerializeField] ShopWindow shopWindow;
    [SerializeField] UILabel titleLabel;

    int newFlag;

    public void Initialize(int newFlag)
    {
        this.newFlag = newFlag;

        titleLabel.text = LocalizationCustom.Get("bns" + newFlag, LocalizationCustom.LocalizeType.Normal);
        // A lookup that returns its own key counts as not found, so the second source is tried.
        if (titleLabel.text == "bns" + newFlag)
            titleLabel.text = LocalizationSrv.Get("bns" + newFlag, LocalizationCustom.LocalizeType.Normal);
    }

    public void Click()
    {
        shopWindow.ClickTitleButton(newFlag);
    }
}
