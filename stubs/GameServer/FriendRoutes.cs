// Stands in for the game's server: friends and friend points, visits to other rooms (strokes, votes,
// visitors), stamps and the stamp, friend and cat-effect shops, and the visiting cat of an order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal static class FriendRoutes
    {
        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/Friend/OpenFriend2"] = OpenFriend;
            r["/Friend/GetFriendList"] = c => Store.FriendInfoJson(c.Me.FriendPoint, c.S.Rule("friendLimit", 30), 0,
                Store.List(c.Me.Friends.Select(c.S.ById).Where(p => p != null), p => c.S.FriendInfo(c.Me, p)));
            r["/Friend/GetRecommendedFriend"] = c => Store.FriendInfoJson(c.Me.FriendPoint, 0, 0,
                Store.List(c.S.Others(c.Me).Where(p => !c.Me.Friends.Contains(p.Id)).Take(6), p => c.S.FriendInfo(c.Me, p)));
            r["/Friend/SearchFriend2"] = SearchFriend;
            r["/Friend/AddFriend2"] = AddFriend;
            r["/Friend/LoadMstFriendShop"] = c => FriendShop(c, Store.FriendInfoJson(c.Me.FriendPoint, c.Me.FriendPoint, NewestFriendShopId(c)));
            r["/Friend/BuyFriendShop"] = BuyFriendShop;
            r["/Friend/CheckVisitedUser2"] = CheckVisitedUser;
            r["/Friend/GetVisitedHistory"] = c => Store.FriendInfoJson(c.Me.FriendPoint, 0, 0,
                Store.List(c.Me.Visitors.AsEnumerable().Reverse().Select(v => v.UserId).Distinct().Take(20).Select(c.S.ById).Where(p => p != null), p => c.S.FriendInfo(c.Me, p)));
            r["/Friend/GetVoteData"] = c => new JsonObject
            {
                ["voteFloor"] = Store.List(c.Me.Votes.OrderBy(v => v.Key), v => new JsonObject { ["floorId"] = v.Key, ["voteCount"] = v.Value }),
            };
            r["/Friend/ResetVoteFloor"] = c => { c.Me.Votes.Clear(); return Call.Ok(); };
            r["/Friend/GetStampData2"] = GetStampData;
            r["/Friend/GetCityData2"] = GetCityData;
            r["/Friend/VisitFriend2"] = VisitFriend;
            r["/Friend/StrokeAnimal2"] = StrokeAnimal;
            r["/Friend/VoteFloor2"] = VoteFloor;
            r["/Friend/GetStampShop"] = c => StampShop(c, 1);
            r["/Friend/BuyStampShop"] = BuyStampShop;
            r["/Friend/SendStamp3"] = SendStamp;
            r["/Friend/GetCatEffect"] = GetCatEffect;
            r["/Friend/BuyCatEffect"] = BuyCatEffect;
            r["/Friend/GetVisitor"] = GetVisitor;
            r["/Friend/FinishVisitor"] = c => Call.Ok();
            r["/Friend/GetParadiseReward"] = c => { c.Me.TakeDaily("paradiseReward" + c.Str("pointId"), c.Now); return Call.Ok(); };
            r["/friend/loadOuchiUserList"] = c => new JsonObject
            {
                ["userList"] = Store.List(c.S.Others(c.Me).Where(p => Store.Cats(p).Count > 0).Take(6), p => new JsonObject
                {
                    ["userId"] = p.Id,
                    ["userName"] = p.Name,
                    ["catId"] = p.IconId,
                    ["bedId"] = 1 + p.Id % 22,
                }),
            };
            r["/friend/loadUserOuchiInfo"] = LoadUserOuchiInfo;
        }

        static Player Target(Call c, string field = "friendId")
        {
            Player p = c.S.ById(c.Int(field));
            return p != null && p != c.Me ? p : null;
        }

        // FriendInfoJson: points, whether someone visited, and (getStamp=1) the points stamps earned since.
        static JsonObject OpenFriend(Call c)
        {
            Player me = c.Me;
            JsonObject o = Store.FriendInfoJson(me.FriendPoint);
            o["visitedFlag"] = me.Visitors.Any(v => !v.Checked) ? 1 : 0;
            o["lastShopId"] = NewestFriendShopId(c);
            if (c.Int("getStamp") == 1 && me.PendingStampReward > 0)
            {
                o["receiveReward"] = me.PendingStampReward;
                me.FriendPoint += me.PendingStampReward;
                me.PendingStampReward = 0;
                o["friendPoint"] = me.FriendPoint;
            }
            return o;
        }

        static JsonObject SearchFriend(Call c)
        {
            string name = c.Str("friendName").Trim();
            return Store.FriendInfoJson(c.Me.FriendPoint, 0, 0, Store.List(c.S.Others(c.Me).Where(p =>
                name != "" && (p.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 || p.ResisteredId == name)), p => c.S.FriendInfo(c.Me, p)));
        }

        // addFlag 1 adds (int1 1, or 0 when the list is full), addFlag 0 removes.
        static JsonObject AddFriend(Call c)
        {
            Player me = c.Me, other = Target(c);
            if (other == null) return c.Refuse("no such player");
            int result = 1;
            if (c.Str("addFlag") == "0") me.Friends.Remove(other.Id);
            else if (!me.Friends.Contains(other.Id))
            {
                if (me.Friends.Count >= c.S.Rule("friendLimit", 30)) result = 0;
                else me.Friends.Add(other.Id);
            }
            return Store.FriendInfoJson(me.FriendPoint, result);
        }

        static int NewestFriendShopId(Call c) { return c.S.Array("friendShop").Select(n => Store.Int(n, "id")).DefaultIfEmpty(0).Max(); }

        // FriendManager.FriendShopJson added to an answer: the shop with today's remaining counts.
        static JsonObject FriendShop(Call c, JsonObject answer)
        {
            Player me = c.Me;
            answer["versionList"] = new JsonArray();
            answer["friendShop"] = Store.List(c.S.Array("friendShop"), n =>
            {
                JsonObject o = Store.Shape(n, "id category itemId buyPrice volume dayLimitMax needVer", "");
                int max = (int)o["dayLimitMax"];
                o["dayLimit"] = max <= 0 ? -1 : Math.Max(0, max - me.CountToday("friendShop" + o["id"], c.Now));
                return o;
            });
            return answer;
        }

        // Read by the game both as FriendInfoJson (int1 points left, int2 1 bought, 0 too few points,
        // 2 not sold: gone or sold out for today) and as FriendShopJson (the shop again).
        static JsonObject BuyFriendShop(Call c)
        {
            Player me = c.Me;
            JsonNode item = c.S.Array("friendShop").FirstOrDefault(n => Store.Int(n, "id") == c.Int("mstShopId"));
            int result;
            if (item == null) result = 2;
            else if (Store.Int(item, "dayLimitMax") > 0 && me.CountToday("friendShop" + Store.Int(item, "id"), c.Now) >= Store.Int(item, "dayLimitMax")) result = 2;
            else if (me.FriendPoint < Store.Int(item, "buyPrice")) result = 0;
            else
            {
                me.FriendPoint -= Store.Int(item, "buyPrice");
                me.CountToday("friendShop" + Store.Int(item, "id"), c.Now, 1);
                result = 1;
            }
            return FriendShop(c, Store.FriendInfoJson(me.FriendPoint, me.FriendPoint, result));
        }

        // Letters: who visited since the last look, and the points their strokes gave (int2), now added.
        static JsonObject CheckVisitedUser(Call c)
        {
            Player me = c.Me;
            List<Visit> news = me.Visitors.Where(v => !v.Checked).ToList();
            news.ForEach(v => v.Checked = true);
            int added = me.PendingVisitPoints;
            me.FriendPoint += added;
            me.PendingVisitPoints = 0;
            return Store.FriendInfoJson(me.FriendPoint, me.FriendPoint, added,
                Store.List(news.Select(v => v.UserId).Distinct().Select(c.S.ById).Where(p => p != null), p => c.S.FriendInfo(c.Me, p)));
        }

        // FriendManager.StampDataJo: the stamps others sent me, newest first.
        static JsonObject GetStampData(Call c)
        {
            Player me = c.Me;
            bool replyReward = me.CountToday("replyReward", c.Now) < c.S.Rule("replyRewardsPerDay", 3);
            JsonArray list = new JsonArray();
            foreach (Stamp s in me.StampInbox.AsEnumerable().Reverse())
            {
                Player sender = c.S.ById(s.SenderId);
                if (sender == null) continue;
                JsonObject o = c.S.FriendInfo(me, sender);
                o["id"] = s.Id;
                o["sendUserId"] = sender.Id;
                o["otherOS"] = 0;
                o["stampId"] = s.StampId;
                o["checkReceive"] = s.Checked ? 1 : 0;
                o["insertDatetime"] = Store.Time(s.Time);
                o["needVer"] = 0;
                o["reply"] = s.Replied ? -1 : replyReward ? c.S.Rule("sendStampReward", 3) : 0;
                list.Add(o);
                s.Checked = true;
            }
            return new JsonObject { ["stampData"] = list, ["now"] = Store.Time(c.Now) };
        }

        static JsonArray Furniture(Player p, string key)
        {
            return Store.List(Store.Items(p, key).Where(f => f[2] == 0), f => new JsonObject
            {
                ["itemId"] = f[0], ["identityNo"] = f[1], ["x"] = f[3], ["y"] = f[4], ["r"] = f[5],
                ["maxTime"] = f[6], ["nowTime"] = f[7], ["state09"] = f[8], ["state10"] = f[9],
            });
        }

        // PostManager.CityData: another player's placed furniture and cats, and what I may still do
        // there today (strokes, a vote, a stamp: -1 when done).
        static JsonObject GetCityData(Call c)
        {
            Player me = c.Me, other = Target(c, "userId");
            if (other == null) return c.Refuse("no such player");
            return new JsonObject
            {
                ["building"] = Furniture(other, "building"),
                ["decoration"] = Furniture(other, "decoration"),
                ["interior"] = Furniture(other, "interior"),
                ["maker"] = Furniture(other, "maker"),
                ["goods"] = Furniture(other, "goods"),
                ["catEffect"] = Furniture(other, "cat_effect"),
                ["catExtra"] = Store.List(Store.Cats(other).Where(cat => cat.Item2[8] >= 0), cat => new JsonObject
                {
                    ["catNo"] = cat.Item2[7], ["name"] = cat.Item1,
                    ["status01"] = cat.Item2[0], ["status02"] = cat.Item2[1], ["status03"] = cat.Item2[2], ["status04"] = cat.Item2[3],
                    ["status05"] = cat.Item2[4], ["status06"] = cat.Item2[5], ["status07"] = cat.Item2[6], ["status08"] = cat.Item2[9],
                }),
                ["extension"] = other.Get("extension_floor").Split(new[] { ',', '_', '&' }, StringSplitOptions.RemoveEmptyEntries).Length,
                ["userName"] = other.Name,
                ["userComment"] = other.Get("comment"),
                ["extensionFloor"] = other.Get("extension_floor"),
                ["isFriend"] = me.Friends.Contains(other.Id) ? 1 : 0,
                ["strokeMax"] = me.DoneToday("stroke" + other.Id, c.Now) ? 0 : c.S.Rule("strokeMax", 3),
                ["voteRewardNum"] = me.DoneToday("vote" + other.Id, c.Now) ? -1 : c.S.Rule("voteReward", 5),
                ["result"] = 1,
                ["sendStampRewardNum"] = me.DoneToday("stamp" + other.Id, c.Now) ? -1 : c.S.Rule("sendStampReward", 3),
            };
        }

        static JsonObject VisitFriend(Call c)
        {
            Player other = Target(c);
            if (other == null) return c.Refuse("no such player");
            other.Visitors.Add(new Visit { UserId = c.Me.Id, Time = c.Now });
            return Call.Ok();
        }

        // Strokes give the visited player points (up to strokeMax once a day), read with their letters.
        static JsonObject StrokeAnimal(Call c)
        {
            Player other = Target(c);
            if (other == null) return c.Refuse("no such player");
            if (c.Me.TakeDaily("stroke" + other.Id, c.Now))
                other.PendingVisitPoints += Math.Min(Math.Max(c.Int("strokeCount"), 0), c.S.Rule("strokeMax", 3));
            return Call.Ok();
        }

        // A vote counts for the floor; the first vote of the day for that player gives me points.
        static JsonObject VoteFloor(Call c)
        {
            Player other = Target(c);
            if (other == null) return c.Refuse("no such player");
            int floor = c.Int("floorId");
            other.Votes[floor] = (other.Votes.TryGetValue(floor, out int n) ? n : 0) + 1;
            if (c.Me.TakeDaily("vote" + other.Id, c.Now)) c.Me.FriendPoint += c.S.Rule("voteReward", 5);
            return Call.Ok();
        }

        // StampShopWindow.StampShopJson; resultId 1, or 2 for a refused purchase.
        static JsonObject StampShop(Call c, int resultId)
        {
            Player me = c.Me;
            return new JsonObject
            {
                ["stampList"] = Store.List(c.S.Array("stamps"), n => Store.Shape(n, "id category type isDefault animation sound needVer", "name")),
                ["buyStampList"] = Store.List(me.OwnedStamps, id => (JsonNode)id),
                ["stampShopList"] = Store.List(c.S.Array("stampShop"), n =>
                {
                    JsonObject o = Store.Shape(n, "id category type moneyType money needVer", "name stampId");
                    o["isBuy"] = me.BoughtStampShop.Contains((int)o["id"]) ? 1 : 0;
                    return o;
                }),
                ["friendCoin"] = me.FriendPoint,
                ["resultId"] = resultId,
                ["versionList"] = new JsonArray(),
            };
        }

        // moneyType 0 coins and 1 diamonds are the game's to take; 2 is paid in friend points here.
        static JsonObject BuyStampShop(Call c)
        {
            Player me = c.Me;
            JsonNode item = c.S.Array("stampShop").FirstOrDefault(n => Store.Int(n, "id") == c.Int("mstShopId"));
            if (item == null || me.BoughtStampShop.Contains(Store.Int(item, "id"))) return StampShop(c, 2);
            if (Store.Int(item, "moneyType") == 2)
            {
                if (me.FriendPoint < Store.Int(item, "money")) return StampShop(c, 2);
                me.FriendPoint -= Store.Int(item, "money");
            }
            me.BoughtStampShop.Add(Store.Int(item, "id"));
            foreach (string id in ((string)item["stampId"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                if (int.TryParse(id, out int stamp) && !me.OwnedStamps.Contains(stamp)) me.OwnedStamps.Add(stamp);
            return StampShop(c, 1);
        }

        // The stamp goes to the other player's list. Answer (FriendInfoJson): friendPoint = points this
        // send earned, receiveReward = my points now, visitedFlag 1 while replies still earn points today.
        static JsonObject SendStamp(Call c)
        {
            Player me = c.Me, other = Target(c);
            if (other == null) return c.Refuse("no such player");
            other.StampInbox.Add(new Stamp { Id = c.S.NextSeq++, SenderId = me.Id, StampId = c.Int("stampId"), Time = c.Now });
            other.PendingStampReward += c.S.Rule("stampReceiveReward", 1);
            int reward = 0;
            if (me.TakeDaily("stamp" + other.Id, c.Now)) reward += c.S.Rule("sendStampReward", 3);
            Stamp replied = me.StampInbox.LastOrDefault(s => s.SenderId == other.Id && !s.Replied);
            if (replied != null)
            {
                replied.Replied = true;
                if (me.CountToday("replyReward", c.Now) < c.S.Rule("replyRewardsPerDay", 3))
                {
                    me.CountToday("replyReward", c.Now, 1);
                    reward += c.S.Rule("sendStampReward", 3);
                }
            }
            me.FriendPoint += reward;
            JsonObject o = Store.FriendInfoJson(reward);
            o["receiveReward"] = me.FriendPoint;
            o["visitedFlag"] = me.CountToday("replyReward", c.Now) < c.S.Rule("replyRewardsPerDay", 3) ? 1 : 0;
            return o;
        }

        static JsonObject GetCatEffect(Call c)
        {
            return new JsonObject
            {
                ["catEffectList"] = Store.List(c.S.Array("catEffectShop"), n => Store.Shape(n, "id mstId moneyType money needVer", "")),
                ["friendPoint"] = c.Me.FriendPoint,
                ["buyMax"] = c.S.Rule("catEffectBuyMax", 5),
                ["versionList"] = new JsonArray(),
            };
        }

        // FriendInfoJson: receiveReward 2 refuses (too few friend points, or buyMax reached), else 1.
        static JsonObject BuyCatEffect(Call c)
        {
            Player me = c.Me;
            JsonNode item = c.S.Array("catEffectShop").FirstOrDefault(n => Store.Int(n, "id") == c.Int("mstShopId"));
            int id = Store.Int(item, "id");
            int owned = me.CatEffects.TryGetValue(id, out int n) ? n : 0;
            bool ok = item != null && owned < c.S.Rule("catEffectBuyMax", 5)
                && (Store.Int(item, "moneyType") != 2 || me.FriendPoint >= Store.Int(item, "money"));
            if (ok)
            {
                if (Store.Int(item, "moneyType") == 2) me.FriendPoint -= Store.Int(item, "money");
                me.CatEffects[id] = owned + 1;
            }
            JsonObject o = Store.FriendInfoJson(me.FriendPoint);
            o["receiveReward"] = ok ? 1 : 2;
            return o;
        }

        // A visiting cat's owner for an order: the other players in turn.
        static JsonObject GetVisitor(Call c)
        {
            List<Player> others = c.S.Others(c.Me).ToList();
            if (others.Count == 0) return Store.FriendInfoJson(c.Me.FriendPoint);
            int turn = c.Me.CountToday("visitor", c.Now, 1);
            return Store.FriendInfoJson(c.Me.FriendPoint, 0, 0, new JsonArray(c.S.FriendInfo(c.Me, others[(turn - 1) % others.Count])));
        }

        // VisitManager.UserOuchiInfo: the cats in that player's room.
        static JsonObject LoadUserOuchiInfo(Call c)
        {
            Player other = Target(c, "ouchi_user_id");
            if (other == null) return c.Refuse("no such player");
            return new JsonObject
            {
                ["cats"] = Store.List(Store.Cats(other).Where(cat => cat.Item2[8] >= 0), cat => new JsonObject { ["id"] = cat.Item2[7], ["s"] = cat.Item2[3] }),
            };
        }
    }
}
