using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The list of the player's cats. A tap puts a cat into the room or takes it out; in favourite
/// mode a tap makes it the player's icon. Coming back from the nursery it opens by itself on the
/// cat just raised.
/// </summary>
public class AnimalSelectWindow : MonoBehaviour
{
    /// <summary>Open on the next Cage scene (set by the nursery).</summary>
    public static bool AutoOpen = false;
    /// <summary>The cat number whose card AutoOpen shows.</summary>
    public static int TargetAnimalId = 0;

    private const string LoveMaxAnimalNoKey = "AnimalSelectWindow.LoveMaxAnimalNo";

    /// <summary>
    /// The last cat whose love became full, until the list is next opened (0 for none); the header
    /// shows a mark while it is set.
    /// </summary>
    public static int LoveMaxAnimalNo
    {
        get { return PlayerPrefs.GetInt(LoveMaxAnimalNoKey, 0); }
        set { PlayerPrefs.SetInt(LoveMaxAnimalNoKey, value); }
    }

    /// <summary>Close after one choice.</summary>
    public bool autoClose = false;

    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private CageManager cageManager;
    [SerializeField]
    private AnimalSelectButton buttonBase;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel numLabel;

    private bool selectFavoriteMode = false;
    private List<AnimalSelectButton> buttonList = new List<AnimalSelectButton>();

    private void Start()
    {
        if (!AutoOpen)
        {
            return;
        }
        AutoOpen = false;
        Open();

        // The newest copy of the raised cat is the one just added.
        Tbl_User_Item target = null;
        List<Tbl_User_Item> list = SaveData.instance.tbl_user_catList;
        for (int i = 0, l = list.Count; i < l; i++)
        {
            if (list[i].item_id == TargetAnimalId && (target == null || list[i].state03 > target.state03))
            {
                target = list[i];
            }
        }
        TargetAnimalId = 0;
        if (target != null)
        {
            CageWindowManager.OpenCatInfoWindow(target.item_id, target.state03);
        }
    }

    public void Open()
    {
        LoveMaxAnimalNo = 0;
        autoClose = false;
        selectFavoriteMode = false;
        CreateList();
        messageWindow.openFlag = true;
    }

    private void Close()
    {
        autoClose = false;
        selectFavoriteMode = false;
        messageWindow.openFlag = false;
    }

    public void ChangeSelectFavoriteMode(bool favorite)
    {
        selectFavoriteMode = favorite;
        if (titleLabel != null)
        {
            // 好きなねこ / ねこ
            titleLabel.text = LocalizationCustom.Get(favorite ? "AnimalSelectFavorite" : "AnimalSelect");
        }
        SetFrames();
    }

    /// <summary>
    /// Every owned cat (sold ones are not loaded), ordered by cat number then copy.
    /// </summary>
    private void CreateList()
    {
        List<Tbl_User_Item> list = new List<Tbl_User_Item>(SaveData.instance.tbl_user_catList);
        list.Sort((a, b) => a.item_id != b.item_id ? a.item_id.CompareTo(b.item_id) : a.state03.CompareTo(b.state03));

        buttonBase.gameObject.SetActive(true);
        for (int i = 0, l = list.Count; i < l; i++)
        {
            if (buttonList.Count <= i)
            {
                AnimalSelectButton button = Instantiate(buttonBase);
                button.transform.SetParent(buttonBase.transform.parent, false);
                buttonList.Add(button);
            }
            buttonList[i].gameObject.SetActive(true);
            buttonList[i].Initialize(list[i], IsSelect(list[i]));
        }
        for (int i = list.Count, l = buttonList.Count; i < l; i++)
        {
            buttonList[i].gameObject.SetActive(false);
        }
        buttonBase.gameObject.SetActive(false);
        if (grid != null)
        {
            grid.Reposition();
        }
        SetNumLabel();
    }

    private bool IsSelect(Tbl_User_Item cat)
    {
        if (selectFavoriteMode)
        {
            return cat.item_id == SaveData.instance.data.favoriteAnimalId && cat.state03 == SaveData.instance.data.favoriteAnimalIdentityNo;
        }
        return cat.use_flag >= (int)ORMAccess.UseFlagType.Cage1;
    }

    private void SetFrames()
    {
        for (int i = 0, l = buttonList.Count; i < l; i++)
        {
            if (buttonList[i].gameObject.activeSelf && buttonList[i].userCat != null)
            {
                buttonList[i].SetFrameSprite(IsSelect(buttonList[i].userCat));
            }
        }
    }

    private void SetNumLabel()
    {
        if (numLabel != null)
        {
            numLabel.text = CageManager.catNum + "/" + SaveData.instance.GetCatCapacity();
        }
    }

    public void SelectAnimal(AnimalSelectButton button)
    {
        Tbl_User_Item cat = button.userCat;
        if (cat == null)
        {
            return;
        }

        if (selectFavoriteMode)
        {
            SaveData.instance.data.favoriteAnimalId = cat.item_id;
            SaveData.instance.data.favoriteAnimalIdentityNo = cat.state03;
            SaveData.instance.Save();
            PostManager.SetIconId();
            SetFrames();
        }
        else
        {
            if (cat.use_flag == (int)CatManager.UseFlag.karikari || cat.use_flag == (int)CatManager.UseFlag.karikari2)
            {
                cageManager.OpenCatOverWindow(LocalizationCustom.Get("311"));
                return;
            }
            float scale = cat.state05 == 2 ? 0.7f : 1f;
            if (cageManager.ChangeCatAtlas(cat.item_id, cat.state03, scale, 0, button))
            {
                MainManager.instance.updateUserOuchiInfo = true;
                SetNumLabel();
            }
            else if (cat.use_flag < (int)ORMAccess.UseFlagType.Cage1)
            {
                // Refused on the way in: the room is full.
                cageManager.OpenCatOverWindow(LocalizationCustom.Get("303"));
                return;
            }
        }

        if (autoClose)
        {
            Close();
        }
    }

    public void OpenInfo(AnimalSelectButton button)
    {
        if (button.userCat != null)
        {
            CageWindowManager.OpenCatInfoWindow(button.userCat.item_id, button.userCat.state03);
        }
    }
}
