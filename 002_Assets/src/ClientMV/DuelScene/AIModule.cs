/*
 * Drives the AI turn from the per-frame Update. In MainPhase, with the duel not ended and no think
 * pending, it loads the mode's score weights and starts ProcessAIThink. That coroutine runs an
 * AIBrain either inline or through the StartAI thread handler. It then queues the chosen action on
 * the AIPlayer and hands it to the DuelModule. The flag aiThinkWaiting gates Update, so while
 * MainPhase lasts a fresh think follows each finished one.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using Melvezo;
using static ClientMV.Data.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class OnNewExecuitionDone : MessageBase { }

    class AIModule : Module
    {
        [Injection] DuelModule duelModule;

        private bool aiThinkWaiting;
        /// <summary>
        /// Counts frames since the last think began; it is only used in the log line.
        /// </summary>
        private int frameCountForDebug;
        private Stopwatch stopwatch;
        private bool runOnOtherThread;

        public override void OnRegistered()
        {
            this.aiThinkWaiting = false;
            this.frameCountForDebug = 0;
            this.stopwatch = new Stopwatch();
            // Config key AI_RunOnMT, defaulting to true, selects the worker-thread path.
            runOnOtherThread = GameSystem.Config.GetBool("AI_RunOnMT", true);
        }

        public override void Update()
        {
            var duel = this.duelModule.Duel;
            if(duel == null)
                return;

            // Releases the gate for the next turn regardless of where the coroutine is.
            if(duel.Phase == Phase.TurnEndPhase)
                this.aiThinkWaiting = false;

            PlayerNo playerNo = duel.TurnSide;
            AIPlayer aiPlayer = duel.GetAIPlayer(playerNo);
            if(duel.IsDuelEnd == false && duel.Phase == Phase.MainPhase && this.aiThinkWaiting == false)
            {
                if(aiPlayer.AIMode != AIMode.Disable)
                {
                    this.frameCountForDebug = 0;
                    this.stopwatch.Reset();
                    this.stopwatch.Start();

                    aiPlayer.SetAIScore(AIDataRepository.GetAIScore(aiPlayer.AIMode));
                    Chore.Execute(this.ProcessAIThink(duel, playerNo, aiPlayer));
                }
            }

            ++this.frameCountForDebug;
        }

        #region AI Think On Other Thread
        class StartAI : MessageBase
        {
            public AIBrain Brain;
        }
        class FinishAI : MessageBase { }

        [Handler(ChoreScheme.Thread)]
        private void Handler(StartAI msg)
        {
            List<IEnumerator> chores = new List<IEnumerator>();
            chores.Add(msg.Brain.Think());

            // Assigned to a dummy first because a lambda can only call itself through a variable
            // that is already assigned.
            Func<IEnumerator, bool> moveNext = (IEnumerator dummy) => false;

            //AI 로직에서는 wwwModule.FromCache 같이 Handler 기반으로 동작하는 MessageWait 기능이 경우에 따라 사용되고 있음.
            //따라서 Thread 스케줄러 타입인 상황에서도 일반 IEnumerator 에 대해서 메인스레드에서 호출된 IEnumerator 처럼
            //처리되도록 재귀적으로 처리해 준다.
            moveNext = (IEnumerator routine) =>
            {
                // Advances the deepest nested enumerator first, and the enclosing one steps only
                // when that has nothing left. Example: a Think that yields a sub-routine keeps
                // stepping the sub-routine until it ends, then moves Think on.
                IEnumerator sub = routine.Current as IEnumerator;
                if(sub != null && moveNext(sub))
                    return true;
                return routine.MoveNext();
            };

            while(chores.Count > 0)
            {
                for(int i = 0; i < chores.Count; ++i)
                {
                    //하나의 루틴을 돌때마다 스레드 슬립이 발생하지 않으면 WWW 로직이 혼란에 빠진다.
                    Thread.Sleep(0);
                    IEnumerator current = chores[i].Current as IEnumerator;
                    if(current != null && moveNext(current))
                        continue;
                    if(chores[i].MoveNext() == false)
                        chores.RemoveAt(i--);
                }

                //위 IEnumerator timeout issue를 개선해 놨더니, 이쪽에서 메모리 프로파일링 돌릴때 무한루프 현상이 생겨서
                //아래 한줄 추가함.
                Thread.Sleep(0);
            }

            //타 스레드 작업이 끝났으므로 finish를 던져준다.
            GameSystem.EnqueueDispatch(new FinishAI());
        }
        #endregion

        private IEnumerator ProcessAIThink(Duel duel, PlayerNo playerNo, AIPlayer aiPlayer)
        {
            this.aiThinkWaiting = true;
            AIBrain aiBrain = new AIBrain(duel, playerNo, aiPlayer);
            if(this.runOnOtherThread)
            {
                StartAI startAI = new StartAI();
                startAI.Brain = aiBrain;
                startAI.Dispatch();

                // The brain runs inside the StartAI handler, and this coroutine resumes only when
                // that handler dispatches FinishAI.
                yield return WaitFor.Message<FinishAI>();
            }
            else
                yield return aiBrain.Think();

            IDuelAction action = aiBrain.SelectedAction;
            aiPlayer.EnqueueAIBestAction(action);
            this.ProcessAction(action);

            stopwatch.Stop();

            UnityEngine.Debug.Log("Turn " + duel.Turn + " - " + playerNo + ", AI Think Frame : " + frameCountForDebug + ", Think Time : " + stopwatch.Elapsed);

            // Under ServerPveModule the gate stays closed until OnNewExecuitionDone arrives.
            if(this.duelModule is ServerPveModule)
                yield return WaitFor.Message<OnNewExecuitionDone>();

            this.aiThinkWaiting = false;
        }

        private void ProcessAction(IDuelAction action)
        {
            // Looks up the DuelModule through GameSystem rather than using the injected field. An
            // action that fails IsValidAction, or finds no module, is not added.
            DuelModule targetDuelModule = GameSystem.FindModule<DuelModule>();
            if(targetDuelModule != null && targetDuelModule.IsValidAction(action))
            {
                targetDuelModule.AddDuelAction(action);

                // For SpecialOps with a wave, the recruit-turn notice and its slots are cleared
                // after the AI acts.
                if(targetDuelModule.Duel.GetAIPlayer(action.playerNo).AIMode == AIMode.SpecialOps && targetDuelModule.Duel.Wave != null)
                {
                    targetDuelModule.Duel.Wave.IsNoticeRecruitTurn = false;
                    targetDuelModule.Duel.Wave.NoticeSlotSet.Clear();
                }
            }
        }
    }
}
