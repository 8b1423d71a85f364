/*
 * Keeps a stack of navigation entries for the back button and checks the Escape key every frame.
 * Pushing an entry broadcasts UpdateHistory with its labels, and each completed state switch
 * re-broadcasts the top entry. Popping runs the entry's OnBack. If the stack is empty or the entry
 * has no OnBack, it clears the stack and switches to the main menu instead. On Escape the loop
 * skips tutorials and scene transitions, then closes the current popup, pops history or acts on
 * the current state, in that order. Two lock flags, set through SetBackButton, can block popup
 * closing and history popping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientMV.Sound;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using static ClientMV.Data.DB;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    public class UIHistoryModule : Module
    {
        [Injection]
        private MVStateModule mvStateModule;
        
        [Injection]
        private SceneTransition sceneTransition;
        
        [Injection]
        private TutorialModule tutorialModule;
        
        [Injection]
        private ModalModule modalModule;

        /// <summary>
        /// One stack entry. OnBack runs when this entry is popped, and Name, NameKey and
        /// IsHideBackButton are forwarded to UpdateHistory listeners.
        /// </summary>
        public class HistoryData
        {
            public string Name;
            public string NameKey;
            public bool IsHideBackButton;
            public Action OnBack;
        }

        public class PushHistory : MessageBase
        {
            public string Name;
            public string NameKey;
            public bool IsHideBackButton;
            public Action OnBack;
        }
        
        public class PopHistory : MessageBase
        {
        }

        /// <summary>
        /// Broadcast with the top entry's labels. It carries no OnBack, so listeners get display
        /// state only.
        /// </summary>
        public class UpdateHistory : MessageBase
        {
            public string Name;
            public string NameKey;

            public bool IsHideBackButton;
        }
        
        public class ClearHistory : MessageBase
        {
        }
        
        public class CallUpdateHistory : MessageBase
        {
        }
        
        /// <summary>
        /// The fields are nullable so a sender can change one flag and leave the other as it is;
        /// null means unchanged.
        /// </summary>
        public class SetBackButton : MessageBase
        {
            public bool? LockSceneTranslate;
            public bool? LockPopupClose;
        }

        /// <summary>
        /// The most recent entry is on top. Entries are removed only by the PopHistory and
        /// ClearHistory handlers.
        /// </summary>
        private Stack<HistoryData> historyStack = new Stack<HistoryData>();
        
        private bool LockSceneTranslate;
        private bool LockPopupClose;
        
        public override void OnRegistered()
        {
            base.OnRegistered();
            
            // Starts the Escape polling coroutine when the module is registered. Its loop never
            // exits on its own.
            Chore.Execute(BackButtonChore);
        }
        
        [Handler]
        private void OnHandler(PushHistory msg)
        {
            historyStack.Push(new HistoryData()
            {
                Name = msg.Name,
                NameKey = msg.NameKey,
                IsHideBackButton = msg.IsHideBackButton,
                OnBack = msg.OnBack,
            });
            
            new UpdateHistory()
            {
                Name = msg.Name,
                NameKey = msg.NameKey,
                IsHideBackButton = msg.IsHideBackButton,
            }.Dispatch();
        }
        
        [Handler]
        private void OnHandler(PopHistory msg)
        {
            // The entry is removed before its OnBack runs. If it has no OnBack, the whole stack is
            // discarded: with A (with OnBack) under B (without), popping B also drops A and goes
            // to the main menu.
            var history = historyStack.Count <= 0 ? null : historyStack.Pop();
            if (history == null || history.OnBack == null)
            {
                historyStack.Clear();
                new MVStateModule.SwitchToState(MVStateModule.State.MainMenu)
                {
                }.Dispatch();

                //캠페인 맵에서 로비로 백버튼 클릭시
                if (history != null && history.Name.IsNullOrEmpty()  == false && history.Name == "Campain")
                {
                    // Only when the discarded entry is named "Campain" is this placement message
                    // dispatched as well.
                    new ToyModule.CreateTapjoyPlacement()
                    {
                        placementID = "EnterLobby2"
                    }.Dispatch();
                }
            }
            else
            {
                history.OnBack.Invoke();
            }
        }

        [Handler]
        private void OnHandler(ClearHistory msg)
        {
            historyStack.Clear();
        }

        [Handler]
        private void OnHandler(CallUpdateHistory msg)
        {
            SendUpdateHistory();
        }

        [Handler]
        private void OnHandler(SetBackButton msg)
        {
            if (msg.LockSceneTranslate != null)
            {
                LockSceneTranslate = msg.LockSceneTranslate.Value;
            }

            if (msg.LockPopupClose != null)
            {
                LockPopupClose = msg.LockPopupClose.Value;
            }
            Debug.Log($"Set BackButton LockSceneTranslate: {LockSceneTranslate} LockPopupClose:{LockPopupClose}");
        }

        // PvP 매칭 (QueueModuleBase): 매치를 찾아 확인하는 동안 백버튼으로 화면을 나가지 못하게 하고, 돌아가거나 대전을 시작하면 푼다
        [Handler]
        private void OnHandler(QueueModuleBase.LockBackButton msg)
        {
            // Only LockSceneTranslate changes here; LockPopupClose keeps its current value.
            new SetBackButton { LockSceneTranslate = true }.Dispatch();
        }

        [Handler]
        private void OnHandler(QueueModuleBase.UnlockBackButton msg)
        {
            new SetBackButton { LockSceneTranslate = false }.Dispatch();
        }

        [Handler]
        private void OnHandler(MVStateModule.StateSwitchComplete msg)
        {
            // After every state switch the top entry is broadcast again, so listeners receive it
            // for the new state.
            SendUpdateHistory();
        }
        
        private void SendUpdateHistory()
        {
            // On an empty stack nothing is sent, so listeners keep whatever they last received.
            var history = historyStack.Count <= 0 ? null : historyStack.Peek();
            if (history == null)
                return;
                
            new UpdateHistory()
            {
                Name = history.Name,
                NameKey = history.NameKey,
                IsHideBackButton = history.IsHideBackButton,
            }.Dispatch();
        }

        private IEnumerator BackButtonChore()
        {
            while (true)
            {
                // Yielding before the check makes the loop read input once per frame.
                yield return null;

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    bool isTutorial = JoinBattleLineModule.IsTutorial || tutorialModule.HideBackButton();
                    if (isTutorial)
                        continue;
                    
                    if (sceneTransition.InTransition())
                        continue;
                    
                    var currPopup = modalModule.GetCurrentPopup();
                    // Only popups that opt in with UseBackButton are closed here. When
                    // LockPopupClose is set, Escape does nothing rather than falling through to
                    // history.
                    if (currPopup != null && currPopup.UseBackButton)
                    {
                        if (LockPopupClose)
                            continue;
                        
                        // The coroutine waits for the reply to the close request, so Escape
                        // presses during that wait are not seen.
                        Debug.Log("Click Popup BackButton");
                        // 팝업이 열려 있으면 팝업을 닫는다.
                        yield return WaitFor.Reply<ClosePopupRequest>(new ClosePopupRequest()
                        {
                            Popup = currPopup,
                            ByBackButton = true,
                        });
                    }
                    else if (historyStack.Count > 0)
                    {
                        // LockSceneTranslate only blocks history popping. With an empty stack, the
                        // state-based actions below still run.
                        if (LockSceneTranslate)
                            continue;

                        Debug.Log("Click History BackButton");
                        new PopHistory().Dispatch();
                    }
                    else
                    {
                        // 백버튼을 눌렀을 때 메인 메뉴는 게임종료 팝업을 띄워준다.
                        if (mvStateModule.CurrentState == MVStateModule.State.MainMenu)
                        {
                            // With no history on the main menu, Escape asks for confirmation
                            // before quitting the application.
                            new ModalModule.OpenDialogueMessage()
                            {
                                Description = LocalizationDataRepository.TranslateText("Text/Modal/GameExit"),
                                ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                                CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                                OnConfirmAction = () => Application.Quit(),
                            }.Dispatch();
                        }
                        else if (mvStateModule.CurrentState == MVStateModule.State.Duel)
                        {
                            // In a duel, a null duel skips the press. When Turn is above 0, the
                            // option menu opens. At turn 0, only a campaign stage with a dialogue
                            // object present offers a return to the world map at that stage. Any
                            // other state does nothing.
                            var duelModule = GameSystem.FindModule<DuelModule>();
                            var duel = duelModule?.Duel;
                            var dialogueBase = GameObject.FindObjectOfType<ClientMV.Cutscene.DialogueBase>();

                            if (duel == null)
                                continue;

                            if (duel.Turn > 0)
                            {
                                new ModalModule.OpenOptionMenu()
                                {
                                    IsDuel = true,
                                }.Dispatch();
                            }
                            else if (dialogueBase != null)
                            {
                                if (duel.DuelType == EvtaRel.Duel.DuelType.CampaignStage)
                                {
                                    new ModalModule.OpenDialogueMessage()
                                    {
                                        Description = LocalizationDataRepository.TranslateText("Text/Campain/BackToWorldMap"),
                                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                                        CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                                        OnConfirmAction =  () =>
                                        {
                                            new MVStateModule.SwitchToWorldmap()
                                            {
                                                InitialStageID = duel.StageID,
                                            }.Dispatch();
                                        },
                                    }.Dispatch();
                                }
                            }
                        }
                    } 
                }
                //↑ 메뉴가 추가되면 여기서 업뎃 해야해요.
            }
        }
    }
}
