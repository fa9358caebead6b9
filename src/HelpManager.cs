/*
 * Shows a paged help viewer that holds several help sets (tabs), each with its own sprite-name
 * key, page range and remembered page. HelpStatusNow picks the set at statusIndex, and the Paper*
 * properties read that set, giving 0 (or an empty string) when the index is out of range. OpenHelp
 * points the loader at endPanel and calls InitPaper, which builds a resource path and selects the
 * page. NextPaper, PrevPaper and ChangeHelp move through pages or sets, and SetPageIndex keeps the
 * counter and buttons in step. Two PlayerPrefs flags record that help has been seen; their setters
 * can only store 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpManager : MonoBehaviour
{
	[System.Serializable]
	public class HelpStatus
	{
		public List<UISprite> tabSpriteList;
		public List<UILabel> tabLabelList;
		public string tabText;
		public string spriteName = "help_jp_";
		public int paperMax = 8;
		public int paperMin = 1;
		/// <summary>
		/// The -1 default is below any paperMin of 1 or more, so the first InitPaper moves it to
		/// paperMin; later opens resume on the remembered page.
		/// </summary>
		public int paperNo = -1;
	}
	public int statusIndex = 0;
	public List<HelpStatus> helpStatusList = new List<HelpStatus>();

	[SerializeField]
	private Color tabColorOn = Color.white;
	[SerializeField]
	private Color tabColorOff = Color.white;

	public ResourcesBytesLoader resourcesBytesLoader;

	public GameObject helpPaper;
	public UISprite prevPaperButton;
	public UISprite nextPaperButton;
	public UILabel pageIndexLabel;

	private HelpStatus HelpStatusNow
	{
		get
		{
			// Gives null for a null or empty list, or when statusIndex is past the end.
			if(helpStatusList == null ||
				helpStatusList.Count <= 0 ||
				helpStatusList.Count <= statusIndex )
			{
				return null;
			}

			return helpStatusList[statusIndex];
		}
	}

	private string SpriteName
	{
		get
		{
			return HelpStatusNow == null
				? string.Empty
				: HelpStatusNow.spriteName;
		}
	}

	private int PaperMax
	{
		get
		{
			return HelpStatusNow == null
				? 0
				: HelpStatusNow.paperMax;
		}
	}

	private int PaperMin
	{
		get
		{
			return HelpStatusNow == null
				? 0
				: HelpStatusNow.paperMin;
		}
	}

	private int PaperNo
	{
		get
		{
			return HelpStatusNow == null
				? 0
				: HelpStatusNow.paperNo;
		}
		set
		{
			// With no valid set selected, the assignment is silently dropped.
			if( HelpStatusNow != null )
			{
				HelpStatusNow.paperNo = value;
			}
		}
	}
	
	public UILabel endLabel;
	public GameObject endObject;
	public GameObject flagEndObject;

	public UIPanel endPanel;

	[SerializeField]
	private GameObject paperFooter;

	private	string	paperName;

	public string HelpFlagKey = "HelpFlagKey";
	public bool HelpFlag
	{
		get
		{
			return PlayerPrefs.GetInt(HelpFlagKey,0) == 1;
		}
		set
		{
			// Assigning false leaves the stored value as it is, so the flag cannot be cleared
			// through this setter.
			if(value)
			{
				PlayerPrefs.SetInt(HelpFlagKey,1);
			}
		}
	}

	public string PuzzleHelpFlagKey = "PuzzleHelpFlagKey";

	public bool PuzzleHelpFlag
	{
		get
		{
			return PlayerPrefs.GetInt(PuzzleHelpFlagKey,0) == 1;
		}
		set
		{
			if(value)
			{
				PlayerPrefs.SetInt(PuzzleHelpFlagKey,1);
			}
		}
	}

	void Start()
	{
		if(flagEndObject) {
			// In the "Stage" and "Showroom" scenes, flagEndObject is hidden once puzzle help has
			// been seen.
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage" ||
				UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Showroom") {
				flagEndObject.SetActive(!PuzzleHelpFlag);
			}
		}
	}

	public void OpenHelp()
	{
		// Set before InitPaper, so the loader already targets endPanel when it receives the first
		// page.
		resourcesBytesLoader.uiPanel = endPanel;
		InitPaper();
		if(endLabel) {
			endLabel.text = LocalizationCustom.Get("15",LocalizationCustom.LocalizeType.Normal);
		}
		if(flagEndObject) {
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage" ||
				UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Showroom") {
				// Opening help in these scenes marks puzzle help as seen, which hides
				// flagEndObject at once; in other scenes it shows only after EndPaper has set
				// HelpFlag.
				PuzzleHelpFlag = true;
				flagEndObject.SetActive(!PuzzleHelpFlag);
			}else {
				flagEndObject.SetActive(HelpFlag);
			}
		}
	}

	void InitPaper()
	{
		helpPaper.SetActive(true);

		// The page number is appended later; for example, if Get returns "help_jp_" and PaperNo is
		// 3, the loader receives "Sprite/Help/help_jp_3".
		paperName = "Sprite/Help/" + LocalizationCustom.Get(SpriteName,LocalizationCustom.LocalizeType.Normal);

		if(PaperNo < PaperMin)
		{
			PaperNo = PaperMin;			
		}

		resourcesBytesLoader.Set(paperName+PaperNo);
		
		SetPageIndex();

		SetTabColor(statusIndex);
	}

	void NextPaper()
	{
		PaperNo++;
		// Clamps at the last page, so with paperMax 8, stepping from page 8 stays on 8 and loads
		// the same image again.
		if(PaperNo >= PaperMax)
		{
			PaperNo = PaperMax;
		}
		SetPageIndex();

		resourcesBytesLoader.Set(paperName+PaperNo);
	}

	void PrevPaper()
	{
		PaperNo--;
		// Clamps at the first page in the same way.
		if(PaperNo < PaperMin)
		{
			PaperNo = PaperMin;
		}
		SetPageIndex();

		resourcesBytesLoader.Set(paperName+PaperNo);
	}

	public void EndPaper()
	{
		HelpFlag = true;
		
		helpPaper.SetActive(false);
	}

	void SetPageIndex()
	{
		// Shows the page relative to paperMin; for example, paperMin 3, paperMax 5 and PaperNo 4
		// give "2/3".
		pageIndexLabel.text = (PaperNo - (PaperMin-1)) + "/" + (PaperMax - (PaperMin-1));

		if(endObject)
		{
			// The end control appears only on the last page.
			endObject.gameObject.SetActive(PaperNo == PaperMax);
		}
		prevPaperButton.gameObject.SetActive(PaperNo > PaperMin);
		nextPaperButton.gameObject.SetActive(PaperNo < PaperMax);

		if(paperFooter != null)
		{
			// The footer is hidden when the set has a single page.
			paperFooter.SetActive(PaperMax > PaperMin);
		}
	}

	void ChangeHelp(string stringIndex)
	{
		// int.Parse throws on non-numeric text; choosing the current index does nothing.
		int _i = int.Parse(stringIndex);
		if(_i == statusIndex)
		{
			return;
		}

		int _bkIndex = statusIndex;

		statusIndex = _i;

		// An index with no set behind it restores the previous index and leaves the pages
		// untouched.
		if(HelpStatusNow == null)
		{
			statusIndex = _bkIndex;
		}else
		{
			InitPaper();
		}
	}

	/// <summary>
	/// Repaints the tabs of every set, using tabColorOn for onIndex and tabColorOff for the rest,
	/// and re-localizes each label from its set's tabText; null sets and null entries are skipped.
	/// </summary>
	void SetTabColor(int onIndex)
	{
		Color _color;

		int i=0, max=helpStatusList.Count;
		for(;i<max;i++)
		{
			if(helpStatusList[i] == null)
			{
				continue;
			}

			_color = i == onIndex
				? tabColorOn
				:tabColorOff;

			for(int j=0,spriteMax=helpStatusList[i].tabSpriteList.Count;
				j<spriteMax;
				j++)
			{
				if(helpStatusList[i].tabSpriteList[j] == null)
				{
					continue;
				}

				helpStatusList[i].tabSpriteList[j].color = _color;
			}

			for(int j=0,labelMax=helpStatusList[i].tabLabelList.Count;
				j<labelMax;
				j++)
			{
				if(helpStatusList[i].tabLabelList[j] == null)
				{
					continue;
				}

				helpStatusList[i].tabLabelList[j].color = _color;
				helpStatusList[i].tabLabelList[j].text =
					LocalizationCustom.Get(helpStatusList[i].tabText,
						LocalizationCustom.LocalizeType.Button);
			}
		}
	}
}
