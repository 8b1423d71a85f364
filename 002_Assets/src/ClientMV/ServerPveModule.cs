/*
 * Runs a PVE duel against a server-side AI on top of the PVP module. The server is told to start
 * the AI duel before the base start runs. Finishing is reported to the server, which leads to the
 * caller's success or failure callback. Each processed batch of executions is followed by an
 * OnNewExecuitionDone message.
 */
using Melvezo;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using ClientMV.Cutscene;
using System;
using EvtaRel.Duel.Scenario.Condition;
using ClientMV.DuelScene;
using ClientMV.Data;

namespace ClientMV
{
    internal class ServerPveModule : PvpModule
    {
        public ServerPveModule() : base()
        {
        }

        public override void StartDuel()
        {
            DeckModule deckmod = GameSystem.FindModule<DeckModule>();
            // A non-zero current deck index picks SampleDeckName1, and index 0 picks
            // SampleDeckName2.
            string initialDeckName = deckmod.CurrentDeckIndex != 0 ? InitialDeckDataRepository.SampleDeckName1 : InitialDeckDataRepository.SampleDeckName2;
            string deckString = ClientMV.Data.DB.InitialDeckDataRepository.GetString(initialDeckName);
            var module = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // The base start runs only once the server accepts. A failure is only logged, and the
            // duel is not started here.
            module.AIDuel.StartAsync(deckmod.CurrentDeckIndex, EvtaRel.EnumImpl<EvtaRel.LeaderName>.FromRawValue(Duel.OpponentPlayer.Leader.Name), deckString
                , (result) => base.StartDuel()
                , (result) => { Trace.Error("FinishAsync is Failed:" + result.msg); });
        }

        public override void Finish(PVPResult clientResult, Action success, Action failed)
        {
            var module = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            module.AIDuel.FinishAsync((result) => { success(); },
                (result) => { Trace.Error("FinishAsync is Failed:" + result.msg); failed(); });
        }

        override protected void ProcessExecution(List<DuelExecutionItem> executions)
        {
            base.ProcessExecution(executions);
            new OnNewExecuitionDone().Dispatch(null);
        }
    }
}
