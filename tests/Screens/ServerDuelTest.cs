using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// The duels the server plays, on the game-server stand-in: the client's duel module sends its actions
	// (PVPRoom.AddDuelAction), the room runs them on the game's rules with the phases no player plays and the AI's turns,
	// and the client applies what it is told of (InboxType.Duel new_execution -> PVPRoom.GetDuelExecution).
	[Collection("Engine")]
	public class ServerDuelTest
	{
		/// <summary>
		/// Keeps the mode switches each flow ends in, and answers dialogues and popups at once so
		/// no flow stops at a modal.
		/// </summary>
		private class Listener : Module
		{
			public MVStateModule.SwitchToPvP Started;
			public MVStateModule.SwitchToRankResult Result;
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToDuelResult Ended;
			public MVStateModule.SwitchToLabArenaResult LabResult;
			public LaboratoryUI.Initialize Lab;

			[Handler]
			private void On(MVStateModule.SwitchToLabArenaResult msg)
			{
				LabResult = msg;
			}

			[Handler]
			private void On(LaboratoryUI.Initialize msg)
			{
				Lab = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuelResult msg)
			{
				Ended = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Duel = msg;
			}

			[Handler]
			private void On(ClientMV.UI.Modal.ModalModule.OpenDialogueMessage msg)
			{
				// The dialogue is confirmed, as a click on its confirm button would.
				msg.OnConfirmAction();
			}

			[Handler]
			private void On(ClientMV.UI.Modal.ModalModule.OpenInfinityRewardPopup msg)
			{
				msg.Callback();
			}

			[Handler]
			private void On(ClientMV.UI.Modal.ModalModule.OpenDeckSelectPopup msg)
			{
				msg.OnClickSelect();
			}

			[Handler]
			private void On(MVStateModule.SwitchToPvP msg)
			{
				Started = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToRankResult msg)
			{
				Result = msg;
			}
		}

		public ServerDuelTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The room's duel of an AI match (the AI, player B, plays AIPractice), both sides with the deck, the leaders at 10 HP.
		private static string AIDuel(DuelType type, DeckInfo deck)
		{
			// Player 1 (index 0) is the client's side with AI off; player B plays AIPractice.
			var parameter = new DuelParameter(type, PlayerNo.Player1, new[] { new Leader("PlayerMale01", 10, false), new Leader("PlayerMale01", 10, false) },
				new[] { 10, 10 }, new[] { 10, 10 }, new[] { 1, 1 }, new[] { deck, deck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() }, 0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var enhance = new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable);
			var fragments = new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table);
			// Blitz types need a BlitzDuel built on the blitz trigger data; other types use Duel
			// on the normal triggers.
			return (type.IsBlitzMode()
				? new BlitzDuel(parameter, DB.CardDataRepository, DB.BlitzTriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new BattleConfigData(), null)
				: new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new BattleConfigData(), null)).Serialize();
		}

		// The player passes the phases it plays for some rounds, then gives up: its main phase (the pass button's action),
		// and in blitz its card pick and before-combat phases (ended as the blitz screen's buttons end them); the give-up is
		// the duel module's (GiveUpDuel, the duel menu's Lose: PVPRoom.Concede), whose end the room tells both sides.
		internal static void PassThenGiveUp(Connected net, EvtaRel.Duel.Duel duel, int rounds)
		{
			// Stops at the round count or when the duel has ended; with 0 rounds the player gives
			// up at once.
			for (int i = 0; i < rounds && !duel.IsDuelEnd; i++)
			{
				// Waits until the player has something to end: its own main phase, or a blitz pick
				// or before-combat phase whose slot it has not yet readied.
				DuelStartTest.Frames(net, () => duel.IsDuelEnd || duel.Phase == Phase.MainPhase && duel.TurnSide == duel.MyPlayerNo
					|| (duel.Phase == Phase.BlitzPickCardPhase || duel.Phase == Phase.BlitzBeforeCombatPhase) && !duel.UserPlayer.HasFlag(PlayerFlag.SlotReady));
				// A snapshot, so the wait below knows the server's answer has been applied.
				string before = duel.Serialize();
				IDuelAction pass = duel.Phase == Phase.MainPhase ? duel.CreateEndPhaseAction()
					: duel.Phase == Phase.BlitzPickCardPhase ? new EndBlitzCardPickPhase(duel.MyPlayerNo, duel.Phase, duel.Turn)
					: (IDuelAction)new DuelActionEndBlitzBeforeCombatPhase(duel.MyPlayerNo, duel.Phase, duel.Turn);
				new DuelSceneMainModule.AddActionMessage { Action = pass }.Dispatch();
				// The pass is applied once the duel's state differs from the snapshot.
				DuelStartTest.Frames(net, () => duel.IsDuelEnd || duel.Serialize() != before);
			}
			// Give up only if the duel did not end while passing.
			if (!duel.IsDuelEnd)
			{
				GameSystem.FindModule<DuelModule>().GiveUpDuel();
			}
			DuelStartTest.Frames(net, () => duel.IsDuelEnd);
		}

		// A ranked (blitz) AI match from the rank screen's start, dealt from the player's deck: the server's AI plays its side
		// while the player passes some rounds, then gives up (or the duel ends before); the end presentation's result finishes
		// it (RankingPVP/BlitzPVP.FinishDuel), counted in the record, and the result screen follows.
		private static void PlayRankedAIMatch(DuelType type, string arena, PVPTierDataRepository tiers, string tier)
		{
			var user = new UserState(1, "alice", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			user.WriteBlitzDeck("Blitz", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			user.AddSeasonRecord(arena, tier, 0, 0, 0);
			user.SetRankedTiers(arena, tiers.GetAllValues().Select(t => new UserState.RankedTier { Name = t.Name, ScoreMax = t.ScoreMax, LoseScore = t.LoseScore, StreakBonus = t.StreakBonus }).ToList());
			// The AI's deck: blitz uses the player's card, other types use Dummy.
			var deck = new DeckInfo("AI", "PlayerMale01", Enumerable.Repeat(new CardInfo(type.IsBlitzMode() ? "SpiderManPeterParker" : "Dummy", 1), 10).ToList());
			var opponent = new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(deck) };
			string duel = AIDuel(type, deck);
			// RankingPVE is set up as a ranking AI match; every other type as a blitz one.
			if (type == DuelType.RankingPVE)
			{
				user.AddRankingAIMatch(opponent, duel);
			}
			else
			{
				user.AddBlitzAIMatch(opponent, duel);
			}
			// The manager matching the type; it is registered with the connection below.
			RankingManagerModule manager = type == DuelType.RankingPVE ? new DuelRankingManagerModule() : (RankingManagerModule)new BlitzDuelRankingManagerModule();
			var server = new ServerDataModule();
			var got = new Listener();
			bool won;
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), got, manager, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => server.User != null);
				// The callback is the start's failure path, so calling it fails the test.
				manager.Initiate(() => Assert.Fail("StartAI failed"));
				EvtaRel.Duel.Duel played = DuelStartTest.Opened(net).Duel;
				// the room's duel is dealt from the player's own deck, not the one the match was set up with
				Assert.Equal(new[] { "SpiderManPeterParker" }, played.UserPlayer.GetDeck().GetCards().Concat(played.UserPlayer.GetHand().GetCardList()).Select(c => c.Name).Distinct());
				PassThenGiveUp(net, played, 6);
				// The client's winner, read before the result arrives.
				won = played.Winner == played.MyPlayerNo;
				// The client's duel and the room's must end with the same winner.
				Assert.Equal(played.Winner, user.PVPDuelRoom().Duel.Winner);
				DuelStartTest.Frames(net, () => got.Result != null);
			}
			Assert.Equal(won, got.Result.IsWin);
			// The record's field 2 or field 3 goes from 0 to 1, by the result.
			Assert.Equal(1, (int)user.SeasonRecord(arena).Fields[won ? 2 : 3]);
		}

		[Fact]
		public void ARankedAIMatchIsPlayedToItsResult()
		{
			PlayRankedAIMatch(DuelType.RankingPVE, "rankingPVP", DB.DuelPVPTierDataRepository, "RankPVP_Bronze3");
		}

		[Fact]
		public void ABlitzAIMatchIsPlayedToItsResult()
		{
			PlayRankedAIMatch(DuelType.BlitzServerPVE, "blitzPVP", DB.BlitzPVPTierDataRepository, "Blitz_Rookie");
		}

		// A friend duel of two clients: alice invites bob, whose game client accepts and plays player B in the duel scene;
		// alice, on her own connection, plays player A as her client sends its actions (PVPRoom.AddDuelAction). Both are
		// told of each execution; bob concedes in his first main phase, alice is told of the duel's end (her win), the end
		// presentation's result finishes bob's duel (FriendPVP.FinishDuel), the room ends and bob's result screen follows.
		[Fact]
		public void AFriendDuelIsPlayedToItsEnd()
		{
			var world = new World();
			// Both users share one World, so invites, friends and the room are shared between
			// them.
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			}
			// The friendship is made on both sides before the invite.
			alice.InviteFriend("bob");
			bob.AcceptFriend("alice");
			// The duel the room is set up with.
			world.PvpDuel = FriendDuelTest.SerializedDuel(DuelType.FriendPVP);
			var got = new Listener();
			var data = new ServerDataModule();
			using (new DuelStartTest.SceneOnLoad())
			using (var inviter = new FriendDuelTest.Online(alice))
			using (var net = new Connected(bob, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new ClientMV.ReddotIndicator.ReddotIndicatorModule(),
				new MailModule(), new RewardModule(), new HistoryModule(), new DuelRequestModule(), new ClientMV.UI.Friend.FriendUIModule(), new DuelSceneEndModule(), got,
				new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				// alice invites from her own connection; bob's client takes the invite and opens
				// the duel.
				inviter.Call("FriendPVP", "InviteDuel", new JObject { ["targetUserId"] = bob.UserId, ["deckIndex"] = 0 });
				EvtaRel.Duel.Duel played = DuelStartTest.Opened(net).Duel;
				DuelRoom room = alice.PVPDuelRoom();
				// Both users must point to the one room object.
				Assert.Same(room, bob.PVPDuelRoom());
				// alice's actions wait until bob's client has readied player B.
				DuelStartTest.Frames(net, () => room.Duel.HasFlag(DuelFlag.Player2Ready));
				// alice starts the duel and ends her main phase, so the turn passes to bob.
				foreach (IDuelAction action in new IDuelAction[] { new DuelActionStartDuel(PlayerNo.Player1), new DuelActionEndMainPhase(PlayerNo.Player1, false) })
				{
					inviter.Call("PVPRoom", "AddDuelAction", new JObject { ["actionName"] = action.GetActionName(), ["action"] = Newtonsoft.Json.JsonConvert.SerializeObject(action) });
				}
				DuelStartTest.Frames(net, () => played.Phase == Phase.MainPhase && played.TurnSide == PlayerNo.Player2);
				// With 0 rounds bob gives up in this main phase.
				PassThenGiveUp(net, played, 0);
				Assert.Equal(PlayerNo.Player1, room.Duel.Winner);
				DuelStartTest.Frames(net, () => got.Ended != null);
				Assert.False(got.Ended.IsWin);
				// With the room ended, field 5 of bob's account row is null.
				Assert.Null(bob.Document.Find(UserState.AccountTypeId, "").Fields[5]);
				JObject told = null;
				// Polls alice's side: the sn is element 1 of her last duel inbox message, and the
				// room's executions for it must hold an EndDuel won by Player1.
				net.PumpUntil(() => inviter.Arrived() && (told = inviter.Call("PVPRoom", "GetDuelExecution", new JObject { ["sn"] = JArray.Parse(inviter.Inbox.Last(m => m.Value<int>("type") == (int)InboxType.Duel).Value<string>("msg"))[1] }))
					["executions"].Any(e => e.Value<string>("name") == "EndDuel" && e.Value<string>("data").Contains("\"Winner\":\"Player1\"")));
			}
		}

		// Two clients of one World matched in a queue: bob's client waits first (category's Wait, on his connection), alice's
		// screen goes to matching (start), whose queue module (the matching scene's, by name) waits and is matched with him;
		// both confirm (bob on the "found" he is told) and alice's client opens the room's duel as player B. Bob's client
		// starts the duel and ends his main phase (PVPRoom.AddDuelAction); alice gives up in hers, the room's duel is bob's,
		// and her end presentation's result finishes her match (the mode's FinishDuel) before her result screen.
		private static void PlayMatched(World world, UserState alice, UserState bob, DuelType type, string category, JObject wait, string queue, Listener got, Action<Connected> start, params IModule[] modules)
		{
			// The room's duel for the mode being played.
			world.PvpDuel = FriendDuelTest.SerializedDuel(type);
			var data = new ServerDataModule();
			using (new DuelStartTest.SceneOnLoad())
			using (var other = new FriendDuelTest.Online(bob))
			using (var net = new Connected(alice, new IModule[] { data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), got, new MVSceneLoadModule(), new MVStateModule() }.Concat(modules).ToArray()))
			{
				net.PumpUntil(() => data.User != null);
				// bob waits first, so alice's queue finds him.
				other.Call(category, "Wait", wait);
				// The mode's start steps run before the queue module is registered by name and put
				// in its wait state.
				start(net);
				GameSystem.DynamicRegisterModule(queue);
				GameSystem.FindModule<QueueModuleBase>().SwitchToWaitState();
				// bob's inbox must hold a match found message before he confirms.
				net.PumpUntil(other.Arrived);
				Assert.IsType<PVPMatchFoundMessage>(PVPMatchMessage.Parse(other.Received(InboxType.PVPMatch)));
				other.Call(category, "Confirm", new JObject());
				EvtaRel.Duel.Duel played = DuelStartTest.Opened(net).Duel;
				// alice, the second to queue, plays player B.
				Assert.Equal(PlayerNo.Player2, played.MyPlayerNo);
				DuelRoom room = alice.PVPDuelRoom();
				Assert.Same(room, bob.PVPDuelRoom());
				// bob's actions wait until alice's client has readied player B.
				DuelStartTest.Frames(net, () => room.Duel.HasFlag(DuelFlag.Player2Ready));
				foreach (IDuelAction action in new IDuelAction[] { new DuelActionStartDuel(PlayerNo.Player1), new DuelActionEndMainPhase(PlayerNo.Player1, false) })
				{
					other.Call("PVPRoom", "AddDuelAction", new JObject { ["actionName"] = action.GetActionName(), ["action"] = Newtonsoft.Json.JsonConvert.SerializeObject(action) });
				}
				DuelStartTest.Frames(net, () => played.Phase == Phase.MainPhase && played.TurnSide == PlayerNo.Player2);
				PassThenGiveUp(net, played, 0);
				Assert.Equal(PlayerNo.Player1, room.Duel.Winner);
				// Each mode ends in its own switch: rank result, lab result or duel result.
				DuelStartTest.Frames(net, () => got.Result != null || got.LabResult != null || got.Ended != null);
			}
		}

		// The battle screen's random PvP (RandomPVPQueueModule, InstantPVP): alice, matched with bob, gives up; her duel is
		// finished through the room (InstantPVP.FinishDuel), which ends, and the result screen shows the loss.
		[Fact]
		public void TwoQueuedPlayersAreMatchedIntoARandomDuel()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			}
			var got = new Listener();
			// InstantPVP's Wait takes a deck index and a pvp version; the start needs no steps of
			// its own.
			PlayMatched(world, alice, bob, DuelType.RandomPVP, "InstantPVP", new JObject { ["deckIndex"] = 0, ["pvpVersion"] = "1" }, "RandomPVPQueueModule", got, net => { });
			Assert.False(got.Ended.IsWin);
			// With the room ended, field 5 of alice's account row is null.
			Assert.Null(alice.Document.Find(UserState.AccountTypeId, "").Fields[5]);
		}

		// A ranked match of two players queueing in RankingPVP: alice, past the first tier, goes from the rank screen's start
		// (DuelRankingManagerModule.Initiate) to matching (RankPVPQueueModule); her give-up is counted as a loss in her
		// record (RankingPVP.FinishDuel) and the rank result screen shows it.
		[Fact]
		public void TwoQueuedPlayersAreMatchedIntoARankedDuel()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			// The first tier past index 0 that is not a competitive arena tier.
			string tier = DB.DuelPVPTierDataRepository.GetAllValues().First(t => t.Index > 0 && !t.IsCompetitiveArena).Name;
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
				u.AddSeasonRecord("rankingPVP", tier, 0, 0, 0);
				u.SetRankedTiers("rankingPVP", DB.DuelPVPTierDataRepository.GetAllValues().Select(t => new UserState.RankedTier { Name = t.Name, ScoreMax = t.ScoreMax, LoseScore = t.LoseScore }).ToList());
			}
			var got = new Listener();
			var manager = new DuelRankingManagerModule();
			PlayMatched(world, alice, bob, DuelType.RankingPVP, "RankingPVP", new JObject { ["deckIndex"] = 0 }, "RankPVPQueueModule", got,
				net => manager.Initiate(() => Assert.Fail("StartAI")), manager, new RankingArenaModule());
			Assert.False(got.Result.IsWin);
			// Field 3 counts the loss.
			Assert.Equal(1, (int)alice.SeasonRecord("rankingPVP").Fields[3]);
			// Field 4 is also 1.
			Assert.Equal(1, (int)alice.SeasonRecord("rankingPVP").Fields[4]); // the concede counted as an AI match's is
		}

		// The competition arena: alice's ranked record is in its first tier (Rookie, an IsCompetitiveArena tier) in the
		// running season, so her ranked match queues in RankingArena and RankingPVPModule finishes it by RankingArena.FinishDuel:
		// the loss takes the tier's LoseBasicScore from her record's score (the record that RankingArena.ReadSeasonRecord
		// gives the result screen), and the rank result follows.
		[Fact]
		public void ACompetitionArenaDuelIsFinishedInTheArenaRecord()
		{
			var world = new World();
			// The season started a minute ago and ends in an hour, so it is running now.
			world.SetRankingSeason(1, "Running", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			var tiers = DB.CompetitiveArenaDataRepository.GetAllValues();
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
				// Both start in the first tier with a score of 100.
				u.AddSeasonRecord("rankingPVP", tiers[0].Name, 100, 0, 0);
				u.CompetitionTiers.AddRange(tiers.Select(t => new UserState.EliminationTier { Name = t.Name, ScoreMinRange = t.RangeMin, WinScore = t.WinBasicscore, LoseScore = t.LoseBasicScore }));
			}
			var got = new Listener();
			var manager = new DuelRankingManagerModule();
			var arena = new RankingArenaModule();
			PlayMatched(world, alice, bob, DuelType.RankingPVP, "RankingArena", new JObject { ["deckIndex"] = 0 }, "RankPVPQueueModule", got,
				net => manager.Initiate(() => Assert.Fail("StartAI")), manager, arena);
			Assert.False(got.Result.IsWin);
			// Fields 1 to 3 and 7 to 8 of the record: counts 1, 0, 1, the tier, and the score less
			// the tier's LoseBasicScore (100 - 20 = 80 for a LoseBasicScore of 20).
			Assert.Equal(new object[] { 1, 0, 1, tiers[0].Name, 100 - tiers[0].LoseBasicScore }, alice.SeasonRecord("rankingPVP").Fields.Skip(1).Take(3).Concat(alice.SeasonRecord("rankingPVP").Fields.Skip(7).Take(2)).ToArray());
		}

		// The lab arena from the laboratory screen: its start opens the lab deck editor, whose start (ContentsDeckEditorUI's
		// StartDuel) goes to matching in the lab queue (LabArenaPVPQueueModule) with the lab deck; alice, matched with bob,
		// gives up: her lab duel is finished (LabArena.FinishDuel), the loss counted in her lab record, and the lab arena's
		// result follows.
		[Fact]
		public void ALabArenaDuelIsMatchedAndPlayedToItsScore()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			var tiers = DB.PVPMainRuleLaboratoryDataRepository.GetAllValues();
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
				u.SetLabCards(new[] { "SpiderManPeterParker" });
				u.WriteLabDeck("Lab", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
				u.StartLabSeason("labArena:2", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
				u.LabTiers.AddRange(tiers.Select(t => new UserState.EliminationTier { Name = t.Name, ScoreMinRange = t.RangeMin, WinScore = t.WinBasicscore, LoseScore = t.LoseBasicScore }));
			}
			// Only alice has a lab record: tier 1, 100 above its RangeMin.
			alice.AddSeasonRecord("labArena", tiers[1].Name, tiers[1].RangeMin + 100, 0, 0);
			var got = new Listener();
			PlayMatched(world, alice, bob, DuelType.LabArena, "LabArena", new JObject(), "LabArenaPVPQueueModule", got, net =>
			{
				// The laboratory screen must have sent its UI data before its start can be
				// clicked.
				GameSystem.RegisterModule(new LaboratorySceneModule());
				DuelStartTest.Frames(net, () => got.Lab != null);
				got.Lab.ContentsDataDic[DuelType.LabArena].OnClickStart();
				GameSystem.RegisterModule(new ContentsDeckEditorModule()); // the lab deck editor scene's
				// The lab deck editor's start goes to matching in the lab queue.
				new ClientMV.UI.DeckEditor.ContentsDeckEditorUI.StartDuel { DuelType = DuelType.LabArena }.Dispatch();
			}, new LabArenaModule(), new EliminationModule(), new BlitzArenaModule());
			Assert.False(got.LabResult.IsWin);
			Assert.Equal(new object[] { 1, 0, 1 }, alice.SeasonRecord("labArena").Fields.Skip(1).Take(3).ToArray());
			// Math.Abs takes the loss off whatever the sign of LoseBasicScore: with RangeMin 1000
			// and -20 or 20, 1100 becomes 1080.
			Assert.Equal(tiers[1].RangeMin + 100 - Math.Abs(tiers[1].LoseBasicScore), (int)alice.SeasonRecord("labArena").Fields[8]);
		}

		// The duel scene's elimination battlefield (after DuelStartTest's scene): its elimination parameter, the slots that
		// it lays out and BattlefieldModule takes (both lists, to the elimination field's size) and a leader target a lane.
		private static void EliminationScene(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			var root = UnityEngine.GameObject.Find("Battlefield");
			// Only the duel scene's load with a Battlefield is changed.
			if (scene.name != "DuelScene" || root == null)
				return;
			PresentationDuel.SetField(root.GetComponent<ClientMV.DuelScene.Battlefield>(), "eliminationParameter", new ClientMV.DuelScene.Battlefield.EliminationParameter());
			// Slot0 is copied in both lists from the normal field's size up to the elimination
			// field's size.
			foreach (string path in new[] { "SlotLayer", "SlotLayer/Slots" })
				for (int i = EvtaRel.Duel.Battlefield.Size; i < EvtaRel.Duel.Battlefield.GetSize(BattlefieldType.Elimination); i++)
					UnityEngine.Object.Instantiate(root.transform.Find(path + "/Slot0").gameObject, root.transform.Find(path));
			// Target0 is copied for each column the elimination field adds, on both sides.
			foreach (string side in new[] { "My", "Opponent" })
				for (int i = EvtaRel.Duel.Battlefield.Column; i < EvtaRel.Duel.Battlefield.EliminationColumn; i++)
					UnityEngine.Object.Instantiate(root.transform.Find("SlotLayer/" + side + "LeaderTargets/Target0").gameObject, root.transform.Find("SlotLayer/" + side + "LeaderTargets"));
		}

		// An elimination duel from the elimination screen's start (Elimination.Start): the client makes the duel and sends its
		// start (EliminationStartDuel); the server's room runs the phases, which no player plays, until a side has no
		// character left; the end presentation's result finishes it (Elimination.Finish), the score moves by the tier and
		// the result screen follows. The opponent's Dummies (attack 0) never hurt, so the user wins: Bronze's WinScore (+30)
		// takes the score past its ScoreMaxRange (999), the record is Silver, and the result screen's ranking reads it.
		[Fact]
		public void AnEliminationWinIsCountedAndPassingTheTiersRangePromotes()
		{
			// Twelve cards: three Dummies and nine of the player's card.
			var cards = Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToList();
			var user = new UserState(7, "tester", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddCard("Dummy", 1);
			user.AddDeck("Deck 1", "PlayerMale01", cards);
			user.WriteEliminationDeck("Elimination", "PlayerMale01", cards);
			var tiers = DB.EliminationTierDataRepository.GetAllTierData().Select(t => new UserState.EliminationTier { Name = t.Name, ScoreMinRange = t.ScoreMinRange, WinScore = t.WinScore, LoseScore = t.LoseScore }).ToList();
			// The opponent has only Dummies.
			var deck = new DeckInfo("Loki", "PlayerMale01", Enumerable.Repeat(new CardInfo("Dummy", 1), 9).ToList());
			user.StartEliminationSeason("Elimination:3", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400, tiers,
				new JObject { ["userId"] = 99, ["userName"] = "Loki", ["userLevel"] = 5, ["deck"] = JObject.FromObject(deck), ["score"] = 0, ["rank"] = 0, ["win"] = 0, ["tier"] = "Elimination_Bronze" });
			// 980 in Bronze; a win's +30 makes 1010, past the range's 999.
			user.AddEliminationRecord("Elimination:3", "Elimination_Bronze", 980, null);
			var data = new ServerDataModule();
			var elimination = new EliminationModule();
			var got = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), elimination, new MailModule(),
				new RewardModule(), new HistoryModule(), new ChallengeModule(), new DuelSceneEndModule(), got, new MVSceneLoadModule(), new MVStateModule()))
			try
			{
				// Added in the try and removed in the finally, so later duel scene loads are not
				// changed.
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += EliminationScene;
				// the slot image (missing art) whose size the melee attack's presentation takes
				UnityEngine.Resources.Folder["Images/Battlefield/Slot_Fill"] = UnityEngine.Sprite.Create(new UnityEngine.Texture2D(8, 8), new UnityEngine.Rect(0, 0, 8, 8), UnityEngine.Vector2.zero);
				net.PumpUntil(() => data.User != null);
				bool read = false;
				// The elimination state must be read before the screen's start.
				elimination.InitEliminationState((season, reward) => read = true);
				net.PumpUntil(() => read);
				GameSystem.RegisterModule(new EliminationSceneModule());
				new ClientMV.UI.Rank.RankStandByUI.StartDuel().Dispatch();
				EvtaRel.Duel.Duel played = DuelStartTest.Opened(net).Duel;
				// The room plays every phase, so no player action is needed until the end.
				DuelStartTest.Frames(net, () => played.IsDuelEnd);
				Assert.Equal(PlayerNo.Player1, played.Winner);
				Assert.Equal(played.Winner, user.PVPDuelRoom().Duel.Winner);
				DuelStartTest.Frames(net, () => got.Ended != null);
			}
			finally
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= EliminationScene;
				UnityEngine.Resources.Folder.Remove("Images/Battlefield/Slot_Fill");
			}
			Assert.True(got.Ended.IsWin);
			EliminationSeasonRecordRow record = data.User.EliminationSeasonRecord.ReadByKey("Elimination:3");
			// The win is counted, the score is 1010, and the record and the promotion reward tier
			// are both Silver.
			Assert.Equal((1, 1010, "Elimination_Silver", "Elimination_Silver"), (record.win, record.tierScore, record.tier, record.promoteRewardTier));
			// The finished elimination row is gone.
			Assert.Null(data.User.Elimination.TryRead());
			// what the result screen read (DuelSceneEndModule): the ranking of the running season
			Assert.Equal("Elimination_Silver", elimination.MyTier);
			Assert.Equal(1010, elimination.MyScore);
		}

		// An infinity run: its first wave's duel runs on the server; the wave's AI gives up in its room, the won wave's end
		// presentation sends the result and InfinityDuelModule asks for the next wave (Infinity.NextWave): the next stage's
		// room and duel, which the module opens after the wave's reward popup. There the player gives up (GiveUpDuel:
		// PVPRoom.Concede ends the room's duel) and the run ends as a loss (Infinity.Finish, no next wave). The run's
		// InfinityRow is kept: finished, the next visit takes a ticket.
		[Fact]
		public void AnInfinityRunGoesPastItsFirstWave()
		{
			var deck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("Dummy", 1), 10).ToList());
			var user = new UserState(7, "tester", 3);
			user.AddCard("Dummy", 1);
			user.AddDeck("Deck 1", "PlayerMale01", deck.Cards.Select(c => c.CardName).ToList());
			// Each of the two stages is given its own serialized duel.
			foreach (int stage in new[] { 600001, 600002 })
			{
				var parameter = new DuelParameter(DuelType.Infinity, PlayerNo.Player1, new[] { new Leader("PlayerMale01", 10, false), new Leader("PlayerMale01", 10, false) },
					new[] { 10, 10 }, new[] { 10, 10 }, new[] { 3, 1 }, new[] { deck, deck }, new[] { AIMode.Disable, AIMode.Default }, new[] { new AIScore(), new AIScore() },
					0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
				parameter.stageID = stage;
				user.AddInfinityStage(stage.ToString(), new JObject { ["userId"] = 0, ["userName"] = "Loki", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(deck) },
					new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable),
						new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null).Serialize());
			}
			var data = new ServerDataModule();
			var got = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), got, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				// The first stage's duel is made as the infinity screen's start makes it.
				DuelFactory.CreateDuel(DB.InfinityModeDataRepository.GetFirstStageData(InfinityModeDataRepository.NORMAL_CHAPTER));
				DuelModule module = DuelStartTest.Opened(net);
				// the opponent's HUD board (the back UI layer's), which the next wave's transit hides
				var board = new UnityEngine.GameObject("Board", typeof(UnityEngine.RectTransform));
				new UnityEngine.GameObject("Resource", typeof(UnityEngine.RectTransform)).transform.SetParent(board.transform);
				board.AddComponent<ClientMV.UI.BattlefieldBoard>();
				board.transform.SetParent(new UnityEngine.GameObject("Back UI Layer", typeof(UnityEngine.RectTransform)).transform);
				// Joined under the end turn button's grandparent, so the board is in the duel
				// scene's hierarchy.
				board.transform.parent.SetParent(GameSystem.FindModule<DuelSceneMainModule>().EndTurnButton.transform.parent.parent);
				// the detail card popup (closed), which the transit closes if open
				var popup = new UnityEngine.GameObject("BattlefieldDetailCardPopup", typeof(UnityEngine.RectTransform));
				popup.transform.SetParent(new UnityEngine.GameObject("Front UI Layer").transform);
				// Inactive, the popup counts as closed.
				popup.SetActive(false);
				foreach (string part in new[] { "CardGroup", "Button1", "Button2", "Button3" })
				{
					var child = new UnityEngine.GameObject(part, typeof(UnityEngine.RectTransform), typeof(UnityEngine.UI.Button));
					child.transform.SetParent(popup.transform);
					var text = new UnityEngine.GameObject("Text", typeof(UnityEngine.UI.Text));
					text.GetComponent<UnityEngine.UI.Text>().font = new UnityEngine.Font { name = "Arial" };
					text.transform.SetParent(child.transform);
				}
				GameSystem.RegisterModule(new ClientMV.UI.DetailCardModule());
				// The AI gives up only after the player's first main phase has begun.
				DuelStartTest.Frames(net, () => module.Duel.Phase == Phase.MainPhase && module.Duel.TurnSide == PlayerNo.Player1);
				// The AI's give-up goes straight into the room, as player 2's action.
				user.PVPDuelRoom().AddAction(net.Router, new DuelActionGiveUpDuel(PlayerNo.Player2).GetActionName(), Newtonsoft.Json.JsonConvert.SerializeObject(new DuelActionGiveUpDuel(PlayerNo.Player2)));
				// The next wave is open once the client's duel is stage 600002 and has started.
				DuelStartTest.Frames(net, () => module.Duel.StageID == 600002 && module.Duel.HasFlag(DuelFlag.DuelStarted));
				Assert.Equal(600002, user.PVPDuelRoom().Duel.StageID);
				// Field 1 of the infinity row is true while the run goes on.
				Assert.True((bool)user.Document.Find(UserState.InfinityTypeId, "").Fields[1]);
				// The player gives up in its first main phase of the second wave.
				PassThenGiveUp(net, GameSystem.FindModule<DuelModule>().Duel, 0);
				Assert.Equal(PlayerNo.Player2, user.PVPDuelRoom().Duel.Winner);
				// The run is finished once field 1 turns false.
				DuelStartTest.Frames(net, () => !(bool)user.Document.Find(UserState.InfinityTypeId, "").Fields[1]);
			}
			Assert.Equal(600002, user.PVPDuelRoom().Duel.StageID);
			// Fields 1 and 2 are false and true: the run has ended, and its row is kept.
			Assert.Equal(new object[] { false, true }, user.Document.Find(UserState.InfinityTypeId, "").Fields.Skip(1).Take(2).ToArray());
		}
	}
}
