/*
 * Runs the Blitz Trial operation scene. On registration it waits for
 * BlitzTrialDataManager.InitStage, then publishes five stage entries and pushes a UI history entry
 * whose back action returns to the main menu. Its handlers start a duel for a stage, reset the
 * stages and rebuild the list, open the stage start popup, and answer the blitz-mode query with
 * true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientMV.DuelScene;
using static ClientMV.Data.DB;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Operation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.OperationScene
{
    public class BlitzTrialSceneModule : Module
    {
        public override void OnRegistered()
        {
            BlitzTrialDataManager.InitStage(() =>
            {
                // InitializeCall needs the decks and reset data that InitStage has just loaded, so
                // it runs inside the callback.
                InitializeCall();
            
                new UIHistoryModule.PushHistory()
                {
                    Name = "BlitzTrial",
                    NameKey = "Text/UIHistory/UIHistoryData/Name/BlitzTrial",
                    OnBack = () => new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch()
                }.Dispatch();
            });
        }
        
        [Handler]
        private void Handler(OperationMessage.StartDuel msg)
        {
            DuelFactory.CreateDuel(BlitzTrialDataManager.GetBlitzTrialDataByID(msg.ID));
        }

        [Handler]
        private void Handler(OperationMessage.ResetStage msg)
        {
            // InitializeCall is passed as the callback, so the list is rebuilt from the refreshed
            // decks once the reset is done.
            BlitzTrialDataManager.ResetStage(InitializeCall);
        }
        
        [Handler]
        private void Handler(OperationMessage.ShowStageStartPopup msg)
        {
            new ModalModule.OpenBlitzTrialStartMessage()
            {
                StageID = msg.StageID,
                OnClose = msg.OnClose,
                OnConfirm = msg.OnConfirm
            }.Dispatch();
        }

        [Handler]
        private IEnumerator Handler(OperationMessage.ShowOperationAddIcon msg)
        {
            // Waits one second before showing the start popup, here with presentation off and no
            // close or confirm actions.
            yield return WaitFor.Seconds(1);
            
            new ModalModule.OpenBlitzTrialStartMessage()
            {
                StageID = msg.StageID,
                IsPresentationOn = false
            }.Dispatch();
        }

        [Handler]
        private bool Handler(CardView.IsBlitzMode msg)
        {
            return true;
        }
        
        private void InitializeCall()
        {
            List<OperationScrollData> operationScrollDataList = new List<OperationScrollData>();

            // Exactly five stages are built, so BlitzTrialDataDecks must hold at least five
            // opponents. Stage number i + 1 is turned into the stage-mode ID, which is both the
            // entry's Id and the key for its cleared flag in BlitzTrialDataTable.
            for (int i = 0; i < 5; i++)
            {
                int stageModeID = StoryModeConverter.GetStageModeIndex(StoryModeConverter.StageMode.BlitzTrial, i + 1);
                var opponentInfo = BlitzTrialDataManager.BlitzTrialDataDecks[i];
                DeckInfo deckInfo = BlitzTrialDataManager.GetDeckInfo(opponentInfo.userName);
                
                operationScrollDataList.Add(new OperationScrollData
                {
                    Index = i,
                    Id = stageModeID,
                    UserName = opponentInfo.userName,
                    Level = opponentInfo.level,
                    DeckInfo = deckInfo, 
                    IsClear = BlitzTrialDataManager.BlitzTrialDataTable[stageModeID].ClearData.IsCleared()
                });
            }
            
            new OperationMessage.Initialize()
            {
                CommentText = LocalizationDataRepository.TranslateText("Text/OperationScene/BlitzTrialDesc"),
                OperationScrollDataList = operationScrollDataList,
                ResetDate = BlitzTrialDataManager.ResetDate,
                IsResettable = BlitzTrialDataManager.IsResettable
            }.Dispatch();
        }
    }
}
