/*
 * Adapts an event news item to the mission-list item interface, with progress, maximum, received
 * state and rewards all supplied by the caller rather than looked up. Title and content come
 * straight from the news item, and the end date is its EndTime converted as UTC. Status separates
 * an expired item (Disable) from a received one (DisableWithMove), and reports After only when
 * rewards exist and the count is reached. Button handlers dispatch commands built from the news
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using DrasaBex;
using UnityEngine;

namespace ClientMV.DailyMission
{
    public class EventQuestMissionScrollItemData : IMissionScrollItemData
    {
        private readonly EventNewsItem eventNewsItem;

        public EventQuestMissionScrollItemData(EventNewsItem news, bool isReceived, bool isRewardToReceive, int currentCount, int maxCount, List<ProductData> rewards)
        {
            eventNewsItem = news;
            IsReceived = isReceived;
            // The move-button indicator follows the caller's isRewardToReceive flag.
            IsMoveButtonNeedIndicator = isRewardToReceive;
            MaxCount = maxCount;
            CurrentCount = currentCount;
            Rewards = rewards;
        }
        
        /// <summary>
        /// Every event quest item offers a move target.
        /// </summary>
        public bool IsHasMoveTarget => true;
        public bool IsReceived { get; }
        public bool IsMoveButtonNeedIndicator { get; }
        public int CurrentCount { get; }
        public int MaxCount { get; }
        /// <summary>
        /// Example: 3 of 4 gives 75, shown by GetStatusText as "75%"; values above 100 are clamped.
        /// </summary>
        public int ProgressPercentage => Mathf.Min((int) ((float) CurrentCount / MaxCount * 100), 100);
        public DateTime? EndDate => eventNewsItem.EndTime?.ToDateTime(Timezone.UTC);
        public List<ProductData> Rewards { get; }

        public MissionItemStatus Status
        {
            get
            {
                if (EndDate.HasValue)
                {
                    if ((EndDate.Value - DateTime.UtcNow).Ticks < 0)
                    {
                        return MissionItemStatus.Disable;
                    }
                }

                var isCompleted = CurrentCount >= MaxCount;
                // Rewards must not be null here, because Enumerable.Any throws on a null source.
                var isExistReward = Rewards.Any();
                
                if (IsReceived)
                    return MissionItemStatus.DisableWithMove;
                // With no rewards, a reached count still reports Before, so the item keeps its
                // in-progress look.
                if (!isExistReward)
                    return MissionItemStatus.Before;
                if (isCompleted)
                    return MissionItemStatus.After;
                
                return MissionItemStatus.Before;
            }
        }

        public void OnRewardButton()
        {
            // Dispatches a request to collect all rewards for this news item.
            GetRewards();
        }

        public void OnMoveButton()
        {
            // Uses the news item's LinkTarget as the destination.
            this.MoveToEventQuest();
        }

        public string GetTitleText()
        {
            return eventNewsItem.Title;
        }

        public string GetContentText()
        {
            return eventNewsItem.Content;
        }

        public string GetStatusText()
        {
            return Status == MissionItemStatus.Before ? $"{ProgressPercentage}%" : string.Empty;
        }

        private void GetRewards()
        {
            new GetAllEventQuestRewards(eventNewsItem).Dispatch();
        }

        private void MoveToEventQuest()
        {
            new MoveToEventQuest(eventNewsItem.LinkTarget).Dispatch();
        }
    }
}
