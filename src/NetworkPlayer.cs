/*
 * Keeps one player object per connection and carries the local player's cat across the network.
 * The static calls do nothing until the local player's Start has set localPlayer. After that, each
 * one calls a Cmd method on that instance, which stores the values in the public fields and passes
 * them to the matching Rpc method. Each Rpc forwards to ParadiseManager, keyed by this object's
 * netId, and only for players other than the local one.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 楽園のネットワークプレイヤー（接続ごとに1つ、NetworkManagerのplayerPrefab）
/// 自分の猫の情報を送り、他のプレイヤーの猫の情報をParadiseManagerへ渡す
/// </summary>
public class NetworkPlayer : NetworkBehaviour
{
	/// <summary>
	/// この端末のプレイヤー
	/// </summary>
	private static NetworkPlayer localPlayer = null;

	/// <summary>
	/// 自分の猫を楽園に出しているかどうか
	/// </summary>
	public bool isReady = false;

	/// <summary>
	/// この端末のプレイヤーかどうか
	/// </summary>
	public bool isLocal = false;

	/// <summary>
	/// 楽園に出している猫（サーバーが持っている値）
	/// </summary>
	public int catId = 0;
	public int size = 0;
	public int effectId = 0;
	public Vector3 position = Vector3.zero;
	public string country = string.Empty;
	public string userName = string.Empty;

	/// <summary>
	/// 送ったお手伝いポイント
	/// </summary>
	public int point = 0;

	void Awake()
	{
		// 楽園のシーンに移っても残す（切断で消える）
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Cached once, and IsRemoteInParadise tests this field, so a player counted as local here
		// is never handed to ParadiseManager.
		isLocal = isLocalPlayer;
		if(isLocal)
		{
			localPlayer = this;
		}

		// Every player, local or remote, is added to the manager's list.
		NetworkManagerCustom.AddNetworkPlayerList(this);
	}

	void OnDestroy()
	{
		// Clears the reference only when the local player itself goes, so destroying a remote
		// player leaves it set.
		if(localPlayer == this)
		{
			localPlayer = null;
		}
	}

	#region static
	/// <summary>
	/// 自分のネットワークID（未接続なら0）
	/// </summary>
	public static uint GetNetworkId()
	{
		if(localPlayer == null)
		{
			return 0;
		}
		// This is the same netId value the Rpc methods pass to ParadiseManager to key a player's
		// cat.
		return localPlayer.netId.Value;
	}

	/// <summary>
	/// 自分の猫を他のプレイヤーに出す（既に出ていれば位置とエフェクトの更新）
	/// </summary>
	public static void CreateCat(int catId, int size, int effectId, Vector3 pos, string country, string name)
	{
		if(localPlayer == null)
		{
			return;
		}
		localPlayer.CmdCreateCat(catId, size, effectId, pos, country, name);
	}

	/// <summary>
	/// お手伝いポイントを他のプレイヤーに送る
	/// </summary>
	public static void SetPoint(int point)
	{
		if(localPlayer == null)
		{
			return;
		}
		localPlayer.CmdSetPoint(point);
	}

	/// <summary>
	/// 自分の猫を他のプレイヤーから消す
	/// </summary>
	public static void DeleteCat()
	{
		if(localPlayer == null)
		{
			return;
		}
		localPlayer.CmdDeleteCat();
	}

	/// <summary>
	/// メッセージ（スタンプ・文章・絵文字）を他のプレイヤーに送る
	/// </summary>
	public static void SendMessage(int type, int id, int value)
	{
		if(localPlayer == null)
		{
			return;
		}
		localPlayer.CmdSendMessage(type, id, value);
	}

	/// <summary>
	/// 自分の猫の移動先を他のプレイヤーに送る
	/// </summary>
	public static void MoveCat(Vector3 localPos)
	{
		if(localPlayer == null)
		{
			return;
		}
		localPlayer.CmdMoveCat(localPos);
	}
	#endregion

	// Cmd：サーバーで受ける。Rpc：各クライアントにあるこのプレイヤーで受ける
	// 試合はこの端末で立てているので、どちらもその場で届く

	#region Command
	private void CmdCreateCat(int catId, int size, int effectId, Vector3 pos, string country, string name)
	{
		// Stored before the Rpc so that the fields match what the other players were given;
		// isReady marks the cat as out.
		this.catId = catId;
		this.size = size;
		this.effectId = effectId;
		this.position = pos;
		this.country = country;
		this.userName = name;
		isReady = true;
		RpcCreateCat(catId, size, effectId, pos, country, name);
	}

	private void CmdSetPoint(int point)
	{
		this.point = point;
		RpcSetPoint(point);
	}

	private void CmdDeleteCat()
	{
		// Only isReady is cleared; catId and the other fields keep the last cat's values.
		isReady = false;
		RpcDeleteCat();
	}

	private void CmdSendMessage(int type, int id, int value)
	{
		RpcSendMessage(type, id, value);
	}

	private void CmdMoveCat(Vector3 pos)
	{
		// Only position changes on a move; size, effect and the rest keep their values from
		// CmdCreateCat.
		position = pos;
		RpcMoveCat(pos);
	}
	#endregion

	#region ClientRpc
	// 自分の猫は自分の端末で動かしているので、他のプレイヤーの分だけ楽園に渡す
	private bool IsRemoteInParadise()
	{
		return !isLocal && ParadiseManager.Instance != null;
	}

	private void RpcCreateCat(int catId, int size, int effectId, Vector3 pos, string country, string name)
	{
		if(IsRemoteInParadise())
		{
			ParadiseManager.Instance.CreateCat(netId.Value, catId, size, effectId, pos, country, name);
		}
	}

	private void RpcSetPoint(int point)
	{
		if(IsRemoteInParadise())
		{
			// Unlike the other Rpc methods, no netId is passed here.
			ParadiseManager.Instance.SetPoint(point);
		}
	}

	private void RpcDeleteCat()
	{
		if(IsRemoteInParadise())
		{
			ParadiseManager.Instance.DeleteCat(netId.Value);
		}
	}

	private void RpcSendMessage(int type, int id, int value)
	{
		if(IsRemoteInParadise())
		{
			ParadiseManager.Instance.ReceiveMessage(netId.Value, type, id, value);
		}
	}

	private void RpcMoveCat(Vector3 pos)
	{
		if(IsRemoteInParadise())
		{
			ParadiseManager.Instance.MoveCat(netId.Value, pos);
		}
	}
	#endregion
}
