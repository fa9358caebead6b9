using System;
using JALNEDOR.Json;
using ObveZa.MonoBehaviour.WWW.Json;

namespace JALNEDOR.Takeover
{
	/// <summary>
	/// 引き継ぎ: links this device's player to a platform account (takeover id) on the game's
	/// server, finds the player linked to an id, and moves that player to this device.
	/// </summary>
	public static class Takeover
	{
		public static readonly TakeoverPlatformBase Facebook = new TakeoverPlatformBase ( TakeoverType.FacebookUserId );

		private static string SetTakeoverIdUrl { get { return URL.AWSMain + "/takeover/setTakeoverId"; } }
		private static string GetUserFromTakeoverIdUrl { get { return URL.AWSMain + "/takeover/getUserFromTakeoverId"; } }
		private static string ChangeGenerateIdUrl { get { return URL.AWSMain + "/takeover/changeGenerateId"; } }

		/// <summary>
		/// Links the player of deviceId to takeoverId.
		/// </summary>
		public static void SetTakeoverId ( string deviceId, TakeoverType takeoverType, string takeoverId, Action<JsonBase> success, Action failure )
		{
			new JsonController<JsonBase> ( SetTakeoverIdUrl, success, failure,
				Post.DeviceID, deviceId,
				"takeover_type", (int)takeoverType,
				"takeover_id", takeoverId );
		}

		/// <summary>
		/// The player linked to takeoverId; its deviceId is empty when none is.
		/// </summary>
		public static void GetUserFromTakeoverId ( TakeoverType takeoverType, string takeoverId, Action<TakeoverJson> success, Action failure )
		{
			new JsonController<TakeoverJson> ( GetUserFromTakeoverIdUrl, success, failure,
				"takeover_type", (int)takeoverType,
				"takeover_id", takeoverId );
		}

		/// <summary>
		/// Moves the player linked to takeoverId to the device deviceId, and answers that player.
		/// </summary>
		public static void ChangeGenerateId ( string deviceId, TakeoverType takeoverType, string takeoverId, Action<TakeoverJson> success, Action failure )
		{
			new JsonController<TakeoverJson> ( ChangeGenerateIdUrl, success, failure,
				Post.DeviceID, deviceId,
				"takeover_type", (int)takeoverType,
				"takeover_id", takeoverId );
		}
	}
}
