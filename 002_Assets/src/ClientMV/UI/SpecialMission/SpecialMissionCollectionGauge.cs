/*
 * One reward gauge. SetData stores the reward key and chapter, sets the fill, picks display states
 * from the fill and the given RewardState, and shows the first basic reward of the RewardData.
 * Clicking the reward dispatches RequestReward once; isLoading blocks further clicks until the
 * next SetData.
 */
namespace ClientMV.UI.SpecialMission
{
	using UnityEngine;
	using UnityEngine.UI;
    using Melvezo;
    using ClientMV;
    using ClientMV.Protocol;
    using ClientMV.Sound;
    using ClientMV.UI.Common;
    using ClientMV.Data;
    using ClientMV.UI.StateSelector;
    using ClientMV.Localization;
    using System;

	public class SpecialMissionCollectionGauge : MVUIPartBehaviour
	{
        public class RequestReward : MessageBase
        {
            public CollectionType CollectionType;
            public string Key;
            public int ChapterIndex;
        }

        /// <summary>
        /// The names are used as selector state strings for the reward item.
        /// </summary>
        public enum RewardState
        {
            Received = 0,
            Current,
            Locked,
        }

        [SceneObject("./Gauge")]
        private StatusSelector gaugeSelector;

        [SceneObject("./Gauge")]
        private MVProgressBar progressBar;

        [SceneObject("./RewardItem")]
        private StatusSelector rewardSelector;

        [SceneObject("./RewardItem/Background")]
        private Button rewardButton;

        [SceneObject("./RewardIcon")]
        private RewardIcon rewardIcon;

        [SceneObject("./Text_Amount")]
        private Text amountText;

        [SerializeField]
        private CollectionType collectionType;

        private string key;

        private int chapterIndex;

        /// <summary>
        /// Set on click and cleared only by SetData, so one request goes out per refresh.
        /// </summary>
        private bool isLoading;

        protected override void Awake()
        {
            base.Awake();

            this.rewardButton.onClick.AddListener(() =>
            {
                if (this.isLoading)
                {
                    return;
                }

                this.isLoading = true;
                new SpecialMissionCollectionGauge.RequestReward { CollectionType = this.collectionType, Key = this.key, ChapterIndex = this.chapterIndex }.Dispatch();

                SoundModule.PlayUISound(UISound.Confirm, this.rewardButton);
            });
        }

        public void SetData(string key_, int chapterIndex_, float gaugeValue, RewardData rewardData, RewardState rewardState, string rewardImage)
        {
            this.key = key_;
            this.chapterIndex = chapterIndex_;
            this.isLoading = false;

            string gaugeState = string.Empty;
            string rewardButtonState = string.Empty;
            // Exactly 0 is Blank, below 1 is Progress, and 1 or above (values such as 1.4 occur)
            // is Complete. The given reward state is shown only once the gauge is full; otherwise
            // the reward shows Locked.
            if (gaugeValue == 0.0f)
            {
                gaugeState = "Blank";
                rewardButtonState = RewardState.Locked.ToString();
            }
            else if (gaugeValue < 1.0f)
            {
                gaugeState = "Progress";
                rewardButtonState = RewardState.Locked.ToString();
            }
            else if (gaugeValue >= 1.0f)
            {
                gaugeState = "Complete";
                rewardButtonState = rewardState.ToString();
            }

            this.gaugeSelector.Set(gaugeState);
            this.progressBar.Value = gaugeValue;

            this.rewardSelector.Set(rewardButtonState);

            // Only the first basic reward's type, name and count are shown.
            this.rewardIcon.SetData(rewardData.BasicRewardType1, rewardData.BasicRewardName1);
            FontManager.CheckDefaultFont(this.amountText).text = rewardData.BasicRewardCount1.ToString();
        }
	}
}
