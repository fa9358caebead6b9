/*
 * Shows one received letter's sender as an icon and a name, and lets the player visit that sender.
 */
using UnityEngine;

public class LetterItem : MonoBehaviour
{
	private	PostManager	postManager;

	[SerializeField]
	private	UISprite	animalIcon;

	[SerializeField]
	private	UILabel		userName;
	
	private	PostManager.ReceiveData	receiveData;

	public	void	Init(
		PostManager postManager,
		PostManager.ReceiveData receiveData
	)
	{
		this.postManager = postManager;
		this.receiveData = receiveData;

		// The icon is set only for a positive iconId; otherwise the sprite keeps its current
		// image.
		if(receiveData.iconId > 0)
		{
			CatManager.SetImageNGUI(animalIcon, receiveData.iconId);
		}

		userName.text = receiveData.GetUserName();
	}

	public	void	Visit()
	{
		if(receiveData == null)
		{
			return;
		}
		
		// Passes 0 where MyListItem passes the friend's OS value.
		PostManager.VisitFromUserId(
			receiveData.userId,
			0
		);
	}

	public	int	GetUserId()
	{
		// Returns -1 until Init has run.
		if(receiveData == null)
		{
			return -1;
		}
		return receiveData.userId;
	}
}
