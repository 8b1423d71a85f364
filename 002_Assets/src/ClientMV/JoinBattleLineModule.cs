/*
 * Runs the first-run tutorial as a state machine over the static TutorialProgress value, moving
 * the player through intro comics, campaign stages 100000 to 100002, registration and the world
 * map. Registering the module sets the tutorial flag, reloads campaign progress and calls
 * TutorialStep, which dispatches the scene or duel for the current step. Progress advances one
 * enum step at a time from three places: a TutorialProceed message, a duel starting, and a winning
 * duel end. Progress and the flag are static, so they outlive the instance and are reset only on
 * unregistering. Choosing to skip finishes the tutorial, grants two starter decks and goes to the
 * main menu.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.AssetBundle;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using ClientMV.Unlock;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using Melvezo;
using static Melvezo.ToyModule;
using DG.Tweening;
using UnityEngine;

namespace ClientMV
{
    public class JoinBattleLineModule : Module
    {
        public static readonly int TUTORIAL_CAMPAIGN_ID = 100002;
        public static readonly int TUTORIAL_AI_PRACTICE_ID = 900000;
        
        private static bool isTutorial;

        /// <summary>
        /// Static, so it survives the instance and is visible to static members. Every advance is
        /// (int)progress + 1, so the enum order defines the transitions: for example, SAW_COMICS_P2
        /// (4) + 1 is CLEAR_FIRST_STAGE (5).
        /// </summary>
        private static TutorialProgress progress;

        public enum TutorialProgress
        {
            STARTED,
            SAW_COMICS,
            CLEAR_COMICS_STAGE,
            REGISTRATED,
            SAW_COMICS_P2,
            CLEAR_FIRST_STAGE,
            LAST_STAGE,
            FINISHED,
        }

        /// <summary>
        /// True only while the module is registered with GameSystem and the flag is set.
        /// </summary>
        public static bool IsTutorial
        {
            get
            {
                var module = GameSystem.FindModule<JoinBattleLineModule>();
                return module != null && isTutorial;
            }
            private set { isTutorial = value; }
        }

        public static bool IsLastTutorialStage
        {
            get
            {
                var module = GameSystem.FindModule<JoinBattleLineModule>();
                return module != null && progress == TutorialProgress.LAST_STAGE;
            }
        }

        /// <summary>
        /// Rebuilds progress from the highest finished normal-difficulty campaign stage. If the
        /// query fails, the default 100000 applies and gives REGISTRATED. A LastID of 100001 gives
        /// CLEAR_FIRST_STAGE. Any other ID returns false and leaves progress unchanged, as does not
        /// being logged in.
        /// </summary>
        public static bool TryUpdateTutorialProgressFromUserData()
        {
            if (!LoginModule.IsLoggedIn)
            {
                return false;
            }

            var getQuery = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage, StageDifficulty.Normal);
            var lastFinishedId = 100000;
            if (getQuery.Query())
            {
                lastFinishedId = getQuery.LastID;
            }

            switch (lastFinishedId)
            {
                case 100000:
                    progress = TutorialProgress.REGISTRATED;
                    return true;
                case 100001:
                    progress = TutorialProgress.CLEAR_FIRST_STAGE;
                    return true;
                default:
                    return false;
            }
        }
        
        public class TutorialProceed : MessageBase { }

        /// <summary>
        /// Set only by confirming the skip dialog; REGISTRATED and SAW_COMICS_P2 then finish the
        /// tutorial and run AllSkipTutorial.
        /// </summary>
        private bool isAllSkipTutorial;
        public bool IsAllSkipTutorial => this.isAllSkipTutorial;

        public override void OnRegistered()
        {
            IsTutorial = true;
            Init();
        }

        /// <summary>
        /// Campaign progress is reloaded before the step runs; Reconnect reuses this sequence.
        /// </summary>
        private void Init()
        {
            DB.CampaignStageDataManager.LoadProgress();
            
            TutorialStep();
        }

        /// <summary>
        /// Resets the shared static state so a later registration begins at STARTED.
        /// </summary>
        public override void OnUnregistering()
        {
            IsTutorial = false;

            progress = TutorialProgress.STARTED;
        }

        public void Reconnect()
        {
            Init();
        }

        /// <summary>
        /// Performs the action for the current progress without advancing it; advancing is left to
        /// the handlers and callbacks. The local copy shadows the static field, so the lambdas
        /// below assign JoinBattleLineModule.progress explicitly, because assigning the local would
        /// have no lasting effect.
        /// </summary>
        private void TutorialStep()
        {
            var progress = JoinBattleLineModule.progress;
            var comicsSceneName = "StoryCH1Comics_P1";
            switch (progress)
            {
                case TutorialProgress.STARTED:
                    new ReportFunnelMessage
                    {
                        FunnelInfo = "05_IntroComic_Start"
                    }.Dispatch();

                    // When the TutorialSkip feature reads Off, a yes/no dialog is offered; any
                    // other value plays the first comics directly.
                    if (FeatureMatrix.Get("TutorialSkip") == TutorialSkip.Off)
                    {
                        new ModalModule.OpenDialogueMessage
                        {
                            Description = DB.LocalizationDataRepository.TranslateText("Text/Tutorial/Popup/Comment/AskSkip"),
                            ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Yes"),
                            CancelText = DB.LocalizationDataRepository.TranslateText("Text/Button/No"),
                            OnConfirmAction = () =>
                            {
                                isAllSkipTutorial = true;
                                // Confirming jumps straight to CLEAR_COMICS_STAGE, waits for asset
                                // bundle initialization, then opens Registration. After
                                // registration, TutorialProceed moves progress to REGISTRATED,
                                // where the skip flag routes to FinishTutorial and
                                // AllSkipTutorial.
                                JoinBattleLineModule.progress = TutorialProgress.CLEAR_COMICS_STAGE;

                                var chore = Chore.Create(GameSystem.FindModule<AssetBundleModule>().WaitDoneInitialize());
                                chore.OnFinished = _ =>
                                    GameSystem.Dispatch(new MVStateModule.SwitchToState(MVStateModule.State.Registration));
                                chore.Execute();
                            },
                            OnCancelAction = () =>
                            {
                                // Declining plays the first comics and then creates the stage
                                // 100000 duel. On a SwitchToDuel message, WhenDuelStartInTutorial
                                // moves STARTED to SAW_COMICS, and a winning duel end then moves
                                // on to CLEAR_COMICS_STAGE.
                                var nextAction = new Action(() =>
                                {
                                    var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
                                    DuelFactory.CreateDuel(stage);
                                });
                            
                                new MVStateModule.SwitchToCampaignComics() { SceneName = comicsSceneName, ComicsStageID = 100000, NextAction = nextAction }.Dispatch();
                            },
                        }.Dispatch();
                    }
                    else
                    {
                        new MVStateModule.SwitchToCampaignComics() { SceneName = comicsSceneName, ComicsStageID = 100000, NextAction = () => {
                            var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
                            DuelFactory.CreateDuel(stage);
                        } }.Dispatch();
                    }

                    break;

                case TutorialProgress.SAW_COMICS:
                    break;

                case TutorialProgress.CLEAR_COMICS_STAGE:
                    comicsSceneName = "StoryCH1Comics_P2";
                    new MVStateModule.SwitchToCampaignComics()
                        {SceneName = comicsSceneName, ComicsStageID = 100000, NextAction = () =>
                        {
                            new ReportFunnelMessage
                            {
                                FunnelInfo = "06_IntroComic_Complete"
                            }.Dispatch();

                            GameSystem.Dispatch(new MVStateModule.SwitchToState(MVStateModule.State.Registration));
                        }
                    }.Dispatch();
                    new ReportFunnelMessage
                    {
                        FunnelInfo = "IntroComic2_Start"
                    }.Dispatch();
                    break;

                // When not skipping, the world map opens on stage 100000 with 100001
                // auto-starting; a duel start then moves REGISTRATED to SAW_COMICS_P2.
                case TutorialProgress.REGISTRATED:
                    if (isAllSkipTutorial)
                    {
                        // FinishTutorial runs first and unregisters this module; AllSkipTutorial
                        // still runs afterwards because it reaches other modules through
                        // GameSystem lookups.
                        FinishTutorial();
                        AllSkipTutorial();
                    }
                    else
                    {
                        new MVStateModule.SwitchToWorldmap { InitialStageID = 100000, AutoStartStageID = 100001 }.Dispatch();
                    }

                    break;

                case TutorialProgress.SAW_COMICS_P2:
                    if (isAllSkipTutorial)
                    {
                        FinishTutorial();
                        AllSkipTutorial();
                    }
                    else
                    {
                        var stage = DB.CampaignStageDataManager.GetStageDataByID(100001);
                        DuelFactory.CreateDuel(stage);
                    }
                    break;

                // Stage 100001 has been won. TutorialClear receives UpdateProgress as a callback;
                // when it is invoked, it advances to LAST_STAGE (5 + 1 = 6), reloads progress and
                // opens the world map on 100001 with 100002 auto-starting.
                case TutorialProgress.CLEAR_FIRST_STAGE:
                    var storyModule = GameSystem.FindModule<StoryModule>();

                    void UpdateProgress()
                    {
                        JoinBattleLineModule.progress = (TutorialProgress) ((int) JoinBattleLineModule.progress + 1);

                        DB.CampaignStageDataManager.LoadProgress();

                        new TutorialStageClearedMessage().Dispatch();
                        new MVStateModule.SwitchToWorldmap
                            {InitialStageID = TUTORIAL_CAMPAIGN_ID - 1, AutoStartStageID = TUTORIAL_CAMPAIGN_ID}.Dispatch();
                    }

                    storyModule.TutorialClear(UpdateProgress);
                    break;

                case TutorialProgress.LAST_STAGE:
                    new MVStateModule.SwitchToWorldmap
                        {InitialStageID = TUTORIAL_CAMPAIGN_ID - 1, AutoStartStageID = TUTORIAL_CAMPAIGN_ID}.Dispatch();
                    break;

                case TutorialProgress.FINISHED:

                    break;
            }
        }

        /// <summary>
        /// Grants the two PvP decks through a callback chain: the first deck's cards are added,
        /// then its deck list is created, then the second deck's cards, then its list. Both decks
        /// use the leader of the current deck. The story progress, skip message, unlock removal and
        /// menu switch below run immediately and do not wait for that chain.
        /// </summary>
        private void AllSkipTutorial()
        {
            var deckModule = GameSystem.FindModule<DeckModule>();
            var testingModule = GameSystem.FindModule<TestingModule>();
            var newDeck = DB.InitialDeckDataRepository.Get("PvPDeck01");
            var newDeck2 = DB.InitialDeckDataRepository.Get("PvPDeck02");
            List<string> cards = new List<string>(newDeck.Cards);
            List<string> cards2 = new List<string>(newDeck2.Cards);
            LeaderName currentLeader = EnumImpl<LeaderName>.FromRawValue(deckModule.CurrentDeckInfo.LeaderCard);

            testingModule.AddSortedCards(cards, 1, () =>
            {
                deckModule.AddDeckList(cards, newDeck.Name, currentLeader,
                () =>
                {
                    testingModule.AddSortedCards(cards2, 1, () =>
                    {
                        deckModule.AddDeckList(cards2, newDeck2.Name, currentLeader);
                    });
                });
            });

            testingModule.SetStoryProgress("story", 100009);
            new TutorialModule.SkipAllCall().Dispatch();

            var unlockModule = GameSystem.FindModule<UnlockController>();
            if (unlockModule != null)
            {
                GameSystem.UnregisterModule(unlockModule);
            }

            PlayerPrefs.SetInt("UnlockSkip", 1);
            PlayerPrefs.Save();
            
            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
        }

        /// <summary>
        /// Sends the completion tracking event only when the tutorial was played rather than
        /// skipped, then unregisters this module.
        /// </summary>
        private void FinishTutorial()
        {
            IsTutorial = false;

            progress = TutorialProgress.FINISHED;

            var repo = DB.CampaignStageDataManager;
            repo.LoadProgress();

            if (!isAllSkipTutorial)
            {
                new ZENMETIXTrackingEvent { eventName = "Tutorial completion" }.Dispatch();
            }

            GameSystem.UnregisterModule(this);
        }

        public static void ChangeTutorialMode_DEBUG()
        {
            IsTutorial = !IsTutorial;
        }

        /// <summary>
        /// For steps up to SAW_COMICS_P2, only stage 100000 counts as cleared; from
        /// CLEAR_FIRST_STAGE on, stages 100000 and 100001 count as cleared.
        /// </summary>
        public int[] GetClearedCampaignStageIDs()
        {
            switch (progress)
            {
                case TutorialProgress.STARTED:
                case TutorialProgress.SAW_COMICS:
                case TutorialProgress.CLEAR_COMICS_STAGE:
                case TutorialProgress.REGISTRATED:
                case TutorialProgress.SAW_COMICS_P2:
                    return new[] {100000};

                case TutorialProgress.CLEAR_FIRST_STAGE:
                case TutorialProgress.LAST_STAGE:
                case TutorialProgress.FINISHED:
                    return new[] {100000, 100001};

                default:
                    return new int[0];
            }
        }

        #region Handler

        [Handler]
        void OnTutorialProceed(TutorialProceed msg)
        {
            progress = (TutorialProgress) ((int) progress + 1);
            TutorialStep();
        }

        /// <summary>
        /// Runs at early priority on every switch to a duel. STARTED becomes SAW_COMICS,
        /// CLEAR_COMICS_STAGE becomes REGISTRATED, and REGISTRATED becomes SAW_COMICS_P2; other
        /// steps are left unchanged.
        /// </summary>
        [Handler(HandlerPriority.Early)]
        private void WhenDuelStartInTutorial(MVStateModule.SwitchToDuel msg)
        {
            if (progress == TutorialProgress.STARTED)
            {
                progress = (TutorialProgress) ((int) progress + 1);
            }

            if (progress == TutorialProgress.CLEAR_COMICS_STAGE)
            {
                progress = (TutorialProgress) ((int) progress + 1);
            }
            else if (progress == TutorialProgress.REGISTRATED)
            {
                progress = (TutorialProgress) ((int) progress + 1);
            }
        }

        /// <summary>
        /// Runs early on every duel end. A win at SAW_COMICS or SAW_COMICS_P2 advances and performs
        /// the next step. A win at LAST_STAGE finishes the tutorial and is the only path that
        /// returns false. Losses, and wins at any other step, open the world map instead.
        /// </summary>
        [Handler(HandlerPriority.Early)]
        private bool WhenDuelEndInTutorial(DuelSceneEndModule.DuelEndMessage msg)
        {
            void CommonIncreaseProgress()
            {
                progress = (TutorialProgress) ((int) progress + 1);
                TutorialStep();
            }

            if (msg.IsWin)
            {
                if (progress == TutorialProgress.SAW_COMICS)
                {
                    CommonIncreaseProgress();
                    return true;
                }

                if (progress == TutorialProgress.SAW_COMICS_P2)
                {
                    CommonIncreaseProgress();
                    return true;
                }

                if (progress == TutorialProgress.LAST_STAGE)
                {
                    FinishTutorial();
                    return false;
                }
            }

            GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap());

            return true;
        }

        #endregion
    }
}
