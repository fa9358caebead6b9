using UnityEngine;

/// <summary>
/// A plain tweet of the button's text, with no reward. Without the app installed nothing is
/// posted.
/// </summary>
public class NormalTweetButton : Cross.Android.TweetButton
{
	private new void OnClick()
	{
		if(!Application.isPlaying || !Cross.Android.TwitterManager.IsExistApplication)
		{
			return;
		}
		base.OnClick();
	}
}
