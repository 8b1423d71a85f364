using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.Friend;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// Faults noticed in earlier sessions (friends, elimination, ...): each test takes the job that failed.
	[Collection("Engine")]
	public class NoticedSocialTest
	{
		private class Listener : Module
		{
			public FriendUIModule.FriendList List;

			[Handler]
			private void On(FriendUIModule.FriendList msg) { List = msg; }
		}

		public NoticedSocialTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The friend popup's list (FriendUIModule.RequestFriendList -> FriendModule.FriendSync -> Friend.Sync): the
		// friends come with their user caches (the list showed only the ids it had caches for: none).
		[Fact]
		public void TheFriendListShowsTheUsersFriends()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			alice.InviteFriend("bob");
			bob.AcceptFriend("alice");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new DeckModule(), new UserLevelDataModule(), new DuelRequestModule(), new FriendModule(), new FriendUIModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new FriendUIModule.RequestFriendList { FriendListType = FriendListType.Friend }.Dispatch();
				net.PumpUntil(() => listener.List != null);
				Assert.Equal("bob", Assert.Single(listener.List.FriendScrollDataList).UserCache.userName);
			}
		}

		// Elimination's today's wins (EliminationModule.GetWinCount, which the result screen shows): a season played
		// earlier today counts (the last match's time was compared with this very second).
		[Fact]
		public void EliminationsTodaysWinsCountAMatchPlayedEarlierToday()
		{
			var user = new UserState(7, "tester", 5);
			user.AddEliminationRecord("Elimination:3", "Elimination_Bronze", 980, null);
			ServerDocument.Row record = user.Document.Find(UserState.EliminationSeasonRecordTypeId, "Elimination:3");
			record.Fields[1] = 2; // wins
			record.Fields[9] = new DateTimeOffset(DateTime.UtcNow.Date).ToUnixTimeSeconds(); // lastDate: today, 00:00 UTC
			var data = new ServerDataModule();
			var elimination = new EliminationModule();
			using (var net = new Connected(user, data, elimination))
			{
				net.PumpUntil(() => data.User != null);
				Assert.Equal(2, elimination.GetWinCount());
			}
		}
	}
}
