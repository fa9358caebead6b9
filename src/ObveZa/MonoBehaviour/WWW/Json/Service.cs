using System;
using System.Globalization;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// The server calls that save and load the player's state and move it to another device.
	/// Each one sends its values under the request-field names of Post, in the order the callers
	/// pass them, and returns the operation already started.
	/// </summary>
	public static class Service
	{
		/// <summary>
		/// Fields of UpdateUserStatus, in the order MainManager.SaveUserStatus passes them.
		/// </summary>
		private static readonly string[] UserStatusFields =
		{
			Post.AppVerStr,
			Post.DeviceID,
			Post.CountryCode,
			Post.UserName,
			Post.UserState1,	// クリアステージ数
			Post.UserState2,	// 総プレイ時間
			Post.UserState3,	// 拡張床数
			Post.UserState4,	// ステージクリア数
			Post.UserState5,	// シティレベル
			Post.UserState6,	// Tapjoyポイント
			Post.UserState7,	// 受け取ったミッション数
			Post.UserState8,	// ダイア
			Post.UserState10,	// コイン
			Post.UserAchieve,
			Post.UserEvent,
			Post.UserDifficult,
			Post.UserItems,
			Post.PushFlag,
			Post.UserState11,	// SIM国コード
			Post.UserState12,
			Post.UserState13,
			Post.UserState14,	// セーブ形式
			Post.UserValue1,	// トレーニングレベル
			Post.UserValue2,	// なでた回数
			Post.UserValue3,	// ごはんの回数
			Post.ExtensionFloor,
		};

		/// <summary>
		/// サーバーに保存した状態の読み込み (data: device id).
		/// </summary>
		public static JsonOperation LoadUserStatusJewel12(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params object[] data)
		{
			return Request(URL.LoadUserStatusJoin, new string[] { Post.DeviceID }, success, failure, @finally, data);
		}

		/// <summary>
		/// ユーザーステータスの保存 (data: see UserStatusFields).
		/// </summary>
		public static JsonOperation UpdateUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params object[] data)
		{
			return Request(URL.UpdateUserStatus, UserStatusFields, success, failure, @finally, data);
		}

		/// <summary>
		/// 削除フラグを戻す (data: device id), after the local save has been replaced by the server's.
		/// </summary>
		public static JsonOperation UpdateUserStatusDeleteFlg(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params object[] data)
		{
			JsonOperation jo = Request(URL.UpdateUserStatus, new string[] { Post.DeviceID }, success, failure, @finally, data, false);
			if (jo != null)
			{
				jo.AddWWWForm(Post.DeleteFlg, "0");
				jo.Start();
			}
			return jo;
		}

		/// <summary>
		/// 引き継ぎコードの発行 (data: device id).
		/// </summary>
		public static JsonOperation DeviceLoadChangeCode(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params object[] data)
		{
			return Request(URL.DeviceLoadChangeCode, new string[] { Post.DeviceID }, success, failure, @finally, data);
		}

		/// <summary>
		/// 引き継ぎの実行 (data: device id, invitation code, change code).
		/// </summary>
		public static JsonOperation DeviceExecuteDeviceChange(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params object[] data)
		{
			return Request(URL.DeviceExecuteDeviceChange, new string[] { Post.DeviceID, Post.InvitationCode, Post.ChangeCode }, success, failure, @finally, data);
		}

		/// <summary>
		/// Pairs each value with its field name; values beyond the names are not sent, and a
		/// missing value is sent empty.
		/// </summary>
		private static JsonOperation Request(string url, string[] fields, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, object[] data, bool start = true)
		{
			string[] parameter = new string[fields.Length * 2];
			for (int i = 0; i < fields.Length; ++i)
			{
				parameter[i * 2] = fields[i];
				parameter[i * 2 + 1] = (data != null && i < data.Length) ? ToPost(data[i]) : string.Empty;
			}

			JsonOperation jo = JsonManager.Create(url, success, failure, @finally, parameter);
			if (jo != null && start)
			{
				jo.Start();
			}
			return jo;
		}

		private static string ToPost(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is bool)
			{
				return (bool)value ? "1" : "0";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
