using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.Friend;
using DrasaBex;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Boot;
using Tests.Framework;
using Tests.Network;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Faults noticed in earlier sessions (friends, elimination, ...): each test takes the job that failed.
	[Collection("Engine")]
	public class NoticedSocialTest
	{
		/// <summary>
		/// Error is set back to null between two requests, so that each wait sees its own answer.
		/// </summary>
		private class Listener : Module
		{
			public FriendUIModule.FriendList List;
			public string Error;

			[Handler]
			private void On(FriendUIModule.FriendList msg) { List = msg; }

			[Handler]
			private void On(ClientMV.UI.Modal.ModalModule.ShowErrorPopupMessage msg) { Error = msg.FailReason; }
		}

		// A user logged in on a connection of its own (001's Connection to its router's server): online for the world.
		private class Online : IConnectionCallback, IDisposable
		{
			/// <summary>
			/// This server is disposed with the object, which ends the user's online session.
			/// </summary>
			private readonly Server server = new Server(0);

			public Online(UserState user)
			{
				new Router(server, user);
				var connection = new Connection(new ConnectionArgument { ServerEndpoint = server.Endpoint, GameName = "ProjectMV", ConnectTimeoutMS = new[] { 2000 } }, this);
				connection.Start();
				// The loop polls at most 5000 times with a 1 ms sleep, about 5 s or more. It gives
				// up silently, so a failed connection shows up later as a friend who is not
				// online.
				for (int i = 0; i < 5000 && !user.World.IsOnline(user); ++i)
				{
					connection.PerformIO();
					Thread.Sleep(1);
				}
			}

			public void Dispose() { server.Dispose(); }
			/// <summary>
			/// The callbacks are empty because only the user's presence in the world matters here.
			/// </summary>
			public void HandshakeSucceeded(long sessionId) { }
			public void HandshakeFailed(HandshakeResultCode code) { }
			public void ReceivedGameLogicMessageFromServer(ArraySegment<byte> data) { }
			public void KickedByServer(KickReason reason, Dictionary<string, string> detail) { }
			public void SessionRepairStarted() { }
			public void SessionRepairFailed(HandshakeResultCode code) { }
			public void SessionRepairSucceeded(long newSessionId) { }
			public void DebugLog(DrasaBex.LogLevel lv, string message) { }
		}

		public NoticedSocialTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The friend popup's list (FriendUIModule.RequestFriendList -> FriendModule.FriendSync -> Friend.Sync, then
		// GetOnlineFriendListAsync -> Friend.GetOnlineFriendList): the friends come with their user caches (the list showed
		// only the ids it had caches for: none) and an online friend with its OnlineFriend (the row's play button needs it).
		// A cache carries what FriendScrollItem.InitUser shows: the profile image and the guild's name, and its level, title, country.
		[Fact]
		public void TheFriendListShowsTheUsersFriends()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, world);
			bob.NewUser("account2", "bob", "SpiderManPeterParker", "KR");
			world.AddGuild("guild_1", "Shrike", bob);
			world.Guilds["guild_1"].Level = 3;
			bob.AddTitle("Title_Avengers");
			bob.SetTitle("Title_Avengers");
			alice.InviteFriend("bob");
			bob.AcceptFriend("alice");
			var data = new ServerDataModule();
			var listener = new Listener();
			// bob is online before alice's client connects and asks for her friend list.
			using (new Online(bob))
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new DeckModule(), new UserLevelDataModule(), new DuelRequestModule(), new FriendModule(), new FriendUIModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new FriendUIModule.RequestFriendList { FriendListType = FriendListType.Friend }.Dispatch();
				net.PumpUntil(() => listener.List != null);
				FriendScrollData row = Assert.Single(listener.List.FriendScrollDataList);
				Assert.Equal(new object[] { "bob", "SpiderManPeterParker", "Shrike", 3, "Title_Avengers", "KR" },
					new object[] { row.UserCache.userName, row.UserCache.profileImage, row.UserCache.guildName, row.UserCache.guildLevel, row.UserCache.title, row.UserCache.country });
				Assert.NotNull(row.OnlineFriend);
				Assert.Equal(2, row.OnlineFriend.userId);
				Assert.Null(row.OnlineFriend.status);
			}
		}

		// The friend popup's request (FriendUIModule.SendFriendRequest): a refusal's reason is shown by its key
		// (Text/Friend/Popup/Error/<reason>) and compared as it is (ALREADY_FRIEND), so it comes without the user's name.
		[Fact]
		public void AFriendRequestsRefusalIsTheReasonAlone()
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
				new FriendUIModule.SendFriendRequest { FriendName = "bob" }.Dispatch();
				net.PumpUntil(() => listener.Error != null);
				Assert.Equal("ALREADY_FRIEND", listener.Error);
				// Without this reset, the next wait would end at once on the ALREADY_FRIEND
				// answer.
				listener.Error = null;
				new FriendUIModule.SendFriendRequest { FriendName = "Nobody" }.Dispatch();
				net.PumpUntil(() => listener.Error != null);
				Assert.Equal("NO_USER", listener.Error);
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
			// Midnight UTC of today is earlier than now but on the same day. For example, at 15:00
			// UTC it lies 15 hours back.
			record.Fields[9] = new DateTimeOffset(DateTime.UtcNow.Date).ToUnixTimeSeconds(); // lastDate: today, 00:00 UTC
			var data = new ServerDataModule();
			var elimination = new EliminationModule();
			using (var net = new Connected(user, data, elimination))
			{
				net.PumpUntil(() => data.User != null);
				Assert.Equal(2, elimination.GetWinCount());
			}
		}

		// The localization DLC (LocalizationDataRepository's download from the server list's LocalizationDLCServer): the
		// start sets the address before the asset step, whose data (AssetBundleModule.Initialize) now loads it; it was
		// tried only when the repository was made at boot, before any address was known.
		[Fact]
		public void TheStartLoadsTheLocalizationDlcFromTheServerListsAddress()
		{
			var user = new UserState(7, "tester", 3);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			string dlcJson = "{\"Text/Test/Dlc\":{\"English\":\"from the DLC\"}}";
			// Putting a zero byte after each character gives little-endian UTF-16 for this ASCII
			// text. For example, "{" becomes 0x7B 0x00.
			using (var dlc = new LocalHttpServer(string.Concat(dlcJson.Select(c => c + "\0")))) // the DLC is read as UTF-16
			using (var server = new Server(0))
			{
				new Router(server, user);
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"LocalizationDLCServer\":\"" + dlc.Url + "\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					// Modules left registered by earlier tests are removed before the boot.
					GameSystem.Cleanup();
					Host.Program.Boot(null);
					string cache = UnityEngine.Application.persistentDataPath + "/LocalizationCache/LocalizationDLC.json";
					if (System.IO.File.Exists(cache))
						System.IO.File.Delete(cache); // a cache the server's answer is not newer than would be read instead
					SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects;
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");
					MVStateModule state = GameSystem.FindModule<MVStateModule>();
					// The loop runs at most 3000 steps of 5 ms each, about 15 s or more. It needs
					// both the state to leave None and the key to translate, and an empty
					// translation means the DLC is not loaded yet.
					for (int i = 0; i < 3000 && (state.CurrentState == MVStateModule.State.None || DB.LocalizationDataRepository.TranslateText("Text/Test/Dlc") == string.Empty); ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(5);
					}
					// The handler is removed before the assert, so a failing assert does not leave
					// it attached for later tests.
					SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;
					EngineLoop.Quit();
					LocalizationDataRepository.SetDlcServerUrl(string.Empty); // the address is static: later repositories load no DLC
					Assert.Equal("from the DLC", DB.LocalizationDataRepository.TranslateText("Text/Test/Dlc"));
				}
			}
		}
	}
}
