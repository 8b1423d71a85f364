/*
 * Shows a goal-cleared popup for each goal, one at a time, and keeps a player-prefs flag per goal
 * name so each goal is announced once. Before the normal campaign passes the last tutorial stage,
 * a ClearGoal only saves its flag, so that goal never pops up. After that, a goal with no flag
 * opens the popup at once or joins a queue while one is showing, and each ClosePopup opens the
 * next queued item. MoveToGoal switches to the goal's state, waits for the scene transition and
 * clicks its menu, while InitCall and DeleteKeyCall delete flags so those goals can be announced
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using IxmeZa;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.DailyMission;
using ClientMV.UI.Shop;
using ClientMV.UI.Battle;
using ClientMV.UI.PVP;
using SELRINOR.Network;
using Melvezo;

namespace ClientMV.UI.Modal
{
    /// <summary>
    /// Popup payload: the goal name, the text shown, the state to switch to and an optional menu
    /// name to click.
    /// </summary>
    public class ClearGoalData
    {
        public string Name;
        public string Comment;
        public MVStateModule.State Move;
        public string Menu;

        public ClearGoalData(string name_, string comment_, MVStateModule.State move_,  string menu_)
        {
            Name = name_;
            Comment = comment_;
            Move = move_;
            Menu = menu_;
        }
    }

    public class AlertGoalModule : Module
    {
        /// <summary>
        /// Prefix for per-goal flags: a goal named "X" is stored under "AlertGoal:X".
        /// </summary>
        private static readonly string PREFS_KEY = "AlertGoal:";

        public class ClearGoal : MessageBase
        {
            public string Name;
            public string Comment;
            public MVStateModule.State Move;
            public string Menu;
        }

        /// <summary>
        /// Deletes the flag of each listed name, so those goals can be announced again.
        /// </summary>
        public class DeleteKeyCall : MessageBase
        {
            public readonly List<string> Names;
            public DeleteKeyCall(string name)
            {
                List<string> namesTmp = new List<string>();
                namesTmp.Add(name);
                Names = namesTmp;
            }
            public DeleteKeyCall(List<string> names)
            {
                Names = names;
            }
        }

        public class InitCall : MessageBase
        {
        }

        private PlayerPrefsModule playerPrefsModule;
        private MVStateModule mvStateModule;

        

        /// <summary>
        /// True from OpenMessage until a close finds the queue empty; while true, new goals are
        /// queued.
        /// </summary>
        private bool isShowing;

        private AlertGoalPopup popup;

        /// <summary>
        /// Goals waiting for the current popup to close, in arrival order.
        /// </summary>
        private Queue<ClearGoalData> queue = new Queue<ClearGoalData>();

        public override void OnRegistered()
        {
            playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
            mvStateModule = GameSystem.FindModule<MVStateModule>();
        }

        /// <summary>
        /// Deletes the flag of each uncompleted daily mission, and saves prefs once, only if at
        /// least one flag was deleted.
        /// </summary>
        [Handler]
        private void Handler(InitCall msg)
        {
            bool init = false;
            DailyMissionMainModule dailyMissionMainModule = GameSystem.FindModule<DailyMissionMainModule>();
            foreach (DailyMissionItem item in dailyMissionMainModule.Missions.Values)
            {
                if (!item.IsCompleted())
                {
                    string prefsKey = PREFS_KEY + item.Data.Name;
                    if (playerPrefsModule.GetBool(prefsKey))
                    {
                        playerPrefsModule.DeleteKeyWithoutSave(prefsKey);
                        init = true;
                    }
                }
            }
            if (init)
            {
                playerPrefsModule.Save();
            }
        }

        [Handler]
        private IEnumerator Handler(ClearGoal msg)
        {
            string prefsKey = PREFS_KEY + msg.Name;
            var maxFinishedQuery = new StoryHistoryModule.GetMaxFinishedQuery(EvtaRel.Duel.DuelType.CampaignStage, StageDifficulty.Normal);
            // A failed query also counts as the tutorial not being over.
            bool isTutorialEnd = maxFinishedQuery.Query() && AssetBundle.AssetBundleModule.LastStageOfTutorial <= maxFinishedQuery.LastID;
            if (!isTutorialEnd)
            {
                //튜토리얼 끝전에 알람창 뜨지 말것.
                playerPrefsModule.SaveBoolIfChanged(prefsKey, true);
                yield break;
            }
            if (!playerPrefsModule.GetBool(prefsKey))
            {
                // Set without saving before any wait, so a repeat message during the duel wait is
                // ignored; OpenMessage saves it.
                playerPrefsModule.SetBoolWithoutSave(prefsKey, true);
                if (mvStateModule.CurrentState == MVStateModule.State.Duel)
                {
                    // During a duel the popup is held until the play-reward screen exits.
                    yield return WaitFor.Message<PlayRewardModule.ExitPlayReward>();
                }
                var clear = new ClearGoalData(msg.Name, msg.Comment, msg.Move, msg.Menu);
                if (!isShowing)
                {
                    OpenMessage(clear);
                }
                else
                {
                    queue.Enqueue(clear);
                }
            }
        }

        [Handler]
        private IEnumerator Handler(AlertGoalPopup.ClosePopup msg)
        {
            // Polls each frame until the closing popup reports it is hidden, so the next one does
            // not overlap it.
            while (AlertGoalPopup.IsShow)
            {
                yield return WaitFor.Update();
            }
            if (queue.Count == 0)
            {
                isShowing = false;
                yield break;
            }
            var data = queue.Dequeue();

            OpenMessage(data);
        }

        [Handler]
        private IEnumerator Handler(AlertGoalPopup.MoveToGoal msg)
        {
            // Switches only when the current state differs; EventMode uses its own switch message.
            if (mvStateModule.CurrentState != msg.ClearGoalData.Move)
            {
                if (msg.ClearGoalData.Move == MVStateModule.State.EventMode)
                {
                    new MVStateModule.SwitchToEventMode().Dispatch();
                }
                else
                {
                    new MVStateModule.SwitchToState(msg.ClearGoalData.Move).Dispatch();
                }
            }

            // Waits one frame so a scene transition started by the switch is visible to
            // InTransition.
            yield return WaitFor.Update();
            var sceneTransition = GameSystem.FindModule<SceneTransition>();
            while(sceneTransition != null && sceneTransition.InTransition())
            {
                yield return WaitFor.Update();
            }
            yield return WaitFor.OnDisplaying();
            
            if (!msg.ClearGoalData.Menu.IsNullOrEmpty())
            {
                // 버튼 인식하지 못할때가 있으니, Input에게 클릭해줍니다.
                new MVUIInputModule.MVUIClick().Dispatch(msg.ClearGoalData.Menu);
            }
        }

        [Handler]
        private void Handler(DeleteKeyCall msg)
        {
            foreach (string name in msg.Names)
            {
                string prefsKey = PREFS_KEY + name;
                playerPrefsModule.DeleteKey(prefsKey);
            }
        }

        /// <summary>
        /// Saves prefs and prefixes the comment with a translated tag. It instantiates the popup
        /// under the modal user layer unless one still exists, in which case it returns without
        /// opening another.
        /// </summary>
        private void OpenMessage(ClearGoalData data)
        {
            isShowing = true;
            playerPrefsModule.Save();
            string head = "[" + ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/MainUI/MainUILayoutCanvas/DailyMission/DailyMissionScrollItem_New/Select/ButtonGroup/After/AfterText/0018BB08") + "] ";
            data.Comment = head + data.Comment;
            if (popup != null)
            {
                return;
            }
            AlertGoalPopup prefab = BundleResources.Load<AlertGoalPopup>("Prefabs/UI/AlertGoalPopup");
            popup = UnityEngine.Object.Instantiate(prefab, GameSystem.FindModule<ModalModule>().UserCustomLayer.transform);
            popup.Initialize(data);
        }

        [Handler]
        private void OnHandle(ModalModule.DestroyModalInstanceMessage msg)
        {
            // Reacts only to the destruction of this module's popup; it unparents it, destroys it
            // and clears the field so the next OpenMessage can create one.
            if (popup != null && msg.Target == popup.gameObject)
            {
                popup.transform.SetParent(null);
                UnityObjectEx.DestroySelf(popup);
                popup = null;
            }
        }
    }
}
