/*
 * Builds a JSON operation to the send-message URL carrying the device id and type, starts it, and
 * returns it to the caller.
 */
using ObveZa.MonoBehaviour.WWW.Json;
namespace Cross
{
	public static class LineService
	{
		public static JsonOperation SendMessage(string deviceId, int type, System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally)
		{
			JsonOperation op = JsonManager.Create
				( Url.SendMessage
				, success
				, failure
				, @finally
				, "generate_id", deviceId
				, "type", type.ToString()
				);
			op.Start();
			return op;
		}
	}
}
