/*
 * Runs a step-by-step UI tutorial whose current step is stored on the server. The step is read
 * from the account row as a Progress name, and each step maps to a queue of UITutorialElement
 * actions from UITutorialDataRepository. ProgressStep dequeues and parses actions until one
 * returns true to wait, and a later ProgressCall resumes the queue, for example when an awaited
 * card is obtained. SetProgressCall only moves forward: SaveProgress sends the step over RPC,
 * applies the returned user patch, then reloads the queue for the new step. On login the module
 * clears stuck older accounts, migrates a locally stored step, or skips the tutorial for players
 * already far into the campaign.
 */
using static ClientMV.Data.DB;
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using System;
using System.Collections.Generic;
using EvtaRel.Duel;
using System.Linq;
using ClientMV.CardGetScene;
using System.Collections;
using EvtaRel;
using ZenviRen.Presentation;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using Sirenix.Utilities;

namespace ClientMV
{
	public class UITutorialModule : Module
	{
        /// <summary>
        /// PlayerPrefs key for the legacy locally stored step, which is kept as the enum's integer
        /// value.
        /// </summary>
        public const string LOCAL_KEY = "UITutorialProgress";

        public enum Action
        {
            WaitForActive,
            WaitForInactive,
            WaitForDelete,
            WaitCardGet,
            Highlight,
            Message,
            Wait,
            Next,
        }

        /// <summary>
        /// Declaration order is the tutorial order, because IsCleared compares with &lt;=, so
        /// inserting or reordering members changes which saves are accepted. The server stores
        /// member names and the legacy local value stores integers, so renaming or renumbering also
        /// changes how stored steps parse.
        /// </summary>
        public enum Progress
        {
            None,
            ToCampaign1,
            ToCampaign2,
            ToCampaign3,
            ToCampaign4,
            ToCampaign5,
            StarterPack,
            ToCampaignTutorial,
            AddHawkeye,
            ToCampaignTutorial2,
            AddDaredevil,
            AddDaredevil2,
            DailyQuest,
            DailyQuest2,
            ToCampaignTutorial3,
            AddSharpshootersArrow,
            AddSharpshootersArrow2,
            ToAIPractice,
            AtAIResult,
            RandomBox,
            RandomBoxResult,
            End
        }

        public class SetProgressCall : MessageBase
        {
            public Progress Progress;
        }

        public class ProgressCall : MessageBase
        {
        }

        public class CheckCall : MessageBase
        {
        }

        public class MessageCall : MessageBase
        {
            public string Text;
            public float PositionY;
            public bool ShowBackground;
            public float AdditionalDelay;
        }

        public class HighlightCall : MessageBase
        {
            public string Target;
            public float Scale;
            public string AdditionalTarget;
            public string AttentionTarget;
            public bool IsWait;
            public bool IsWaitInputBlock;
        }

        public class WaitTargetClickCall : MessageBase
        {
            public string Target;
        }

        public class WaitClickCall : MessageBase
        {
            public bool IsWaitInputBlock;
        }

        public class InputBlockCall : MessageBase
        {
            public bool IsBlock;
        }

        public class WaitActiveCall : MessageBase
        {
            public string Target;
        }

        public class WaitInactiveCall : MessageBase
        {
            public string Target;
        }

        public class WaitDeleteCall : MessageBase
        {
            public string Target;
        }

        public class DebugResetCall : MessageBase
        {
        }

        public class DebugClearCall : MessageBase
        {
        }

        public class IsAtProgress : QueryBase
        {
            public Progress Progress;
        }

        public class GetProgressQuery : QueryBase
        {
            public Progress Progress;
        }

        public class IsPlayingTutorial : QueryBase
        {
        }

        public class HideButtonCall : MessageBase
        {
        }

        /// <summary>
        /// 카드 이름으로 카드를 획득할 때까지 대기하기 위해 사용하고, 블록된 상태를 풀어줌
        /// </summary>
        public class WaitCardGetCall : MessageBase
        {
            public string CardName { get; set; }
        }

        public class DebugButtonCall : MessageBase
        {
            public bool IsOpen;
        }

        public class DEBUG_SetProgressCall : MessageBase
        {
            public Progress Progress;
        }

        [SceneObject("UITutorial")]
        private UITutorial tutorial;

        [Injection]
        private ServerDataModule serverData;

        /// <summary>
        /// Sorting order applied to the tutorial while the debug menu is open; SORTING_ORDER is
        /// used when it is closed.
        /// </summary>
        private readonly int DEBUG_SORTING_ORDER = 997;
        private readonly int SORTING_ORDER = 999;

        /// <summary>
        /// Actions still pending for the current step. It is null until the first CheckCall,
        /// accepted save or debug set, and shrinks as ProgressStep dequeues.
        /// </summary>
        private Queue<UITutorialElement> currentActionQueue;

        public UITutorialModule()
        {
        }

        public Progress UserProgress
        {
            get
            {
                // Falls back to None when no user or account is loaded or the stored value is
                // empty. A value that names no member makes Enum.Parse throw.
                UserDocument user = serverData.User;

                if ( user == null )
                    return Progress.None;

                AccountRow account = user.Account.TryRead();

                if( account == null )
                {
                    Trace.Error( "UITutorialModule: Account is null" );
                    return Progress.None;
                }

                string progressValue = account.tutorialProgress;

                if( StringExtMethod.IsNullOrEmpty( progressValue ) )
                    return Progress.None;

                return (Progress) Enum.Parse( typeof( Progress ), progressValue );
            }
        }

        public void Reconnect(UnityEngine.GameObject go)
        {
            tutorial = go.GetComponentInChildren<UITutorial>();
        }

        /// <summary>
        /// False both before the tutorial has a step (None) and after it has finished (End).
        /// </summary>
        public bool IsAvailableUITutorial()
        {
            Progress progress = UserProgress;

            if ( progress == Progress.End || progress == Progress.None )
                return false;

            return true;
        }

        public bool IsAutoStarting
        {
            get;
            private set;
        }

        private void ProgressStep()
        {
            // Resets the tutorial objects first, passing whether actions remain. Nothing runs
            // afterwards while no queue is loaded or the step is None or End.
            tutorial.ResetObjects( ( currentActionQueue != null && currentActionQueue.Count > 0) );

            if ( currentActionQueue == null )
                return;

            if( !IsAvailableUITutorial() )
                return;

            while ( currentActionQueue.Count > 0 )
            {
                UITutorialElement element = currentActionQueue.Dequeue();

                // True means this element now waits for input or an event, so the loop stops and
                // the remaining actions stay queued for the next ProgressCall.
                if( element.Parse() )
                    break;
            }
        }

        /// <summary>
        /// On success the returned patch updates UserProgress before the queue is reloaded, so the
        /// queue follows the server's value. On failure only an error is logged and the old queue
        /// stays.
        /// </summary>
        private void SaveProgress(Progress newProgress, bool isMigration = false)
        {
            if( serverData.User == null )
                return;

            // Rejects moving back or repeating a step. At AddHawkeye, saving StarterPack or
            // AddHawkeye again is dropped, since both are declared at or before it.
            if (IsCleared(newProgress))
                return;

            string progress = newProgress.ToString();

            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Login.SetTutorialProgressAsync(progress,
                result =>
                {
                    serverData.ApplyPatch(result.userPatch);

                    // The legacy key is deleted only after the server has accepted the step, so a
                    // failed upload keeps the local value for the next login.
                    if (isMigration)
                    {
                        // 레거시 로컬값 삭제
                        UnityEngine.PlayerPrefs.DeleteKey(LOCAL_KEY);
                    }

                    // Reports analytics with the name that was saved, not with the resulting
                    // UserProgress.
                    SendFunnelUITutorial(progress);

                    // 진행 상태에 따른 튜토리얼 액션 설정
                    currentActionQueue = UITutorialDataRepository.Get(UserProgress);
                    ProgressStep();
                },
                result =>
                {
                    Trace.Error("SetTutorialProgressAsync is Failed: ", result.msg);
                });
        }

        private bool IsCleared( Progress progress )
        {
            return progress <= UserProgress;
        }

        [Handler]
        private void OnHandle(SetProgressCall call)
        {
            Progress currentProgress = UserProgress;

            // End is final here; only the debug handlers can move away from it.
            if ( currentProgress == Progress.End )
                return;

            Progress newProgress = call.Progress;

            // The rating popup opens only on the move from RandomBoxResult to End.
            if ( newProgress == Progress.End &&
                    currentProgress != Progress.None &&
                    currentProgress == Progress.RandomBoxResult )
            {
                ShowRatingPopup();
            }

            SaveProgress(newProgress);
        }

        [Handler]
        private void OnHandle( ProgressCall call )
        {
            ProgressStep();
        }

        [Handler]
        private void OnHandle( CheckCall call )
        {
            // 진행 상태에 따른 튜토리얼 액션 설정
            currentActionQueue = UITutorialDataRepository.Get(UserProgress);
            ProgressStep();
        }

        [Handler]
        private void OnHandle(MessageCall call)
        {
            tutorial.ShowMessage(call.Text, call.PositionY, call.ShowBackground, call.AdditionalDelay);
        }

        [Handler]
        private void OnHandle(HighlightCall call)
        {
            tutorial.Highlight(call.Target, call.AdditionalTarget, call.AttentionTarget);

            // With IsWait the highlight also waits for a click, optionally with input blocked.
            if ( call.IsWait )
                tutorial.WaitForClick(call.IsWaitInputBlock);
        }

        [Handler]
        private void OnHandle(WaitTargetClickCall call)
        {
            tutorial.WaitForTargetClick(call.Target);
        }

        [Handler]
        private void OnHandle(WaitClickCall call)
        {
            tutorial.WaitForClick(call.IsWaitInputBlock);
        }

        [Handler]
        private void OnHandle(InputBlockCall call)
        {
            tutorial.InputBlock(call.IsBlock);
        }

        [Handler]
        private void OnHandle(WaitActiveCall call)
        {
            tutorial.WaitActive(call.Target);
        }

        [Handler]
        private void OnHandle(WaitInactiveCall call)
        {
            tutorial.WaitInactive(call.Target);
        }

        [Handler]
        private void OnHandle(WaitDeleteCall call)
        {
            tutorial.WaitDestroy(call.Target);
        }

        [Handler]
        private void OnHandle(DebugResetCall call)
        {
            // Forces the server step back to None, bypassing IsCleared, then reloads tutorial data
            // and clears the tutorial objects. The action queue is not rebuilt here.
            var progress = Progress.None.ToString();
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.ForceSetTutorialAsync(progress,
                result =>
                {
                    serverData.ApplyPatch(result.userPatch);
                    UITutorialDataRepository.Load(true);
                    tutorial.ResetObjects(false);
                },
                result =>
                {
                    Trace.Error("ForceSetTutorialAsync is Failed: ", result.msg);
                });
        }

        [Handler]
        private void OnHandle(DebugClearCall call)
        {
            // Forcing End makes IsAvailableUITutorial false, so ProgressStep stops running
            // actions.
            var progress = Progress.End.ToString();
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.ForceSetTutorialAsync(progress,
                result =>
                {
                    serverData.ApplyPatch(result.userPatch);
                    tutorial.ResetObjects(false);
                },
                result =>
                {
                    Trace.Error("ForceSetTutorialAsync is Failed: ", result.msg);
                });
        }

        [Handler]
        private bool OnQuery(IsAtProgress query)
        {
            return UserProgress == query.Progress;
        }

        [Handler]
        private bool OnQuery(GetProgressQuery query)
        {
            query.Progress = UserProgress;

            return true;
        }

        [Handler]
        private bool OnQuery( IsPlayingTutorial query )
        {
            // Counts as playing only when a step is set, a queue has been loaded, and either
            // actions remain or the UI is still running one.
            if ( UITutorialModule.Progress.None == UserProgress ) return false;
            if ( currentActionQueue == null ) return false;
            return (currentActionQueue.Count > 0 || tutorial.IsPlaying());
        }

        [Handler]
        private void OnSwitch( MVStateModule.SwitchToWorldmap msg )
        {
            // Follows whether the world map switch carries an auto-start stage.
            if ( msg.AutoStartStageID.HasValue )
                IsAutoStarting = true;
            else
                IsAutoStarting = false;
        }

        [Handler]
        private void OnHandle( DebugButtonCall msg )
        {
            // The sorting order changes only when the Debug feature is enabled; otherwise the call
            // has no effect.
            if ( FeatureMatrix.Get( "Debug" ) == FeatureOption.Enable )
            {
                if ( msg.IsOpen )
                    tutorial.SetSortingOrder( DEBUG_SORTING_ORDER );
                else
                    tutorial.SetSortingOrder( SORTING_ORDER );
            }
        }

        [Handler]
        private void OnHandle(HideButtonCall msg)
        {
            tutorial.HideDebugButton();
        }

        [Handler]
        private void OnHandle(WaitCardGetCall msg)
        {
            // Kept until a matching card is obtained; a new call replaces the name.
            WaitCardName = msg.CardName;
        }

        public string WaitCardName
        {
            get; private set;
        }

        [Handler]
        private void OnHandle(CardGetModule.PlayCardGet msg)
        {
            // An empty name never matches. Clearing the name after dispatch means obtaining the
            // same card again does not advance a second time.
            if( !StringExtMethod.IsNullOrEmpty( WaitCardName ) && WaitCardName == msg.CardName )
            {
                new ProgressCall().Dispatch();
                WaitCardName = string.Empty;
            }
        }

        [Handler]
        private void OnHandle(DEBUG_SetProgressCall call)
        {
            // Forces any step, including earlier ones, then reloads and runs that step's queue.
            var progress = call.Progress.ToString();
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Testing.ForceSetTutorialAsync(progress,
                result =>
                {
                    serverData.ApplyPatch(result.userPatch);

                    currentActionQueue = UITutorialDataRepository.Get(UserProgress);
                    ProgressStep();
                },
                result =>
                {
                    Trace.Error("ForceSetTutorialAsync is Failed: ", result.msg);
                });
        }

        [Handler]
        private void OnHandle(LoginModule.LoginSuccessMessage msg)
        {
            // Runs before the checks below, so a stuck account can be moved to End first.
            RescueTutorialStuck();

            // Migration and the stage-based skip apply only to users with no saved server step.
            if ( UserProgress != Progress.None )
                return;

            // 레거시 로컬 유저 대상!
            int localProgress = UnityEngine.PlayerPrefs.GetInt(LOCAL_KEY, -1);

            // The stored integer is cast straight to Progress. A stored 0 is None, which IsCleared
            // drops, so nothing is sent and the key stays.
            if ( localProgress != -1 )
            {
                SaveProgress((Progress)localProgress, isMigration:true);
                return;
            }

            // 레거시 유료 유저 대상은 튜로티얼 스킵 처리
            int lastStageId = 0;
            var query = new StoryHistoryModule.GetMaxFinishedQuery(EvtaRel.Duel.DuelType.CampaignStage, Data.StageDifficulty.Normal);

            // A failed query or a LastID of -1 leaves lastStageId at 0, so the tutorial is not
            // skipped.
            if( query.Query() )
            {
                if( query.LastID != -1 )
                {
                    lastStageId = query.LastID;
                }
            }

            // Players whose highest finished normal campaign stage reaches this ID skip straight
            // to End.
            if(100006 <= lastStageId)
            {
                SaveProgress(Progress.End, isMigration:false);
            }
        }

        private void SendFunnelUITutorial( string funnelLog )
        {
            // Maps some saved step names to funnel keys and dispatches a ReportFunnelMessage;
            // names without a key send nothing.
            if( funnelLog.IsNullOrEmpty() )
                return;

            string publishedFunnelKey = string.Empty;

            switch (funnelLog)
            {
                case "StarterPack":
                    publishedFunnelKey = "39_Pack_Purchase";
                    break;
                case "AddHawkeye":
                    publishedFunnelKey = "43_1-7_Edit_Deck";
                    break;
                case "AddDaredevil":
                    publishedFunnelKey = "46_1-8_Reward";
                    break;
                case "DailyQuest":
                    publishedFunnelKey = "47_Quest_Open";
                    break;
                case "AddSharpshootersArrow":
                    publishedFunnelKey = "51_ActionCard_Open";
                    break;
                case "ToAIPractice":
                    publishedFunnelKey = "53_AIBattle_Complete";
                    break;
                case "RandomBox":
                    publishedFunnelKey = "54_Open_RandomBox";
                    break;
                case "LevelupNightNurse":
                    publishedFunnelKey = "61_Upgrade_Start";
                    break;
                default:                    
                    break;
            }

            if( !publishedFunnelKey.IsNullOrEmpty() )
            {
                var message = new ReportFunnelMessage()
                {
                    FunnelInfo = publishedFunnelKey
                };

                message.Dispatch();
            }
        }

        private void ShowRatingPopup()
        {
            // Opens the rating modal and reports its own funnel event.
            new ModalModule.OpenRatingMessage().Dispatch();

            var reportFunnelMessage = new ReportFunnelMessage
            {
                FunnelInfo = "49_Evaluation",
            };
            reportFunnelMessage.Dispatch();
        }

        /// <summary>
        /// 서버의 튜토리얼 진행기록이 누락되는 것을 보정
        /// </summary>
        private void RescueTutorialStuck()
        {
            AccountRow account = serverData.User.Account.TryRead();

            if( account == null )
                return;

            // 서버 버전 업이 발생한 후에 가입한 유저는 응급처치가 필요없음
            // 이 숫자 이후로 튜토리얼분기 등의 서버배치가 바꼇기 때문임
            DateTime createThreshold = new DateTime( 2018, 08, 10, 0, 0, 0 );

            // Applies only to accounts created before a fixed threshold in KST; newer accounts
            // return unchanged.
            if( account.createdAt < Timestamp.FromDateTime( createThreshold, Timezone.KST ) )
            {
                Progress currentProgress = UserProgress;
                DeckModule deckModule = GameSystem.FindModule<DeckModule>();
                var currentDeckInfo = deckModule.CurrentDeckInfo;
                // Names of the cards in the current deck, used to detect steps whose goal is
                // already met.
                HashSet<string> currentCardIDs = currentDeckInfo.Cards.Select( x => x.CardName ).ToHashSet();

                bool shouldClearTutorial = false;

                // Clears the tutorial at AddHawkeye or AddDaredevil2 when that step's card is
                // already in the deck. At RandomBox it clears when the gem balance is below the
                // price of a fixed shop item.
                if( currentProgress == Progress.AddHawkeye &&
                    currentCardIDs.Contains( "HawkeyeClintonBarton" ) )
                {
                    shouldClearTutorial = true;
                }
                else if( currentProgress == Progress.AddDaredevil2 &&
                         currentCardIDs.Contains( "TargetLocked" ) )
                {
                    shouldClearTutorial = true;
                }
                else if( currentProgress == Progress.RandomBox )
                {
                    var moneyQuery = new MoneyModule.GetMoneyQuery( MoneyType.Gem.RawValue );
                    if( moneyQuery.Query() )
                    {
                        int? bundleId = ShopItemDataRepository.Get( "G1_VIP" ).ShopPrice;
                        // A null price or a failed money query leaves shouldClearTutorial false.
                        if( bundleId != null && moneyQuery.Money < bundleId )
                        {
                            shouldClearTutorial = true;
                        }
                    }
                }

                if( shouldClearTutorial )
                {
                    // Goes through SaveProgress, which accepts End because End is later than every
                    // other step.
                    SaveProgress( Progress.End );
                }
            }
        }
    }
}
