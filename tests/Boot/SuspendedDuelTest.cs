using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Boot
{
	// A suspended duel at login: the account names the PvP room of a ranked AI duel the user left running
	// (RankingPVP.StartAI), so LoginModule's login reports isInPVP and the start scene's branch shows
	// ResumeDuel.ShowResumeServerDuelModal (PVPRoom.GetPVPRoomBasicInfo): confirmed, PVPRoom.ResumeDuel's duel is
	// recovered (SwitchToRecoverDuel); cancelled, PVPRoom.Concede ends it and RankingPVP.FinishDuel counts the loss.
	[Collection("Engine")]
	public class SuspendedDuelTest
	{
		/// <summary>
		/// Answers every dialogue by Confirm and keeps the last recover and state switch seen.
		/// </summary>
		private class Listener : Module
		{
			public bool Confirm;
			public MVStateModule.SwitchToRecoverDuel Recovered;
			public MVStateModule.SwitchToState Menu;

			/// <summary>
			/// Runs the confirm or cancel action as soon as the dialogue opens.
			/// </summary>
			[Handler] private void On(ModalModule.OpenDialogueMessage msg) { (Confirm ? msg.OnConfirmAction : msg.OnCancelAction)(); }
			[Handler] private void On(MVStateModule.SwitchToRecoverDuel msg) { Recovered = msg; }
			[Handler] private void On(MVStateModule.SwitchToState msg) { Menu = msg; }
		}

		/// <summary>
		/// xUnit builds a new instance for each test, so the data tables are loaded before every
		/// duel is built.
		/// </summary>
		public SuspendedDuelTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The user (a first tier record) has started the server's AI ranked match and left it.
		private static UserState UserInRankedAIDuel()
		{
			// Ten copies of one card per deck.
			var opponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 2), 10).ToList());
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			// The user is Player1 with AI disabled; the opponent plays AIPractice.
			var parameter = new DuelParameter(DuelType.RankingPVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, opponentDeck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			user.AddSeasonRecord("rankingPVP", "RankPVP_Bronze3", 1, 1, 0);
			// The server's tiers come from the client's tier table, so the loss is scored by the
			// same tiers the client shows.
			user.SetRankedTiers("rankingPVP", DB.DuelPVPTierDataRepository.GetAllValues().Select(t => new UserState.RankedTier { Name = t.Name, ScoreMax = t.ScoreMax, LoseScore = t.LoseScore, StreakBonus = t.StreakBonus }).ToList());
			user.AddRankingAIMatch(new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(opponentDeck) }, duel.Serialize());
			user.StartRankingAI(0);
			return user;
		}

		// Logs in (LoginModule) and, the login reporting isInPVP, takes the start scene's branch; the resume dialogue is
		// confirmed or cancelled; pumps until done.
		private static Listener LogIn(UserState user, bool confirm, Func<Listener, bool> done, Action afterLogin = null)
		{
			var seen = new Listener { Confirm = confirm };
			using (var net = new Connected(user, new ServerDataModule(), new LoginModule(), new ChallengeModule(), new RankingArenaModule(), seen))
			{
				LoginModule.LoginRequest login = null;
				// The request is stored only after its reply, so a non-null login means the server
				// has answered.
				IEnumerator Send()
				{
					var req = new LoginModule.LoginRequest();
					yield return WaitFor.Reply(req);
					login = req;
				}
				Chore.Execute(Send);
				net.PumpUntil(() => { GameSystem.EndFrame(); return login != null; });
				// Precondition: without isInPVP, or with a forced loss, the resume branch would
				// not be what runs.
				Assert.True(login.Success && login.isInPVP && !login.isForceLose);
				// Runs between the login and the dialogue, so a room can end on the server in that
				// gap.
				afterLogin?.Invoke();
				// Called directly instead of through the start scene's branch.
				ResumeDuel.ShowResumeServerDuelModal();
				net.PumpUntil(() => done(seen));
			}
			return seen;
		}

		// Resumed: the ranked AI duel the room keeps is recovered as the player's, against the AI, on its tier's battlefield,
		// as far as the room has run it (here, started before the user left).
		[Fact]
		public void ALeftRankedAIDuelIsResumedAtLogin()
		{
			UserState user = UserInRankedAIDuel();
			// Starting the duel before the login is what makes Turn above zero on recovery.
			user.PVPDuelRoom().Duel.ExecuteAction(new EvtaRel.Duel.Action.DuelActionStartDuel(PlayerNo.Player1));
			Listener seen = LogIn(user, true, s => s.Recovered != null);
			Assert.True(seen.Recovered.Duel.Turn > 0);
			// Compared as arrays so one failure shows all five values.
			Assert.Equal(new object[] { DuelType.RankingPVE, PlayerNo.Player1, "tester", "AI", DB.DuelPVPTierDataRepository.Find("RankPVP_Bronze3").BattlefieldBackground },
				new object[] { seen.Recovered.Duel.DuelType, seen.Recovered.Duel.MyPlayerNo, seen.Recovered.DuelSceneParameter.MyName, seen.Recovered.DuelSceneParameter.OpponentName, seen.Recovered.DuelSceneParameter.BattlefieldImage });
		}

		// Not resumed: conceded, the loss is counted in the ranked record, the room is left and the start goes to the main menu.
		[Fact]
		public void ALeftRankedAIDuelNotResumedIsConcededAsALoss()
		{
			UserState user = UserInRankedAIDuel();
			// Waits for the state switch and for the account row's Fields[5] to clear, which marks
			// the room left.
			Listener seen = LogIn(user, false, s => s.Menu != null && user.Document.Find(UserState.AccountTypeId, "").Fields[5] == null);
			Assert.Equal(MVStateModule.State.MainMenu, seen.Menu.State);
			ServerDocument.Row record = user.SeasonRecord("rankingPVP");
			// The record starts at 1, 1, 0 (from AddSeasonRecord); after the conceded loss, fields
			// 1 to 4 are 2, 1, 1, 1.
			Assert.Equal(new object[] { 2, 1, 1, 1 }, new object[] { record.Fields[1], record.Fields[2], record.Fields[3], record.Fields[4] });
			Assert.Null(user.Document.Find(UserState.AccountTypeId, "").Fields[5]);
		}

		// The room's duel ended on the server after the login (PVPRoom.ResumeDuel answers ALREADY_FINISHED): not resumed,
		// the start still goes to the main menu (the failed ResumeDuel of the concede asked it again, for ever).
		[Fact]
		public void ARoomEndedAfterTheLoginStillLeadsToTheMainMenu()
		{
			UserState user = UserInRankedAIDuel();
			// FinishPVPRoom as afterLogin ends the room after the login and before the dialogue.
			Listener seen = LogIn(user, false, s => s.Menu != null, user.FinishPVPRoom);
			Assert.Equal(MVStateModule.State.MainMenu, seen.Menu.State);
		}

		// alice left the running instant room she and bob (one world) confirmed; not resumed, it is conceded and
		// finished by InstantPVP.FinishDuel with no finish record (the duel read before the concede had not ended): the
		// room's ended duel gives the result, the finish is answered (the client's account sees the room cleared) and no kick.
		[Fact]
		public void ALeftInstantDuelNotResumedIsFinishedByTheRoomsDuel()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			foreach (UserState u in new[] { alice, bob })
			{
				u.AddCard("SpiderManPeterParker", 1);
				u.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			}
			// One serialized duel shared through the world, so both users join the same room.
			world.PvpDuel = Tests.Screens.FriendDuelTest.SerializedDuel(DuelType.RandomPVP);
			// Both wait before either confirms, so the confirmations find each other.
			bob.WaitInstantPVP(0);
			alice.WaitInstantPVP(0);
			bob.ConfirmInstantPVP();
			alice.ConfirmInstantPVP();
			// Also waits until the client's own account shows the room cleared.
			Listener seen = LogIn(alice, false, s => s.Menu != null && GameSystem.FindModule<ServerDataModule>().User.Account.TryRead().pvpRoomName == null);
			Assert.Equal(MVStateModule.State.MainMenu, seen.Menu.State);
			Assert.Null(alice.Document.Find(UserState.AccountTypeId, "").Fields[5]);
			// Alice conceded, so the room's ended duel does not make her the winner.
			Assert.False(alice.PVPDuelRoom().IsWinner(alice));
		}
	}
}
