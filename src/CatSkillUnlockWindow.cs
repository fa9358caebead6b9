using UnityEngine;

/// <summary>
/// 猫スキル解放ウィンドウ: a cat whose skill is still locked can have it opened for diamonds.
/// </summary>
public class CatSkillUnlockWindow : MonoBehaviour
{
	[SerializeField]
	private MessageWindow unlockWindow;
	[SerializeField]
	private UISprite catSprite;
	[SerializeField]
	private UILabel priceLabel;
	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow;

	/// <summary> 解放の価格（ダイヤ） </summary>
	private const int UnlockPrice = 3;
	private const string SaveSkillCatTapKey = "CatSkillUnlockWindow.SaveSkillCatTap";

	private CatIcon targetIcon;

	/// <summary>
	/// Whether a locked skill cat has ever been tapped; until then a balloon points at them.
	/// </summary>
	public bool SaveSkillCatTap
	{
		get { return PlayerPrefs.GetInt(SaveSkillCatTapKey, 0) == 1; }
		set { PlayerPrefs.SetInt(SaveSkillCatTapKey, value ? 1 : 0); }
	}

	public void OpenUnlockWindow(CatIcon catIcon)
	{
		if (catIcon == null || catIcon.item == null)
		{
			return;
		}
		SaveSkillCatTap = true;
		targetIcon = catIcon;
		CatManager.SetImageNGUI(catSprite, catIcon.item.item_id);
		if (priceLabel != null)
		{
			priceLabel.text = UnlockPrice.ToString();
		}
		unlockWindow.openFlag = true;
	}

	private void CloseUnlockWindow()
	{
		targetIcon = null;
		unlockWindow.openFlag = false;
	}

	/// <summary>
	/// Pays and opens the skill (state07 of the cat's row).
	/// </summary>
	private void ClickUnlock()
	{
		if (targetIcon == null || targetIcon.item == null)
		{
			return;
		}
		if (buyDiamondWindow == null || !buyDiamondWindow.CheckCurrency(true, BuyDiamondButton.CurrencyType.Diamond, UnlockPrice))
		{
			return;
		}
		SaveData.instance.data.diamondPoint -= UnlockPrice;
		Tbl_User_Item item = targetIcon.item;
		SaveData.instance.oRMAccess.UnlockSkill(ORMAccess.CategoryType.Cat, item.item_id, item.state03);
		item.state07 = 1;
		SaveData.instance.LoadUserCat();
		SaveData.instance.Save();
		CloseUnlockWindow();
	}
}
