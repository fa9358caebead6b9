// Stands in for the game's server: the showroom and shareroom (other players' floors), the nursery,
// the shared Cat Paradise (points and status) and the limited-time event (visitors, score, ranking).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal static class RoomRoutes
    {
        static readonly string[] FloorItems = { "building", "decoration", "maker", "goods" };

        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/Showroom/GetShowroomData"] = c => new JsonObject { ["userShowroom"] = Store.List(Floors(c, c.S.Others(c.Me)).Take(16), o => o) };
            r["/Shareroom/CreateShareroom"] = CreateShareroom;
            r["/Shareroom/GetShareroomData"] = GetShareroomData;
            r["/Babyroom/StartNewBaby"] = c => { c.Me.Babies++; return Baby(1); };
            r["/Babyroom/FinishBabyCare"] = c => Baby(c.Me.Babies > 0 ? 1 : 0);
            r["/Paradise/Login"] = c => Paradise(c);
            r["/Paradise/AddParadisePoint"] = c => { c.S.ParadisePoint += Math.Max(0, c.Int("add")); return Paradise(c); };
            r["/Event/GetEvent"] = GetEvent;
            r["/Event/GetRank"] = GetRank;
            r["/Event/CreateEventVisitor"] = CreateEventVisitor;
            r["/Event/FinishEventVisitor"] = FinishEventVisitor;
        }

        // ShowroomManager.UserShowroomDto for each floor of each player that has placed furniture
        // ("id_x_y_r,..." per kind; furniture sits on floor state10, interior on floor x).
        static IEnumerable<JsonObject> Floors(Call c, IEnumerable<Player> players)
        {
            foreach (Player p in players)
            {
                IEnumerable<int> floors = FloorItems.SelectMany(k => Store.Items(p, k)).Where(f => f[2] == 0).Select(f => f[9])
                    .Concat(Store.Items(p, "interior").Where(f => f[2] == 0).Select(f => f[3])).Distinct().OrderBy(f => f);
                foreach (int floor in floors)
                {
                    JsonObject o = new JsonObject
                    {
                        ["id"] = p.Id * 100 + floor, ["state"] = 0, ["userId"] = p.Id, ["userName"] = p.Name,
                        ["selectedCount"] = p.Votes.TryGetValue(floor, out int votes) ? votes : 0,
                        ["iconId"] = p.IconId, ["floorId"] = floor,
                    };
                    foreach (string k in FloorItems)
                        o[k] = string.Join(",", Store.Items(p, k).Where(f => f[2] == 0 && f[9] == floor).Select(f => f[0] + "_" + f[3] + "_" + f[4] + "_" + f[5]));
                    o["interior"] = string.Join(",", Store.Items(p, "interior").Where(f => f[2] == 0 && f[3] == floor).Select(f => f[0] + "_" + f[3] + "_" + f[4] + "_" + f[5]));
                    yield return o;
                }
            }
        }

        // A floor the game published from the album; it replaces my earlier one of the same floor.
        static JsonObject CreateShareroom(Call c)
        {
            Player me = c.Me;
            int floor = c.Int("floorId");
            c.S.Shareroom.RemoveAll(o => (int)o["userId"] == me.Id && (int)o["floorId"] == floor);
            JsonObject entry = new JsonObject
            {
                ["id"] = c.S.NextSeq++, ["state"] = 0, ["userId"] = me.Id, ["userName"] = me.Name,
                ["selectedCount"] = 0, ["iconId"] = me.IconId, ["floorId"] = floor,
            };
            foreach (string k in FloorItems.Concat(new[] { "interior" })) entry[k] = c.Str(k);
            c.S.Shareroom.Add(entry);
            return Call.Ok();
        }

        // The published floors, newest first, then the seed players' floors, ten at most.
        static JsonObject GetShareroomData(Call c)
        {
            IEnumerable<JsonObject> shared = c.S.Shareroom.AsEnumerable().Reverse().Select(o => (JsonObject)o.DeepClone())
                .Concat(Floors(c, c.S.Players.Where(p => p.Seeded)));
            return new JsonObject { ["userShowroom"] = Store.List(shared.Take(10), o => o) };
        }

        // BabyroomManager.BabyroomResult: iconId 1 is success.
        static JsonObject Baby(int iconId) { return new JsonObject { ["iconId"] = iconId, ["versionList"] = new JsonArray() }; }

        // ParadiseManager.ParadiseStatusJson: the shared point total of all players and the seed plaza.
        static JsonObject Paradise(Call c)
        {
            JsonObject seed = c.S.Seed["paradise"] as JsonObject ?? new JsonObject();
            return new JsonObject
            {
                ["serverDateTime"] = Store.Time(c.Now),
                ["pointId"] = Store.Int(seed, "pointId", 1),
                ["buildingStatusList"] = Store.List(seed["buildings"] is JsonArray b ? b : new JsonArray(), n => new JsonObject
                {
                    ["id"] = Store.Int(n, "id"),
                    ["level"] = Store.Int(n, "level"),
                    ["finishDatetime"] = Store.Time(c.S.Started.AddHours(Store.Int(n, "finishHours"))),
                }),
                ["point"] = c.S.ParadisePoint,
                ["limit"] = Store.Int(seed, "limit"),
                ["levelUp"] = Store.Int(seed, "levelUp"),
                ["nextBuilding"] = Store.Int(seed, "nextBuilding"),
                ["rewardType"] = Store.Int(seed, "rewardType"),
                ["rewardVolume"] = Store.Int(seed, "rewardVolume"),
                ["paradiseTrain"] = Store.List(seed["train"] is JsonArray t ? t : new JsonArray(), n => Store.Shape(n, "id reward_id reward_volume need_ver",
                    "image comment_jp comment_en title_jp title_en button_jp button_en url_android url_ios")),
            };
        }

        static JsonObject EventSeed(Call c) { return c.S.Seed["event"] as JsonObject ?? new JsonObject(); }

        static bool EventActive(Call c)
        {
            JsonObject e = EventSeed(c);
            return Store.Int(e, "id") > 0 && c.Now < c.S.Started.Date.AddDays(Store.Int(e, "endDays"));
        }

        // EventManager.MstEvent, its dates counted in days from the day the server started.
        static JsonObject GetEvent(Call c)
        {
            JsonObject e = EventSeed(c);
            JsonObject o = new JsonObject
            {
                ["serverDateTime"] = Store.Time(c.Now),
                ["id"] = Store.Int(e, "id"),
                ["need_ver"] = Store.Int(e, "need_ver"),
                ["versionList"] = new JsonArray(),
            };
            foreach (string d in new[] { "start", "end", "reward", "receive" })
                o[d + "_datetime"] = Store.Time(c.S.Started.Date.AddDays(Store.Int(e, d + "Days")));
            return o;
        }

        // EventManager.EventRankJson: every player with a score, highest first (list=1 sends the list).
        static JsonObject GetRank(Call c)
        {
            Player me = c.Me;
            List<Player> ranked = c.S.Players.Where(p => p.EventScore > 0).OrderByDescending(p => p.EventScore).ThenBy(p => p.Id).ToList();
            return new JsonObject
            {
                ["serverDateTime"] = Store.Time(c.Now),
                ["rankList"] = Store.List(c.Int("list") == 1 ? ranked.Take(20) : Enumerable.Empty<Player>(), p => new JsonObject
                {
                    ["userId"] = p.Id, ["iconId"] = p.IconId, ["iconSize"] = p.IconSize, ["iconEffect"] = p.IconEffect,
                    ["userScore"] = p.EventScore, ["userName"] = p.Name, ["countryCode"] = p.Get("country_code"),
                    ["updateDatetime"] = Store.Time(c.S.Started),
                }),
                ["selfRank"] = ranked.IndexOf(me) + 1,
                ["selfScore"] = me.EventScore,
                ["selfScore2"] = 0,
            };
        }

        // EventVisitorJson.valueList: [1, visitor id, items needed, points, cat id, visitor kind] or [0].
        static JsonObject CreateEventVisitor(Call c)
        {
            JsonArray visitors = EventSeed(c)["visitors"] is JsonArray v ? v : new JsonArray();
            JsonObject o = new JsonObject { ["serverDateTime"] = Store.Time(c.Now) };
            Player me = c.Me;
            if (!EventActive(c) || visitors.Count == 0 || me.EventVisitorId != 0)
            {
                o["valueList"] = new JsonArray(0);
                return o;
            }
            JsonNode kind = visitors[me.EventVisitorSeq++ % visitors.Count];
            me.EventVisitorId = c.S.NextSeq++;
            o["valueList"] = new JsonArray(1, me.EventVisitorId, Store.Int(kind, "needNum"), Store.Int(kind, "point"), Store.Int(kind, "catId"), Store.Int(kind, "visitorId"));
            me.EventVisitorPoint = Store.Int(kind, "point");
            return o;
        }

        // valueList: [1, visitor id, my event score now, points this visitor gave] or [0].
        static JsonObject FinishEventVisitor(Call c)
        {
            Player me = c.Me;
            JsonObject o = new JsonObject { ["serverDateTime"] = Store.Time(c.Now) };
            if (me.EventVisitorId == 0 || me.EventVisitorId != c.Int("id"))
            {
                o["valueList"] = new JsonArray(0);
                return o;
            }
            me.EventScore += me.EventVisitorPoint;
            o["valueList"] = new JsonArray(1, me.EventVisitorId, me.EventScore, me.EventVisitorPoint);
            me.EventVisitorId = 0;
            return o;
        }
    }
}
