namespace Cross.Android
{
	/// <summary>
	/// The device's Twitter app. There is no device here: the app counts as installed (a tweet
	/// is printed, see TweetButton), unless IsExistApplication is set false.
	/// </summary>
	public static class TwitterManager
	{
		public static bool IsExistApplication { get; set; } = true;
	}
}
