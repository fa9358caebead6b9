using UnityEngine;

/// <summary>
/// One row of the news list: its title in the player's language and an unread mark. A tap asks
/// NewsManager to show it.
/// </summary>
public class NewsItem : MonoBehaviour
{
	[SerializeField]
	private NewsManager newsManager;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private GameObject unreadObject;

	public NewsManager.NewsDto newsDto;

	/// <summary>
	/// Returns whether the news has been read.
	/// </summary>
	public bool Initialize(NewsManager.NewsDto newsDto)
	{
		this.newsDto = newsDto;
		if (titleLabel != null)
		{
			titleLabel.text = (LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) == "Japanese") ? newsDto.titleJp : newsDto.titleEn;
		}
		if (unreadObject != null)
		{
			unreadObject.SetActive(newsDto.isRead != 1);
		}
		return newsDto.isRead == 1;
	}

	private void OnClick()
	{
		if (newsManager != null && newsDto != null)
		{
			newsManager.ClickItem(this);
		}
	}
}
