/*
 * Adapts a DailyMissionData entry and the player's progress to the mission-list item interface.
 * The received flag, current count and availability come from the caller, while MaxCount is copied
 * from the data's ObjectiveCount. Status, percentage and status text are recomputed from these on
 * every read, together with the mission's optional end date. Title and content fall back to the
 * reward data's localized keys when the mission's own title key is empty or translates to empty.
 * Button handlers act only by dispatching commands keyed by the mission name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DailyMission
{
    using static ClientMV.Data.DB;
    public class CommonMissionScrollItemData : IMissionScrollItemData
    {
        public readonly DailyMissionData Data;
        public bool IsAvailable;
        
        public CommonMissionScrollItemData(DailyMissionData data, bool isReceived, int currentCount, bool isAvailable)
        {
            Data = data;
            IsReceived = isReceived;
            CurrentCount = currentCount;
            MaxCount = Data.ObjectiveCount;
            IsAvailable = isAvailable;
        }
        
        /// <summary>
        /// True only when the mission names a move destination other than None.
        /// </summary>
        public bool IsHasMoveTarget => Data.MoveTo != MVStateModule.State.None;
        public bool IsReceived { get; }
        /// <summary>
        /// Common missions never light the move-button indicator.
        /// </summary>
        public bool IsMoveButtonNeedIndicator => false;
        public int CurrentCount { get; }
        public int MaxCount { get; }
        /// <summary>
        /// Float division before scaling, e.g. 3 of 4 gives 75, and 6 of 4 gives 150, which is
        /// clamped to 100.
        /// </summary>
        public int ProgressPercentage => Mathf.Min((int) ((float) CurrentCount / MaxCount * 100), 100);
        public DateTime? EndDate => Data.EndDate;
        /// <summary>
        /// Null when no reward data matches the mission's reward name; otherwise the list comes
        /// from ToAvailableList.
        /// </summary>
        public List<ProductData> Rewards => RewardDataRepository.GetRewardData(Data.RewardName)?.ToAvailableList();

        /// <summary>
        /// Checks are ordered: an expired end date wins first, then a received reward, then a
        /// cleared objective (After); anything else is Before.
        /// </summary>
        public MissionItemStatus Status
        {
            get
            {
                if (EndDate.HasValue)
                {
                    // Negative ticks mean the end date is already past UtcNow.
                    if ((EndDate.Value - DateTime.UtcNow).Ticks < 0)
                    {
                        return MissionItemStatus.Disable;
                    }
                }
                
                if(IsReceived)
                    return MissionItemStatus.Disable;
                if (IsCleared())
                    return MissionItemStatus.After;
                
                return MissionItemStatus.Before;
            }
        }

        public void OnRewardButton()
        {
            // Does nothing once the reward is received, so repeated taps after collection dispatch
            // no request.
            if(!IsReceived)
                new OpenMissionRewards() {Name = Data.Name}.Dispatch();
        }

        public void OnMoveButton()
        {
            new MoveToMissionObjective(Data.Name).Dispatch();
        }

        public string GetTitleText()
        {
            // GetContentText uses this same condition, so title and content switch to the reward's
            // keys together. If no reward data is found, control falls through to translating the
            // mission's own key.
            if (Data.TitleKey.IsNullOrEmpty() || LocalizationDataRepository.TranslateText(Data.TitleKey).IsNullOrEmpty())
            {
                var rewardData = RewardDataRepository.GetRewardData(Data.RewardName);
                if(rewardData != null)
                    return LocalizationDataRepository.TranslateText(rewardData.GetTitleKey());
            }

            return LocalizationDataRepository.TranslateText(Data.TitleKey);
        }

        public string GetContentText()
        {
            if (Data.TitleKey.IsNullOrEmpty() || LocalizationDataRepository.TranslateText(Data.TitleKey).IsNullOrEmpty())
            {
                var rewardData = RewardDataRepository.GetRewardData(Data.RewardName);
                if(rewardData != null)
                    return LocalizationDataRepository.TranslateText(rewardData.GetDescKey());
            }
            
            var objectiveKey = MissionObjectiveDataRepository.GetObjectiveDescKey(Data.ObjectiveType);
            var targetStr = MissionTargetDataRepository.GetTargetDesc(Data.ObjectiveType, Data.ObjectiveTarget);
            var conditionStr = MissionTargetDataRepository.GetConditionDesc(Data.ObjectiveType, Data.ObjectiveCondition);
            
            // Placeholders in the translated objective text: {0} is MaxCount, {1} the target
            // description, {2} the condition description.
            return string.Format(LocalizationDataRepository.TranslateText(objectiveKey), MaxCount, targetStr, conditionStr);
        }

        public string GetStatusText()
        {
            // Shows a count such as "2/5" only while Before; After and Disable show an empty
            // string.
            return Status == MissionItemStatus.Before ? $"{CurrentCount}/{MaxCount}" : string.Empty;
        }

        /// <summary>
        /// True when the objective is met but the reward is still waiting to be collected.
        /// </summary>
        public bool IsCompleted() => IsCleared() && !IsReceived;
        public bool IsCleared() => CurrentCount >= MaxCount; 
    }

}
