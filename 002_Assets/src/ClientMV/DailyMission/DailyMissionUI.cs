/*
 * Shows the daily mission popup with tabs for daily, normal and event missions. A Show message
 * supplies the missions; UpdateTab filters them by the current tab and availability, orders them
 * as claimable, in progress, not started and rewarded, and fills the scroll view. The Get All
 * button sends the claimable names of the current tab as OpenMissionRewardsAll, and the static
 * IsShowing flag, set by the open and close callbacks, lets the controller ignore repeated show
 * clicks.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Tab;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;

namespace ClientMV.DailyMission
{
    public class DailyMissionPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./Text_InitializationTime")]
        Text initializationTimeText; // 초기화 시간

        [SceneObject("./TabUI")]
        TabUI tabUI;
        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [SceneObject("./Message")]
        GameObject noData;
        [SceneObject("./GetAll")]
        GameObject dailyMissionTop;
        [SceneObject("./Text_CompletedQuest")]
        TextTranslator completCountText;
        [SceneObject("./GetAllButton")]
        Button getAllButton;
        [SceneObject("./CloseButton")]
        Button closeButton;

        /// <summary>
        /// Kept across shows, so the popup reopens on the last tab viewed.
        /// </summary>
        int currentTabIndex;
        List<DailyMissionItem> missions;

        /// <summary>
        /// Claimable missions of the current tab, rebuilt by every UpdateTab; the Get All button
        /// reads it.
        /// </summary>
        List<DailyMissionItem> completedMissions;

        public static bool IsShowing { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
                Close();
            });

            getAllButton.onClick.AddListener(() =>
            {
                var rewardMessage = new OpenMissionRewardsAll();
                rewardMessage.NameList = completedMissions.Select(x => x.Data.Name).ToList();
                rewardMessage.Dispatch();
                SoundModule.PlayUISound(UISound.Cancel, closeButton);
            });

            closeButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, closeButton);
                Close();
            });

            tabUI.onValueChange.AddListener((index) =>
            {
                currentTabIndex = index;
                UpdateTab();
            });

            OnOpen = () => IsShowing = true;
            OnClose = () => IsShowing = false;

            // The popup starts inactive until a Show message activates it.
            gameObject.SetActive(false);
        }

        [Handler]
        void OnHandler(Show msg)
        {
            gameObject.SetActive(true);

            tabUI.SetIndex(currentTabIndex);

            this.missions = msg.DailyMissions.Values.ToList();

            UpdateTab();

            if (!msg.IsRefresh)
                Open();
        }

        [Handler]
        void OnHandler(Hide msg)
        {
            Close();
        }

        /// <summary>
        /// Tab 0 is Daily, 1 is Normal and any other index Event. completedMissions holds claimable
        /// missions whose count reached the objective but are not yet rewarded, while
        /// missionsCompleted holds missions already rewarded. Example with ObjectiveCount 5: count
        /// 5 unrewarded is claimable, count 2 is in progress, count 0 is not started.
        /// </summary>
        void UpdateTab()
        {
            Protocol.MissionType tabType;

            switch (currentTabIndex)
            {
                case 0:
                    tabType = Protocol.MissionType.Daily;
                    break;
                case 1:
                    tabType = Protocol.MissionType.Normal;
                    break;
                default:
                    tabType = Protocol.MissionType.Event;
                    break;
            }

            completedMissions = new List<DailyMissionItem>();

            List<DailyMissionItem> missionsInProgress = new List<DailyMissionItem>();
            List<DailyMissionItem> missionsNotStarted = new List<DailyMissionItem>();
            List<DailyMissionItem> missionsCompleted = new List<DailyMissionItem>();

            foreach (var mission in missions)
            {
                if (mission.Data.Type != tabType
                   || !mission.IsAvailable)
                {
                    continue;
                }

                if (mission.IsDone)
                {
                    missionsCompleted.Add(mission);
                }
                else if (mission.CurrentCount >= mission.Data.ObjectiveCount)
                {
                    completedMissions.Add(mission);
                }
                else if (mission.CurrentCount == 0)
                {
                    missionsNotStarted.Add(mission);
                }
                else
                {
                    missionsInProgress.Add(mission);
                }
            }

            // Claimable missions come first and already rewarded ones last.
            var sortedMissions =
                new List<DailyMissionItem>();
            sortedMissions.AddRange(completedMissions);
            sortedMissions.AddRange(missionsInProgress);
            sortedMissions.AddRange(missionsNotStarted);
            sortedMissions.AddRange(missionsCompleted);


            scrollRect.SetData(sortedMissions);
            noData.SetActive(sortedMissions.Count == 0);

            // The claim count, Get All button and reset time appear only on the Daily tab, and Get
            // All is enabled only when something is claimable.
            if (tabType == Protocol.MissionType.Daily)
            {
                initializationTimeText.SetActive(true);
                dailyMissionTop.SetActive(true);
                completCountText.SetStringFormatArgs(completedMissions.Count);
                completCountText.ApplyTranslate();
                getAllButton.interactable = completedMissions.Count > 0;
            }
            else
            {
                initializationTimeText.SetActive(false);
                dailyMissionTop.SetActive(false);
            }
        }

        public class Show : MessageBase
        {
            public Dictionary<string, DailyMissionItem> DailyMissions;
            public bool IsRefresh;
        }

        public class Hide : MessageBase
        {

        }
    }
}
