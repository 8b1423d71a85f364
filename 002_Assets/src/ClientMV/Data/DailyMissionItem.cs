/*
 * Wraps one daily mission record with mutable progress state so it can be shown as a scroll list
 * item. Title and description first try the mission's own title key. If that key is empty or
 * translates to empty, both fall back to the reward record named by the mission. Otherwise the
 * description is assembled from objective and target lookups. Completion combines the progress
 * count with the IsDone flag.
 */
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Data
{
    using static ClientMV.Data.DB;
    public class DailyMissionItem : UI.IScrollItemData
    {
        public readonly DailyMissionData Data;
        
        public int CurrentCount;
        public bool IsDone;
        public bool IsAvailable;
        
        public DailyMissionItem(DailyMissionData data)
        {
            Data = data;
        }

        public string GetTitleKey()
        {
            // If no reward record is found, the original (possibly empty) title key is still
            // returned.
            if (Data.TitleKey.IsNullOrEmpty() || LocalizationDataRepository.TranslateText(Data.TitleKey).IsNullOrEmpty())
            {
                var rewardData = RewardDataRepository.GetRewardData(Data.RewardName);
                if (rewardData != null)
                {
                    return rewardData.GetTitleKey();
                }
            }
            
            return Data.TitleKey;
        }

        public void SetDescTranslator(Text text)
        {
            if (Data.TitleKey.IsNullOrEmpty() || LocalizationDataRepository.TranslateText(Data.TitleKey).IsNullOrEmpty())
            {
                var rewardData = RewardDataRepository.GetRewardData(Data.RewardName);
                if (rewardData != null)
                {
                    text.SetTextTranslator(rewardData.GetDescKey());
                    return;
                }
            }
            
            string objectiveDescKey = MissionObjectiveDataRepository.GetObjectiveDescKey(Data.ObjectiveType);
            string targetDesc = MissionTargetDataRepository.GetTargetDesc(Data.ObjectiveType, Data.ObjectiveTarget);
            string conditionDesc = MissionTargetDataRepository.GetConditionDesc(Data.ObjectiveType, Data.ObjectiveCondition);
            text.SetTextTranslator(objectiveDescKey, Data.ObjectiveCount, targetDesc, conditionDesc);
        }

        public bool IsCompleted()
        {
            // A mission counts as completed when it is cleared but not yet done; e.g. CurrentCount
            // 5, ObjectiveCount 5 and IsDone false give true.
            return IsCleared() && !IsDone;
        }

        public bool IsCleared()
        {
            // Attendance missions count as cleared whatever CurrentCount holds.
            return CurrentCount >= Data.ObjectiveCount || Data.ObjectiveType == ObjectiveType.CheckAttendance;
        }
    }
}
