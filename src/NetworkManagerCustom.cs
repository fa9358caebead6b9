/*
 * Joins an internet match through the Unity Networking (UNET) matchmaker, tracks networked player
 * objects and tears the session down again. FindInternetMatch requests a page of matches.
 * OnMatchList joins the first suitable one and starts a timeout. OnMatchJoined then waits for the
 * client scene to become ready and loads the Paradise scene. A failed listing, a failed join or
 * the timeout all end in ConnectFailure, which runs the caller's callback. The matchSuccess and
 * checkJoin fields hold the running coroutines, and StopStartCoroutineNull keeps at most one
 * coroutine in each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;

public class NetworkManagerCustom : NetworkManager
{
	[SerializeField]
	GameObject loadingObject;

	/// <summary>
	/// Only the first instance to run Start sets this; later instances return without touching it.
	/// </summary>
	public static NetworkManagerCustom Instance = null;

	public bool isHost = false;
	Coroutine matchSuccess;
	Coroutine checkJoin;
	System.Action failureAction;

	const float waitTime = 30f;
	float finishWaitTime;

	const int OnePageRoomMax = 10;
	/// <summary>
	/// Each ListMatches request uses the current page and then increments it, so after
	/// FindInternetMatch the first request asks for page 0 and pageNo becomes 1.
	/// </summary>
	int pageNo = 0;

	[SerializeField]
	List<NetworkPlayer> networkPlayerList = new List<NetworkPlayer>();

	#region inspectorFunc

	/// <summary>
	/// 起動時実行
	/// </summary>
	void Start()
	{
		if (Instance != null)
		{
			return;
		}
		Instance = this;

		// Stops any host or client that is still active when the manager starts.
		Disconnect();
	}
	
	public static void AddNetworkPlayerList(NetworkPlayer np)
	{
		if (Instance == null)
		{
			return;
		}

		Instance.networkPlayerList.Add(np);
		NetworkPlayer temp = null;
		// nullだけ消しておこう
		for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
		{
			temp = Instance.networkPlayerList[i];
			if (temp == null)
			{
				Instance.networkPlayerList.RemoveAt(i);
			}
		}
	}
	public static List<NetworkPlayer> GetNetworkPlayerList()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance.networkPlayerList;
	}

	/// <summary>
	/// Returns true when every non-null player is ready, so an empty list counts as ready. Instance
	/// must already be set.
	/// </summary>
	public static bool GetReady()
	{
		NetworkPlayer temp = null;
		for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
		{
			temp = Instance.networkPlayerList[i];
			if (temp != null && !temp.isReady)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Checks server connections in the same way; null connection slots are skipped.
	/// </summary>
	public static bool GetReadyConnection()
	{
		NetworkConnection temp = null;
		for (int i = NetworkServer.connections.Count - 1; i >= 0; i--)
		{
			temp = NetworkServer.connections[i];
			if (temp != null && !temp.isReady)
			{
				return false;
			}
		}
		return true;
	}
	#endregion
	// ここからマルチプレイ関連の関数
	#region LobbyFuncs

	// MatchMakerの作成
	void CreateMatchMaker()
	{
		if (matchMaker == null)
		{
			StartMatchMaker();
		}
	}
	/// <summary>
	/// HostとClientで接続できそうな部屋を探して、参加する
	/// </summary>
	public void FindInternetMatch(System.Action failureAction = null)
	{
		pageNo = 0;
		// 待機オブジェクト有効可
		loadingObject.SetActive(true);
		CreateMatchMaker();
		ListMatches();

		// The callback is stored after the request is sent; it is only read later by
		// ConnectFailure, from the asynchronous callbacks.
		this.failureAction = failureAction;
	}

	void ListMatches()
	{
		// 人数制限設定中
		matchMaker.ListMatches(pageNo, OnePageRoomMax, string.Empty, true, 0, 0, OnMatchList);
		pageNo++;
	}

	public override void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
	{
		base.OnMatchList(success, extendedInfo, matchList);
		if (success)
		{
			if (matchList.Count > 0)
			{
				MatchInfoSnapshot match = null;
				for (int i = 0, iMax = matchList.Count; i < iMax; i++)
				{
					match = matchList[i];
					if (match == null)
					{
						continue;
					}
					// Takes the first match in list order that has at least one member and "Host"
					// in its name. The timeout starts before JoinMatch, so it covers both the join
					// and the client readiness.
					if (match.currentSize > 0 && match.name.Contains("Host"))
					{// 作成者は必ずHostとして作成している
						StopStartCoroutineNull(ref checkJoin, CheckJoin());
						matchMaker.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoined);
						return;
					}
				}
			}
		}

		// Reached when listing fails, the list is empty or no match qualifies.
		ConnectFailure();
	}

	/// <summary>
	/// 接続失敗の時の処理
	/// </summary>
	void ConnectFailure()
	{
		// 待機オブジェクト無効化
		loadingObject.SetActive(false);
		StopCoroutineNull(ref checkJoin);
		if (failureAction != null)
		{
			failureAction();
		}
	}

	/// <summary>
	/// Hostと接続したらclientでのマッチング処理
	/// </summary>
	public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		base.OnMatchJoined(success, extendedInfo, matchInfo);
		if (success)
		{
			isHost = false;
			StopStartCoroutineNull(ref matchSuccess, MatchSuccess());
		}
		else
		{
			ConnectFailure();
		}
	}

	/// <summary>
	/// If MatchSuccess has not cancelled this within 30 seconds, the join is abandoned and reported
	/// as a failure.
	/// </summary>
	IEnumerator CheckJoin()
	{
		yield return new WaitForSeconds(waitTime);

		StopCoroutineNull(ref matchSuccess);
		StopClient();
		ConnectFailure();

	}
	IEnumerator MatchSuccess()
	{
		while (!ClientScene.ready)
		{
			yield return null;
		}
		// The timeout is cancelled only once ClientScene.ready is true. One more frame passes
		// before the scene load.
		StopCoroutineNull(ref checkJoin);
		yield return null;

		SuccessStartParadise();
	}

	void SuccessStartParadise()
	{
		ParadiseManager.isNetwork = true;
		SceneManager2.instance.Load("Paradise");
	}

	/// <summary>
	/// Counts only non-null entries, so destroyed players are not included even if they are still
	/// in the list.
	/// </summary>
	int GetNetworkPlayerNum()
	{
		NetworkPlayer np = null;
		int count = 0;
		for (int i = networkPlayerList.Count - 1; i >= 0; i--)
		{
			np = networkPlayerList[i];
			if (np != null)
			{
				count++;
			}
		}

		return count;
	}
	#endregion

	// Deleteグループ

	#region DeleteFuncs

	public void Disconnect()
	{
		// Does nothing unless a server or client is running. A host also stops the matchmaker.
		if (NetworkServer.active || NetworkClient.active)
		{
			if (isHost)
			{
				StopHost();
				StopMatchMaker();
			}
			else
			{
				StopClient();
			}
		}
	}

	public override void OnStopHost()
	{
		base.OnStopHost();
		InitNetPlay();
	}

	public override void OnStopClient()
	{
		base.OnStopClient();
		InitNetPlay();
	}

	/// <summary>
	/// 切断時の処理
	/// </summary>
	public override void OnClientDisconnect(NetworkConnection conn)
	{
		// Returns without calling the base handler when this side is not the host.
		if (!isHost)
		{
			return;
		}
		bool mySelfDisconnect = false;
		mySelfDisconnect = DeleteCat(conn);
		base.OnClientDisconnect(conn);
		// The session is ended when the device has no network or the dropped player was the local
		// one.
		if(Application.internetReachability == NetworkReachability.NotReachable || mySelfDisconnect)
		{
			DisconnectResult();
		}
		ConnectFailure();
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		bool mySelfDisconnect = DeleteCat(conn);
		base.OnServerDisconnect(conn);
		if(Application.internetReachability == NetworkReachability.NotReachable || mySelfDisconnect)
		{
			DisconnectResult();
		}
	}

	// 猫を消す
	bool DeleteCat(NetworkConnection conn)
	{
		//消すのは参加者のみ
		if (conn.playerControllers == null || conn.playerControllers.Count == 0 || conn.playerControllers[0].gameObject == null)
		{
			return false;
		}

		bool returnBool = false;
		NetworkPlayer np = conn.playerControllers[0].gameObject.GetComponent<NetworkPlayer>();
		if (np != null && ParadiseManager.Instance != null)
		{
			ParadiseManager.Instance.DeleteCat(np.netId.Value);
			returnBool = np.isLocal;
		}
		return returnBool;
	}
	void DisconnectResult()
	{
		// 通信的には切ってるけどメニュー画面とかポーズ画面には移動していない可能性
		if(ParadiseManager.Instance != null)
		{
			ParadiseManager.Instance.ExitFromPause();
		}
		Disconnect();
	}

	void InitNetPlay()
	{
		isHost = false;
		StopCoroutineNull(ref matchSuccess);
	}

	/// <summary>
	/// Stops the previous coroutine in the field before starting the new one, so at most one
	/// coroutine runs per field.
	/// </summary>
	void StopStartCoroutineNull(ref Coroutine c, IEnumerator ie)
	{
		StopCoroutineNull(ref c);
		c = StartCoroutine(ie);
	}
	void StopCoroutineNull(ref Coroutine c)
	{
		if (c != null)
		{
			StopCoroutine(c);
		}
		c = null;
	}

	#endregion

	/// <summary>
	/// Going into pause disconnects the session and leaves the pause state in ParadiseManager.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Disconnect();
			if(ParadiseManager.Instance != null)
			{
				ParadiseManager.Instance.ExitFromPause();
			}
		}
	}
}
