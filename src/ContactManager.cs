/// <summary>
/// お問い合わせ. Both values come from the server's product info; the contact button shows only
/// when the flag is on and an address is set.
/// </summary>
public static class ContactManager
{
	public static bool ContactFlag = false;

	public static string MAIL_ADRESS = string.Empty;
}
