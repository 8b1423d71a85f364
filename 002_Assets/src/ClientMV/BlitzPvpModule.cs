/*
 * Handles the client side of a Blitz PvP duel. StartDuel asks the server for room info; if the
 * duel has already ended, the result is reported at once and the result scene is shown, otherwise
 * the start actions are queued. Finish records the last PvP result, then sends the finish record
 * to the competition arena or to normal Blitz PvP, chosen by BlitzArenaModule. If room info cannot
 * be fetched, the result scene is shown based on the current winner.
 */
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
    internal class BlitzPvpModule : PvpModule
    {
        public override void Finish(PVPResult clientResult, Action success, Action failed)
        {
            var endModule = GameSystem.FindModule<DuelScene.DuelSceneEndModule>();
            // The last PvP result is recorded before the RPC, so it is set whether the server call
            // succeeds or fails.
            endModule.RecordLastPvpResult(EvtaRel.Duel.DuelType.BlitzPVP);

            var rpc = GameSystem.FindModule<RPCModule>();
            var blitzArenaModule = GameSystem.FindModule<BlitzArenaModule>();
            // Competition-arena duels report through BlitzArena and all others through BlitzPVP;
            // the two branches differ only in that endpoint.
            if (blitzArenaModule.IsCompetitionArena())
            {
                rpc.BlitzArena.FinishDuelAsync(Duel.CreateFinishRecord(),
                    (result) => { success(); },
                    (result) =>
                    {
                        failed();
                        Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                    });
            }
            else
            {
                rpc.BlitzPVP.FinishDuelAsync(Duel.CreateFinishRecord(),
                    (result) => { success(); },
                    (result) =>
                    {
                        failed();
                        Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                    });
            }
        }

        public override void StartDuel()
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.PVPRoom.GetPVPRoomBasicInfoAsync((result) =>
            {
                // 재대결하러 왔는데 게임이 이미 끝나있는 경우.
                if (Duel.IsDuelEnd)
                {
                    // Any winner other than the local player, including none, counts as Lose.
                    PVPResult pvpResult = (Duel.Winner == Duel.MyPlayerNo) ? PVPResult.Win : PVPResult.Lose;
                    Finish(pvpResult,
                        () =>
                        { 
                            ShowRewardBox();
                            ShowCosmicFragmentBox();
                        },
                        () => { });
                    // Returning here keeps an ended duel from being started again.
                    return;
                }

                StartBlitzPvp();

                // 시작하고 있다는 표시를 보여줌
                if (Duel.DuelType.IsPvp())
                {
                    ShowWaitOpponentMsg();
                }
            }, OnErrorPVPRoomGetBasicInfo);
        }

        public void StartBlitzPvp()
        {
            InitializeDrawMyHand();

            // The hand is drawn before this start action is queued.
            var action = new BlitzStartDuel(Duel.MyPlayerNo);
            AddDuelAction(action);
        }

        private void OnErrorPVPRoomGetBasicInfo(LogicError result)
        {
            // The win flag compares the duel's current Winner, whether or not the duel has ended.
            bool isWin = (Duel.Winner == Duel.MyPlayerNo);
            ShowDuelResultSceneWhenTimeOutLose showResultMsg = new ShowDuelResultSceneWhenTimeOutLose();
            showResultMsg.IsWin = isWin;
            showResultMsg.Dispatch();
        }

        // 재대결하러 왔는데 듀얼이 이미 끝나 있을 때 (StartDuel, FinishDuel 뒤): 끝난 듀얼의 결과 장면을 보인다. 보상 상자는 그 장면에 있다.
        private void ShowRewardBox()
        {
            ShowDuelResultSceneWhenTimeOutLose showResultMsg = new ShowDuelResultSceneWhenTimeOutLose();
            showResultMsg.IsWin = (Duel.Winner == Duel.MyPlayerNo);
            showResultMsg.Dispatch();
        }

        // 코스믹 조각은 FinishDuel 의 보상과 함께 결과 장면에 온다: 듀얼 장면에서 따로 보일 것이 없다.
        private void ShowCosmicFragmentBox()
        {
        }
    }
}
