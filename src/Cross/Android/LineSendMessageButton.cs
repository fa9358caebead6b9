using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// Sends text as a LINE message through the device's LINE app. There is no device here: the
	/// message is printed, and the app's answer comes back as the message LineResult with "-1"
	/// (Android's RESULT_OK), as when the user sends it.
	/// </summary>
	public class LineSendMessageButton : MonoBehaviour
	{
		public string text = string.Empty;

		protected virtual void OnClick()
		{
			Debug.Log("[line] " + text);
			gameObject.SendMessage("LineResult", "-1", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>送信結果コールバック</summary>
		protected virtual void LineResult(string result)
		{
		}
	}
}
