/*
 * Pays, once, the reward noted when the player entered the paradise, after they come back. Check
 * reads the static reward fields. Coins and diamonds are added locally; other kinds are granted
 * through a server request. Received then marks the reward taken, clears the fields, saves and
 * opens the window.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 楽園の報酬ウィンドウ（楽園から戻った時に報酬を渡す）
/// </summary>
public class ParadiseRewardWindow : MonoBehaviour
{
	/// <summary>報酬タイプ（楽園に入った時のもの）0:コイン 1:ダイヤ それ以外:サーバーで渡す</summary>
	public static int rewardType = 0;
	/// <summary>報酬量</summary>
	public static int rewardVolume = 0;
	/// <summary>楽園のポイントID</summary>
	public static int pointId = 0;

	[SerializeField]
	private MessageWindow window = null;
	[SerializeField]
	private UISprite rewardSprite = null;
	[SerializeField]
	private UILabel rewardLabel = null;

	private bool isConnecting = false;

	/// <summary>
	/// 受け取っていない報酬があれば渡してウィンドウを開く
	/// </summary>
	/// <returns>渡した（渡している途中も含む）ならtrue</returns>
	public bool Check()
	{
		// 楽園に入っていない
		if(pointId <= 0)
		{
			return false;
		}
		// 報酬がなかったなら、次の報酬を受け取れるようにしておく
		if(rewardVolume <= 0)
		{
			SaveData.instance.data.isGetParadiseReward = false;
			return false;
		}
		// 受け取り済み
		if(SaveData.instance.data.isGetParadiseReward)
		{
			return false;
		}
		// While the server request is running, a second Check reports true without sending again.
		if(isConnecting)
		{
			return true;
		}

		// Copied so the callbacks use this call's values even if the static fields change before
		// the reply.
		int type = rewardType;
		int volume = rewardVolume;
		if(type == 0 || type == 1)
		{
			if(type == 0)
			{
				SaveData.instance.data.coinNum += volume;
			}
			else
			{
				SaveData.instance.data.diamondPoint += volume;
			}
			Received(type, volume);
			return true;
		}

		// 特殊
		isConnecting = true;
		JsonManager.Create(
			URL.GetParadiseReward,
			delegate (JsonOperation result)
			{
				isConnecting = false;
				Received(type, volume);
			},
			delegate (JsonOperation result)
			{
				// 失敗したら次に戻った時にもう一度
				isConnecting = false;
			},
			null,
			"deviceId", Global.deviceId,
			"rewardType", type.ToString(),
			"rewardVolume", volume.ToString(),
			"pointId", pointId.ToString(),
			"category", "0"
		).Start();
		return true;
	}

	private void Received(int type, int volume)
	{
		// 一度だけ（次に楽園に入るまで見ない）
		SaveData.instance.data.isGetParadiseReward = true;
		// Clearing pointId makes the next Check return false at once, until a new visit sets it
		// again.
		rewardVolume = 0;
		pointId = 0;
		SaveData.instance.Save();

		rewardSprite.spriteName = FriendManager.GetMoneyTypeSpriteName(type);
		rewardLabel.text = "x" + volume.ToString();
		window.openFlag = true;
	}
}
