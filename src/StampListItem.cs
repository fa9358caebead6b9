/*
 * Fills one row of a stamp list from a StampDataDto: sender name and icon, a relative age label,
 * and the add-friend, not-visited and reply indicators. A row can be initialised again with
 * another DTO; it destroys and reloads the stamp asset only when the stamp id changes, and it
 * reuses one StampLoader. The click handlers pass the stored sender id to PostManager or
 * friendManager and do nothing before Initialize has run.
 */
using UnityEngine;

public class StampListItem : MonoBehaviour
{
	[SerializeField]
	private FriendManager friendManager;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UISprite iconSprite;
	[SerializeField]
	private GameObject addButtonObject;
	[SerializeField]
	private GameObject noVisitObject;
	[SerializeField]
	private GameObject stampParent;
	[SerializeField]
	private GameObject replyButton;
	[SerializeField]
	private GameObject replyReward;

	public FriendManager.StampDataDto stampDataDto {get; private set;}

	private int stampId = 0;
	private StampLoader stampLoader = null;
	public void Initialize(FriendManager.StampDataDto stampDataDto, System.DateTime now)
	{
		this.stampDataDto = stampDataDto;

		nameLabel.text = stampDataDto.GetFriendName();
		// stampId starts at 0, so on a fresh row a stamp id of 0 loads nothing.
		if(stampId != stampDataDto.GetStampId())
		{
			for(int i=stampParent.transform.childCount-1; i>=0; i--)
			{
				DestroyObject(stampParent.transform.GetChild(i).gameObject);
			}

			stampId = stampDataDto.GetStampId();

			if(stampLoader == null)
			{
				stampLoader = new StampLoader(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle);
			}
			
			// The loader answers only the newest call, so a row reused for another stamp while a
			// download runs gets that stamp alone.
			stampLoader.Load(stampId, (r)=>{
				if(r == null)
				{
					return;
				}
				GameObject g = Instantiate(r);
				g.transform.SetParent(stampParent.transform, false);
			});
		}
		CatManager.SetImageNGUI(iconSprite, stampDataDto.GetIconId());

		// If the icon id has no matching sprite, icon 1 is shown instead.
		if(iconSprite.isValid == false)
		{
			CatManager.SetImageNGUI(iconSprite, 1);
		}
		SetAddButton(!(stampDataDto.isFriend == 1));

		noVisitObject.SetActive(!(stampDataDto.isVisit == 1));

		System.TimeSpan json = now-stampDataDto.insertDatetime;
		string style = string.Empty;
		// The largest nonzero unit wins: 2 hours 30 minutes shows 2 plus the 903 suffix. Ages of
		// 99 days or more are capped at 99 between the 906 and 905 texts. Anything under a minute,
		// or an insert time later than now, shows 1 with the 902 suffix.
		if(json.Days > 0)
		{
			if(json.Days >= 99)
			{
				style = LocalizationCustom.Get("906") + "99" + LocalizationCustom.Get("905");	
			}
			else
			{
				style = json.Days.ToString() + LocalizationCustom.Get("904");
			}
		}
		else
			if(json.Hours > 0)
		{
			style = json.Hours.ToString() + LocalizationCustom.Get("903");
		}
		else
			if(json.Minutes > 0)
		{
			style = json.Minutes.ToString() + LocalizationCustom.Get("902");
		}
		else
		{
			style = "1" + LocalizationCustom.Get("902");
		}
		timeLabel.text = style;

		// A negative reply value hides both, zero shows only the button, and a positive one also
		// shows the reward.
		replyButton.SetActive(stampDataDto.reply >= 0);
		replyReward.SetActive(stampDataDto.reply > 0);
	}

	public void ClickVisit()
	{
		if(stampDataDto == null)
		{
			return;
		}

		PostManager.SetAutoOpen(PostManager.WindowType.Friend);
		PostManager.VisitFromUserId(stampDataDto.sendUserId);

	}

	public void AddFriend()
	{
		if(stampDataDto == null)
		{
			return;
		}

		friendManager.AddStampFriend(stampDataDto.sendUserId);

	}

	public void SetAddButton(bool disp)
	{
		if(addButtonObject == null)
		{
			return;
		}
		addButtonObject.gameObject.SetActive(disp);
	}

	public void ClickReply()
	{
		if(stampDataDto == null)
		{
			return;
		}
		friendManager.ReplyStamp(stampDataDto.sendUserId, stampDataDto.otherOS, stampDataDto.GetFriendName());
	}

	public void SetReplyButton(bool active)
	{
		replyButton.SetActive(active);
	}
	public void SetReplyReward(bool active)
	{
		replyReward.SetActive(active);
	}
}
