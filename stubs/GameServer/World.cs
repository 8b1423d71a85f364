// Stands in for the game server: the users and guilds it keeps beside the one that logs in, so that one user's call
// (a friend request, a guild join request) reaches another user's document. Users by name, guilds by account.
using System.Collections.Generic;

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
    }
}
