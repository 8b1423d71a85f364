/*
 * Fills a row of reward gauges for one difficulty's sub-mission stars when a
 * SubMissionRewardUI.Initialize message arrives. Every gauge but the last stands for a repeat
 * reward reached every period clears. The last gauge stands for the completion reward, covering
 * the clears left up to Rewards.max. Each gauge gets a fill ratio and a Locked, Received or
 * Current state, and the shared hasCurrent flag lets at most one gauge in the row be Current. The
 * gauges are the child components collected in Awake.
 */
using System.Collections.Generic;
using Melvezo;
using ZenviRen;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
    using Data;
    using static ClientMV.Data.DB;
    using Localization;
    using Protocol;

    /// <summary>
    /// 도전과제 보상 선택창 UI
    /// </summary>
    public class SubMissionRewardUI : MVUIPartBehaviour
    {
        [SceneObject("./StarIcon")]
        StatusSelector subMissionSelector;

        [SceneObject("./Text_NumberOfCards")]
        Text subMissionCountText;

        List<SpecialMissionCollectionGauge> starCollectionGaugeList;

        protected override void Awake()
        {
            base.Awake();
            // The list takes GetComponentsInChildren's order, and the handler treats the last
            // gauge as the completion reward.
            this.starCollectionGaugeList = new List<SpecialMissionCollectionGauge>(GetComponentsInChildren<SpecialMissionCollectionGauge>());
        }

        [Handler]
        void OnHandler(SubMissionRewardUI.Initialize msg)
        {
            int currentCount = msg.ClearCount;
            this.subMissionCountText.CheckDefaultFont().text = string.Format("{0} / {1}", currentCount, msg.TotalCount);
            // The selector's state names must match the StageDifficulty enum names.
            this.subMissionSelector.Set(msg.StageDifficulty.ToString());

            bool hasCurrent = false;

            for (int i = 0; i < this.starCollectionGaugeList.Count - 1; ++i)
            {
                int period = msg.Rewards.period.HasValue ? msg.Rewards.period.Value : msg.Rewards.max;
                int periodCount = (i + 1) * period;
                // Clears counted toward gauge i are those past the previous thresholds. The count
                // is clamped at 0 but not capped, so the ratio can exceed 1: with period 5 and 12
                // clears the ratios are 2.4, 1.4 and 0.4 for i = 0, 1, 2.
                int count = Mathf.Max(currentCount - i * period, 0);
                float ratio = (float)count / period;

                var rewardState = SpecialMissionCollectionGauge.RewardState.Locked;
                if (msg.CollectionRow != null)
                {
                    // requireCount is the next threshold to claim after lastReward. With period 5
                    // and lastReward 5 it is 10, so gauge 0 (threshold 5) is Received and gauge 1
                    // (threshold 10) becomes Current once its ratio reaches 1.
                    int requireCount = msg.CollectionRow.lastReward + period;
                    if (periodCount < requireCount)
                    {
                        rewardState = SpecialMissionCollectionGauge.RewardState.Received;
                    }
                    else if (periodCount >= requireCount && ratio >= 1f && !hasCurrent)
                    {
                        rewardState = SpecialMissionCollectionGauge.RewardState.Current;
                        hasCurrent = true;
                    }
                }
                else if (i == 0 && ratio >= 1 && !hasCurrent)
                {
                    // With no progress row, only the first gauge can become Current and none is
                    // marked Received.
                    rewardState = SpecialMissionCollectionGauge.RewardState.Current;
                    hasCurrent = true;
                }

                // Every repeat gauge gets the same reward data, looked up by the key plus
                // "_Repeat".
                ClientMV.Data.RewardData reward =
                    RewardDataRepository.GetRewardData(msg.Key + "_Repeat");

                this.starCollectionGaugeList[i].SetData(
                    key_: msg.Key,
                    chapterIndex_: msg.ChapterIndex,
                    gaugeValue: ratio,
                    rewardData: reward,
                    rewardState: rewardState,
                    rewardImage: msg.RewardImage
                );
            }

            { // 완료 보상
                int period = msg.Rewards.period.HasValue ? msg.Rewards.period.Value : msg.Rewards.max;
                // Indexing by lastIndex requires at least one gauge child.
                int lastIndex = this.starCollectionGaugeList.Count - 1;
                int count = Mathf.Max(currentCount - lastIndex * period, 0);
                // The completion gauge spans only the clears left after the repeat gauges. With
                // max 20, period 5 and four gauges, lastIndex is 3 and the span is 20 - 15 = 5, so
                // 18 clears give 3 / 5 = 0.6.
                float ratio = count / ((float)msg.Rewards.max - lastIndex * period);
                var rewardState = SpecialMissionCollectionGauge.RewardState.Locked;
                var collectionModule = Melvezo.GameSystem.FindModule<CollectionModule>();

                if (msg.CollectionRow != null)
                {
                    // Received needs lastReward at or past max and CollectionModule reporting
                    // nothing acquirable. Current needs TotalCount equal to max, a full ratio and
                    // no repeat gauge already Current. Without a progress row the gauge stays
                    // Locked.
                    bool isComplete = msg.CollectionRow.lastReward >= msg.Rewards.max;
                    if (isComplete && !collectionModule.IsAcquirable(msg.CollectionRow, msg.Rewards, currentCount))
                    {
                        rewardState = SpecialMissionCollectionGauge.RewardState.Received;
                    }
                    else if (msg.TotalCount == msg.Rewards.max && ratio >= 1 && !hasCurrent)
                    {
                        rewardState = SpecialMissionCollectionGauge.RewardState.Current;
                        hasCurrent = true;
                    }
                }

                ClientMV.Data.RewardData reward =
                    RewardDataRepository.GetRewardData(msg.Key + "_Complete");
                this.starCollectionGaugeList[lastIndex].SetData(
                    key_: msg.Key,
                    chapterIndex_: msg.ChapterIndex,
                    gaugeValue: ratio,
                    rewardData: reward,
                    rewardState: rewardState,
                    rewardImage: msg.RewardImage
                );
            }
        }

        public class Initialize : MessageBase
        {
            /// <summary>
            /// CollectionRow may be null, in which case no gauge is marked Received and the
            /// completion gauge stays Locked.
            /// </summary>
            public string Key { get; set; }
            public int ChapterIndex { get; set; }
            public StageDifficulty StageDifficulty { get; set; }
            public int ClearCount { get; set; }
            public int TotalCount { get; set; }
            public ProgressRewardData Rewards { get; set; }
            public ProgressRewardRow CollectionRow { get; set; }
            public string RewardImage { get; set; }
        }
    }
}
