/*
 * Fills one collection reward row: a progress gauge, the reward state, a reward icon and amount,
 * and a button that requests the reward. SetData must be called before the button is used, since
 * it supplies the collection name that the RequestReward message carries and clears the loading
 * flag that blocks repeated requests.
 */
using ClientMV.Data;
using ClientMV.Sound;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    using static ClientMV.Data.DB;
    public class CollectionRewardItem : MVUIPartBehaviour
    {
        public enum RewardState
        {
            Locked,
            Current,
            Received
        }

        public class RequestReward : MessageBase
        {
            public string Name;
        }

        [SceneObject("./CardCollectionGauge")]
        private StatusSelector gaugeSelector;

        [SceneObject("./CardCollectionGauge")]
        private MVProgressBar progressBar;

        [SceneObject("./Text_GaugeMax")]
        private Text gaugeMaxText;

        [SceneObject("./StarRewardsItem")]
        private StatusSelector rewardSelector;

        [SceneObject("./StarRewardsItem/Background")]
        private Button rewardButton;

        [SceneObject("./RewardsSlotIcon")]
        private StatusSelector rewardIconSelector;

        [SceneObject("./RewardsSlotIcon/CARD_Compact_RT")]
        private CardView cardView;

        [SceneObject("./RewardsSlotIcon/ItemIcon")]
        private Image itemIcon;

        [SceneObject("./Text_Amount")]
        private Text amountText;

        /// <summary>
        /// Set on the first reward click and cleared only by the next SetData, so a row sends at
        /// most one RequestReward per data refresh.
        /// </summary>
        private string collectionName;
        private bool isLoading;

        protected override void Awake()
        {
            base.Awake();

            rewardButton.onClick.AddListener(OnClickRewardButton);
        }

        public void SetData(string collectioName_, RewardData rewardData, int gaugeMax, float gaugeValue,
            RewardState rewardState, string rewardImage)
        {
            this.collectionName = collectioName_;
            this.isLoading = false;

            // Gauge
            string gaugeMode = "Complete";
            // Gauge status: exactly 0 gives Blank, any value below 1 (negatives included) gives
            // Progress, and 1 or more gives Complete; for example, 0.4 shows Progress.
            if (gaugeValue == 0f)
            {
                gaugeMode = "Blank";
            }
            else if (gaugeValue < 1f)
            {
                gaugeMode = "Progress";
            }

            gaugeSelector.SetStatus(gaugeMode);
            progressBar.Value = gaugeValue;
            gaugeMaxText.text = gaugeMax.ToString();

            // Rewards
            rewardSelector.SetStatus(rewardState.ToString());

            // A non-empty reward image takes priority and shows a bundle sprite as an item icon;
            // otherwise the icon depends on the first basic reward type.
            if (!rewardImage.IsNullOrEmpty())
            {
                rewardIconSelector.SetStatus("Item");
                itemIcon.sprite = BundleResources.Load<Sprite>(rewardImage);
            }
            else
            {
                switch (rewardData.BasicRewardType1)
                {
                    case "Money":
                        rewardIconSelector.SetStatus(rewardData.BasicRewardName1);
                        break;
                    case "Card":
                        rewardIconSelector.SetStatus("Card");

                        // If no card data is found under the reward name, the Card status is still
                        // set but the card view keeps whatever it showed before.
                        var cardData = CardDataRepository.GetCardData(rewardData.BasicRewardName1);
                        if (cardData != null)
                        {
                            cardView.Set(cardData);
                        }

                        break;
                    default:
                        rewardIconSelector.SetStatus(rewardData.BasicRewardName1);
                        break;
                }
            }

            amountText.text = rewardData.BasicRewardCount1.ToString();
        }

        public void SetGaugeMaxWidth(float width)
        {
            progressBar.MaxWidth = width;
        }

        private void OnClickRewardButton()
        {
            if (isLoading)
                return;

            isLoading = true;

            new RequestReward {Name = this.collectionName}.Dispatch();
            SoundModule.PlayUISound(UISound.Confirm, this.rewardButton);
        }
    }
}
