/*
 * Links an album stamp entry to the AlbumManager for clicks and toggles its selection frame, with
 * references filled in by Reset in the editor.
 */
using UnityEngine;

public class AlbumStampItem : MonoBehaviour
{
    [SerializeField] AlbumManager albumManager;
    public UISprite stampIcon;
    [SerializeField] GameObject selectFrame;

    private void Reset()
    {
        albumManager = FindObjectOfType<AlbumManager>();
        // A missing StumpImage or SelectFrame child leaves the matching field unchanged.
        GameObject child = ComponentExtensions.FindDeep(transform, "StumpImage", true);
        if(child != null)
        {
            stampIcon = child.GetComponent<UISprite>();
        }

        child = ComponentExtensions.FindDeep(transform, "SelectFrame", true);
        if (child != null)
        {
            selectFrame = child;
        }
    }

    public void SetFrame(bool active)
    {
        selectFrame.SetActive(active);
    }

    public void Click()
    {
        // Passes this entry so the manager knows which stamp was clicked.
        albumManager.ClickStampItem(this);
    }
}
