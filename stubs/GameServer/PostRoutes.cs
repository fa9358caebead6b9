// Stands in for the game's server: the post office. A player asks for an item (InsertRequest), others
// see open asks (GetRequestList) and send the item (ExecuteRequest); the asker then gets the delivery
// (CheckRequest) and the sender a thank-you letter with coins (CheckLetter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal sealed class PostRequest
    {
        public int Id, UserId, MstId, SlotId;
        public bool Done;
    }

    internal static class PostRoutes
    {
        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/Post/CheckPost"] = c => CheckList(c, c.Me.Deliveries, c.Me.Letters, 1);
            r["/Post/CheckRequest"] = c => Take(CheckList(c, c.Me.Deliveries, new List<JsonObject>(), 1), c.Me.Deliveries);
            r["/Post/CheckLetter"] = c => Take(CheckList(c, new List<JsonObject>(), c.Me.Letters, 1), c.Me.Letters);
            r["/Post/InsertRequest"] = InsertRequest;
            r["/Post/GetRequestList"] = GetRequestList;
            r["/Post/ExecuteRequest"] = ExecuteRequest;
        }

        // PostManager.CheckList; dailyLimit[n] is what a player with n request slots may still send today.
        static JsonObject CheckList(Call c, List<JsonObject> request, List<JsonObject> letter, int result)
        {
            int sent = c.Me.CountToday("postSent", c.Now);
            return new JsonObject
            {
                ["request"] = Store.List(request, o => o.DeepClone()),
                ["letter"] = Store.List(letter, o => o.DeepClone()),
                ["result"] = result,
                ["dailyLimit"] = Store.List(c.S.Array("postDailyLimit"), n => (JsonNode)Math.Max(0, (int)n - sent)),
            };
        }

        static JsonObject Take(JsonObject answer, List<JsonObject> read)
        {
            read.Clear();
            return answer;
        }

        // PostManager.ReceiveData about a player.
        static JsonObject Receive(Player p, PostRequest q, int coin)
        {
            return new JsonObject
            {
                ["requestId"] = q.Id, ["mstId"] = q.MstId, ["slotId"] = q.SlotId,
                ["diamond"] = 0, ["coin"] = coin,
                ["userId"] = p.Id, ["userName"] = p.Name, ["iconId"] = p.IconId,
            };
        }

        // A new ask replaces my open ask in the same slot.
        static JsonObject InsertRequest(Call c)
        {
            Player me = c.Me;
            int slot = c.Int("slotId");
            c.S.Requests.RemoveAll(q => q.UserId == me.Id && q.SlotId == slot && !q.Done);
            c.S.Requests.Add(new PostRequest { Id = c.S.NextSeq++, UserId = me.Id, MstId = c.Int("mstId"), SlotId = slot });
            return Call.Ok();
        }

        static JsonObject GetRequestList(Call c)
        {
            Player me = c.Me;
            List<JsonObject> open = c.S.Requests.Where(q => !q.Done && q.UserId != me.Id && c.S.ById(q.UserId) != null)
                .Select(q => Receive(c.S.ById(q.UserId), q, 0)).ToList();
            return CheckList(c, open, new List<JsonObject>(), 1);
        }

        // result 1 sent, 0 the ask is gone, 2 today's limit for this slot count is reached.
        static JsonObject ExecuteRequest(Call c)
        {
            Player me = c.Me;
            PostRequest q = c.S.Requests.FirstOrDefault(x => x.Id == c.Int("requestId") && !x.Done && x.UserId != me.Id);
            JsonArray limits = c.S.Array("postDailyLimit");
            int slots = c.Int("slotCount");
            int limit = slots >= 0 && slots < limits.Count ? (int)limits[slots] : 0;
            int result = q == null ? 0 : me.CountToday("postSent", c.Now) >= limit ? 2 : 1;
            if (result == 1)
            {
                Player asker = c.S.ById(q.UserId);
                q.Done = true;
                me.CountToday("postSent", c.Now, 1);
                asker.Deliveries.Add(Receive(me, q, 0));
                me.Letters.Add(Receive(asker, q, c.S.Rule("postRewardCoin", 50)));
            }
            return CheckList(c, new List<JsonObject>(), new List<JsonObject>(), result);
        }
    }
}
