using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Protocol;
using ClientMV.UI.Guild;
using EvtaRel;
using GameServer;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The guild screen (GuildSceneModule) through GuildModule: creating a guild (the create popup's GuildMessage.CreateGuild),
	// the guild search, the member grade popup's kick (GuildMessage.KickMember) and the etc popup's leave (GuildMessage.LeaveGuild).
	// Users of one world on the game-server stand-in, each logging in in turn.
	[Collection("Engine")]
	public class GuildTest
	{
		private readonly World world = new World();

		private static void LoggedIn(UserState user, Action<Connected, GuildModule, ServerDataModule> job)
		{
			var data = new ServerDataModule();
			var guild = new GuildModule();
			using (var net = new Connected(user, data, guild))
			{
				net.PumpUntil(() => data.User != null);
				job(net, guild, data);
			}
		}

		private static string Create(Connected net, GuildModule guild, ServerDataModule data, string name)
		{
			var option = new GuildOptionData { EmblemName = "Emblem01", Location = "ALL", OpenType = OpenType.Public, MaxLimitLevel = 50 };
			string failed = null;
			bool created = false;
			guild.Create(data.UserId.ToString(), name, option, caches => created = true, reason => failed = reason);
			net.PumpUntil(() => created || failed != null);
			return failed;
		}

		private UserState Creator(long id, string name)
		{
			var user = new UserState(id, name, 15, world);
			user.SetMoney("Gold", 6000, 0);
			return user;
		}

		[Fact]
		public void ACreatedGuildIsLedByItsCreatorAndFoundBySearch()
		{
			LoggedIn(Creator(1, "alice"), (net, guild, data) =>
			{
				Assert.Null(Create(net, guild, data, "Knights"));
				Assert.True(guild.IsInGuild);
				Assert.Equal(guild.Info.account, guild.CurrentGuildAccount);
				Assert.Equal(1, guild.Info.masterUserId);
				Assert.Equal(GuildRank.Leader, Assert.Single(guild.Users).rank);
				Assert.Equal(1000, data.User.Money.ReadByKey(MoneyType.Gold).free); // GuildCreationCost 5000

				List<MemberStatus> status = null;
				guild.GetMemberStatusListAsync(ret => status = ret, Assert.Fail);
				net.PumpUntil(() => status != null);
				Assert.True(Assert.Single(status).isOnline);

				List<GuildResponse> found = null;
				guild.Search("knig", (ret, caches) => found = ret.ToList(), Assert.Fail);
				net.PumpUntil(() => found != null);
				Assert.Equal("Knights", Assert.Single(found).info.name);
			});
		}

		[Fact]
		public void AGuildNameTakenIsRefused()
		{
			world.AddGuild("guild_1", "Knights", new UserState(1, "alice", 15, world));
			LoggedIn(Creator(2, "bob"), (net, guild, data) =>
			{
				Assert.StartsWith("DUPLICATE_NAME", Create(net, guild, data, "KNIGHTS"));
				Assert.False(guild.IsInGuild);
				Assert.Equal(6000, data.User.Money.ReadByKey(MoneyType.Gold).free);
			});
		}

		// alice leads guild_1 with bob and carol as members
		private UserState[] Members()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var members = new[] { alice, new UserState(2, "bob", 15, world), new UserState(3, "carol", 15, world) };
			foreach (UserState member in members.Skip(1))
			{
				member.RequestJoinGuild("guild_1");
				alice.AcceptJoinGuild((string)member.Document.Find(UserState.AccountTypeId, "").Fields[2]);
			}
			return members;
		}

		[Fact]
		public void TheLeaderKicksAMemberAndAMemberMayNot()
		{
			UserState[] users = Members();
			LoggedIn(users[1], (net, guild, data) =>
			{
				string refused = null;
				guild.Kick("carol", caches => Assert.Fail("kicked"), reason => refused = reason);
				net.PumpUntil(() => refused != null);
				Assert.Equal("PERMISSION_DENIED", refused);
			});
			LoggedIn(users[0], (net, guild, data) =>
			{
				bool kicked = false;
				guild.Kick("bob", caches => kicked = true, Assert.Fail);
				net.PumpUntil(() => kicked);
				Assert.Equal(new long[] { 1, 3 }, guild.Users.Select(u => u.userId));
			});
			LoggedIn(users[1], (net, guild, data) =>
			{
				Assert.False(guild.IsInGuild);
				Assert.Null(guild.CurrentGuildAccount);
			});
		}

		[Fact]
		public void AMemberQuitsTheGuild()
		{
			UserState[] users = Members();
			LoggedIn(users[2], (net, guild, data) =>
			{
				bool quit = false;
				guild.Quit(() => quit = true, Assert.Fail);
				net.PumpUntil(() => quit);
				Assert.False(guild.IsInGuild);
			});
			LoggedIn(users[0], (net, guild, data) =>
			{
				bool synced = false;
				guild.Sync(caches => synced = true, Assert.Fail);
				net.PumpUntil(() => synced);
				Assert.Equal(new long[] { 1, 2 }, guild.Users.Select(u => u.userId));
			});
		}
	}
}
