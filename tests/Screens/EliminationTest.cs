/*
 * Runs elimination mode through its client modules over a connection built from a UserState.
 * `User` loads the data and gives the user a valid deck, a running season with its tier table and
 * opponent, and a record for that season. `Run` connects and completes the season read before
 * handing over. `Start` can write the elimination deck first. It then registers the scene module,
 * dispatches the start and waits for a duel switch or a dialogue. The tests check what the
 * listener caught and the server's user document.
 */
using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.UI.Modal;
using ClientMV.UI.Rank;
using EvtaRel;
using EvtaRel.Duel;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace Tests.Screens
{
	// Elimination: the laboratory screen reads the season (EliminationModule.InitEliminationState), the deck editor writes
	// the elimination deck (DeckModule.SubmitDeckList -> Elimination.WriteDeck), and the screen's start
	// (EliminationSceneModule, RankStandByUI.StartDuel -> EliminationModule.StartDuelCall -> Elimination.Start) makes the
	// duel against the server's opponent (DuelFactory.CreateEliminationDuel); ServerDuelTest plays it to its score.
	[Collection("Engine")]
	public class EliminationTest
	{
		/// <summary>
		/// The key that the running season and the user's record for it are stored under.
		/// </summary>
		private const string Season = "Elimination:3";

		/// <summary>
		/// Keeps the latest duel switch and dialogue; either one ends Start's wait.
		/// </summary>
		private class Listener : Module
		{
			public MVStateModule.SwitchToDuel Duel;
			public ModalModule.OpenDialogueMessage Dialogue;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Duel = msg;
			}

			[Handler]
			private void On(ModalModule.OpenDialogueMessage msg)
			{
				Dialogue = msg;
			}
		}

		/// <summary>
		/// Ten level-1 LokiLaufeyson cards. They are serialized into the opponent and compared with
		/// player 2's deck.
		/// </summary>
		private static readonly DeckInfo OpponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 1), 10).ToList());
		// a deck the deck rules take (12 cards, three of them zero-cost characters), the user's default deck as well
		private static readonly string[] MyCards = Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToArray();

		private static UserState User()
		{
			// The data is loaded here because the tier table read below needs it.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddCard("Dummy", 1);
			user.AddLeader("HelaHelaOdinsdottir"); // the opponent's AI leader is one of the user's (AILeaderFactory)
			user.AddDeck("Deck 1", "PlayerMale01", MyCards.ToList());
			// Copies each tier from the client's tier data into the season, so both sides score
			// with the same ranges.
			var tiers = DB.EliminationTierDataRepository.GetAllTierData().Select(t => new UserState.EliminationTier
				{ Name = t.Name, ScoreMinRange = t.ScoreMinRange, WinScore = t.WinScore, LoseScore = t.LoseScore }).ToList();
			var opponent = new JObject { ["userId"] = 99, ["userName"] = "Loki", ["userLevel"] = 5, ["deck"] = JObject.FromObject(OpponentDeck), ["score"] = 0, ["rank"] = 0, ["win"] = 0, ["tier"] = "Elimination_Bronze" };
			// The season ends 86400 seconds from now, so it is running throughout the test.
			user.StartEliminationSeason(Season, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400, tiers, opponent);
			// A Bronze record of 980 for the running season. The last slot is null here; the
			// reward test passes 4 there and reads it back as the rank.
			user.AddEliminationRecord(Season, "Elimination_Bronze", 980, null);
			return user;
		}

		// logged in, the laboratory screen's read of the season and of the last season's reward done
		private static void Run(UserState user, Action<Connected, ServerDataModule, EliminationModule, Listener, EliminationModule.SeasonEndReward> then)
		{
			var data = new ServerDataModule();
			var elimination = new EliminationModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), elimination, listener))
			{
				net.PumpUntil(() => data.User != null);
				bool read = false;
				EliminationModule.SeasonEndReward reward = null;
				// The season is ignored; only the last season's reward is kept for the tests.
				elimination.InitEliminationState((season, seasonReward) => { read = true; reward = seasonReward; });
				net.PumpUntil(() => read);
				then(net, data, elimination, listener, reward);
			}
		}

		private static void Start(bool writeDeck, Action<Connected, ServerDataModule, Listener> then)
		{
			Run(User(), (net, data, elimination, listener, reward) =>
			{
				if (writeDeck)
				{
					bool written = false;
					// A refused write fails the test at once instead of leaving the wait to pump.
					GameSystem.FindModule<DeckModule>().SubmitDeckList(DeckType.Elimination, MyCards.ToList(), LeaderName.FromRawValue("PlayerMale01"), () => written = true, () => Assert.Fail("WriteDeck refused"));
					net.PumpUntil(() => written);
				}
				// Registered only once the write has been answered, so the start below reaches a
				// server that already holds the deck.
				GameSystem.RegisterModule(new EliminationSceneModule());
				new RankStandByUI.StartDuel().Dispatch();
				// Waiting for either outcome lets a refused start end the wait as well.
				net.PumpUntil(() => listener.Duel != null || listener.Dialogue != null);
				then(net, data, listener);
			});
		}

		[Fact]
		public void AWrittenEliminationDeckStartsADuelAgainstTheServersOpponent()
		{
			Start(true, (net, data, listener) =>
			{
				Assert.NotNull(listener.Duel);
				DuelParameter parameter = listener.Duel.DuelParameter;
				Assert.Equal(EvtaRel.Duel.DuelType.Elimination, parameter.Type);
				Assert.Equal(MyCards, parameter.GetDeckInfo(PlayerNo.Player1).Cards.Select(c => c.CardName));
				Assert.Equal(OpponentDeck.Cards, parameter.GetDeckInfo(PlayerNo.Player2).Cards);
				// The server stored the opponent on the user's elimination state.
				Assert.Equal("Loki", data.User.Elimination.TryRead().opponentUserName);
			});
		}

		// without an elimination deck the server refuses the start: no duel, the screen's season-over dialogue
		[Fact]
		public void WithoutAWrittenDeckTheStartIsRefused()
		{
			Start(false, (net, data, listener) =>
			{
				Assert.Null(listener.Duel);
				Assert.NotNull(listener.Dialogue);
			});
		}

		// the last season's reward (LaboratorySceneModule.ReceiveEliminationReward): received once; a second claim is refused
		[Fact]
		public void TheLastSeasonsRewardIsReceivedOnce()
		{
			var user = User();
			// A Silver record of 1200 with rank 4 for the previous season, which makes its reward
			// claimable.
			user.AddEliminationRecord("Elimination:2", "Elimination_Silver", 1200, 4);
			Run(user, (net, data, elimination, listener, reward) =>
			{
				Assert.True(reward.Available);
				Assert.Equal(3, reward.SeasonNumber);
				Assert.Equal(4, reward.Rank);
				bool received = false;
				elimination.ReceiveReward(() => received = true);
				net.PumpUntil(() => received);
				// The claim marks the previous season's record as rewarded.
				Assert.True(data.User.EliminationSeasonRecord.ReadByKey("Elimination:2").rewarded);

				string refused = null;
				// The refusal shows only as this logged text, and the second claim's success
				// callback fails the test.
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("Elimination ReceiveRewardAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				elimination.ReceiveReward(() => Assert.Fail("received twice"));
				net.PumpUntil(() => refused != null);
				UnityEngine.Application.logMessageReceived -= onLog;
			});
		}
	}
}
