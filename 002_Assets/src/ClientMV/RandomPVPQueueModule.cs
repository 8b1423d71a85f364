/*
 * Binds the queue state machine to the InstantPVP service for random matches, returning to the
 * main menu when the queue is left. On registration it pushes a UI history entry whose back action
 * is SwitchToCancelState, so leaving goes through the base cancel logic. Waiting, cancelling and
 * confirming each make one InstantPVP call.
 */
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using SELRINOR.Network;
using System;
using UnityEngine;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
    class RandomPVPQueueModule : QueueModuleBase
    {
        /// <summary>
        /// Sent with every wait request, next to the deck index.
        /// </summary>
        static readonly string pvpVersion = "1";

        public RandomPVPQueueModule() : base(MVStateModule.State.MainMenu, DuelType.RandomPVP)
        {
        }

        public override void OnRegistered()
        {
            new UIHistoryModule.PushHistory()
            {
                Name = "Battle",
                NameKey = "Text/UIHistory/UIHistoryData/Name/Battle",
                IsHideBackButton = true,
                OnBack = SwitchToCancelState
            }.Dispatch();
        }

        protected override void ProcessCancel(Action successCallback, Action<LogicError> failCallback)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.InstantPVP.CancelAsync(
                (ClientMV.Protocol.InstantPVP_Cancel.Ret result) =>
                {
                    Debug.Log($"RandomPVP Cancel");

                    // The base class decides which scene to return to.
                    successCallback();
                },
                (LogicError result) =>
                {
                    // The error is passed on unchanged, so the base class can test it for
                    // NOT_IN_QUEUE.
                    failCallback(result);
                });
        }

        protected override void ProcessWait(int deckIndex)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // The success result is ignored; the queue moves on only through the base class's
            // match message handlers.
            rpc.InstantPVP.WaitAsync(
                deckIndex,
                 pvpVersion,
                (ClientMV.Protocol.InstantPVP_Wait.Ret result) =>
                {
                },
                (LogicError result) =>
                {
                    Trace.Error("WaitAsync is Failed:" + result.msg);
                });
        }

        protected override void ProcessConfirm()
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.InstantPVP.ConfirmAsync(
                (ClientMV.Protocol.InstantPVP_Confirm.Ret result) =>
                {
                    // Success is only logged; the duel itself starts when a start message arrives.
                    Debug.Log($"InstantPVP Confirmed");
                },
                (LogicError result) =>
                {
                    Trace.Error("ConfirmAsync is Failed:" + result.msg);
                });
        }
    }
}
