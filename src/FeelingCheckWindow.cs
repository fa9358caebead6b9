/*
 * Shows a message window whose text is re-read from localization every frame, opens and closes it
 * on request, and forwards a tab-open request to the furniture shop window when one is assigned.
 */
using UnityEngine;

public class FeelingCheckWindow : MonoBehaviour
{
	private void Update()
	{
		if (this.messageWindow != null)
		{
			this.messageWindow.text = LocalizationCustom.Get("483", LocalizationCustom.LocalizeType.Normal);
		}
	}

	public void OpenWindow()
	{
		if (this.messageWindow != null)
		{
			this.messageWindow.Open();
		}
	}

	public void CloseWindow()
	{
		// Closing resets the shared item-count check on CatManager, even when no message window is
		// assigned.
		CatManager.CheckHaveItemCount = 0;
		if (this.messageWindow != null)
		{
			this.messageWindow.Close();
		}
	}

	public void SetTabOpen()
	{
		if (this.furnitureShopWindow == null)
		{
			return;
		}
		this.furnitureShopWindow.SetTabOpen();
	}

	[SerializeField]
	private MessageWindow messageWindow;

	public ShopWindow furnitureShopWindow;
}
