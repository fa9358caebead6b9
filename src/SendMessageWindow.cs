/*
 * Drives a tabbed message picker with three lists (stamps, fixed phrases and emotions), each
 * filled from a pool of cloned template items and sent through the paradise manager when an item
 * is clicked. Open parses the tab number, fills the matching list and opens the list window, while
 * the tab bar stays hidden until the window reports that its close has finished. Stamp data is
 * shared through StampShopWindow and fetched from the server only when it is missing, with a flag
 * blocking a second request. Each list reuses earlier clones and hides any beyond the current
 * count.
 */
using System.Collections.Generic;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public class SendMessageWindow : MonoBehaviour
{
	[SerializeField] private ParadiseManager paradiseManager = null;
	[SerializeField] private MessageWindow listWindow = null;
	[SerializeField] private GameObject tabObject = null;

	[SerializeField] private GameObject stampScroll = null;
	[SerializeField] private UIGrid stampGrid = null;
	[SerializeField] private StampItem stampItemBase = null;
	/// <summary>
	/// Pool of stamp clones kept across opens; index i shows the i-th stamp of the latest build.
	/// </summary>
	private List<StampItem> stampItemList = new List<StampItem>();

	[SerializeField] private GameObject textScroll = null;
	[SerializeField] private UIGrid textGrid = null;
	[SerializeField] private SendMessageTextItem textItemBase = null;
	private List<SendMessageTextItem> textItemList = new List<SendMessageTextItem>();

	[SerializeField] private GameObject emotionScroll = null;
	[SerializeField] private UIGrid emotionGrid = null;
	[SerializeField] private SendMessageEmotionItem emotionItemBase = null;
	private List<SendMessageEmotionItem> emotionItemList = new List<SendMessageEmotionItem>();

	/// <summary>
	/// Emotion items are numbered 1 to 18 from this count.
	/// </summary>
	public const int EmotionNum = 18;
	public const string EmotionSprite = "Emotion_";

	private enum Type
	{
		None = 0,
		Stamp = 1,
		Text = 2,
		Emotion = 3,
	}

	/// <summary>
	/// One fixed phrase with a translation per supported language, found by id for sending and
	/// lookup.
	/// </summary>
	public class ParadiseText
	{
		public int id;
		private string jp;
		private string en;
		private string ru;
		private string es;
		private string fr;
		private string de;

		public ParadiseText(int id, string jp, string en, string ru, string es, string fr, string de)
		{
			this.id = id;
			this.jp = jp;
			this.en = en;
			this.ru = ru;
			this.es = es;
			this.fr = fr;
			this.de = de;
		}
		/// <summary>
		/// Maps a StampShopWindow language value to its translation; any other value falls back to
		/// Japanese.
		/// </summary>
		public string Get(int language)
		{
			switch (language)
			{
			case (int)StampShopWindow.StampLanguageType.Japanese:
				return jp;
			case (int)StampShopWindow.StampLanguageType.English:
				return en;
			case (int)StampShopWindow.StampLanguageType.Russian:
				return ru;
			case (int)StampShopWindow.StampLanguageType.Spanish:
				return es;
			case (int)StampShopWindow.StampLanguageType.French:
				return fr;
			case (int)StampShopWindow.StampLanguageType.German:
				return de;
			default:
				return jp;
			}
		}
	}
	/// <summary>
	/// Phrase ids run 1 to 27 in list order, and the text list is built in this order.
	/// </summary>
	private static readonly List<ParadiseText> ParadiseTextList = new List<ParadiseText>
	{
		new ParadiseText(1, "おはよう", "Good morning", "Доброе утро", "Buenos días", "Bonjour", "Guten Morgen"),
		new ParadiseText(2, "こんにちは", "Hello", "привет там", "Hola", "Salut à tous", "Hallo zusammen"),
		new ParadiseText(3, "こんばんは", "Good evening", "Добрый вечер", "Buenas noches", "Bonsoir", "Guter Abend"),
		new ParadiseText(4, "よろしく", "Nice to meet you", "Спасибо", "Saludos", "Cordialement", "Danke"),
		new ParadiseText(5, "調子はどう？", "How are you?", "Здорово", "¿Cómo va todo?", "Ca va？", "Wie geht es Ihnen?"),
		new ParadiseText(6, "お疲れさま", "Thank you for your hard work", "Спасибо за ваш труд", "Gracias por su trabajo duro", "Nous vous remercions de votre travail", "Vielen Dank für Ihre harte Arbeit"),
		new ParadiseText(7, "またね", "See you next time", "Пока", "Chao", "à la prochaine fois", "Sehen Sie beim nächsten Mal"),
		new ParadiseText(8, "おかえり", "Welcome back", "Добро пожаловать", "Bienvenido de nuevo", "Nous saluons le retour", "Willkommen zurück"),
		new ParadiseText(9, "ありがとう", "Thank you", "Спасибо", "Gracias", "Merci", "Danke"),
		new ParadiseText(10, "元気だよ", "I'm fine", "Я в порядке", "Muy bien", "Tres bien", "Mir geht es gut"),
		new ParadiseText(11, "まあまあだよ", "So so", "Неплохо", "Asi asi", "Commeci,comme ca", "Es geht, danke"),
		new ParadiseText(12, "さようなら", "Goodbye", "До　свидания", "Adios", "Au revoir", "Auf Wiedersehen"),
		new ParadiseText(13, "はい", "Yes", "Да", "Sí", "Oui", "Ja"),
		new ParadiseText(14, "いいえ", "No", "Нет", "No", "Aucun", "Keine"),
		new ParadiseText(15, "どういたしまして", "You are welcome", "Не за что", "De nada", "De rien", "Bitte sehr"),
		new ParadiseText(16, "いいね", "How nice", "Это хорошо", "Lo agradable", "Avec plaisir", "Gerne"),
		new ParadiseText(17, "いやだ", "", "Это плохо", "Es repugnante", "Ll est dégoûtant", "Ich würde nicht wollen,"),
		new ParadiseText(18, "そうだね", "I agree", "Правильно", "Estoy de acuerdo", "Je suis d'accord", "Ich bin damit einverstanden"),
		new ParadiseText(19, "あなたもね", "You too", "Я надеюсь, что то же самое для вас", "Espero lo mismo para usted", "A vous aussi", "Ich hoffe, das gleiche für Sie"),
		new ParadiseText(20, "がんばって", "Good luck", "Удачи", "Buena suerte", "Bonne chance", "Viel Glück"),
		new ParadiseText(21, "写真撮ろう", "Take a picture", "Сфотографируйте", "Tome una fotografía", "Prenez une photo", "Nehmen Sie ein Bild"),
		new ParadiseText(22, "みんな集まって", "Let's Everyone gather together", "Давайте собирать все вместе", "Vamos a reunirnos todos", "Chacun se rassemble", "Jeder versammelt sich"),
		new ParadiseText(23, "注目", "Featured", "посмотреть", "Mirar", "Regardez", "Schauen"),
		new ParadiseText(24, "はい、チーズ", "Say Cheese", "сыр", "Patatas", "Ouististi", "Spaghetti"),
		new ParadiseText(25, "にゃん", "Meow", "мяу", "Miau", "Miaou", "Miau"),
		new ParadiseText(26, "遊ぼう", "Let's play", "Давайте играть", "Vamos a jugar", "Jouons", "Lassen Sie uns spielen"),
		new ParadiseText(27, "かわいい", "Cute", "симпатичное", "Bonita", "Jolie", "Hübsch"),
	};

	/// <summary>
	/// Linear search by id; returns null when no phrase has that id, such as 0 or 28.
	/// </summary>
	public static ParadiseText GetParadiseText(int id)
	{
		for (int i = 0, max = ParadiseTextList.Count; i < max; i++)
		{
			if (ParadiseTextList[i].id == id)
			{
				return ParadiseTextList[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Phrase count, 27 with this table.
	/// </summary>
	public static int TextNum { get { return ParadiseTextList.Count; } }

	private void Start()
	{
		// Registers CloseComplete by name on the list window's close-finished callbacks, creating
		// that list first if the window has none.
		if (listWindow.closeFinishMethodList == null)
		{
			listWindow.closeFinishMethodList = new List<CallMethod>();
		}
		listWindow.closeFinishMethodList.Add(new CallMethod(gameObject, "CloseComplete"));
	}

	private Type currentType;
	/// <summary>
	/// _type is a tab number as text, for example "2" for phrases; text that fails to parse becomes
	/// 0, which is Type.None.
	/// </summary>
	public void Open(string _type)
	{
		int typeNum = 0;
		int.TryParse(_type, out typeNum);
		// Reopening the tab already shown does nothing, so a list is rebuilt only after
		// CloseComplete resets the type; a None request while nothing is open also stops here.
		if (currentType == (Type)typeNum)
		{
			return;
		}
		currentType = (Type)typeNum;

		switch (currentType)
		{
			case Type.Stamp:
			CheckStampList();
			break;
			case Type.Text:
			CreateTextList();
			break;
			case Type.Emotion:
			CreateEmotionList();
			break;
		}

		// The window opens even for an unknown number or while the stamp list is still waiting on
		// its fetch.
		listWindow.openFlag = true;
		tabObject.SetActive(false);
	}

	private void CheckStampList()
	{
		stampScroll.SetActive(true);
		textScroll.SetActive(false);
		emotionScroll.SetActive(false);
		// Keeps the template hidden while the stamp data may still be loading.
		stampItemBase.gameObject.SetActive(false);
		if (StampShopWindow.StampShopData == null)
		{
			// A fetch is already pending, and its success callback will build the list.
			if (isConnecting)
			{
				return;
			}
			isConnecting = true;
			// On success the parsed data is cached in StampShopWindow.StampShopData for later
			// opens and the list is built; a null result or an unparsable body leaves the list
			// empty. Both callbacks clear the pending flag so a later open can retry.
			var jo = JsonManager.Create(URL.GetStampShop,
				(r) =>
				{
					isConnecting = false;
					if (r == null)
					{
						return;
					}
					var json = r.GetJson<StampShopWindow.StampShopJson>();
					if (json == null)
					{
						return;
					}
					StampShopWindow.StampShopData = json;
					CreateStampList();
				},
				(r) =>
				{
					isConnecting = false;
				},
				null, new object[]{
					"deviceId", Global.deviceId
				});
			jo.Start();
		}
		else
		{
			CreateStampList();
		}
	}

	private void CreateStampList()
	{
		// Starts from the default stamps and appends bought ones not already present, so a bought
		// stamp that is also a default is listed once.
		var defaultStamp = StampShopWindow.GetDefaultStampDto();
		var buyStamp = StampShopWindow.GetStampDto(StampShopWindow.StampShopData.buyStampList);
		for (int i = 0, max = buyStamp.Count; i < max; i++)
		{
			if (!defaultStamp.Contains(buyStamp[i]))
			{
				defaultStamp.Add(buyStamp[i]);
			}
		}

		// The template is active while cloning so each clone starts active, and it is hidden again
		// after the loop.
		stampItemBase.gameObject.SetActive(true);
		for (int i = 0, max = defaultStamp.Count; i < max; i++)
		{
			if (stampItemList.Count <= i)
			{
				var item = Instantiate(stampItemBase);
				item.transform.SetParent(stampItemBase.transform.parent, false);
				// Only stamp clones get a click action here, which leads to ClickStampItem.
				item.clickAction = ClickStampItem;
				stampItemList.Add(item);
			}
			// An item that fails to initialize stays in the pool, hidden.
			if (!stampItemList[i].InitializeList(defaultStamp[i]))
			{
				stampItemList[i].gameObject.SetActive(false);
				continue;
			}
			stampItemList[i].gameObject.SetActive(true);
		}
		// Pooled items past the stamp count are hidden rather than destroyed, so a shorter list
		// reuses them on the next open.
		for (int i = defaultStamp.Count, max = stampItemList.Count; i < max; i++)
		{
			stampItemList[i].gameObject.SetActive(false);
		}
		stampItemBase.gameObject.SetActive(false);

		stampGrid.Reposition();
	}

	private void CreateTextList()
	{
		stampScroll.SetActive(false);
		textScroll.SetActive(true);
		emotionScroll.SetActive(false);
		textItemBase.gameObject.SetActive(true);
		for (int i = 0, max = ParadiseTextList.Count; i < max; i++)
		{
			if (textItemList.Count <= i)
			{
				var item = Instantiate(textItemBase);
				item.transform.SetParent(textItemBase.transform.parent, false);
				textItemList.Add(item);
			}
			// Every phrase item is reinitialized on each build, so reused clones follow the table
			// order.
			textItemList[i].Initialize(ParadiseTextList[i]);
			textItemList[i].gameObject.SetActive(true);
		}
		for (int i = ParadiseTextList.Count, max = textItemList.Count; i < max; i++)
		{
			textItemList[i].gameObject.SetActive(false);
		}
		textItemBase.gameObject.SetActive(false);

		textGrid.Reposition();
	}

	private void CreateEmotionList()
	{
		stampScroll.SetActive(false);
		textScroll.SetActive(false);
		emotionScroll.SetActive(true);
		emotionItemBase.gameObject.SetActive(true);
		for (int i = 0, max = EmotionNum; i < max; i++)
		{
			if (emotionItemList.Count <= i)
			{
				var item = Instantiate(emotionItemBase);
				item.transform.SetParent(emotionItemBase.transform.parent, false);
				emotionItemList.Add(item);
			}
			// Emotion ids start at 1, so item 0 shows emotion 1.
			emotionItemList[i].Initialize(i + 1);
			emotionItemList[i].gameObject.SetActive(true);
		}
		for (int i = EmotionNum, max = emotionItemList.Count; i < max; i++)
		{
			emotionItemList[i].gameObject.SetActive(false);
		}
		emotionItemBase.gameObject.SetActive(false);

		emotionGrid.Reposition();
	}

	public void CloseComplete()
	{
		tabObject.SetActive(true);
		// Clearing the type lets the next Open of any tab, including the previous one, rebuild its
		// list.
		currentType = Type.None;
	}

	public void ClickTextItem(int id)
	{
		// Phrases send their id with the player's saved language value as the extra argument.
		paradiseManager.SendMessage((int)ParadiseManager.MessageType.Text, id, SaveData.instance.data.paradiseLanguage);
		listWindow.openFlag = false;
	}

	public void ClickEmotionItem(int id)
	{
		// Emotions need no extra value and pass 0.
		paradiseManager.SendMessage((int)ParadiseManager.MessageType.Emotion, id, 0);
		listWindow.openFlag = false;
	}

	private void ClickStampItem(int id)
	{
		// needVer comes from the stamp shop entry with the same id; a stamp missing from stampList
		// sends 0.
		var need = 0;
		var dto = StampShopWindow.StampShopData.stampList;
		for (int i = 0, max = dto.Count; i < max; i++)
		{
			if (dto[i].id == id)
			{
				need = dto[i].needVer;
				break;
			}
		}
		paradiseManager.SendMessage((int)ParadiseManager.MessageType.Stamp, id, need);
		listWindow.openFlag = false;
	}

	/// <summary>
	/// True while the stamp shop fetch is pending.
	/// </summary>
	private bool isConnecting = false;
}
