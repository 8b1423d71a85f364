/*
 * Specializes the ranking manager for Blitz PvP. Season data is read under the "blitzPVP" key, and
 * both the first-tier check and the competition-arena check read that last-season row. It also
 * starts a server-side PvE duel over RPC and switches to Blitz PvP matching. Three empty messages,
 * each with its own handler, call testing RPCs that raise wins, raise losses or clear the Blitz
 * PvP record.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel.Duel;
using Melvezo;
using static ClientMV.MVStateModule;
using SELRINOR.Network;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{ 
    using static ClientMV.Data.DB;
    class BlitzDuelRankingManagerModule : RankingManagerModule
    {
        public class IncreaseBlitzWinCall : MessageBase
        {
        }

        public class IncreaseBlitzLoseCall : MessageBase
        {
        }

        public class ClearBlitzRecordCall : MessageBase
        {
        }

        /// <summary>
        /// This key picks the season row that the base GetLastSeasonData looks up.
        /// </summary>
        private readonly string PVP_SEASON_KEY = "blitzPVP";

        public override bool CheckIsFirstTier() => BlitzPVPTierDataRepository.IsFirstTier(GetLastSeasonData());
        public override void StartServerPVE(Action failCallback)
        {
            RPCModule rpc = GameSystem.FindModule<RPCModule>();
            // On success the result's room info and serialized duel are used to create a duel of
            // type BlitzServerPVE. On failure the message is logged and failCallback runs.
            rpc.BlitzPVP.StartAIAsync((result) =>
            {
                DuelScene.DuelFactory.CreatePvpDuel(DuelType.BlitzServerPVE, result.roomInfo, result.serializedDuel);
            }, (result) =>
            {
                Trace.Error("StartAIAsync is Failed:" + result.msg);
                failCallback();
            });
        }

        public override void SwitchToMatching()
        {
            // Dispatches the matching switch for BlitzPVP.
            new SwitchToMatching(DuelType.BlitzPVP).Dispatch();
        }

        public override SeasonRecordRow GetLastSeasonData()
        {
            return GetLastSeasonData(PVP_SEASON_KEY);
        }

        public bool IsCompetitionArena()
        {
            return BlitzPVPTierDataRepository.IsCompetitionArena(GetLastSeasonData());
        }

        /// <summary>
        /// The results of these testing calls are ignored, whether the call succeeds or fails.
        /// </summary>
        [Handler]
        private void Handler(IncreaseBlitzWinCall msg)
        {
            RPCModule rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.IncreaseBlitzPVPWinAsync((result) => { },
                (result) => { });
        }

        [Handler]
        private void Handler(IncreaseBlitzLoseCall msg)
        {
            RPCModule rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.IncreaseBlitzPVPLoseAsync((result) => { }, (result) => { });
        }

        [Handler]
        private void Handler(ClearBlitzRecordCall msg)
        {
            RPCModule rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.ClearBlitzPVPRecordAsync((result) => { }, (result) => { });
        }
    }
}
