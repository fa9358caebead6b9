// Stands in for the game's server: guilds (clubs): list, search, members, create, join, leave, delete.
// A member's points are their event score; a guild's points are its members' sum.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace LocalServer
{
    internal sealed class Guild
    {
        public int Id, Master, NadeNeeded, Exp;
        public string Name;
        public DateTime Created;
        public readonly List<int> Members = new List<int>();
    }

    internal static class GuildRoutes
    {
        public static void Add(Dictionary<string, Func<Call, JsonObject>> r)
        {
            r["/guild_2/my"] = My;
            r["/guild_2/top"] = c => GuildList(c, c.S.Guilds);
            r["/guild_2/guild"] = c =>
            {
                Guild g = c.S.Guilds.FirstOrDefault(x => x.Id == c.Int("guild_id"));
                return g == null ? c.Refuse("no such guild") : Members(c, g);
            };
            r["/guild_2/pic"] = c => GuildList(c, c.S.Guilds.Where(g => g.Name.IndexOf(c.Str("guild_name").Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
            r["/guild_2/gen"] = Generate;
            r["/guild_2/del"] = Delete;
            r["/guild_2/inj"] = Join;
            r["/guild_2/wtd"] = Leave;
            r["/guild_2/ing"] = c => GuildList(c, c.S.Guilds);
            r["/guild_2/rank"] = c => GuildList(c, c.S.Guilds);
        }

        static int Points(Call c, Guild g) { return g.Members.Select(c.S.ById).Where(p => p != null).Sum(p => p.EventScore); }

        static Guild MyGuild(Call c) { return c.S.Guilds.FirstOrDefault(g => g.Members.Contains(c.Me.Id)); }

        // GuildManager.GuildInfoData; rank is by points among all guilds.
        static JsonObject Info(Call c, Guild g)
        {
            return new JsonObject
            {
                ["id"] = g.Id,
                ["rank"] = 1 + c.S.Guilds.Count(x => Points(c, x) > Points(c, g)),
                ["level"] = 1 + g.Exp / 100,
                ["name"] = g.Name,
                ["point"] = Points(c, g),
                ["exp"] = g.Exp,
                ["master"] = g.Master,
                ["members"] = g.Members.Count,
                ["nadeNeeded"] = g.NadeNeeded,
                ["insertDatetime"] = Store.Time(g.Created),
            };
        }

        // GuildManager.Info.
        static JsonObject GuildList(Call c, IEnumerable<Guild> guilds)
        {
            return new JsonObject { ["guild_list"] = Store.List(guilds.OrderByDescending(g => Points(c, g)).ThenBy(g => g.Id), g => Info(c, g)) };
        }

        // GuildManager.MemberInfo of a guild.
        static JsonObject Members(Call c, Guild g)
        {
            Guild rival = c.S.Guilds.Where(x => x != g).OrderByDescending(x => Points(c, x)).FirstOrDefault();
            return new JsonObject
            {
                ["guild_user_List"] = Store.List(g.Members.Select(c.S.ById).Where(p => p != null), p => new JsonObject
                {
                    ["userId"] = p.Id, ["userName"] = p.Name, ["catId"] = p.IconId, ["bedId"] = 1 + p.Id % 22,
                    ["ikusei"] = p.Level, ["cPoint"] = p.EventScore, ["tPoint"] = p.EventScore,
                }),
                ["guild"] = Info(c, g),
                ["bt_reward"] = 0,
                ["current_point"] = c.Me.EventScore,
                ["rival_name"] = rival == null ? "" : rival.Name,
                ["rival_point"] = rival == null ? 0 : Points(c, rival),
                ["ch_needed"] = c.S.Rule("guildCreateCheese", 10),
                ["co_needed"] = c.S.Rule("guildCreateCoin", 1000),
            };
        }

        // My guild as MemberInfo; without one, no members and the guilds to choose from (read as Info).
        static JsonObject My(Call c)
        {
            Guild mine = MyGuild(c);
            if (mine != null) return Members(c, mine);
            JsonObject o = GuildList(c, c.S.Guilds);
            o["guild_user_List"] = new JsonArray();
            o["ch_needed"] = c.S.Rule("guildCreateCheese", 10);
            o["co_needed"] = c.S.Rule("guildCreateCoin", 1000);
            return o;
        }

        static JsonObject Generate(Call c)
        {
            if (MyGuild(c) != null) return c.Refuse("already in a guild");
            if (c.Str("name").Trim() == "") return c.Refuse("no name");
            Guild g = new Guild { Id = c.S.Guilds.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, Name = c.Str("name").Trim(), Master = c.Me.Id, NadeNeeded = c.Int("nade_needed"), Created = c.Now };
            g.Members.Add(c.Me.Id);
            c.S.Guilds.Add(g);
            return Members(c, g);
        }

        static JsonObject Delete(Call c)
        {
            Guild mine = MyGuild(c);
            if (mine == null || mine.Master != c.Me.Id) return c.Refuse("not a guild master");
            c.S.Guilds.Remove(mine);
            return Call.Ok();
        }

        static JsonObject Join(Call c)
        {
            Guild g = c.S.Guilds.FirstOrDefault(x => x.Id == c.Int("guild_id"));
            if (g == null) return c.Refuse("no such guild");
            if (MyGuild(c) != null) return c.Refuse("already in a guild");
            if (g.Members.Count >= c.S.Rule("guildMaxMembers", 30)) return c.Refuse("guild full");
            g.Members.Add(c.Me.Id);
            return Members(c, g);
        }

        // Leaving hands a master's guild to the next member; the last one out closes it.
        static JsonObject Leave(Call c)
        {
            Guild mine = MyGuild(c);
            if (mine == null) return c.Refuse("not in a guild");
            mine.Members.Remove(c.Me.Id);
            if (mine.Members.Count == 0) c.S.Guilds.Remove(mine);
            else if (mine.Master == c.Me.Id) mine.Master = mine.Members[0];
            return Call.Ok();
        }
    }
}
