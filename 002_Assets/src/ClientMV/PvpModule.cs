/*
 * Runs the client side of a server-hosted PVP duel. Local actions are sent to the PVPRoom service.
 * Results come back as executions, which are applied to the local Duel and then queued for
 * presentation. A DuelNewExecutionMessage triggers a fetch of executions by serial number, and
 * these are split into batches before being applied. The ignoreDuelAction flag blocks actions from
 * the moment one final action is sent until executions next arrive. Subclasses supply Finish,
 * which reports a finished duel to their own service.
 */
using Melvezo;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using Silvervine;
using Silvervine.Client.NET;
using ClientMV.DuelScene;
using ClientMV.UI;
using EvtaRel.Duel.Action;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace ClientMV
{
    abstract class PvpModule : DuelModule
    {
        /// <summary>
        /// While true, outgoing actions are dropped and IsValidAction rejects every action. It is
        /// cleared only after OnNewExecution applies executions.
        /// </summary>
        bool ignoreDuelAction = false;

        protected PvpModule() : base()
        {
        }

        public override void AddDuelAction(IDuelAction action)
        {
            if (Duel == null || Duel.IsDuelEnd)
                return;

            if (ignoreDuelAction)
                return;

            // Before the DuelStarted flag is set, only the three start-duel actions are sent, and
            // any other action is silently dropped. Actions are sent as their name plus their
            // Json.NET serialization.
            if (Duel.HasFlag(DuelFlag.DuelStarted) || action is DuelActionStartDuel || action is BlitzStartDuel || action is EliminationStartDuel)
            {
                var actionName = action.GetActionName();
                var actionData = Newtonsoft.Json.JsonConvert.SerializeObject(action);
                var rpc = GameSystem.FindModule<RPCModule>();

                rpc.PVPRoom.AddDuelActionAsync(actionName, actionData,
                    (PVPRoom_AddDuelAction.Ret result) =>
                    {
                    },
                    (LogicError result) =>
                    {
                        Trace.Error("AddDuelActionAsync is Failed:" + result.msg);
                    });
            }
        }

        public void AddDuelActionAndIgnoreOtherAction(IDuelAction action)
        {
            // 액션을 전송한 다음 동작 
            AddDuelAction(action);
            // The flag is set after sending, so the action passed here still goes out; later
            // actions are blocked.
            ignoreDuelAction = true;
        }

        public override bool IsValidAction(IDuelAction action)
        {
            if (ignoreDuelAction)
                return false;

            return base.IsValidAction(action);
        }

        public override void StartDuel()
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // Only whether this call succeeds or fails matters; its result is not read.
            rpc.PVPRoom.GetPVPRoomBasicInfoAsync(
                (PVPRoom_GetPVPRoomBasicInfo.Ret result) =>
                {
                    if (Duel.IsDuelEnd)
                    {
                        // For a duel that has already ended, Win or Lose comes from comparing the
                        // winner with the local player number. The result scene is shown only if
                        // Finish succeeds.
                        PVPResult clientResult = (int)Duel.Winner == (int)Duel.MyPlayerNo ? PVPResult.Win : PVPResult.Lose;
                        Finish(clientResult,
                            () =>
                            {
                                void FinishedTimeLimitProcess()
                                {
                                    bool mePerspective = (int)Duel.Winner == (int)Duel.MyPlayerNo;
                                    new ShowDuelResultSceneWhenTimeOutLose()
                                    {
                                        IsWin = mePerspective
                                    }.Dispatch();
                                }

                                FinishedTimeLimitProcess();
                            },
                            () =>
                            {
                                // FinishDuelAsync Fail
                            });
                    }
                    else
                    {
                        // Otherwise the duel is started, and for PVP duel types a
                        // waiting-for-opponent presentation is queued.
                        AddStartDuelAction();

                        if (Duel.DuelType.IsPvp())
                            ShowWaitOpponentMsg();
                    }
                },
                (LogicError result) =>
                {
                    // If the room info cannot be fetched, the result scene is shown directly,
                    // using the same win test and without reporting to the server.
                    bool isWin = (int)Duel.Winner == (int)Duel.MyPlayerNo;

                    new ShowDuelResultSceneWhenTimeOutLose()
                    {
                        IsWin = isWin
                    }.Dispatch();
                });

            return;
        }

        public void ShowWaitOpponentMsg()
        {
            // The waiting notice is only queued for presentation and is not applied to the Duel
            // state. Nothing happens if no PresentationInterpreter is registered.
            List<IExecution> executions = new List<IExecution>();
            executions.Add(new ShowWaitOpponent());

            PresentationInterpreter pInterpreter = GameSystem.ModuleManager.Find<PresentationInterpreter>();
            if (pInterpreter != null)
            {
                pInterpreter.AddPresentation(executions);
            }
        }

        public override void GiveUpDuel()
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // Only sends the concession; the success result is ignored and failures are logged.
            rpc.PVPRoom.ConcedeAsync(
                (PVPRoom_Concede.Ret result) =>
                {
                },
                (LogicError result) =>
                {
                    Trace.Error("ConcedeAsync is Failed:" + result.msg);
                });
        }

        private List<List<IExecution>> MakeBatch(List<DuelExecutionItem> executions)
        {
            // Each PresentationTriggerExecution after the first starts a new batch, because
            // hasTriggered is never reset. For A, T1, B, T2, C, T3 the batches are [A, T1, B],
            // [T2, C] and [T3]. An empty input gives one empty batch.
            List<List<IExecution>> batchList = new List<List<IExecution>>();

            List<IExecution> batch = new List<IExecution>();
            bool hasTriggered = false;

            foreach (var item in executions)
            {
                IExecution execution = ExecutionFactory.Create(item.name, item.data);

                if (execution is PresentationTriggerExecution)
                {
                    // 1개의 배치 리스트에는 PresentationTriggerExecution은 1개만 담을수 있다
                    // 2개 이상 담길경우 replay에서 복구할때 2번째 PresentationTriggerExecution 까지 바로 실행으로 간주 할수 있다
                    if (hasTriggered)
                    {
                        batchList.Add(batch);
                        batch = new List<IExecution>();
                    }
                    else
                        hasTriggered = true;
                }

                batch.Add(execution);
            }

            batchList.Add(batch);

            return batchList;
        }

        private void ProcessBatch(List<IExecution> batch)
        {
            // Every execution in the batch updates the Duel before the batch reaches the
            // presentation queue, so the state can run ahead of what is on screen.
            foreach (var execution in batch)
                DuelProcessor.ProcessDuelExecution(Duel, execution);

            PresentationInterpreter pInterpreter = GameSystem.ModuleManager.Find<PresentationInterpreter>();
            if (pInterpreter != null)
                pInterpreter.AddPresentation(batch);
        }

        protected virtual void ProcessExecution(List<DuelExecutionItem> executions)
        {
            var batchList = MakeBatch(executions);

            foreach (var batch in batchList)
            {
                ProcessBatch(batch);
            }
        }

        [Melvezo.Handler]
        void OnNewExecution(DuelNewExecutionMessage message)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.PVPRoom.GetDuelExecutionAsync(message.Sn,
                (PVPRoom_GetDuelExecution.Ret result) =>
                {
                    // Returning early here leaves ignoreDuelAction unchanged.
                    if (Duel == null || Duel.IsDuelEnd || result.executions == null)
                        return;

                    ProcessExecution(result.executions);

                    // After the executions are applied, a main phase on the local player's turn
                    // triggers a UI refresh for that side.
                    if (Duel.Phase == Phase.MainPhase && (int)Duel.MyPlayerNo == (int)Duel.TurnSide)
                    {
                        new DuelSceneMainModule.UpdateAfterUseCardMessage()
                        {
                            PlayerNo = Duel.TurnSide
                        }.Dispatch();
                    }

                    if (ignoreDuelAction)
                        ignoreDuelAction = false;
                },
                (LogicError result) =>
                {
                    Trace.Error("GetDuelExecutionAsync is Failed:" + result.msg);
                });
        }
    }
}
