/*
 * Shows a chapter's card collection progress: a count label, one card view per collectible card
 * (greyed when not owned), placeholder slots for unused positions, and a row of reward gauges.
 * Everything is drawn when an Initailize message arrives, so Awake must already have gathered the
 * card views and gauges. Each gauge except the last stands for one repeat step of period cards (or
 * max when period is null) and uses the Key_Repeat reward. The last gauge covers the remainder up
 * to max and uses Key_Complete. At most one gauge is marked Current: the earliest one that
 * qualifies.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Melvezo;
	using ZenviRen;
	using EvtaRel.Data;
	using ClientMV;
	using ClientMV.Data;
	using static ClientMV.Data.DB;
	using ClientMV.Protocol;
	using ClientMV.Localization;
	using System;
    using ClientMV.UI.Modal;
	
	public class CardRewardUI : MVUIPartBehaviour
	{
		[SceneObject("./Text_NumberOfCards")]
        private Text gaugeText;

        [SceneObject("./SlotList")]
        private Transform slotListRoot;

        [SceneObject("./CardList")]
        private Transform cardListRoot;

        private List<CardView> cardViewList;
        private List<SpecialMissionCollectionGauge> cardCollectionGaugeList;

        protected override void Awake()
        {
            base.Awake();

            // Card views are collected in hierarchy order, so index i of cardViewList lines up
            // with collection card i and with child i of slotListRoot.
            this.cardViewList = new List<CardView>(this.cardListRoot.GetComponentsInChildren<CardView>());
            // Gauges are searched across this whole object, not one root, and their hierarchy
            // order decides which one is treated as the final gauge.
            this.cardCollectionGaugeList = new List<SpecialMissionCollectionGauge>(this.GetComponentsInChildren<SpecialMissionCollectionGauge>());
        }

        #region Message
        /// <summary>
        /// HaveCardNameList is matched by name against CollectionCardNameList, and CollectionRow
        /// may be null, meaning no claim progress is known.
        /// </summary>
        public class Initailize : MessageBase
        {
            public string Key { get; set; }

            public int ChapterIndex { get; set; }

            public List<string> CollectionCardNameList { get; set; }

            public List<string> HaveCardNameList { get; set; }

            public ProgressRewardData Rewards { get; set; }

            public ProgressRewardRow CollectionRow { get; set; }

            public string RewardImage { get; set; }
        }

        [Handler]
        private void OnHandler(CardRewardUI.Initailize msg)
        {
            // The owned count drives both the label, for example 7/12, and every gauge fill below.
            int haveCount = msg.HaveCardNameList.Count;
            FontManager.CheckDefaultFont(this.gaugeText).text = string.Format("{0}/{1}", haveCount, msg.CollectionCardNameList.Count);

            // Positions past the collection length show an empty slot instead of a card, so
            // slotListRoot needs at least as many children as there are card views.
            for (int i = 0; i < this.cardViewList.Count; ++i)
            {
                if (i < msg.CollectionCardNameList.Count)
                {
                    CardData cardData = DB.CardDataRepository.GetCardData(msg.CollectionCardNameList[i]);
                    this.cardViewList[i].SetActive(true);
                    this.cardViewList[i].Set(cardData);
                    // A card is greyed when no owned name matches its name exactly.
                    this.cardViewList[i].IsGrayscale = !msg.HaveCardNameList.Exists(cardName => cardName == cardData.name);

                    this.slotListRoot.GetChild(i).SetActive(false);
                }
                else
                {
                    this.cardViewList[i].SetActive(false);
                    this.slotListRoot.GetChild(i).SetActive(true);
                }
            }

            bool foundCurrentReward = false;
            // Fills every gauge except the last. Example: period 5, max 12, three gauges and 7
            // cards owned give gauge 0 a fill of 7/5 = 1.4 (full) and gauge 1 a fill of (7-5)/5 =
            // 0.4.
            for (int i = 0; i < this.cardCollectionGaugeList.Count - 1; ++i)
            {
                int max = msg.Rewards.period ?? msg.Rewards.max; // 카드획득 보상은 카탈로그 수집 보상(period)에 최대 횟수를 사용한다.
                // nextGaugeValue is the card count at which this gauge's reward is reached, and it
                // is compared below with how far rewards have already been claimed.
                int nextGaugeValue = (i + 1) * max;
                int currentGaugeValue = Mathf.Max(haveCount - (i * max), 0);
                float gaugeValue = (float)currentGaugeValue / (float)max;
                SpecialMissionCollectionGauge.RewardState state = SpecialMissionCollectionGauge.RewardState.Locked;
                if (msg.CollectionRow != null)
                {
                    // lastReward + max is one step past the last claimed threshold, so lower
                    // thresholds count as Received. With lastReward 5 and max 5, gauge 0
                    // (threshold 5) is Received, while gauge 1 (threshold 10) becomes Current only
                    // if it is full.
                    int totalGaugeValue = msg.CollectionRow.lastReward + max;
                    if (nextGaugeValue < totalGaugeValue)
                    {
                        state = SpecialMissionCollectionGauge.RewardState.Received;
                    }
                    else if (nextGaugeValue >= totalGaugeValue && gaugeValue >= 1.0f && foundCurrentReward == false)
                    {
                        state = SpecialMissionCollectionGauge.RewardState.Current;
                        foundCurrentReward = true;
                    }
                }
                else if (i == 0 && gaugeValue >= 1.0f && foundCurrentReward == false)
                {
                    state = SpecialMissionCollectionGauge.RewardState.Current;
                    foundCurrentReward = true;
                }

                RewardData rewardData = RewardDataRepository.GetRewardData(msg.Key + "_Repeat");
                this.cardCollectionGaugeList[i].SetData(msg.Key, msg.ChapterIndex, gaugeValue, rewardData, state, msg.RewardImage);
            }

            int repeatMax = msg.Rewards.period ?? msg.Rewards.max; // 카드획득 보상은 카탈로그 수집 보상(period)에 최대 횟수를 사용한다.
            int lastGaugeIndex = this.cardCollectionGaugeList.Count - 1;
            // The last gauge counts only cards beyond all repeat gauges; in the example, 7 - 10 is
            // clamped to 0.
            int nextRepeatGaugeValue = Mathf.Max(haveCount - (lastGaugeIndex * repeatMax), 0);
            float lastGaugeValue = (float)nextRepeatGaugeValue / (float)(msg.Rewards.max - (lastGaugeIndex * repeatMax)); // 카드획득 보상은 max 횟수가 period 배수가 아닌 경우도 있다. (마지막 반복 횟수 나눌 때만 따로 처리한다.)
            SpecialMissionCollectionGauge.RewardState finalReward = SpecialMissionCollectionGauge.RewardState.Locked;
            if (msg.CollectionRow != null)
            {
                // The final gauge is Received only once claims have reached max and
                // CollectionModule reports nothing more to acquire. Otherwise it can become
                // Current when all max cards are owned and no earlier gauge took that state. With
                // a null CollectionRow it stays Locked.
                bool alreadyMaxCount = msg.CollectionRow.lastReward >= msg.Rewards.max;
                CollectionModule collectionModule = GameSystem.FindModule<CollectionModule>();
                if (alreadyMaxCount && collectionModule.IsAcquirable(msg.CollectionRow, msg.Rewards, haveCount) == false)
                {
                    finalReward = SpecialMissionCollectionGauge.RewardState.Received;
                }
                else if (haveCount >= msg.Rewards.max && lastGaugeValue >= 1.0f && foundCurrentReward == false)
                {
                    finalReward = SpecialMissionCollectionGauge.RewardState.Current;
                    foundCurrentReward = true;
                }
            }

            RewardData finalRewardData = RewardDataRepository.GetRewardData(msg.Key + "_Complete");
            this.cardCollectionGaugeList[lastGaugeIndex].SetData(msg.Key, msg.ChapterIndex, lastGaugeValue, finalRewardData, finalReward, msg.RewardImage);
        }

        #endregion Message
    }
}
