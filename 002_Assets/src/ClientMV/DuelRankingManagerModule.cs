/*
 * Ranked PVP version of the ranking manager. It reads this mode's season record under one fixed
 * key, and its tier and arena checks hand that record to DuelPVPTierDataRepository. Starting an AI
 * match goes through the ranking RPC with the player's current deck index, and on success builds a
 * RankingPVE duel from the returned room. Switching to matchmaking is a dispatched state message.
 * The Testing handlers send RPCs that change the server-side win, loss or record state.
 */
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV
{
	using ClientMV.Protocol;
	using EvtaRel.Duel;
	using static ClientMV.Data.DB;
	using DuelType = EvtaRel.Duel.DuelType;

	internal class DuelRankingManagerModule : RankingManagerModule
	{
		/// <summary>
		/// Key passed to the base lookup; every season-dependent check in this class goes through
		/// GetLastSeasonData, which uses it.
		/// </summary>
		readonly string PVP_SEASON_KEY = "rankingPVP";

		public class ReadSeasonInfoComplete : MessageBase
		{
			public PVPSeason LastSeason;

			public ScheduleRow Schedule;
		}

		public class ReadRankingListComplete : MessageBase
		{
			/// <summary>
			/// Nullable, so "no rank" can be told apart from any numeric rank.
			/// </summary>
			public int? MyRank;

			public List<PVPRanker> TopRankers;

			public List<PVPRanker> NearbyRankers;
		}

		/// <summary>
		/// The answer follows whatever record GetLastSeasonData returns for this mode's key.
		/// </summary>
		public override bool CheckIsFirstTier()
		{
			return DuelPVPTierDataRepository.IsFirstTier(GetLastSeasonData());
		}

		public override void StartServerPVE(System.Action failCallback)
		{
			DeckModule deckModule = GameSystem.FindModule<DeckModule>();
			RPCModule rpc = GameSystem.FindModule<RPCModule>();

			// failCallback is only called on the error path, after logging the server message, so
			// the success path never reports back to the caller.
			rpc.RankingPVP.StartAIAsync(deckModule.CurrentDeckIndex, delegate (RankingPVP_StartAI.Ret result)
			{
				ClientMV.DuelScene.DuelFactory.CreatePvpDuel(DuelType.RankingPVE, result.roomInfo, result.serializedDuel);
			}, delegate (LogicError result)
			{
				Trace.Error("StartAIAsync is Failed:" + result.msg);
				failCallback();
			});
		}

		public override void SwitchToMatching()
		{
			new MVStateModule.SwitchToMatching(DuelType.RankingPVP).Dispatch();
		}

		public override SeasonRecordRow GetLastSeasonData()
		{
			return GetLastSeasonData(PVP_SEASON_KEY);
		}

		public bool IsCompetitionArena()
		{
			return DuelPVPTierDataRepository.IsCompetitionArena(GetLastSeasonData());
		}

		#region Testing

		public class IncreaseWinCall : MessageBase { }

		public class IncreaseLoseCall : MessageBase { }

		public class ClearRecordCall : MessageBase { }

		/// <summary>
		/// Both callbacks are empty, so neither success nor failure updates any local state or UI.
		/// </summary>
		[Handler]
		void Handler(IncreaseWinCall msg)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Testing.IncreaseRankingPVPWinAsync(delegate (Testing_IncreaseRankingPVPWin.Ret result)
			{
			}, delegate (LogicError result)
			{
			});
		}

		[Handler]
		void Handler(IncreaseLoseCall msg)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Testing.IncreaseRankingPVPLoseAsync(delegate (Testing_IncreaseRankingPVPLose.Ret result)
			{
			}, delegate (LogicError result)
			{
			});
		}

		[Handler]
		void Handler(ClearRecordCall msg)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Testing.ClearRankingPVPRecordAsync(delegate (Testing_ClearRankingPVPRecord.Ret result)
			{
			}, delegate (LogicError result)
			{
			});
		}
		#endregion
	}
}
