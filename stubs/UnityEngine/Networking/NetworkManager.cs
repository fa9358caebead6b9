// Stand-in for the Unity engine: UNet's NetworkManager, NetworkConnection, PlayerController,
// NetworkServer, NetworkClient, ClientScene, NetworkBehaviour and NetworkInstanceId, the members the
// game calls. There is no network: joining a match of the matchmaker connects this machine's client
// at once, makes it ready and spawns a copy of playerPrefab (the scene's link) as its local player;
// stopping the client destroys it. One player.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        NetworkConnection clientConnection;

        public NetworkMatch matchMaker { get; set; }

        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        /// <summary>As UNet's manager: kept across scenes unless the scene unticks it.</summary>
        public bool dontDestroyOnLoad = true;

        void Awake() { if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject); }

        public void StartMatchMaker() { matchMaker = gameObject.AddComponent<NetworkMatch>(); }

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) { }

        /// <summary>
        /// On success everything happens within this call: the client counts as connected and ready
        /// and the player copy is made at once. Unity's default instead starts a client that
        /// connects, becomes ready and gets its player spawned over later frames.
        /// </summary>
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success) return;
            clientConnection = new NetworkConnection { isReady = true };
            NetworkClient.active = true;
            ClientScene.ready = true;
            if (autoCreatePlayer && playerPrefab != null)
            {
                GameObject player = Instantiate(playerPrefab);
                player.SetActive(true);
                clientConnection.playerControllers.Add(new PlayerController { gameObject = player });
            }
        }

        public virtual void OnStopHost() { }
        public virtual void OnStopClient() { }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            foreach (PlayerController p in conn.playerControllers) if (p.gameObject != null) Destroy(p.gameObject);
            conn.playerControllers.Clear();
        }

        public void StopHost()
        {
            OnStopHost();
            foreach (NetworkConnection c in NetworkServer.list) c.isReady = false;
            NetworkServer.list.Clear();
            NetworkServer.active = false;
            StopClient();
        }

        public void StopClient()
        {
            OnStopClient();
            if (clientConnection != null)
            {
                clientConnection.isReady = false;
                foreach (PlayerController p in clientConnection.playerControllers) if (p.gameObject != null) Destroy(p.gameObject);
                clientConnection.playerControllers.Clear();
            }
            clientConnection = null;
            NetworkClient.active = false;
            ClientScene.ready = false;
        }
    }

    public class NetworkConnection
    {
        public bool isReady;
        public List<PlayerController> playerControllers = new List<PlayerController>();
    }

    public class PlayerController
    {
        public GameObject gameObject;
    }

    public static class NetworkServer
    {
        internal static readonly List<NetworkConnection> list = new List<NetworkConnection>();
        public static bool active { get; internal set; }
        public static ReadOnlyCollection<NetworkConnection> connections { get { return list.AsReadOnly(); } }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public static class ClientScene
    {
        public static bool ready { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkInstanceId netId { get { return new NetworkInstanceId((uint)gameObject.GetInstanceID()); } }
        /// <summary>
        /// Every NetworkBehaviour counts as the local player while the client is active, unlike
        /// Unity, where only the object spawned for this client's own connection does.
        /// </summary>
        public bool isLocalPlayer { get { return NetworkClient.active; } }
    }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }
        public uint Value { get; }
        public override string ToString() { return Value.ToString(); }
    }
}
