using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// Tweets text through the device's Twitter app. There is no device here: the tweet is
	/// printed, and the app's answer comes back as the message TweetResult with "-1" (Android's
	/// RESULT_OK), as when the user posts it.
	/// </summary>
	public class TweetButton : MonoBehaviour
	{
		public string text = string.Empty;

		protected void OnClick()
		{
			Debug.Log("[tweet] " + text);
			gameObject.SendMessage("TweetResult", "-1", SendMessageOptions.DontRequireReceiver);
		}
	}
}
