// Stands in for the game server: the users and guilds it keeps beside the one that logs in, so that one user's call
// (a friend request, a guild join request) reaches another user's document. Users by name, guilds by account.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace GameServer
{
    public class World
    {
        public class Guild
        {
            public string Account;
            public string Name;
            public UserState Leader;
            public readonly List<UserState> Members = new List<UserState>();
            public readonly List<UserState> Requests = new List<UserState>();
            public readonly Dictionary<UserState, string> Comments = new Dictionary<UserState, string>(); // the requests' introductions
            public long MemberVersion = 1;
            // Guild.Create/SetOption's options (GuildAccountRow's emblem, region, open, minLevel, maxLevel, notice) and the
            // members' ranks but Member (GuildRank's names); the leader's rank is Leader.
            public string Emblem = "", Region = "", Notice = "";
            public bool Open = true;
            public int? MinLevel, MaxLevel;
            public readonly Dictionary<UserState, string> Ranks = new Dictionary<UserState, string>();

            public string Rank(UserState member)
            {
                string rank;
                return member == Leader ? "Leader" : Ranks.TryGetValue(member, out rank) ? rank : "Member";
            }

            // the guild's level and exp (GuildLevelAndExpRow), which the test menu sets (Testing.EnforceSetGuildLevelAndExp, AddGuildExp)
            public int Level = 1, Exp;
        }

        public readonly Dictionary<string, UserState> Users = new Dictionary<string, UserState>();
        public readonly Dictionary<string, Guild> Guilds = new Dictionary<string, Guild>();

        // A guild with its leader as its one member.
        public void AddGuild(string account, string name, UserState leader)
        {
            var guild = new Guild { Account = account, Name = name, Leader = leader };
            guild.Members.Add(leader);
            Guilds[account] = guild;
            leader.SetGuild(account, true);
        }

        // Guild chat (GuildChat.*): each guild's chat items by guild account, in order (ChatItem JSON: Index, Type and the
        // type's fields as 002's ChatItem* classes read them); how many copies a request of a card may get, by card name
        // (what the guild level data's CardRequestList gives for its rarity; a card not set can't be requested); the
        // routers of this world's users (each adds itself), which get the chat notifications of their user's guild.
        public readonly Dictionary<string, List<JObject>> Chats = new Dictionary<string, List<JObject>>();
        public readonly Dictionary<string, int> CardRequestSizes = new Dictionary<string, int>();
        public readonly List<Router> Routers = new List<Router>();

        public List<JObject> Chat(Guild guild)
        {
            List<JObject> chat;
            if (!Chats.TryGetValue(guild.Account, out chat))
            {
                chat = Chats[guild.Account] = new List<JObject>();
            }
            return chat;
        }

        // A new chat item of the guild, its Index the next one (from 1); the members told as NotifyChat says.
        public void AddChatItem(Guild guild, string type, JObject item, UserState from)
        {
            List<JObject> chat = Chat(guild);
            item["Index"] = chat.Count + 1;
            item["Type"] = type;
            chat.Add(item);
            NotifyChat(guild, chat.Count, false, from);
        }

        // Pushes InboxType.Chat (5), [ChatNotification] (ChatIndex; Update: an item changed, not a new one), to the routers
        // of the guild's members but from (whose call made it and who gets the items in its answer).
        public void NotifyChat(Guild guild, long chatIndex, bool update, UserState from)
        {
            string msg = new JArray { new JObject { ["ChatIndex"] = chatIndex, ["Update"] = update } }.ToString(Formatting.None);
            foreach (Router router in Routers.ToArray())
            {
                if (router.User != from && guild.Members.Contains(router.User))
                {
                    router.PushInbox(5, msg);
                }
            }
        }

        // The ranking arena (RankingArena.*): the season (PVPSeason: seasonKey "rankingPVP:<n>", phase as SeasonPhase's
        // name, start and end in unix seconds; none until set) and each tier's season reward, as a parcel keeps it.
        public string RankingSeasonKey;
        public string RankingSeasonPhase;
        public long RankingSeasonStart;
        public long RankingSeasonEnd;
        public readonly Dictionary<string, List<string[]>> RankingSeasonRewards = new Dictionary<string, List<string[]>>();

        public void SetRankingSeason(int season, string phase, long start, long end)
        {
            RankingSeasonKey = "rankingPVP:" + season;
            RankingSeasonPhase = phase;
            RankingSeasonStart = start;
            RankingSeasonEnd = end;
        }

        public bool IsInRankingSeason()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return RankingSeasonKey != null && RankingSeasonPhase == "Running" && RankingSeasonStart <= now && now < RankingSeasonEnd;
        }

        // The users holding a record of the ranking (SeasonRecordRow's key), the best tierScore first.
        public List<UserState> Ranking(string rankingName)
        {
            return Users.Values.Where(u => u.SeasonRecord(rankingName) != null)
                .OrderByDescending(u => (int)u.SeasonRecord(rankingName).Fields[8]).ThenBy(u => u.UserId).ToList();
        }

        // How many guilds Guild.Create made: the next one's account is "guild_<user id>_<count>".
        public int GuildsCreated;

        // Friend duels (FriendPVP.*): each inviter's open invitation (the invited user and the inviter's deck index), and the
        // duel the server's rules set up for the next room (Duel.Serialize JSON: the stand-in does not run the duel rules,
        // whoever makes the world sets it). A user is online while a router of theirs has a session logged in.
        public readonly Dictionary<UserState, KeyValuePair<UserState, int>> DuelInvitations = new Dictionary<UserState, KeyValuePair<UserState, int>>();
        public string PvpDuel;

        public bool IsOnline(UserState user)
        {
            return Routers.Exists(r => r.User == user && r.IsLoggedIn);
        }

        // Pushes an inbox message (type as 002's InboxType number) to the user's routers.
        public void PushInbox(UserState user, int type, JArray msg)
        {
            foreach (Router router in Routers.ToArray())
            {
                if (router.User == user)
                {
                    router.PushInbox(type, msg.ToString(Formatting.None));
                }
            }
        }

        // Instant PvP (InstantPVP.*) and the ranked and lab queues: by queue (the room's duelType) the user waiting for a
        // match with its PVPUserInfo, and the matches found, each pair with its players and who of them confirmed.
        public readonly Dictionary<string, KeyValuePair<UserState, JObject>> Waiting = new Dictionary<string, KeyValuePair<UserState, JObject>>();
        public readonly List<InstantMatch> InstantMatches = new List<InstantMatch>();

        public class InstantMatch
        {
            public string DuelType;
            public UserState[] Users;
            public JObject[] Players;
            public readonly bool[] Confirmed = new bool[2];
        }

        // The exp a guild level needs to reach the next, as the game's guild level data gives it (Testing.AddGuildExp).
        public readonly Dictionary<int, int> GuildRequiredExps = new Dictionary<int, int>();
    }
}
