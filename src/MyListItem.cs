/*
 * Shows one row of a friend list. Init stores the manager, the friend's data and their OS value,
 * then shows the icon, the name and an unvisited marker. The buttons pass visit, delete and add
 * actions on with the stored data. Visit also registers the Friend window to open automatically
 * before it visits.
 */
using UnityEngine;

public class MyListItem : MonoBehaviour
{
	private	FriendManager	friendManager;

	public	FriendManager.FriendInfoDto	friendInfoDto;

	[SerializeField]
	private	UISprite	animalIcon;

	[SerializeField]
	private	UILabel		userName;

	[SerializeField]
	private	UISprite	addIcon;

	[SerializeField]
	private	UILabel		unvisitedLabel;

	//友達の所属OS;
	private	int	otherOS;

	public	void Init(
		FriendManager friendManager,
		FriendManager.FriendInfoDto friendInfoDto,
		int otherOS
	)
	{
		this.friendManager = friendManager;
		this.friendInfoDto = friendInfoDto;
		this.otherOS = otherOS;
		// A null friendInfoDto skips the icon, the name and the unvisited check.
		if(friendInfoDto != null)
		{
			if(friendInfoDto.iconId > 0)
			{
				CatManager.SetImageNGUI(animalIcon,friendInfoDto.iconId);
			}
			userName.text = friendInfoDto.GetFriendName();
		}
		if(unvisitedLabel != null && friendInfoDto != null) {
			// The marker is shown unless isVisit is exactly 1.
			unvisitedLabel.gameObject.SetActive(!(friendInfoDto.isVisit == 1));
		}
	}

	public	void	Visit()
	{
		if(friendInfoDto == null)
		{
			return;
		}

		PostManager.SetAutoOpen(PostManager.WindowType.Friend);
		// Passes the stored OS value with the friend's id, unlike LetterItem, which passes 0.
		PostManager.VisitFromUserId(friendInfoDto.friendId, otherOS);
	}

	public	void	DeleteFriend()
	{
		// A row built without a manager ignores delete and add; friendInfoDto is passed on even
		// when null.
		if(friendManager == null)
			return;
		friendManager.OpenCancleMyList(friendInfoDto, otherOS);
	}

	public	void	AddFriend()
	{
		if(friendManager == null)
		{
			return;
		}
		friendManager.SetAddFriend(friendInfoDto, otherOS);
	}

	public	void	SetAddIcon(bool disp)
	{
		// Rows without an add icon ignore this call.
		if(addIcon == null)
		{
			return;
		}
		addIcon.gameObject.SetActive(disp);
	}
}
