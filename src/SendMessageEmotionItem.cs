/*
 * Shows one emotion icon and, when clicked, passes its id to the window's ClickEmotionItem.
 */
using UnityEngine;

/// <summary>
/// 絵文字リストの1つ（押すとその絵文字を送る）
/// </summary>
public class SendMessageEmotionItem : MonoBehaviour
{
	[SerializeField] private SendMessageWindow sendMessageWindow = null;
	[SerializeField] private UISprite emotionSprite = null;

	private int id;

	public void Initialize(int id)
	{
		this.id = id;
		// For id 3, this uses the sprite named EmotionSprite followed by "3".
		emotionSprite.spriteName = SendMessageWindow.EmotionSprite + id.ToString();
	}

	public void OnClick()
	{
		sendMessageWindow.ClickEmotionItem(id);
	}
}
