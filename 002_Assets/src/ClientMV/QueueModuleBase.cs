/*
 * Drives a matchmaking queue through a state machine that subclasses use, supplying the server
 * calls for waiting, cancelling and confirming. SwitchToWaitState enters Wait and queues with the
 * current deck index, and a found message moves to Confirm and locks the back button. A start
 * message creates the duel. Cancel, an opponent cancel or a successful cancel request return to
 * the previous scene. Once in Switching, confirm and further returns are ignored.
 */
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI;
using EvtaRel.Duel;
using Melvezo;
using System;
using UnityEngine;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
    public abstract class QueueModuleBase : Module
    {
        public class LockBackButton : Melvezo.MessageBase
        {
        }

        public class UnlockBackButton : Melvezo.MessageBase
        {
        }

        public enum MatchState
        {
            None,
            Wait,
            Confirm,
            Canceling,
            Switching
        }

        [Injection] DeckModule deckModule;

        MatchState matchState = MatchState.None;
        readonly MVStateModule.State previousState;
        readonly DuelType startDuelType;

        protected QueueModuleBase(MVStateModule.State previousState, DuelType startDuelType)
        {
            this.previousState = previousState;
            this.startDuelType = startDuelType;
        }

        public void SwitchToWaitState()
        {
            Debug.Log($"StartWait()");

            // Only a repeated Wait throws; entering Wait from any other state is allowed.
            if (matchState == MatchState.Wait)
                throw new Exception("이미 Wait 상태 입니다.");
            matchState = MatchState.Wait;

            ProcessWait(deckModule.CurrentDeckIndex);
        }

        public void SwitchToCancelState()
        {
            Debug.Log($"Cancel()");

            // Cancelling is only possible from Wait.
            if (matchState != MatchState.Wait)
            {
                Debug.Log($"matchState != MatchState.Wait");
                return;
            }
            matchState = MatchState.Canceling;

            ProcessCancel(
                () =>
                {
                    ReturnToPreviousScene();
                },
                (LogicError result) =>
                {
                    // NOT_IN_QUEUE means the server holds no queue entry, so leaving is still
                    // correct. Any other failure restores Wait so that the cancel can be tried
                    // again.
                    if (result.msg == "NOT_IN_QUEUE")
                        ReturnToPreviousScene();
                    else
                    {
                        matchState = MatchState.Wait;
                        Trace.Error("CancelAsync is Failed:" + result.msg);
                    }
                });
        }

        protected abstract void ProcessWait(int deckIndex);
        protected abstract void ProcessCancel(System.Action successCallback, System.Action<LogicError> failCallback);
        protected abstract void ProcessConfirm();

        void SwitchToConfirmState()
        {
            // A second found message during Confirm throws. A found message during Canceling or
            // Switching is ignored, so it does not override a cancel or a scene change that is
            // already under way.
            if (matchState == MatchState.Confirm)
                throw new Exception("이미 Confirm 상태 입니다.");
            if (matchState == MatchState.Canceling)
            {
                Debug.Log($"PVP Canceling : Can't Confirm");
                return;
            }
            if (matchState == MatchState.Switching)
            {
                Debug.Log($"PVP Switching to Previous Scene : Can't Confirm");
                return;
            }

            new LockBackButton().Dispatch();

            matchState = MatchState.Confirm;
            ProcessConfirm();
        }

        void ReturnToPreviousScene()
        {
            // This guard makes the method run at most once, since both cancel responses and cancel
            // messages lead here.
            if (matchState == MatchState.Switching)
            {
                Debug.Log($"Already Switching");
                return;
            }

            new UnlockBackButton().Dispatch();
            matchState = MatchState.Switching;

            // Coming from the contents deck editor, LabArena reopens it as Laboratory_Arena and
            // BlitzPVP reopens it as Blitz. Any other duel type dispatches nothing.
            if (previousState == MVStateModule.State.ContentsDeckEditor)
            {
                switch (startDuelType)
                {
                    case DuelType.LabArena:
                        new MVStateModule.SwitchToContentsDeckEditor
                        {
                            DeckType = DeckEditor.DeckType.Laboratory_Arena
                        }.Dispatch();
                        break;
                    case DuelType.BlitzPVP:
                        new MVStateModule.SwitchToContentsDeckEditor
                        {
                            DeckType = DeckEditor.DeckType.Blitz
                        }.Dispatch();
                        break;
                }
            }
            else
                new MVStateModule.SwitchToState(previousState).Dispatch();
        }

        void StartPvp(DuelType duelType, PVPRoomInfo roomInfo, string serializedDuel)
        {
            new UnlockBackButton().Dispatch();
            // Switching stops later found and cancel messages from acting on a queue that has
            // become a duel.
            matchState = MatchState.Switching;

            DuelFactory.CreatePvpDuel(duelType, roomInfo, serializedDuel);
        }

        [Melvezo.Handler]
        void OnFound(PVPMatchFoundMessage message)
        {
            SwitchToConfirmState();
        }

        [Melvezo.Handler]
        void OnCancel(PVPMatchCancelMessage message)
        {
            ReturnToPreviousScene();
        }

        [Melvezo.Handler]
        void OnOpponentCancel(PVPMatchOpponentCancelMessage message)
        {
            ReturnToPreviousScene();
        }

        [Melvezo.Handler]
        void OnStart(PVPMatchStartMessage message)
        {
            // The duel type is the one fixed at construction, not one taken from the message.
            StartPvp(startDuelType, message.RoomInfo, message.SerializedDuel);
        }
    }
}
