/*
 * Runs infinity mode as a chain of stage duels on one scene. Start queues scenario init, clears
 * the AlreadyDropResource flag and then starts the duel. On a win it looks up stage ID + 1, and
 * the run ends through the Infinity finish RPC when there is no next stage, the next stage is
 * locked (after an intermission dialogue) or the current stage is the last one. Otherwise the
 * server returns the next wave, and its serialized duel is built and started in place once the
 * reward popup calls back. A SkipCall message takes the same transition path, with the server
 * choosing the next stage.
 */
using System;
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using static Melvezo.GameSystem;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using UnityEngine;
using DuelSceneMainModule = ClientMV.DuelScene.DuelSceneMainModule;

namespace ClientMV
{
    internal class InfinityDuelModule : ServerScenarioDuelModule
    {
        private static Action<LogicError> dpi;

        public InfinityDuelModule()
        {
        }
        
        public override void StartDuel()
        {
            InitScenarioAction init = new InitScenarioAction(Duel.MyPlayerNo);
            AddDuelAction(init);

            // Each stage duel begins with AlreadyDropResource set to false, before the start
            // action.
            SetDuelFlagScript setDuelFlag = new SetDuelFlagScript(Duel.MyPlayerNo, DuelFlag.AlreadyDropResource, false);
            AddDuelAction(setDuelFlag);

            DuelActionStartDuel start = new DuelActionStartDuel(Duel.MyPlayerNo);
            AddDuelAction(start);
        }

        public override void Finish(PVPResult clientResult, Action success, Action failed)
        {
            Trace.Info("StageEnd");

            // Any result other than Win, cancels included, ends the whole run instead of retrying
            // the stage.
            if (clientResult != PVPResult.Win)
            {
                GameOver(success, failed);
                return;
            }

            var stageId = Duel.StageID;
            // The next stage is the current ID plus one; for example, clearing stage 5 looks up
            // stage 6.
            var nextStageId = stageId + 1;
            
            var nextData = DB.InfinityModeDataRepository.GetStageData(nextStageId);

            if (nextData == null) // 모든 스테이지를 클리어함.
            {
                GameOver(success, failed);
                return;
            }
            else
            {
                string transitKey = nextStageId.ToString();

                var errand = new UnlockMessage.IsAvailableProgressQuery(transitKey, false);
                // The run ends here only when the query succeeds and reports the key as
                // unavailable; the dialogue keyed by the next stage ID plays first, then GameOver.
                // If the query itself fails, play continues.
                if (errand.Query() && !errand.IsAvailable)
                {
                    PlayIntermissionDialogue(transitKey, () => { GameOver(success, failed); });
                    return;
                }

                // This check comes after the lock test, so a locked next stage plays its dialogue
                // even when the current stage is the last one.
                if (DB.InfinityModeDataRepository.IsLastStage(stageId))
                {
                    GameOver(success, failed);
                    return;
                }
            }

            // Computed before the RPC and passed to TransitDuel as its HUD flag.
            bool isEffecHud = Duel.OpponentPlayer.MaxHp == 99999;

            RPCModule rpc = FindModule<RPCModule>();
            // The current deck index is sent with the wave request. On success, the server's room
            // info and serialized duel are handed to TransitDuel with isSkip false.
            rpc.Infinity.NextWaveAsync(DeckModule.GetInstance().CurrentDeckIndex,
                (result) => { TransitDuel(result.roomInfo, result.serializedDuel, nextData, isEffecHud, false); },
                (error) =>
                {
                    Trace.Error("Infinity.NextWaveAsync is Failed: " + error.msg);
                    failed();
                });
        }

        private void GameOver(Action success, Action failed)
        {
            RPCModule rpc = FindModule<RPCModule>();
            // The stage ID is sent as a string; on failure, failed runs before the error is
            // logged.
            rpc.Infinity.FinishAsync(Duel.StageID.ToString(), (ret) => { success(); },
                (error) =>
                {
                    failed();
                    Trace.Error("Infinity.FinishAsync() is Failed: " + error.msg);
                });
        }

        private void TransitDuel(PVPRoomInfo roomInfo, string serializedDuel, InfinityStageData nextData, bool isEffectHud, bool isSkip)
        {
            // Objectives are cleared and the HUD and detail card hidden before the next duel is
            // built.
            ObjectiveController objectiveController = FindModule<ObjectiveController>();
            objectiveController.Clear();

            DuelSceneMainModule sceneModule = FindModule<DuelSceneMainModule>();
            sceneModule.HideHUD(true, isEffectHud);
            sceneModule.HideDetailCard();
            
            // With an intro script, the hand and battlefield are hidden and the next stage starts
            // from the overlay's completion callback; without one, it starts immediately.
            if (!nextData.IntroScript.IsNullOrEmpty())
            {
                sceneModule.HideMyHand();
                sceneModule.HideBattlefield();

                sceneModule.Background.ControlOverlay(1f, 1.5f, true, 0, () =>
                {
                    StartNextStage(roomInfo, serializedDuel, nextData, isSkip);
                });
            }
            else
            {
                StartNextStage(roomInfo, serializedDuel, nextData, isSkip);
            }
        }

        private void StartNextStage(PVPRoomInfo roomInfo, string serializedDuel, InfinityStageData nextData, bool isSkip)
        {
            // The build-and-start step is queued rather than run, and the reward popup's callback
            // dequeues it. The Count check makes a repeated callback do nothing once the step has
            // run.
            Queue<Action> queue = new Queue<Action>();
            
            queue.Enqueue(()=>
            {
                MVStateModule.SwitchToDuel param = DuelScene.DuelFactory.CreateInfinityDuel(roomInfo, serializedDuel, nextData);
                DuelScene.DuelFactory.InitDuel(param.DuelParameter, param.DuelSceneParameter, null, param.Duel);
                DuelScene.DuelFactory.StartDuel();
            } );
            
                
            ModalModule.OpenInfinityRewardPopup msg = new ModalModule.OpenInfinityRewardPopup();
            // The popup is for the stage just cleared, one below the next stage; for example, next
            // ID 7 shows the rewards for stage 6.
            msg.StageId = nextData.ID - 1;
            msg.Callback = () =>
            {
                if (queue.Count > 0)
                {
                    Action after = queue.Dequeue();
                    after();
                }
            };
            msg.IsSkip = isSkip;

            msg.Dispatch();
        }
        
        private void PlayIntermissionDialogue(string stageId, Action finish)
        {
            // On every call the dialogue resource is loaded and parsed into a map from stage ID
            // string to cutscene JSON.
            var intermissions = JsonConvert.DeserializeObject<Dictionary<string, string>>(BundleResources.LoadEncodedText("Data/Scenario/Stage/Dialogue_InfinityIntermissions"));
            // A missing entry is logged and finish still runs, so the caller's game over goes
            // ahead.
            if (!intermissions.ContainsKey(stageId))
            {
                Trace.Error("Dialogue_InfinityIntermissions에 " + stageId + " Dialogue가 존재하지 않습니다.");
                finish();
                return;
            }
                
            Presentation.PlayCutsceneMessage msg = new Presentation.PlayCutsceneMessage();
            msg.Type = CutsceneType.BattlefieldDialogue;
            msg.JsonString = intermissions[stageId];
            // finish runs when the cutscene completes; in Finish this is what ends the run.
            msg.OnComplete = finish;
            msg.Dispatch();

        }

        public class StartCall : MessageBase
        {
            public StartCall(Queue<Action> queue)
            {
                StartQueue = queue;
            }

            public Queue<Action> StartQueue { get; private set; }
        }

        [Handler]
        void OnHandle(StartCall msg)
        {
            // Runs at most one queued step per message and ignores a null or empty queue.
            if (msg.StartQueue != null)
            {
                if (msg.StartQueue.Count > 0)
                {
                    Action after = msg.StartQueue.Dequeue();
                    after();
                }
            }
        }

        public class SkipCall : MessageBase
        {
            public SkipCall()
            {
            }
        }

        [Handler]
        void OnHandle(SkipCall msg)
        {
            // Mirrors the win path, but the server picks the next stage. Its ID arrives as a
            // string and int.Parse throws on non-numeric text. On failure only the error is
            // logged, since no failed callback exists here.
            bool isEffecHud = Duel.OpponentPlayer.MaxHp == 99999;

            RPCModule rpc = FindModule<RPCModule>();
            rpc.Infinity.SkipAsync(DeckModule.GetInstance().CurrentDeckIndex,
                (result) =>
                {
                    int nextStageId = int.Parse(result.nextStageId);
                    TransitDuel(result.roomInfo, result.serializedDuel, DB.InfinityModeDataRepository.GetStageData(nextStageId), isEffecHud, true);
                },
                (err) => { Trace.Error("Infinity.SkipAsync is Failed: " + err.msg); });
        }
    }

    public static class InfinityScenarioHelper
    {
        /// <summary>
        /// Merges the stage's dialogues with the InfinityDefault set: stage keys win and defaults
        /// only fill missing keys. For example, stage keys {a} and defaults {a, b} give the stage's
        /// a plus the default b.
        /// </summary>
        public static Dictionary<string, string> LoadDialogues(InfinityStageData data)
        {
            Dictionary<string, string>
                dialogues = Cutscene.DialougeFactory.DialoguesJsonParse(data.ID);
            Dictionary<string, string> defaultDialogues =
                Cutscene.DialougeFactory.DialoguesJsonParse("InfinityDefault");
            foreach (var PAIR in defaultDialogues)
            {
                if (!dialogues.ContainsKey(PAIR.Key))
                    dialogues.Add(PAIR.Key, PAIR.Value);
            }

            return dialogues;
        }
    }
}
