// Stands in for the game server: the users and guilds it keeps beside the one that logs in, so that one user's call
// (a friend request, a guild join request) reaches another user's document. Users by name, guilds by account.
using System;
using System.Collections.Generic;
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
            public long MemberVersion = 1;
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
    }
}
