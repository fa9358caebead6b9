namespace Cross.Android
{
	/// <summary>
	/// The device's LINE app. There is no device here: the app counts as installed (a message
	/// is printed, see LineSendMessageButton), unless IsExistApplication is set false.
	/// </summary>
	public static class LineManager
	{
		public static bool IsExistApplication { get; set; } = true;
	}
}
