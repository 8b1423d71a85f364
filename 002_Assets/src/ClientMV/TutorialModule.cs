/*
 * Runs a step-by-step tutorial by reacting to bus messages and keeps a shared list of cleared
 * tutorial keys. A CheckCall picks the first tutorial not in that list from
 * TutorialDataRepository, and ProgressStep parses it; when the tutorial ends, ProgressStep saves
 * its key, reports funnel events and moves on to the next one. Most nested call types are
 * forwarded to the scene's TutorialBehaviour to show text, highlight objects, wait for clicks or
 * block input. Others resume ProgressStep after an event arrives, such as a shop reply, a finished
 * map scroll or an opened mail reward. The cleared list is rebuilt from the account's
 * comma-separated progress string on login, on a tutorial-stage clear and on Reconnect, and it is
 * uploaded sorted after each change. Debug and skip messages edit the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ClientMV.Presentation;
using ClientMV.UI;
using ClientMV.UI.HomeMenu;
using ClientMV.UI.Battle;
using ClientMV.UI.Shop;
using ClientMV.UI.Modal;
using ClientMV.Cutscene;
using ClientMV.Data;
using SELRINOR.Network;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Holds the tutorial being played and the cleared-key list; handlers, Reconnect and the
    /// read-only properties are how other code reaches them.
    /// </summary>
    public class TutorialModule : Module
    {
        /// <summary>
        /// Has no payload; handling it just runs ProgressStep on the current tutorial.
        /// </summary>
        public class ProgressCall : MessageBase {}
        /// <summary>
        /// Picks up the next tutorial if none is active, restarts a repeatable one that begins in
        /// this scene, and advances when GoOn allows.
        /// </summary>
        public class CheckCall : MessageBase {}
        /// <summary>
        /// Passed straight to TutorialBehaviour.ShowMessage with all four values unchanged.
        /// </summary>
        public class MessageCall : MessageBase
        {
            public string Text;
            public float PositionY;
            public bool ShowBackground;
            public float AdditionalDelay;
        }
        /// <summary>
        /// Highlights Target together with the extra and attention targets; when IsWait is set, the
        /// handler also starts a click wait using IsWaitInputBlock.
        /// </summary>
        public class HighlightCall : MessageBase
        {
            public string Target;
            public float Scale;
            public string AdditionalTarget;
            public string AttentionTarget;
            public bool IsWait;
            public bool IsWaitInputBlock;
        }
        public class WaitClickCall : MessageBase
        {
            public bool IsWaitInputBlock;
        }
        public class InputBlockCall : MessageBase
        {
            public bool IsBlock;
        }
        /// <summary>
        /// Forwards Target to TutorialBehaviour.WaitActive.
        /// </summary>
        public class WaitActiveCall : MessageBase
        {
            public string Target;
        }
        /// <summary>
        /// Forwards Target and the input-block flag to TutorialBehaviour.WaitInactive.
        /// </summary>
        public class WaitInactiveCall : MessageBase
        {
            public string Target;
            public bool InputBlock;
        }

        /// <summary>
        /// Has no payload; receiving it advances the tutorial.
        /// </summary>
        public class StarterDeckSpecialCall : MessageBase {}
        /// <summary>
        /// The tutorial advances only after the shop UI replies to an item-exists query for
        /// ShopType.
        /// </summary>
        public class WaitShopLoadSpecialCall : MessageBase
        {
            public string ShopType;
        }

        /// <summary>
        /// Adds the attendance-check key, advances, then dispatches the attendance auto reward.
        /// </summary>
        public class EnableAttendanceCheckCall : MessageBase {}

        /// <summary>
        /// WaitMailRewardCall sets a flag, and the next MailRewardOpenCall clears it and advances;
        /// an open without a prior wait does nothing.
        /// </summary>
        public class WaitMailRewardCall : MessageBase {}
        public class MailRewardOpenCall : MessageBase {}

        /// <summary>
        /// Debug and skip requests that rewrite the cleared list and upload it.
        /// </summary>
        public class DebugResetAllCall : MessageBase {}
        public class DebugClearAllCall : MessageBase {}
        public class DebugClearCall : MessageBase
        {
            public string Key;
        }
        public class DebugResetCall : MessageBase
        {
            public string Key;
        }
        public class DebugShopResetCall : MessageBase {}
        public class SkipAllCall : MessageBase {}
        public class DebugButtonCall : MessageBase
        {
            public bool IsOpen;
        }

        /// <summary>
        /// Pops a speech bubble on the object named Target. When CardName is set, the card under it
        /// must have that name, and AdditionalOffset shifts the bubble.
        /// </summary>
        public class SayCall : MessageBase
        {
            public string Target;
            public string CardName;
            public string Text;
            public PointF AdditionalOffset;
        }

        /// <summary>
        /// Scrolls the home menu map to Target, or shows the overview when Target is empty, then
        /// advances once the scroll completes.
        /// </summary>
        public class ScrollHomeMenuCall : MessageBase
        {
            public string Target;
        }

        public class StartHordeEventCall : MessageBase {}
        public class StartBlitzEventCall : MessageBase {}

        /// <summary>
        /// Completed is true only when every tutorial-type prerequisite of the tutorial with Key is
        /// cleared; the handler returns false and leaves Completed unset for an unknown key.
        /// </summary>
        public class AskPrerequisiteTutorialCompleted : QueryBase
        {
            public string Key;

            [QueryReply]
            public bool Completed;
        }

        /// <summary>
        /// Sorting order of the tutorial layer while the debug panel is open; SORTING_ORDER is
        /// restored when it closes.
        /// </summary>
        private readonly int DEBUG_SORTING_ORDER = 997;
        private readonly int SORTING_ORDER = 999;
        /// <summary>
        /// Static, so it outlives this module instance; LoadClearedList sets it when the cleared
        /// list holds the PVP marker.
        /// </summary>
        public static bool IsPvpTutorial;

        /// <summary>
        /// PlayerPrefs key deleted on login and on a tutorial-stage clear; progress itself is
        /// stored on the server account through SaveToServer.
        /// </summary>
        public const string LOCAL_KEY = "UITutorialProgress";

        /// <summary>
        /// Bubbles made by SayCall; ResetObjects destroys them so none outlive the step that
        /// created them.
        /// </summary>
        private List<GameObject> speechBubbleInstances = new List<GameObject>();

        [SceneObject("UITutorial")]
        private TutorialBehaviour tutorialBehaviour;

        [Injection]
        private ServerDataModule serverData;

        /// <summary>
        /// Tutorial keys plus marker keys (attendance check, PVP, shop, campaign clear). It is
        /// rebuilt by LoadClearedList and uploaded as one string by SaveToServer.
        /// </summary>
        private List<string> clearedList;
        /// <summary>
        /// Null when no tutorial is picked; several handlers null it so that the next CheckCall
        /// picks again through StartNext.
        /// </summary>
        private Tutorial currentTutorial;

        private bool waitMailReward = false;

        /// <summary>
        /// Returns the saved keys only after the normal campaign has reached the last tutorial
        /// stage; before that it returns an empty list. Example: a saved value "A,B," splits into
        /// "A", "B" and "", and the campaign-clear key is then appended if absent; LoadClearedList
        /// skips the empty entry.
        /// </summary>
        private List<string> Progress
        {
            get
            {
                var ret = new List<string>();

                var user = serverData.User;
                // Before login there is no user, so an empty list is returned without logging.
                if (user == null)
                {
                    return ret;
                }

                var account = user.Account.TryRead();
                if (account == null)
                {
                    Trace.Error("TutorialModule - Progress Get: Account is null");
                    return ret;
                }

                var maxDone = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage, StageDifficulty.Normal);

                // Both a successful query and a high enough stage ID are required; a failed query
                // leaves ret empty.
                if (maxDone.Query() == true &&
                    maxDone.LastID >= AssetBundle.AssetBundleModule.LastStageOfTutorial)
                {
                    // A null progress string becomes "", which splits into a single empty entry.
                    var progress = account.tutorialProgress ?? string.Empty;

                    ret = progress.Split(',').ToList();
                    // Reaching this branch means the campaign is past its last tutorial stage, so
                    // that clear key is added even when the saved string lacks it.
                    ret.AddIfNotExist(TutorialConstants.CAMPAIGN_100002_CLEAR);
                }

                return ret;
            }
        }

        /// <summary>
        /// Set from each SwitchToWorldmap message: true only when that switch carries an auto-start
        /// stage ID.
        /// </summary>
        public bool IsAutoStarting { get; private set; }

        public bool IsOnTutorial
        {
            get { return currentTutorial != null; }
        }

        public bool IsPlaying
        {
            // False once the tutorial is cleared, including when it was cleared in this scene
            // only.
            get { return currentTutorial != null && !currentTutorial.ClearedThisScene && !currentTutorial.Cleared; }
        }

        public bool AttendanceCheckEnabled
        {
            // Reads clearedList directly, so it reflects keys added since the last upload.
            get { return clearedList.Contains(TutorialConstants.ENABLE_ATTENDANCECHECK); }
        }

        #region private
        /// <summary>
        /// Each pass clears bubbles and overlays, then parses the current tutorial. The loop stops
        /// when there is no tutorial, when Parse returns false, or when the tutorial is still not
        /// cleared after parsing. A cleared tutorial is saved, reported and replaced by the next
        /// one, which the next pass parses at once.
        /// </summary>
        private void ProgressStep()
        {
            while (true)
            {
                ResetObjects();

                if (currentTutorial == null)
                {
                    break;
                }

                if (!currentTutorial.Parse())
                {
                    break;
                }

                // Not yet cleared means the tutorial is waiting on a later message, so control
                // returns to the bus.
                if (currentTutorial != null && !currentTutorial.Cleared)
                {
                    break;
                }

                if (currentTutorial != null && currentTutorial.Cleared)
                {
                    SaveProgress(currentTutorial.Key);

                    // Empty funnel entries are skipped inside SendFunnel.
                    foreach (string funnelInfo in currentTutorial.FunnelMessages)
                    {
                        SendFunnel(funnelInfo);

                    }

                    if (currentTutorial.OpenRatingPopup == true)
                    {
                        OpenRatingPopup();
                    }

                    // StartNext may return null, which ends the loop at the top of the next pass.
                    currentTutorial = StartNext();
                }
            }
        }

        /// <summary>
        /// Marks each tutorial the repository starts that is already in clearedList as cleared,
        /// then asks again, until it gets one whose key is not listed or null.
        /// </summary>
        private Tutorial StartNext()
        {
            var tutorial = TutorialDataRepository.Start();

            while (tutorial != null && clearedList.Contains(tutorial.Key) == true)
            {
                tutorial.SetCleared();

                tutorial = TutorialDataRepository.Start();
            }

            return tutorial;
        }

        private void ResetObjects()
        {
            //이전튜토리얼의 말풍선이 남아있으면 삭제함
            foreach (GameObject instance in speechBubbleInstances)
            {
                UnityEngine.Object.Destroy(instance);
            }
            speechBubbleInstances.Clear();

            // The flag tells the behaviour whether a tutorial is still active after this reset.
            tutorialBehaviour.ResetObjects(currentTutorial != null);
        }

        /// <summary>
        /// Without a loaded user, neither the list nor the server is touched, so a key cleared
        /// before login is not recorded.
        /// </summary>
        private void SaveProgress(string tutorialKey)
        {
            if (serverData.User == null)
            {
                return;
            }

            AddKey(tutorialKey);
            SaveToServer();
        }
        #endregion
        #region IModule
        public override void OnRegistered()
        {
            // The list starts empty; the account's keys are loaded on login, on a tutorial-stage
            // clear or on Reconnect.
            clearedList = new List<string>();

            currentTutorial = null;

            ResetObjects();

            if (IsPvpTutorial == true && clearedList.Contains(TutorialConstants.PVP_TUTORIAL_MARKER) == false)
            {
                SaveProgress(TutorialConstants.PVP_TUTORIAL_MARKER);
            }
        }

        public override void OnUnregistering()
        {
            // Dropping the tutorial before ResetObjects makes the behaviour reset as if no
            // tutorial were active.
            currentTutorial = null;

            ResetObjects();
        }
        #endregion

        #region public
        public bool Any()
        {
            // True while the repository still has at least one uncleared tutorial.
            return TutorialDataRepository.AllCleared() == false;
        }

        public bool HideBackButton()
        {
            // The back button stays hidden until the tutorial with SHOW_BACKBUTTON_KEY is cleared.
            return TutorialDataRepository.Cleared(TutorialConstants.SHOW_BACKBUTTON_KEY) == false;
        }

        /// <summary>
        /// Rebinds to a new UI hierarchy: reloads tutorial data, takes the TutorialBehaviour under
        /// go, and rebuilds the cleared list from the account.
        /// </summary>
        public void Reconnect(GameObject go)
        {
            TutorialDataRepository.Load(true);

            tutorialBehaviour = go.GetComponentInChildren<TutorialBehaviour>();

            // Must be a fresh list because LoadClearedList only appends.
            clearedList = new List<string>();

            LoadClearedList();
        }
        #endregion
        #region handler
        [Handler]
        private void OnHandle(ProgressCall call)
        {
            ProgressStep();
        }

        [Handler]
        private void OnHandle(CheckCall call)
        {
            var currentScene = SceneManager.GetActiveScene().name;

            if (currentTutorial != null)
            {
                // A repeatable tutorial that begins in the current scene goes through
                // DebugResetCall, which removes its key and nulls currentTutorial so it can be
                // picked again.
                if (currentTutorial.IsRepeatable == true)
                {
                    var startingScene = currentTutorial.StartingScenes.Exists(findScene => findScene.Scene == currentScene);

                    if (startingScene == true)
                    {
                        new DebugResetCall() { Key = currentTutorial.Key }.Dispatch();
                    }
                }
            }

            if (currentTutorial == null)
            {
                currentTutorial = StartNext();
            }

            if (currentTutorial != null)
            {
                // ProgressStep runs only when the tutorial reports it can continue; otherwise it
                // waits for a later message.
                if (currentTutorial.GoOn() == true)
                {
                    ProgressStep();
                }
            }
        }

        [Handler]
        private void OnHandle(MessageCall call)
        {
            tutorialBehaviour.ShowMessage(call.Text, call.PositionY, call.ShowBackground, call.AdditionalDelay);
        }

        [Handler]
        private void OnHandle(HighlightCall call)
        {
            tutorialBehaviour.Highlight(call.Target, call.AdditionalTarget, call.AttentionTarget);
            if (call.IsWait == true)
            {
                // Separate from Highlight so that a highlight can be shown without waiting for a
                // click.
                tutorialBehaviour.WaitForClick(call.IsWaitInputBlock);
            }
        }

        [Handler]
        private void OnHandle(WaitClickCall call)
        {
            tutorialBehaviour.WaitForClick(call.IsWaitInputBlock);
        }

        [Handler]
        private void OnHandle(InputBlockCall call)
        {
            tutorialBehaviour.InputBlock(call.IsBlock);
        }

        [Handler]
        private void OnHandle(WaitActiveCall call)
        {
            tutorialBehaviour.WaitActive(call.Target);
        }

        [Handler]
        private void OnHandle(WaitInactiveCall call)
        {
            tutorialBehaviour.WaitInactive(call.Target, call.InputBlock);
        }

        [Handler]
        private void OnHandle(StarterDeckSpecialCall call)
        {
            ProgressStep();
        }

        [Handler]
        private void OnHandle(WaitShopLoadSpecialCall call)
        {
            // Runs WaitShopLoad as a coroutine so the handler returns before the shop replies.
            Chore.Execute(WaitShopLoad, call.ShopType);
        }

        [Handler]
        private void OnHandle(StartHordeEventCall call)
        {
            // Advances first, so a step that clears here is saved before the state switch.
            ProgressStep();
            new MVStateModule.SwitchToState(MVStateModule.State.Infinity).Dispatch();
        }

        [Handler]
        private void OnHandle(StartBlitzEventCall call)
        {
            ProgressStep();
            new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch();
        }

        [Handler]
        private void OnHandle(EnableAttendanceCheckCall call)
        {
            // The key goes in before ProgressStep so that, if this step clears the tutorial,
            // SaveProgress uploads it with the rest of the list.
            AddKey(TutorialConstants.ENABLE_ATTENDANCECHECK);
            ProgressStep();
            new AttendanceCheckModule.AutoRewardCall().Dispatch();
        }

        [Handler]
        private void OnHandle(DebugResetAllCall call)
        {
            // Uploads an empty list, clears bubbles and overlays, then reloads the repository.
            clearedList = new List<string>();

            SaveToServer();
            ResetObjects();
            TutorialDataRepository.Load(true);
        }

        [Handler]
        private void OnHandle(SkipAllCall call)
        {
            // Dropping the current tutorial first keeps ProgressStep from resuming it after
            // everything is marked cleared.
            currentTutorial = null;

            SkipAllTutorial();
        }

        [Handler]
        private void OnHandle(DebugClearAllCall call)
        {
            // 스킵이랑 개념이 다른거 같기는한데 일단 살려서 사용하도록 하자

            currentTutorial = null;

            SkipAllTutorial();
        }

        [Handler]
        private void OnHandle(DebugResetCall call)
        {
            // Reloads one tutorial and marks it not cleared. It removes its key, and also the
            // attendance key when any of its elements enables attendance check, then uploads the
            // list.
            currentTutorial = null;

            TutorialDataRepository.Reload(call.Key);

            var tutorial = TutorialDataRepository.Get(call.Key);
            tutorial.SetNotCleared();

            foreach (var elements in tutorial.Elements)
            {
                foreach (var element in elements.Value)
                {
                    if (element is EnableAttendanceCheck)
                    {
                        clearedList.Remove(TutorialConstants.ENABLE_ATTENDANCECHECK);
                    }
                }
            }

            // Removes only the first matching entry from the list.
            RemoveKey(call.Key);

            SaveToServer();
            ResetObjects();
        }

        [Handler]
        private void OnHandle(DebugClearCall call)
        {
            // Marks one tutorial cleared, uploads, then calls the CheckCall handler directly so
            // the next uncleared tutorial starts at once.
            currentTutorial = null;

            var tutorial = TutorialDataRepository.Get(call.Key);
            tutorial.SetCleared();

            AddKey(call.Key);
            SaveToServer();
            ResetObjects();

            OnHandle(new CheckCall());
        }

        [Handler]
        private void OnSwitch(MVStateModule.SwitchToWorldmap msg)
        {
            if (msg.AutoStartStageID.HasValue == true)
            {
                IsAutoStarting = true;
            }
            else
            {
                IsAutoStarting = false;
            }
        }

        [Handler]
        private void OnHandle(DebugButtonCall msg)
        {
            // Only the Type1 debug option changes the sorting order; the other options ignore the
            // message.
            switch (FeatureMatrix.Get("Debug"))
            {
            default:
            case FeatureOption.Invisible:
                break;
            case FeatureOption.Type1:
                if (true == msg.IsOpen)
                {
                    tutorialBehaviour.SetSortingOrder(DEBUG_SORTING_ORDER);
                }
                else
                {
                    tutorialBehaviour.SetSortingOrder(SORTING_ORDER);
                }
                break;
            case FeatureOption.Type2:
                break;
            }
        }

        [Handler]
        private void OnHandle(LoginModule.LoginSuccessMessage msg)
        {
            // Deletes the local key, reloads tutorial data and replaces the list before loading,
            // because LoadClearedList only appends to whatever list it finds.
            Migration_PatchDate();
            TutorialDataRepository.Load(true);
            clearedList = new List<string>();

            //자신이 들고 있던 데이터는 비워줘야할듯. 그렇게 안하면 계정을 바꿀때 문제 발생. 
            LoadClearedList();
            currentTutorial = null;
            ResetObjects();

        }

        [Handler]
        private void OnHandle(TutorialStageClearedMessage msg)
        {
            // Same rebuild as on login; after the tutorial stages are cleared, Progress starts
            // returning saved keys, so they take effect here.
            Migration_PatchDate();
            TutorialDataRepository.Load(true);
            clearedList = new List<string>();
            LoadClearedList();
            currentTutorial = null;
            ResetObjects();
        }

        [Handler]
        private void OnHandle(SayCall msg)
        {
            // When there is no infinity data yet and the HordeMode0 progress check reports
            // available, no bubble is shown.
            var infinitydata = ServerDataModule.GetInstance().User.Infinity.TryRead();

            if (null == infinitydata)
            {
                var isAvailableProgressQuery = new UnlockMessage.IsAvailableProgressQuery("HordeMode0", false);
                if (isAvailableProgressQuery.Query() == true && isAvailableProgressQuery.IsAvailable == true)
                {
                    return;
                }
            }

            // Tries GameObjectEx.Find first and falls back to GameObject.Find; the bubble is
            // skipped with an error log if both fail.
            GameObject target = GameObjectEx.Find(msg.Target);

            if (target == null)
            {
                target = GameObject.Find(msg.Target);
            }

            if (target == null)
            {
                Debug.LogError(string.Format("{0}를 찾을 수 없습니다.", msg.Target));
                return;
            }

            var card = target.GetComponentInChildren<CardView>();
            if (card != null)
            {
                // The name check runs only when a card view is found and CardName is set;
                // otherwise any target gets the bubble.
                if (msg.CardName != null)
                {
                    if (card.GetCardInfo().CardName != msg.CardName)
                    {
                        // 라이브러리인 경우, 서버 카드 정보를 물고 있다.
                        // 튜토리얼을 위해 검색해서 나올 수는 있지만 실제 카드가 아닌 경우 자신과 다른 카드라고 판단한다.
                        return;
                    }
                }
            }

            var speechBubbleInstance = SpeechBubble.PopInstant(target.transform, card, msg.Text, msg.AdditionalOffset);

            // Kept so the next ResetObjects destroys it.
            speechBubbleInstances.Add(speechBubbleInstance.gameObject);
        }

        [Handler]
        private void OnHandle(ScrollHomeMenuCall msg)
        {
            HomeMenuMap comp = GameObjectEx.Find<HomeMenuMap>("HomeMenuMap");
            if (comp == null)
            {
                return;
            }

            // An empty Target scrolls to the map overview instead of a button.
            if (msg.Target.IsNullOrEmpty() == true)
            {
                comp.TutorialOverviewMapScroll();
            }
            else
            {
                comp.MoveToButton(msg.Target);
            }

            // ProgressStep waits for the map's CompletedScroll message rather than running now.
            Chore.Execute(WaitScrollEnd);
        }

        [Handler]
        private bool OnQuery(AskPrerequisiteTutorialCompleted query)
        {
            Tutorial tutorial = TutorialDataRepository.Get(query.Key);
            if (tutorial == null)
            {
                return false;
            }

            // Starts true so that a tutorial with no tutorial-type prerequisites reports
            // Completed.
            bool ret = true;

            foreach (var prerequisite in tutorial.Prerequisites)
            {
                if (prerequisite.TargetValue != Prerequisite.Target.Tutorial)
                {
                    continue;
                }

                // AND-accumulates, so a single uncleared prerequisite makes the result false.
                ret &= TutorialHelper.TutorialCleared(prerequisite.ClearedValue, prerequisite.What);
            }

            query.Completed = ret;

            return true;
        }

        [Handler]
        private void OnHandle(DebugShopResetCall msg)
        {
            PlayerPrefsModule playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
            // Writes false for the shop-complete pref that SkipAllTutorial sets to true.
            playerPrefsModule.SaveBoolIfChanged(TutorialConstants.SHOP_COMPLETE_PREF, false);
        }

        [Handler]
        private void OnHandle(WaitMailRewardCall msg)
        {
            waitMailReward = true;
        }

        [Handler]
        private void OnHandle(MailRewardOpenCall msg)
        {
            // The flag is cleared before advancing, so one wait allows exactly one step.
            if (waitMailReward == true)
            {
                waitMailReward = false;
                ProgressStep();
            }
        }
        #endregion

        private void SendFunnel(string funnelInfo)
        {
            // Empty or null entries send nothing.
            if (!funnelInfo.IsNullOrEmpty())
            {
                new Presentation.ReportFunnelMessage { FunnelInfo = funnelInfo }.Dispatch();
            }
        }

        private void OpenRatingPopup()
        {
            new ModalModule.OpenRatingMessage().Dispatch();
        }

        private void Migration_PatchDate()
        {
            PlayerPrefs.DeleteKey(LOCAL_KEY);
        }

        /// <summary>
        /// Replaces the list with every repository key and marks each one cleared. It then adds the
        /// attendance key, sets the shop-complete pref, and uploads the list.
        /// </summary>
        private void SkipAllTutorial()
        {
            clearedList = TutorialDataRepository.GetAllKeys();

            foreach (var key in clearedList)
            {
                TutorialDataRepository.Get(key).SetCleared();
            }

            AddKey(TutorialConstants.ENABLE_ATTENDANCECHECK);
            {
                PlayerPrefsModule playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
                playerPrefsModule.SaveBoolIfChanged(TutorialConstants.SHOP_COMPLETE_PREF, true);
            }
            SaveToServer();
            ResetObjects();
        }

        private void RemoveKey(string key)
        {
            clearedList.Remove(key);
        }

        private void AddKey(string key)
        {
            clearedList.Add(key);
        }

        /// <summary>
        /// Appends to clearedList, so callers reset it first. It keeps each saved key that names a
        /// known tutorial or is the attendance marker, and drops empty or unknown ones.
        /// </summary>
        private void LoadClearedList()
        {
            var progress = Progress;

            foreach (var clear in progress)
            {
                if (clear.IsNullOrEmpty() == true)
                {
                    continue;
                }

                if (clear == TutorialConstants.ENABLE_ATTENDANCECHECK)
                {
                    clearedList.Add(clear);
                    continue;
                }

                if (TutorialDataRepository.Get(clear) != null)
                {
                    clearedList.Add(clear);
                }
            }

            {
                // A TutorialRandomBox with zero available count marks the shop tutorial done even
                // when the saved string lacks it.
                var shopModule = GameSystem.FindModule<ShopModule>();
                if (shopModule != null)
                {
                    var shopItem = shopModule.GetShopItem("TutorialRandomBox");
                    if (shopItem != null)
                    {
                        if (shopItem.availableCount == 0)
                        {
                            clearedList.AddIfNotExist(TutorialConstants.CLEAR_SHOPTUTORIAL_HARDCODED);

                            // 이유를 알수없는 오픈하지않은 상자가 사라지거나 0이되는 사례가 나옴.
                            // 튜토리얼로 인해 사라지거나 0이 될수없어서 하드코딩.
                        }
                    }
                }

                // Syncs the repository with the list, so StartNext and Any skip tutorials listed
                // here.
                foreach (var key in clearedList)
                {
                    var tutorial = TutorialDataRepository.Get(key);

                    if (tutorial != null)
                    {
                        tutorial.SetCleared();
                    }
                }

                // Sets the flag only when the marker is present; it never clears it.
                if (clearedList.Contains(TutorialConstants.PVP_TUTORIAL_MARKER) == true)
                {
                    IsPvpTutorial = true;
                }
            }
        }

        /// <summary>
        /// Sorts in place and joins each key with a trailing comma, for example ["B","A"] becomes
        /// "A,B,". On failure the upload only logs, and the local list stays as it is.
        /// </summary>
        private void SaveToServer()
        {
            clearedList.Sort();

            var progress = string.Empty;

            for (var i = 0; i < clearedList.Count; i++)
            {
                progress += clearedList[i] + ",";
            }

            RPCModule rpcModule = GameSystem.FindModule<RPCModule>();
            var account = rpcModule.Account;

            account.SetTutorialProgressAsync(
                progress,
                (result) =>
                {
                },
                (result) =>
                {
                    Trace.Error("ForceSetTutorialAsync is Failed: ", result.msg);
                }
            );
        }

        private IEnumerator WaitShopLoad(string shopType)
        {
            var askShopItemExist = new ShopUI.AskShopItemExist() { ShopType = shopType };


            // Resumes when the shop UI replies to the item-exists query, whatever the reply
            // contains.
            yield return WaitFor.Reply(askShopItemExist);

            ProgressStep();
        }

        private IEnumerator WaitScrollEnd()
        {
            yield return WaitFor.Message<HomeMenuMap.CompletedScroll>();
            ProgressStep();
        }
    }

    public class TutorialStageClearedMessage : MessageBase
    {
    }
}
