/*
 * Shows one step of a collection's reward gauge and lets the player request that step's reward.
 * SetData stores the collection name, sets the gauge look, bar value and threshold label, and
 * shows the reward's state, icon and amount. A click on the reward button dispatches a
 * RequestReward message carrying the stored name and plays a confirm sound. isLoading blocks
 * repeat clicks until SetData runs again and clears it.
 */
using ClientMV.UI.DeckEditor;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CollectionRewardItem : MVUIPartBehaviour
    {
        public enum RewardState
        {
            Locked,
            Current,
            Received
        }

        /// <summary>
        /// Sent on a reward click; Name holds the collection name passed to the most recent
        /// SetData.
        /// </summary>
        public class RequestReward : Melvezo.MessageBase
        {
            public string Name;
        }

        [Melvezo.SceneObject("./CardCollectionGauge")]
        StatusSelector gaugeSelector;
        [Melvezo.SceneObject("./CardCollectionGauge")]
        MVProgressBar progressBar;
        [Melvezo.SceneObject("./Text_GaugeMax")]
        Text gaugeMaxText;

        [Melvezo.SceneObject("./StarRewardsItem")]
        StatusSelector rewardSelector;
        [Melvezo.SceneObject("./StarRewardsItem/Background")]
        Button rewardButton;
        [Melvezo.SceneObject("./RewardIcon")]
        RewardIcon rewardIcon;
        [Melvezo.SceneObject("./Text_Amount")]
        Text amountText;

        string collectionName;

        /// <summary>
        /// Set by the first click and cleared only in SetData, so a refreshed item accepts a new
        /// request.
        /// </summary>
        bool isLoading;

        protected override void Awake()
        {
            base.Awake();

            rewardButton.onClick.AddListener(OnClickReward);
        }

        public void SetData(string collectioName_, Data.RewardData rewardData, int gaugeMax, float gaugeValue, RewardState rewardState, string rewardImage)
        {
            collectionName = collectioName_;

            isLoading = false;

            // Exactly 0 gives "Blank", any other value below 1 gives "Progress", and 1 or more
            // keeps "Complete"; for example 0.4 shows "Progress" and 1.5 shows "Complete".
            string gaugeState = "Complete";
            if(gaugeValue == 0)
            {
                gaugeState = "Blank";
            }
            else if(gaugeValue < 1.0f)
            {
                gaugeState = "Progress";
            }

            gaugeSelector.Set(gaugeState);
            progressBar.Value = gaugeValue;
            Localization.FontManager.CheckDefaultFont(gaugeMaxText).text = gaugeMax.ToString();

            // The enum member's name (Locked, Current or Received) is the selector state.
            rewardSelector.Set(rewardState.ToString());
            // Only the first basic reward entry of rewardData is shown.
            rewardIcon.SetData(rewardData.BasicRewardType1, rewardData.BasicRewardName1, rewardImage);
            Localization.FontManager.CheckDefaultFont(amountText).text = rewardData.BasicRewardCount1.ToString();
        }

        public void SetGaugeMaxWidth(float width)
        {
            this.progressBar.MaxWidth = width;
        }

        void OnClickReward()
        {
            // Clicks after the first do nothing until the item is refreshed.
            if(isLoading)
            {
                return;
            }
            
            isLoading = true;

            var request = new RequestReward()
            {
                Name = collectionName,
            };
            request.Dispatch();

            Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, rewardButton);
        }
    }
}
