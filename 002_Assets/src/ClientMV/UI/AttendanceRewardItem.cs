/*
 * Displays one attendance reward slot and lets the player claim it. SetData sets the slot's state,
 * its two-digit day label, a reward visual (item icon, money type or card) and the amount, and
 * stores the info used to claim. A click plays a sound, sends a reward request built from the
 * stored info and weekly flag, then disables the button.
 */
using Melvezo;
using ClientMV.Sound;
using UnityEngine;
using ClientMV.Localization;
using UnityEngine.UI;
using UnityEngine.Events;
using ClientMV.Data;
using EvtaRel.Data;
using IxmeZa;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class AttendanceRewardItem : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StatusSelector stateSelector;

        [SceneObject("./Background")]
        private Button button;

        [SceneObject("./Text_Date")]
        private Text dateText;

        [SceneObject("./Rewards")]
        private StatusSelector rewardSelector;

        [SceneObject("./CARD_Compact_RT")]
        private CardView cardView;

        [SceneObject("./ItemIcon")]
        private Image itemIcon;

        [SceneObject("./Text_Amount")]
        private Text countText;

        AttendanceRewardInfo info;

        bool weekly;

        protected override void Awake()
        {
            base.Awake();

            button.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// With null data only the Locked state is set. Earlier text, icon and stored info stay as
        /// they were.
        /// </summary>
        public void SetData(AttendanceRewardData data, AttendanceRewardState state, AttendanceRewardInfo info, bool weekly)
        {
            if (data == null)
            {
                stateSelector.Set(AttendanceRewardState.Locked.ToString());
                return;
            }
            stateSelector.Set(state.ToString());

            // Only the Current slot can be clicked.
            button.interactable = (state == AttendanceRewardState.Current);

            // Day numbers are padded to two digits, so 7 becomes "07".
            dateText.CheckDefaultFont().text = data.Index.ToString("00");
            this.info = info;
            this.weekly = weekly;

            // An item image takes priority. Otherwise Money uses ProductName1 directly as the
            // selector state, Card shows the card when one is found, and any other type leaves
            // rewardSelector unchanged.
            if (!StringExtMethod.IsNullOrEmpty(data.ProductImage1))
            {
                rewardSelector.Set("Item");

                itemIcon.sprite = BundleResources.Load<Sprite>(data.ProductImage1);
            }
            else
            {
                switch(data.ProductType1)
                {
                    case "Money":
                        rewardSelector.Set(data.ProductName1);
                    break;

                    case "Card":
                        rewardSelector.Set("Card");
                        CardData cardData = CardDataRepository.GetCardData(data.ProductName1);
                        if(cardData != null)
                            cardView.Set(cardData);
                        break;
                }
            }
            countText.CheckDefaultFont().text = data.ProductCount1.ToString();
            
        }

        private void OnClick()
        {
            SoundModule.PlayUISound(UISound.Click, button.gameObject);

            // Nothing is sent if SetData has never stored info.
            if (info == null)
                return;

            AttendanceCheckMessage.RequestReward request = new AttendanceCheckMessage.RequestReward();
            request.IsWeekly    = weekly;
            request.RewardNameKey   = info.RewardNameKey;
            request.currentIndex   = info.CurrentIndex;
            request.Dispatch();

            // Disabled after dispatch to block repeat claims until SetData runs again.
            button.interactable = false;
        }
    }
}
