/*
 * Fetches the news list for this device from the server, sorts it and fills a pool of NewsItem
 * rows. It then decides whether to open the list window. Tapping a row marks it read on the server
 * if needed, then fills and opens the detail window. Reentry is blocked by _connect for fetches
 * and by _currentNewsItem for taps. The static InitializeOpen makes the first load behave
 * differently from later ones.
 */
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewsManager : MonoBehaviour
{
	[Serializable]
	public class NewsDto
	{
		public int id;

		public int active;

		public int sort;

		public string titleJp;

		public string titleEn;

		public string textJp;

		public string textEn;

		public int imageId;

		public int updateVer;

		public int isRead;
	}

	[Serializable]
	public class NewsJson
	{
		public List<NewsDto> news;
	}

    /// <summary>
    /// Static, so it is shared by every instance. Both the success and failure callbacks of the
    /// fetch set it true.
    /// </summary>
    public static bool InitializeOpen = false;

	/// <summary>
	/// True while a GetNews request is pending.
	/// </summary>
	private bool _connect;

	private List<NewsItem> _newsItemList = new List<NewsItem>();

	[SerializeField]
	private MessageWindow _listWindow;

	[SerializeField]
	private UIGrid _uiGrid;

	[SerializeField]
	private NewsItem _newsItembase;

	[SerializeField]
	private GameObject _noNewsObject;

	[SerializeField]
	private GameObject _checkMarkObject;

	[SerializeField]
	private MessageWindow _detailWindow;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _textLabel;

	[SerializeField]
	private GameObject _updateButton;

	[SerializeField]
	private GameObject _defaultImage;

	[SerializeField]
	private GameObject[] _imageObjects;

    [SerializeField]
    private GameObject newsScroll;

    [SerializeField]
    private GameObject presentScroll;

    [SerializeField]
    private UISprite giftTabSprite;

    [SerializeField]
    private UISprite recordTabSprite;

    [SerializeField]
    private UISprite newsTabSprite;

	private AssetResourcesLoader<Sprite> spriteLoader;

	[SerializeField]
	private UI2DSprite imageSprite;

	private NewsItem _currentNewsItem;

	private const string NewsDeviceId = "deviceId";

	private const string NewsMstId = "mstId";

	/// <summary>
	/// Stored as 1 or 0 in save data. Any stored value other than 1 reads as false.
	/// </summary>
	private bool IsAlwaysOpen
	{
		get
		{
			return SaveData.instance.data.alwaysOpenNews == 1;
		}
		set
		{
			SaveData.instance.data.alwaysOpenNews = value ? 1 : 0;
		}
	}

	public void Open()
	{
		// Ignores the call while a request is pending or while the news scroll is already showing.
		if (_connect || newsScroll.activeInHierarchy)
		{
			return;
		}
		_connect = true;
		// After the first load, the news tab is shown at once with its rows hidden, before the
		// request returns.
		if (InitializeOpen)
		{
            newsScroll.SetActive(true);
            presentScroll.SetActive(false);
            _noNewsObject.SetActive(false);
			for (int i = 0; i < _newsItemList.Count; i++)
			{
				_newsItemList[i].gameObject.SetActive(false);
			}
            giftTabSprite.color = Color.gray;
            recordTabSprite.color = Color.gray;
            newsTabSprite.color = Color.white;
			_listWindow.openFlag = true;
		}
		JsonManager.Create(URL.GetNews, GetNewsSuccess, delegate
		{
			_connect = false;
			InitializeOpen = true;
		}, null, "deviceId", Global.deviceId).Start();
	}

	private void GetNewsSuccess(JsonOperation jo)
	{
		_connect = false;
		NewsJson json = jo.GetJson<NewsJson>();
		int newsItemNum = 0;
		bool flag = true;
		if (json != null && json.news != null && json.news.Count > 0)
		{
			_newsItembase.gameObject.SetActive(true);
			// Sorts by sort descending, then by id descending. For example (sort 2, id 1), (sort
			// 2, id 4), (sort 5, id 3) becomes id 3, 4, 1.
			json.news.Sort((NewsDto a, NewsDto b) => (a.sort > b.sort) ? (-1) : ((a.sort < b.sort) ? 1 : ((a.id > b.id) ? (-1) : ((a.id < b.id) ? 1 : 0))));
			for (int j = 0; j < json.news.Count; j++)
			{
				if (json.news[j] != null)
				{
					// Rows are pooled. A template clone is made only when the pool is too short,
					// and existing rows are reused otherwise.
					if (_newsItemList.Count <= newsItemNum)
					{
						NewsItem newsItem = UnityEngine.Object.Instantiate(_newsItembase);
						newsItem.transform.SetParent(_newsItembase.transform.parent, false);
						_newsItemList.Add(newsItem);
					}
					// Initialize is called before && is evaluated, so it runs for every item. flag
					// stays true only if every call returns true.
					flag = (_newsItemList[newsItemNum].Initialize(json.news[j]) && flag);
					_newsItemList[newsItemNum].gameObject.SetActive(true);
					newsItemNum++;
				}
			}
		}
		// The template is switched back off so it never shows as a row. Pooled rows beyond this
		// load's count are hidden.
		_newsItembase.gameObject.SetActive(false);
		for (int k = newsItemNum; k < _newsItemList.Count; k++)
		{
			_newsItemList[k].gameObject.SetActive(false);
		}
		_noNewsObject.SetActive(newsItemNum == 0);
		_uiGrid.Reposition();
		_checkMarkObject.SetActive(!IsAlwaysOpen);

        // On the first load, the window opens only if some Initialize returned false or
        // always-open is set. On later loads it always opens.
        if (!InitializeOpen)
        {
            if(!flag || IsAlwaysOpen)
            {
                _listWindow.openFlag = true;
            }
        }
        else
        {
            _listWindow.openFlag = true;
        }
        InitializeOpen = true;
        if(_listWindow.openFlag)
        {
            newsScroll.SetActive(true);
            presentScroll.SetActive(false);
            giftTabSprite.color = Color.gray;
            recordTabSprite.color = Color.gray;
            newsTabSprite.color = Color.white;
        }
	}

	public void ClickCheckBox()
	{
		IsAlwaysOpen = !IsAlwaysOpen;
		_checkMarkObject.SetActive(!IsAlwaysOpen);
	}

	public void ClickItem(NewsItem newsItem)
	{
		// Taps are ignored while another item is being handled. OpenDetail or the SetRead failure
		// callback clears the field.
		if (!(_currentNewsItem != null))
		{
			_currentNewsItem = newsItem;
			if (_currentNewsItem.newsDto.isRead == 1)
			{
				OpenDetail();
			}
			else
			{
				JsonManager.Create(URL.SetRead, SetReadSuccess, delegate
				{
					_currentNewsItem = null;
				}, null, "deviceId", Global.deviceId, "mstId", _currentNewsItem.newsDto.id.ToString()).Start();
			}
		}
	}

	private void SetReadSuccess(JsonOperation jo)
	{
		// The local copy is marked read and the row is re-initialized, so it reflects the change
		// without a refetch.
		_currentNewsItem.newsDto.isRead = 1;
		_currentNewsItem.Initialize(_currentNewsItem.newsDto);
		OpenDetail();
	}

	private void OpenDetail()
	{
		// Japanese text is used when the language is "Japanese", English otherwise. The literal
		// two-character sequence \n is then turned into a real newline.
		_titleLabel.text = ((LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) == "Japanese") ? _currentNewsItem.newsDto.titleJp : _currentNewsItem.newsDto.titleEn);

		_textLabel.text = ((LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) == "Japanese") ? _currentNewsItem.newsDto.textJp : _currentNewsItem.newsDto.textEn);
		_textLabel.text = _textLabel.text.Replace("\\n", "\n");
        _updateButton.SetActive(_currentNewsItem.newsDto.updateVer > 78);
		bool isActiveObject = false;
		// imageId is 1-based into _imageObjects, so imageId 2 activates index 1. If no non-null
		// slot matches, "news_<id>" is loaded from the asset bundle and shown when it arrives. The
		// loader is created once and kept.
		if (_currentNewsItem.newsDto.imageId > 0)
		{
			imageSprite.gameObject.SetActive(false);
			for (int i = 0; i < _imageObjects.Length; i++)
			{
				if (!(_imageObjects[i] == null))
				{
					_imageObjects[i].SetActive(i == _currentNewsItem.newsDto.imageId - 1);
					if (_imageObjects[i].activeSelf)
					{
						isActiveObject = true;
					}
				}
			}
			if (!isActiveObject)
			{
				if (spriteLoader == null)
				{
					spriteLoader = new AssetResourcesLoader<Sprite>(URL.AssetBundle, string.Empty);
				}
				spriteLoader.Load("news_" + _currentNewsItem.newsDto.imageId.ToString(), delegate(Sprite r)
				{
					imageSprite.gameObject.SetActive(true);
					imageSprite.sprite2D = r;
				}, 1);
			}
			// Set true even while the sprite is still loading, so the default image stays hidden.
			isActiveObject = true;
		}
		else
		{
			imageSprite.gameObject.SetActive(false);
			for (int j = 0; j < _imageObjects.Length; j++)
			{
				if (!(_imageObjects[j] == null))
				{
					_imageObjects[j].SetActive(false);
				}
			}
		}
		_defaultImage.SetActive(!isActiveObject);
		_detailWindow.openFlag = true;
		// Cleared so the next ClickItem is accepted.
		_currentNewsItem = null;
	}

	public void OpenStore()
	{
		Application.OpenURL(URL.StoreURL);
	}
}
