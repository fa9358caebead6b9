/*
 * Pages through a catalog dialog where Set takes a one-based page number. Pages inside
 * catalogObjects are prebuilt objects; later pages show a sprite named catalog_ plus the number,
 * loaded through one loader that is created on first need. ClickPrev and ClickNext call Set
 * without a max, so the last max given is kept.
 */
using UnityEngine;

public class ShopNewCatalogDialog : MonoBehaviour
{
    // @@@@@ 外部参照 @@@@@
    [SerializeField]
    private MessageWindow messageWindow;

    [SerializeField]
    private GameObject[] catalogObjects;

    [SerializeField]
    private UILabel pageLabel;

    [SerializeField]
    private GameObject prevButton,
                            nextButton;

    [SerializeField]
    private UI2DSprite catalogSprite;
    AssetResourcesLoader<Sprite> catalogLoader;

    private int curIdx,
                maxIdx;

    public void Set(int newFlag, int max = -1)
    {
        curIdx = newFlag;
        if (max > 0) maxIdx = max;

        // For Set(3, 5), pageIdx is 2, the label reads 3/5 and both buttons show; page 1 hides
        // prev and page 5 hides next.
        int pageIdx = curIdx - 1;
        if (pageIdx < 0) pageIdx = 0;
        else if (pageIdx >= maxIdx) pageIdx = maxIdx - 1;

        for (int i = 0, j = catalogObjects.Length; i < j; i++)
        {
            catalogObjects[i].SetActive(pageIdx == i);
        }

        // The sprite stays hidden until its load callback fires.
        catalogSprite.gameObject.SetActive(false);
        if (pageIdx >= catalogObjects.Length)
        {
            if(catalogLoader == null)
            {
                catalogLoader = new AssetResourcesLoader<Sprite>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, string.Empty);
            }

            catalogLoader.Load("catalog_" + curIdx.ToString(), (r) => 
            {
                catalogSprite.sprite2D = r;
                catalogSprite.gameObject.SetActive(true);
            },1);
        }

        prevButton.SetActive(0 < pageIdx);
        nextButton.SetActive(pageIdx < maxIdx - 1);
        pageLabel.text = (pageIdx + 1).ToString() + "/" + (maxIdx).ToString();

        messageWindow.openFlag = true;
    }

    public void ClickPrev()
    {
        Set(curIdx - 1);
    }

    public void ClickNext()
    {
        Set(curIdx + 1);
    }
}
