namespace Cross
{
	/// <summary>
	/// Endpoints of the Cross share-reward server: each records one share and answers with the
	/// player's share count (UtilityJsonObject).
	/// </summary>
	public static class Url
	{
		public static string Base { get { return "https://cross.service.example"; } }

		/// <summary>LINE のメッセージ送信履歴</summary>
		public static string SendMessage { get { return Base + "/line/sendMessage"; } }

		/// <summary>ツイート履歴</summary>
		public static string Tweet { get { return Base + "/twitter/tweet"; } }
	}
}
