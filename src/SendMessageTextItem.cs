/*
 * Shows one fixed text and, when clicked, passes its id to the window's ClickTextItem.
 */
using UnityEngine;

/// <summary>
/// 定型文リストの1行（押すとその文章を送る）
/// </summary>
public class SendMessageTextItem : MonoBehaviour
{
	[SerializeField] private SendMessageWindow sendMessageWindow = null;
	[SerializeField] private UILabel textLabel = null;

	private int id;

	public void Initialize(SendMessageWindow.ParadiseText paradiseText)
	{
		// Only the id is kept, so a click sends the id, not the text shown.
		id = paradiseText.id;
		// 自分の楽園の言語で表示
		textLabel.text = paradiseText.Get(SaveData.instance.data.paradiseLanguage);
	}

	public void OnClick()
	{
		sendMessageWindow.ClickTextItem(id);
	}
}
