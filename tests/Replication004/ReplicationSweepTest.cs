using ClientMV.Protocol;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Replication004
{
	[Collection("Engine")]
	public class ReplicationSweepTest
	{
		/// <summary>
		/// Counts DataChanged: one for each login resync.
		/// </summary>
		private class Resynced : Module
		{
			public int Count;

			[Handler]
			private void OnChanged(ServerDataModule.DataChanged msg)
			{
				Count++;
			}
		}

		// The other player withdraws the only friend request while this client is away; logging in again (as
		// ReconnectSceneMainModule does: a new RPCModule) resyncs the whole document, the emptied table with it.
		[Fact]
		public void LoginResyncEmptiesATableEmptiedMeanwhile()
		{
			var world = new World();
			var me = new UserState(7, "me", 3, world);
			var other = new UserState(8, "other", 3, world);
			other.InviteFriend("me");
			var data = new ServerDataModule();
			var resynced = new Resynced();
			using (var net = new Connected(me, data, resynced))
			{
				// The first login's resync holds the one pending request.
				net.PumpUntil(() => resynced.Count == 1);
				Assert.Single(data.User.FriendRequest.ReadAll());

				// The request is dropped before logging in again, so the new resync lacks the row.
				other.DropFriendRequest("me", "inviting");
				// Replacing the RPCModule is the new login. Its resync must remove the row, not
				// just add to the table.
				GameSystem.UnregisterModule<RPCModule>();
				GameSystem.RegisterModule(new RPCModule());
				net.PumpUntil(() => resynced.Count == 2);

				Assert.Empty(data.User.FriendRequest.ReadAll());
			}
		}
	}
}
