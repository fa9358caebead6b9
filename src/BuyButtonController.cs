using UnityEngine;

/// <summary>
/// 課金ボタン: asks the store to buy productIdentifier. The diamonds are given only when the store
/// reports the payment (MainManager.OnPurchaseSeccess).
/// </summary>
public class BuyButtonController : MonoBehaviour
{
	public string productIdentifier;

	public void OnClick()
	{
		if (string.IsNullOrEmpty(productIdentifier) || MainManager.instance == null)
		{
			return;
		}
		MainManager.instance.Purchase(productIdentifier);
	}
}
