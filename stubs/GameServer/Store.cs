// Stands in for the game's server: the in-memory state (players and what the game sent), the seed,
// and the helpers the route handlers share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    // One player: a seed player (another player's room) or one made for a device id the game sent.
    internal sealed class Player
    {
        public int Id;
        public string DeviceId;
        public bool Seeded;
        public string Name = "";
        public int IconId = 1, IconSize, IconEffect;
        public int DeleteFlg;
        // What the game sent with updateUserStatus and updateJoinStatus (and the seed rooms), by field name.
        public readonly Dictionary<string, string> Status = new Dictionary<string, string>();

        public int FriendPoint, PendingVisitPoints, PendingStampReward;
        public readonly List<int> Friends = new List<int>();
        public readonly List<Visit> Visitors = new List<Visit>();
        public readonly Dictionary<int, int> Votes = new Dictionary<int, int>();
        public readonly Dictionary<string, DateTime> DailyDone = new Dictionary<string, DateTime>();
        public readonly Dictionary<string, int> DailyCount = new Dictionary<string, int>();
        public readonly List<Stamp> StampInbox = new List<Stamp>();
        public readonly List<int> OwnedStamps = new List<int>();
        public readonly HashSet<int> BoughtStampShop = new HashSet<int>();
        public readonly Dictionary<int, int> CatEffects = new Dictionary<int, int>();
        public readonly List<JsonObject> Deliveries = new List<JsonObject>();
        public readonly List<JsonObject> Letters = new List<JsonObject>();

        public readonly HashSet<int> ReadNews = new HashSet<int>();
        public readonly Dictionary<int, DateTime> ClaimedPresents = new Dictionary<int, DateTime>();
        public DateTime LastBonusDay;
        public int BonusDays;

        public string ChangeCode;
        public DateTime ChangeCodeExpiry;
        public int InvitedBy, InviteCount;
        public int Babies;
        public int EventScore, EventVisitorId, EventVisitorPoint, EventVisitorSeq;

        public string ResisteredId { get { return Id.ToString("D9"); } }

        public string Get(string key)
        {
            string v;
            return Status.TryGetValue(key, out v) ? v : "";
        }

        public int Level
        {
            get
            {
                int level;
                return int.TryParse(Get("user_level"), out level) && level > 0 ? level : 1;
            }
        }

        // True once today, then false until tomorrow, for a named daily allowance.
        public bool TakeDaily(string key, DateTime now)
        {
            DateTime day;
            if (DailyDone.TryGetValue(key, out day) && day == now.Date) return false;
            DailyDone[key] = now.Date;
            return true;
        }

        public bool DoneToday(string key, DateTime now)
        {
            DateTime day;
            return DailyDone.TryGetValue(key, out day) && day == now.Date;
        }

        public int CountToday(string key, DateTime now, int add = 0)
        {
            if (!DoneToday("#" + key, now)) { DailyDone["#" + key] = now.Date; DailyCount[key] = 0; }
            return DailyCount[key] += add;
        }
    }

    internal sealed class Visit
    {
        public int UserId;
        public DateTime Time;
        public bool Checked;
    }

    internal sealed class Stamp
    {
        public int Id, SenderId, StampId;
        public DateTime Time;
        public bool Checked, Replied;
    }

    internal sealed class Store
    {
        public readonly JsonObject Seed;
        public readonly DateTime Started = DateTime.Now;
        public readonly List<Player> Players = new List<Player>();
        public readonly List<PostRequest> Requests = new List<PostRequest>();
        public readonly List<JsonObject> Shareroom = new List<JsonObject>();
        public readonly List<Guild> Guilds = new List<Guild>();
        public int ParadisePoint;
        public readonly Random Random = new Random(1);
        public int NextId = 10001, NextSeq = 1;

        public Store(JsonObject seed)
        {
            Seed = seed;
            foreach (JsonNode p in Array("players"))
            {
                Player player = new Player { Id = (int)p["id"], Seeded = true, Name = (string)p["name"] ?? "", IconId = Int(p, "iconId", 1) };
                player.FriendPoint = Int(p, "friendPoint");
                player.EventScore = Int(p, "eventScore");
                foreach (string key in new[] { "user_level", "comment", "extension_floor", "cat_state", "building", "maker", "decoration", "interior", "goods", "cat_effect" })
                    if (p[key] != null) player.Status[key] = p[key].ToString();
                Players.Add(player);
            }
            NextId = Math.Max(NextId, Players.Count == 0 ? 0 : Players.Max(x => x.Id) + 1);
            ParadisePoint = Int(Seed["paradise"], "point");
            foreach (JsonNode g in Array("guilds"))
            {
                Guild guild = new Guild { Id = Int(g, "id"), Name = (string)g["name"] ?? "", Master = Int(g, "master"), NadeNeeded = Int(g, "nadeNeeded"), Exp = Int(g, "exp"), Created = Started };
                foreach (JsonNode m in g["members"] as JsonArray ?? new JsonArray()) guild.Members.Add((int)m);
                Guilds.Add(guild);
            }
            foreach (JsonNode q in Array("postRequests"))
                Requests.Add(new PostRequest { Id = NextSeq++, UserId = Int(q, "userId"), MstId = Int(q, "mstId"), SlotId = Int(q, "slotId") });
        }

        public JsonObject Rules { get { return Seed["rules"] as JsonObject ?? new JsonObject(); } }
        public int Rule(string name, int fallback = 0) { return Int(Rules, name, fallback); }

        // A deep copy of a seed list, or an empty list.
        public JsonArray Array(string name)
        {
            JsonNode node = Seed[name];
            return node is JsonArray a ? (JsonArray)a.DeepClone() : new JsonArray();
        }

        public Player ById(int id) { return Players.FirstOrDefault(p => p.Id == id); }

        public Player ByDevice(string deviceId)
        {
            deviceId = deviceId ?? "";
            Player player = Players.FirstOrDefault(p => !p.Seeded && p.DeviceId == deviceId);
            if (player == null)
            {
                player = new Player { Id = NextId++, DeviceId = deviceId };
                Players.Add(player);
            }
            return player;
        }

        public IEnumerable<Player> Others(Player me) { return Players.Where(p => p.Id != me.Id); }

        public static int Int(JsonNode node, string name, int fallback = 0)
        {
            JsonNode v = node == null ? null : node[name];
            if (v == null) return fallback;
            if (v is JsonValue value && value.TryGetValue(out string s)) return int.TryParse(s, out int n) ? n : fallback;
            return (int)v;
        }

        public static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        // An object with exactly the fields a DTO reads: each int and string field named, taken from
        // the source where given, else 0 or "".
        public static JsonObject Shape(JsonNode source, string ints, string strings)
        {
            JsonObject o = new JsonObject();
            foreach (string name in ints.Split(' ', StringSplitOptions.RemoveEmptyEntries)) o[name] = Int(source, name);
            foreach (string name in strings.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                o[name] = source == null || source[name] == null ? "" : source[name].ToString();
            return o;
        }

        public static JsonArray List<T>(IEnumerable<T> items, Func<T, JsonNode> make)
        {
            JsonArray a = new JsonArray();
            foreach (T item in items) a.Add(make(item));
            return a;
        }

        // The records of an uploaded item field ("id_identity_useFlag_x_y_r_st06_st07_st09_st10&...").
        public static List<int[]> Items(Player p, string key)
        {
            List<int[]> list = new List<int[]>();
            foreach (string record in p.Get(key).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = record.Split('_');
                if (f.Length < 10) continue;
                int[] values = new int[10];
                bool ok = true;
                for (int i = 0; i < 10; i++) ok &= int.TryParse(f[i], out values[i]);
                if (ok) list.Add(values);
            }
            return list;
        }

        // The uploaded cats ("name_st01.._st07_catNo_useFlag_st08&..."): the name, then 10 numbers.
        public static List<Tuple<string, int[]>> Cats(Player p)
        {
            List<Tuple<string, int[]>> list = new List<Tuple<string, int[]>>();
            foreach (string record in p.Get("cat_state").Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = record.Split('_');
                if (f.Length < 11) continue;
                int[] values = new int[10];
                bool ok = true;
                for (int i = 0; i < 10; i++) ok &= int.TryParse(f[f.Length - 10 + i], out values[i]);
                if (ok) list.Add(Tuple.Create(string.Join("_", f, 0, f.Length - 10), values));
            }
            return list;
        }

        // FriendManager.FriendInfoDto for another player as seen by me.
        public JsonObject FriendInfo(Player me, Player other)
        {
            return new JsonObject
            {
                ["friendId"] = other.Id,
                ["friendName"] = other.Name,
                ["iconId"] = other.IconId,
                ["isFriend"] = me.Friends.Contains(other.Id) ? 1 : 0,
                ["isVisit"] = 1,
            };
        }

        // FriendManager.FriendInfoJson with every field present.
        public static JsonObject FriendInfoJson(int friendPoint = 0, int int1 = 0, int int2 = 0, JsonArray friendInfo = null)
        {
            return new JsonObject
            {
                ["friendPoint"] = friendPoint,
                ["visitedFlag"] = 0,
                ["receiveReward"] = 0,
                ["lastShopId"] = 0,
                ["int1"] = int1,
                ["int2"] = int2,
                ["friendInfo"] = friendInfo ?? new JsonArray(),
                ["otherFriendInfo"] = new JsonArray(),
            };
        }
    }

    // One request being answered: its fields, the player it names, and the status to answer with.
    internal sealed class Call
    {
        public readonly Store S;
        public readonly ReceivedRequest Request;
        public int Status = 200;
        // An answer that is not JSON (a route sets it instead of returning an object).
        public string Text;
        public readonly DateTime Now = DateTime.Now;
        Player me;

        public Call(Store store, ReceivedRequest request)
        {
            S = store;
            Request = request;
        }

        public string Str(string name) { return Request.Field(name) ?? ""; }

        public int Int(string name, int fallback = 0)
        {
            int value;
            return int.TryParse(Request.Field(name), out value) ? value : fallback;
        }

        // The player of the device id sent (device_id or deviceId), made on first sight.
        public Player Me
        {
            get { return me ?? (me = S.ByDevice(Request.Field("device_id") ?? Request.Field("deviceId"))); }
        }

        public JsonObject Refuse(string why)
        {
            Status = 400;
            return new JsonObject { ["error"] = why };
        }

        public static JsonObject Ok() { return new JsonObject { ["result"] = 1 }; }
    }
}
