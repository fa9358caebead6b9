/*
 * Fills one reward cell with the reward's sprite, name and volume, shown as "x" plus the count
 * (volume 3 shows "x3"). Each field is optional and skipped when unassigned.
 */
using UnityEngine;

public class GetItem : MonoBehaviour
{
	[SerializeField]
	private UISprite itemSprite;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel volumeLabel;

	public void Initialize(EventManager.EventReward eventReward)
	{
		if(itemSprite != null)
		{
			BuyDiamondWindow.SetSpriteName(itemSprite, eventReward.rewardCategory, eventReward.rewardId);
		}
		if(nameLabel != null)
		{
			nameLabel.text = BuyDiamondWindow.GetItemNameCity(eventReward.rewardCategory, eventReward.rewardId);
		}
		if(volumeLabel != null)
		{
			volumeLabel.text = "x" + eventReward.rewardVolume.ToString();
		}
	}
}
