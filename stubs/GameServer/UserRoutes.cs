// Stands in for the game's server: the player's own account and session (status save and load, device
// change, login bonus, news, presents, product info, notices, invite codes, logs, prize tables).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal static class UserRoutes
    {
        // Field names that one updateJoinStatus sends as a whole snapshot; a field left out means none.
        static readonly string[] JoinSnapshot = { "cat_state", "building", "maker", "decoration", "interior", "goods", "shop", "order", "sale", "cat_effect", "city_event" };
        static readonly string[] CityItems = { "cityPlant", "cityFood", "cityRecipe", "cityCollection", "cityCollectionRank", "cityFeatherToy", "cityMission", "trainReward" };

        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/user/updateUserStatus"] = UpdateUserStatus;
            r["/user/loadUserStatusJoin"] = LoadUserStatusJoin;
            r["/user/updateJoinStatus"] = UpdateJoinStatus;
            r["/device/loadChangeCode"] = LoadChangeCode;
            r["/device/executeDeviceChange"] = ExecuteDeviceChange;
            r["/user/loadAdStatus"] = c => new JsonObject { ["adList"] = Shaped(c, "adStatus", "id appearanceId percentage state01 state02 state03 state04 state05 state06", "string01 string02") };
            r["/user/loadIncentiveFlgResource"] = LoadIncentive;
            r["/referrer/loadAdReferrerType"] = c => new JsonObject { ["referrerTypeList"] = Shaped(c, "referrerTypes", "referrerType", "") };
            r["/user/loadProductInfo"] = LoadProductInfo;
            r["/Purchase/GetMstProduct"] = GetMstProduct;
            r["/user/checkUtil"] = CheckUtil;
            r["/News/GetNews"] = GetNews;
            r["/News/SetRead"] = c => { c.Me.ReadNews.Add(c.Int("mstId")); return Call.Ok(); };
            r["/user/requestPresentList"] = c => Presents(c, false);
            r["/user/requestPresentHistory"] = c => Presents(c, true);
            r["/user/requestPresentItem"] = RequestPresentItem;
            r["/User/SetIconId"] = c => { c.Me.IconId = c.Int("iconId", 1); return Call.Ok(); };
            r["/User/SetUserIcon"] = SetUserIcon;
            r["/user/submitInviteCode"] = SubmitInviteCode;
            r["/user/loadInviteRewardList"] = c => new JsonObject
            {
                ["invite_num"] = c.Me.InviteCount,
                ["reward_list"] = Shaped(c, "inviteRewards", "id invite_needed_num present_cat_id present_id present_volume", "description description_en"),
            };
            r["/user/loadGaccaList"] = c => new JsonObject { ["gacca_list"] = Shaped(c, "gaccaList", "id gacca_id piece_id piece_weight weight e_cat e_id e_vol rare", "name") };
            r["/user/losdPostingStageList"] = c => new JsonObject { ["stageList"] = Shaped(c, "postingStages", "id user_id play_count star3 star2 star1 good", "user_name stage_data") };
            r["/Version/GetVersion"] = c => new JsonObject { ["versionList"] = Shaped(c, "mstVersions", "id version", "") };
            r["/Version/GetMstData"] = c => new JsonObject
            {
                ["mstDataList"] = Store.List(c.S.Array("mstData").Where(n => (int?)n["category_id"] == c.Int("category_id")), n => Store.Shape(n, "id version need_app_ver", "data")),
            };
            r["/twitter/tweet"] = c => new JsonObject { ["count"] = c.S.ByDevice(c.Str("generate_id")).CountToday("tweet" + c.Str("type"), c.Now, 1) };
            r["/line/sendMessage"] = c => new JsonObject { ["count"] = c.S.ByDevice(c.Str("generate_id")).CountToday("line" + c.Str("type"), c.Now, 1) };
            foreach (string log in new[] { "/history/insertUserLogin", "/history/insertUserAction", "/history/insertUserAction_2", "/history/insertUserItems", "/User/SendCrashLog" })
                r[log] = c => new JsonObject { ["status"] = true };
        }

        static JsonArray Shaped(Call c, string seedList, string ints, string strings)
        {
            return Store.List(c.S.Array(seedList), n => Store.Shape(n, ints, strings));
        }

        // MainManager.UserStatus. A device id the server has no save of is a new player (isFirst 1;
        // a device id is given when none was sent); what was sent is kept for loadUserStatusJoin.
        static JsonObject UpdateUserStatus(Call c)
        {
            Player me = c.S.ByDevice(c.Str("device_id"));
            bool isNew = me.Status.Count == 0;
            if (me.DeviceId == "") me.DeviceId = "device" + me.Id;
            foreach (KeyValuePair<string, string> f in c.Request.Fields)
                if (f.Key != "device_id") me.Status[f.Key] = f.Value;
            if (c.Str("user_name") != "") me.Name = c.Str("user_name");
            if (c.Request.Field("delete_flg") != null) me.DeleteFlg = c.Int("delete_flg");
            return new JsonObject
            {
                ["user_id"] = me.Id,
                ["deviceId"] = me.DeviceId,
                ["user_name"] = me.Name,
                ["user_state01"] = me.Get("user_state01"),
                ["user_state02"] = me.Get("user_state02"),
                ["user_state03"] = me.Get("user_state03"),
                ["user_state04"] = me.Get("user_state04"),
                ["user_state05"] = me.Get("user_state05"),
                ["user_state09"] = 0,
                ["resistered_id"] = me.ResisteredId,
                ["delete_flg"] = me.DeleteFlg,
                ["isFirst"] = isNew ? 1 : 0,
                ["isSpAd"] = 0,
                ["status"] = true,
                ["eof"] = true,
            };
        }

        // MainManager.UserStatusItems, built from what the player's device last saved.
        static JsonObject LoadUserStatusJoin(Call c)
        {
            Player me = c.Me;
            JsonObject city = new JsonObject();
            foreach (string key in CityItems) city[key] = me.Get(key);
            return new JsonObject
            {
                ["status"] = me.Status.Count > 0,
                ["userAchieve"] = me.Get("user_achieve"),
                ["userItems"] = me.Get("user_items"),
                ["userEvent"] = me.Get("user_event"),
                ["userDifficult"] = me.Get("user_difficult"),
                ["userComment"] = me.Get("comment"),
                ["extensionFloor"] = me.Get("extension_floor"),
                ["userCats"] = Store.List(Store.Cats(me), cat => new JsonObject
                {
                    ["name"] = cat.Item1,
                    ["st01"] = cat.Item2[0], ["st02"] = cat.Item2[1], ["st03"] = cat.Item2[2], ["st04"] = cat.Item2[3],
                    ["st05"] = cat.Item2[4], ["st06"] = cat.Item2[5], ["st07"] = cat.Item2[6], ["st08"] = cat.Item2[9],
                    ["no"] = cat.Item2[7],
                    ["useFlag"] = cat.Item2[8],
                }),
                ["building"] = me.Get("building"),
                ["maker"] = me.Get("maker"),
                ["decoration"] = me.Get("decoration"),
                ["interior"] = me.Get("interior"),
                ["goods"] = me.Get("goods"),
                ["post"] = me.Get("post"),
                ["shop"] = me.Get("shop"),
                ["order"] = me.Get("order"),
                ["sale"] = me.Get("sale"),
                ["catEffect"] = me.Get("cat_effect"),
                ["cityItem"] = city,
                ["cityEvent"] = me.Get("city_event"),
                ["eof"] = true,
            };
        }

        static JsonObject UpdateJoinStatus(Call c)
        {
            Player me = c.Me;
            foreach (string key in JoinSnapshot) me.Status.Remove(key);
            foreach (KeyValuePair<string, string> f in c.Request.Fields)
                if (f.Key != "device_id") me.Status[f.Key] = f.Value;
            return new JsonObject { ["status"] = true };
        }

        // DeviceChangeCode.ChangeCode: a code for moving this player's save to another device.
        static JsonObject LoadChangeCode(Call c)
        {
            Player me = c.Me;
            me.ChangeCode = c.S.Random.Next(10000000, 100000000).ToString();
            me.ChangeCodeExpiry = c.Now.AddDays(c.S.Rule("changeCodeDays", 7));
            return new JsonObject
            {
                ["newDeviceChangeCode"] = me.ChangeCode,
                ["expirationDatetime"] = me.ChangeCodeExpiry.ToString("yyyy/MM/dd HH:mm"),
                ["eof"] = true,
            };
        }

        // DeviceChangeCode.IsComplete. invitation_code is the old player's resistered_id; on success the
        // sending device takes over that player (errorCode 1: no such player, 2: wrong code, 3: expired).
        static JsonObject ExecuteDeviceChange(Call c)
        {
            string device = c.Str("device_id");
            Player old = c.S.Players.FirstOrDefault(p => !p.Seeded && p.ResisteredId == c.Str("invitation_code"));
            int error = old == null ? 1 : old.ChangeCode == null || old.ChangeCode != c.Str("change_code") ? 2 : old.ChangeCodeExpiry < c.Now ? 3 : 0;
            if (error == 0 && old.DeviceId != device)
            {
                c.S.Players.RemoveAll(p => !p.Seeded && p.DeviceId == device);
                old.DeviceId = device;
                old.ChangeCode = null;
            }
            return new JsonObject { ["isComplete"] = error == 0, ["errorCode"] = error, ["eof"] = true };
        }

        // MainManager.IncentiveFlag: the seed notices of the disp_type asked for.
        static JsonObject LoadIncentive(Call c)
        {
            int dispType = c.Int("disp_type", -1);
            return new JsonObject
            {
                ["incentive_list"] = Store.List(c.S.Array("incentives").Where(n => Store.Int(n, "dispType") == dispType),
                    n => Store.Shape(n, "id activeFlg dispType intervalType intervalVolume stateCode textCode isOneTimeOnly incentiveType incentiveVolume",
                        "startDatetime endDatetime title message textOk textNg imageName url")),
            };
        }

        const string ProductInts = "id volume priceJp deleteFlg categoryId";
        const string ProductStrings = "productId name spriteName price descriptionJp description";

        // DiamondShop.ProductInfo: prices and feature flags (othersList ids 101-157) from the seed.
        static JsonObject LoadProductInfo(Call c)
        {
            JsonObject seed = c.S.Seed["productInfo"] as JsonObject ?? new JsonObject();
            JsonObject answer = new JsonObject();
            foreach (string list in new[] { "productList", "othersList", "coinList" })
                answer[list] = Store.List(seed[list] is JsonArray a ? a : new JsonArray(), n => Store.Shape(n, ProductInts, ProductStrings));
            return answer;
        }

        // DiamondShop.MstProductJson (the purchase server's GetMstProduct).
        static JsonObject GetMstProduct(Call c)
        {
            string start = Store.Time(c.Now.Date.AddDays(-1)), end = Store.Time(c.Now.Date.AddYears(1));
            return new JsonObject
            {
                ["nowTime"] = Store.Time(c.Now),
                ["mstProduct"] = Store.List(c.S.Array("mstProduct"), n =>
                {
                    JsonObject o = Store.Shape(n, "id productType weekday needVer volume priceJp deleteFlg", "productId name spriteName price descriptionJp description");
                    foreach (string d in new[] { "dayStart", "start" }) o[d] = start;
                    foreach (string d in new[] { "dayEnd", "end" }) o[d] = end;
                    return o;
                }),
            };
        }

        // LoginBonus.LoginBonusFlag: the first call of a day gives the bonus (bonus_flg 1), continued
        // when yesterday had one; each seed event bonus counts the bonus days.
        static JsonObject CheckUtil(Call c)
        {
            Player me = c.Me;
            bool bonus = me.LastBonusDay != c.Now.Date;
            bool continued = me.LastBonusDay == c.Now.Date.AddDays(-1) || !bonus;
            if (bonus)
            {
                me.LastBonusDay = c.Now.Date;
                me.BonusDays++;
            }
            return new JsonObject
            {
                ["bonus_flg"] = bonus ? 1 : 0,
                ["is_renzoku"] = continued ? 1 : 0,
                ["eof"] = true,
                ["event_bonus"] = Store.List(c.S.Array("loginBonusEvents"), n =>
                {
                    JsonObject o = Store.Shape(n, "id need_ver", "reward_info title_jp title_en");
                    o["count"] = Math.Min(me.BonusDays, ((string)o["reward_info"]).Split(',', StringSplitOptions.RemoveEmptyEntries).Length);
                    return o;
                }),
                ["roulette_haba_type"] = 1,
            };
        }

        static JsonObject GetNews(Call c)
        {
            return new JsonObject
            {
                ["news"] = Store.List(c.S.Array("news").Where(n => Store.Int(n, "active", 1) == 1), n =>
                {
                    JsonObject o = Store.Shape(n, "id sort imageId updateVer", "titleJp titleEn textJp textEn");
                    o["active"] = 1;
                    o["isRead"] = c.Me.ReadNews.Contains((int)o["id"]) ? 1 : 0;
                    return o;
                }),
            };
        }

        // GiftWinodw.Data: the seed presents, each once per player; history lists the claimed ones.
        static JsonObject Presents(Call c, bool history)
        {
            Player me = c.Me;
            return new JsonObject
            {
                ["present_list"] = Store.List(c.S.Array("presents").Where(n => me.ClaimedPresents.ContainsKey((int)n["id"]) == history), n =>
                {
                    JsonObject o = Store.Shape(n, "id senderId presentType elementId elementVolume", "userMessage");
                    int id = (int)o["id"];
                    o["userId"] = me.Id;
                    o["isPending"] = 0;
                    o["insertDatetime"] = c.S.Started.ToString("yyyy/MM/dd HH:mm");
                    o["presentGetTime"] = history ? me.ClaimedPresents[id].ToString("yyyy/MM/dd HH:mm") : "";
                    return o;
                }),
            };
        }

        static JsonObject RequestPresentItem(Call c)
        {
            int id = c.Int("present_id");
            if (!c.S.Array("presents").Any(n => Store.Int(n, "id") == id)) return c.Refuse("no such present");
            if (c.Me.ClaimedPresents.ContainsKey(id)) return c.Refuse("already received");
            c.Me.ClaimedPresents[id] = c.Now;
            return Call.Ok();
        }

        static JsonObject SetUserIcon(Call c)
        {
            Player me = c.Me;
            me.IconId = c.Int("iconId", 1);
            me.IconSize = c.Int("size");
            me.IconEffect = c.Int("effect");
            return Call.Ok();
        }

        // InviteManager.ErrorCode: 1 no such code, 2 own code, 3 already entered one, 4 that player
        // entered mine; 0 accepted (the code's owner counts one more invite).
        static JsonObject SubmitInviteCode(Call c)
        {
            Player me = c.Me;
            Player owner = c.S.Players.FirstOrDefault(p => p.ResisteredId == c.Str("invite_code").Trim());
            int error = owner == null ? 1 : owner == me ? 2 : me.InvitedBy != 0 ? 3 : owner.InvitedBy == me.Id ? 4 : 0;
            if (error == 0)
            {
                me.InvitedBy = owner.Id;
                owner.InviteCount++;
            }
            return new JsonObject { ["error_code"] = error };
        }
    }
}
