// Stand-in for the Unity engine: UNet's matchmaker (UnityEngine.Networking.Match: NetworkMatch,
// MatchInfo, MatchInfoSnapshot; UnityEngine.Networking.Types.NetworkID) and the
// UnityEngine.Networking.NetworkSystem namespace. The matchmaker lists one match, hosted on this
// machine with one player, and answers at once.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}

namespace UnityEngine.Networking.Match
{
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        static readonly List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>
        {
            new MatchInfoSnapshot { networkId = (NetworkID)1, name = "Host (this machine)", currentSize = 1 }
        };

        /// <summary>
        /// The list is answered inside this call, with no request to Unity's matchmaking service;
        /// private-match filtering, eloScoreTarget and requestDomain are ignored.
        /// </summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> found = matches.FindAll(m => string.IsNullOrEmpty(matchNameFilter) || m.name.Contains(matchNameFilter));
            int first = startPageNumber * resultPageSize;
            List<MatchInfoSnapshot> page = first < found.Count ? found.GetRange(first, System.Math.Min(resultPageSize, found.Count - first)) : new List<MatchInfoSnapshot>();
            callback?.Invoke(true, "", page);
        }

        /// <summary>
        /// The password and both client addresses are ignored, and the callback runs before
        /// JoinMatch returns.
        /// </summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            MatchInfoSnapshot match = matches.Find(m => m.networkId == netId);
            if (match == null) callback?.Invoke(false, "Match not found", null);
            else callback?.Invoke(true, "", new MatchInfo { networkId = netId });
        }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public string name { get; internal set; }
        public int currentSize { get; internal set; }
    }

    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    internal sealed class EmptyMessage { }
}
