/*
 * A clickable reward slot that shows whether its reward is received, current or locked, along with
 * the reward icon and amount. SetData stores the reward description and refreshes the visuals. A
 * click runs the stored OnRequestReward callback once and plays a confirm sound. Further clicks
 * are ignored until the next SetData call.
 */
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using ClientMV.Sound;

namespace ClientMV.UI
{
    public class RewardButton : MVUIPartBehaviour
    {
        /// <summary>
        /// Member names double as selector state names, because SetData passes
        /// RewardState.ToString() to the selector. Renaming a member needs a matching state on the
        /// selector.
        /// </summary>
        public enum RewardState
        {
            Received,
            Current,
            Locked,
        }

        public class Data
        {
            public string RewardType;
            public string RewardName;
            public int RewardCount;
            public string RewardImage;
            
            public RewardState RewardState;
            public Action OnRequestReward;
        }

        [SceneObject("./")]
        private StateSelector_V3 rewardSelector;

        [SceneObject("./Background")]
        private Button rewardButton;

        [SceneObject("./RewardIcon")]
        private RewardIcon rewardIcon;

        [SceneObject("./Text_Amount")]
        private Text amountText;

        protected override void Awake()
        {
            base.Awake();
            this.rewardButton.onClick.AddListener(() =>
            {
                // isLoading lets the click send the request only once. Only SetData clears the
                // flag, so the owner must call SetData again to re-arm the button.
                if (this.isLoading)
                {
                    return;
                }
                this.isLoading = true;
                this.data.OnRequestReward?.Invoke();
                SoundModule.PlayUISound(UISound.Confirm, this.rewardButton);
            });
        }

        private bool isLoading;
        private Data data;
        public void SetData(Data data)
        {
            this.data = data;
            this.isLoading = false;
            // Example: RewardState.Locked selects the state named Locked.
            this.rewardSelector.Set(data.RewardState.ToString());
            this.rewardIcon.SetData(data.RewardType, data.RewardName, data.RewardImage);
            this.amountText.CheckDefaultFont().text = data.RewardCount.ToString();
        }
    }
}
