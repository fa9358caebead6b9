/*
 * Shows one owned cat as an entry in the cat list and hands taps back to the window. Initialize
 * fills the icon, name, love meter, full-love mark and busy mark from the cat's row.
 * SetFrameSprite lights or dims the frame, and the two click handlers pass this button to the
 * window, which reads userCat from it.
 */
using UnityEngine;

/// <summary>
/// One owned cat in AnimalSelectWindow: icon, name, love meter and a frame that is lit while the
/// cat is in the room (or, choosing the favourite, while it is the favourite).
/// </summary>
public class AnimalSelectButton : MonoBehaviour
{
    [SerializeField]
    private AnimalSelectWindow animalSelectWindow;
    [SerializeField]
    private UISprite iconSprite;
    [SerializeField]
    private UISprite frameSprite;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UISprite loveMeterSprite;
    [SerializeField]
    private GameObject loveMaxObject;
    [SerializeField]
    private GameObject busyObject;

    private const string FrameOnSprite = "animal_frame_on";
    private const string FrameOffSprite = "animal_frame_off";

    /// <summary>
    /// The row shown, set only by Initialize; it stays null until the window first fills the
    /// button, and the window's handlers skip a button whose row is null.
    /// </summary>
    public Tbl_User_Item userCat { get; private set; }

    public void Initialize(Tbl_User_Item userCat, bool select)
    {
        this.userCat = userCat;
        CatManager.SetImageNGUI(iconSprite, userCat.item_id);
        // Small cats (state05 2) are drawn at their room size.
        iconSprite.transform.SetLocalScale(userCat.state05 == 2 ? 0.7f : 1f);

        Mst_Cat mstCat = SaveData.instance.GetMstCat(userCat.item_id);
        if (nameLabel != null)
        {
            // A custom name wins; the master name is used only when the custom one is empty and
            // the master row exists, otherwise the empty custom name is shown as it is.
            nameLabel.text = !string.IsNullOrEmpty(userCat.name) || mstCat == null ? userCat.name : mstCat.GetName(LocalizationCustom.LocalizeType.Normal);
        }
        if (loveMeterSprite != null)
        {
            // Clamped before dividing so the fill stays within 0 to 1: a value above CityLoveMax
            // gives a full bar and a negative one an empty bar.
            loveMeterSprite.fillAmount = (float)Mathf.Clamp(userCat.state06, 0, CatManager.CityLoveMax) / CatManager.CityLoveMax;
        }
        if (loveMaxObject != null)
        {
            loveMaxObject.SetActive(userCat.state06 >= CatManager.CityLoveMax);
        }
        if (busyObject != null)
        {
            // Either of the two karikari use flags marks the cat busy; the window refuses such a
            // cat when it is tapped for the room.
            busyObject.SetActive(userCat.use_flag == (int)CatManager.UseFlag.karikari || userCat.use_flag == (int)CatManager.UseFlag.karikari2);
        }
        SetFrameSprite(select);
    }

    public void SetFrameSprite(bool select)
    {
        if (frameSprite != null)
        {
            frameSprite.spriteName = select ? FrameOnSprite : FrameOffSprite;
        }
    }

    private void OnClick()
    {
        animalSelectWindow.SelectAnimal(this);
    }

    private void ClickInfo()
    {
        animalSelectWindow.OpenInfo(this);
    }
}
