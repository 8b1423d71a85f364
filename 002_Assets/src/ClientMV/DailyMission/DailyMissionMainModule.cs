/*
 * Holds the player's daily mission state: on login it loads mission definitions keyed by name from
 * bundled data, then joins them with the server's per-mission progress rows into Missions.
 * LoadUserProgress rebuilds Missions each time the menu opens or claimable missions are queried,
 * and gives each entry an availability flag from feature settings, level, conditions of the target
 * state and the unlock query. ShowMenu hands Missions to the popup, ShowRewardsAll claims rewards
 * over RPC and then refreshes the popup, and MoveToObjective navigates to a mission's target
 * scene.
 */
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using ClientMV.Data;
using SELRINOR.Network;
using Melvezo;
using ClientMV.UI;
using DrasaBex;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using System.Linq;
using ClientMV.UI.Tab;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.DailyMission
{
    class DailyMissionMainModule : Module
    {
        public DailyMissionMainModule()
        {
            Missions = new Dictionary<string, DailyMissionItem>();
        }

        [Injection]
        ServerDataModule serverData = null;

        /// <summary>
        /// Definitions by mission name; null before login, in which case LoadUserProgress leaves
        /// Missions empty.
        /// </summary>
        Dictionary<string, DailyMissionData> Datas;

        // user progress
        public Dictionary<string, DailyMissionItem> Missions { get; private set; }

        [Handler]
        void OnHandle(LoginModule.LoginSuccessMessage msg)
        {
            Datas = BundleResources.LoadEncodedJson<Dictionary<string, DailyMissionData>>("Data/DailyMissionData");
            
            LoadUserProgress();
        }

        /// <summary>
        /// Rows whose name has no definition are skipped. Progress is clamped to the objective, so
        /// progress 7 with ObjectiveCount 5 stores 5, and a mission counts as done once the server
        /// has a rewarded time. Dictionary.Add throws if two rows share a mission name.
        /// </summary>
        void LoadUserProgress()
        {
            Missions.Clear();

            if (Datas != null)
            {
                // The level is read once and reused for every mission's availability check.
                int userLevel = serverData.User.LevelAndExp.TryRead().level;

                foreach (DailyMissionRow userData in serverData.User.DailyMission.ReadAll())
                {
                    if (Datas.TryGetValue(userData.missionName, out DailyMissionData item))
                    {
                        var missionItem = new DailyMissionItem(item);
                        missionItem.CurrentCount = Math.Min(userData.progress, item.ObjectiveCount);
                        missionItem.IsDone = userData.rewardedTime.HasValue;
                        missionItem.IsAvailable = CheckAvailable(missionItem, userLevel);

                        Missions.Add(userData.missionName, missionItem);
                    }
                }
            }
        }

        /// <summary>
        /// A mission is unavailable when its feature is disabled or hidden, the user level is below
        /// MinLevel, the condition for its MoveTo state fails, or the unlock query for that state
        /// answers unavailable; an unanswered query passes. For the two event states the target
        /// must match some LinkTarget in the event scroll items, and a null target or a missing
        /// EventNewsModule skips that check.
        /// </summary>
        bool CheckAvailable(DailyMissionItem dailyMission, int userLevel)
        {
            FeatureOption option = FeatureMatrix.Get(dailyMission.Data.Feature);
            if (option == FeatureOption.Disable || option == FeatureOption.Hide)
            {
                return false;
            }

            if (userLevel < dailyMission.Data.MinLevel)
            {
                return false;
            }

            switch (dailyMission.Data.MoveTo)
            {
                case MVStateModule.State.EventMode:
                    {
                        string target = dailyMission.Data.MoveToTarget;
                        if (target != null)
                        {
                            var model = GameSystem.FindModule<EventNewsModule>();
                            if (model != null)
                            {
                                // false asks for the non-daily event list here, while the
                                // EventModeDaily case passes true.
                                var events = model.GetEventScrollItems(false);
                                if (events.All(x => x.EventNewsItem.LinkTarget != target))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                case MVStateModule.State.EventModeDaily:
                    {
                        string target = dailyMission.Data.MoveToTarget;
                        if (target != null)
                        {
                            var model = GameSystem.FindModule<EventNewsModule>();
                            if (model != null)
                            {
                                var events = model.GetEventScrollItems(true);
                                if (events.All(x => x.EventNewsItem.LinkTarget != target))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                case MVStateModule.State.ArenaPreparation:
                    {
                        var model = GameSystem.FindModule<ChallengeModule>();
                        // Arena missions need both a schedule and an available arena.
                        if (model.Schedule == null || !model.IsAvailableArena())
                            return false;
                    }
                    break;

                case MVStateModule.State.RankStandby:
                    {
                        var model = GameSystem.FindModule<RankingArenaModule>();
                        // Rank missions are unavailable only for a competition arena outside its
                        // running season.
                        if (model.IsCompetitionArena() && !model.IsRunningSeason())
                            return false;
                    }
                    break;
            }

            var isAvailableProgressQuery = new UnlockMessage.IsAvailableProgressQuery(dailyMission.Data.MoveTo, false);
            
            if (isAvailableProgressQuery.Query())
            {
                if (!isAvailableProgressQuery.IsAvailable)
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// The menu closes even when name is unknown and no navigation happens.
        /// </summary>
        public void MoveToObjective(string name)
        {
            if(Missions.TryGetValue(name, out DailyMissionItem item))
            {
                MoveToHelper.MoveToScene(item.Data.MoveTo, item.Data.MoveToTarget);
            }
            CloseMenu();            
        }

        /// <summary>
        /// Progress is reloaded first so the popup sees current counts; the Missions dictionary
        /// itself is handed over, and isRefresh true lets the popup redraw without reopening.
        /// </summary>
        public void ShowMenu(bool isRefresh)
        {
            LoadUserProgress();

            DailyMissionPopup.Show popup = new DailyMissionPopup.Show();
            popup.DailyMissions = Missions;
            popup.IsRefresh = isRefresh;
            popup.Dispatch();
        }

        public void CloseMenu()
        {
            new DailyMissionPopup.Hide().Dispatch();
        }

        public class CompleteAsync : MessageBase { }

        /// <summary>
        /// Claims all named missions in one RPC. On success it pops as many DAILYMISSION_REWARD
        /// entries from mail as names were sent, shows them in the reward modal, clears the daily
        /// mission indicator when nothing is left to claim, deletes the alert goal keys and
        /// refreshes the open menu. Failure is only logged.
        /// </summary>
        public void ShowRewardsAll(List<string> names)
        {
            var rpc = GameSystem.FindModule<RPCModule>();

            rpc.DailyMission.CompleteAsync(names, result =>
            {
                var mail = GameSystem.FindModule<MailModule>();
                var rewardDataList = mail.PopRewards("DAILYMISSION_REWARD", names.Count);

                var openRewardCall = new ModalModule.OpenMailRewardCall();
                openRewardCall.RewardKey = "DAILYMISSION_REWARD";
                openRewardCall.RewardDataList = rewardDataList;
                openRewardCall.Dispatch();

                // GetCompletedMissions reloads progress, so this check sees the state after the
                // claim.
                if (!GetCompletedMissions().Any())
                {
                    new ReddotMessage.UpdateIndicatorMessage()
                    {
                        Type = IndicatorData.DailyMission,
                        IsIndicate = false
                    }.Dispatch();
                }

                new AlertGoalModule.DeleteKeyCall(names).Dispatch();

                ShowMenu(true);
            }, fail => 
            {
                Trace.Error("Fail Get Reward" + fail.msg);
            });
        }

        /// <summary>
        /// Claimable missions: available and IsCompleted as DailyMissionItem defines it. Calling
        /// this rebuilds Missions as a side effect.
        /// </summary>
        public List<DailyMissionItem> GetCompletedMissions()
        {
            LoadUserProgress();

            return Missions.Values.Where(item => item.IsAvailable && item.IsCompleted()).ToList();
        }

        /// <summary>
        /// Unlike GetCompletedMissions, this filters the cached Missions without reloading.
        /// </summary>
        public List<DailyMissionItem> GetCurrentMissions(MVStateModule.State state)
        {
            return Missions.Values.Where(item => item.Data.MoveTo == state && item.IsAvailable && !item.IsCleared()).ToList();
        }
    }
}
