/*
 * Shows a card point gauge with a count, a percentage and optional reward buttons, plus inspector
 * buttons that feed fixed sample values into it. SetData is the single entry point. It sets the
 * gauge state, fill and texts from point and max, rebuilds the reward buttons from scratch, and
 * then lays out the background again.
 */
using System;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Localization;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CardPointUI : MVUIPartBehaviour
    {
        [SceneObject("./Background")] RelativeLayout relativeLayout;
        [SceneObject("./Content")] HorizontalLayoutGroup content;
        /// <summary>
        /// Bound to the same object as progressBar: this component switches the visual state, the
        /// other holds the fill.
        /// </summary>
        [SceneObject("./GaugeBar")] StatusSelector gagueSelector;
        [SceneObject("./GaugeBar")] MVProgressBar progressBar;
        [SceneObject("./GaugeBar/Text")] Text gaugeText;
        [SceneObject("./CardCountText")] Text countText;
        [SceneObject("./GaugeFullText")] GameObject gaugeFullText;
        [SceneObject("./RewardGroup")] Transform rewardGroup;

        public void SetData(int point, int max, bool notice, params RewardButton.Data[] rewardDatas)
        {
            // The gauge reads "Upgradeable" only when point equals max exactly. Example: point 5
            // and max 10 give a fill of 0.5, "50%" and "5/10".
            gagueSelector.Set(point == max ? "Upgradeable" : "UnUpgradeable");
            progressBar.Value = (float)point / (float)max;
            // The percentage is not rounded, so values such as 1/3 print every digit of the float.
            gaugeText.CheckDefaultFont().text = $"{((float)point / (float)max) * 100f}%";
            countText.CheckDefaultFont().text = $"{point}/{max}";
            // The full-gauge notice appears only when the caller asks for it and the gauge is
            // full.
            gaugeFullText.SetActive(notice && point == max);

            // Old reward buttons are removed first, so repeated calls do not pile them up.
            this.rewardGroup.ClearChildren();
            // Passing null, as the first two test buttons do, leaves no rewards and zero spacing.
            // An empty array still takes this branch and gives spacing 15 with no buttons.
            if (rewardDatas != null)
            {
                RewardButton original = BundleResources.Load<RewardButton>(UIPrefabPath.RewardButton);
                foreach (RewardButton.Data rewardData in rewardDatas)
                {
                    RewardButton rewardButton = UnityEngine.Object.Instantiate(original, this.rewardGroup);
                    rewardButton.SetData(rewardData);
                }
                content.spacing = 15f;
            }
            else
            {
                content.spacing = 0f;
            }
            // Recomputes the relative layout at once, since the spacing and children may have just
            // changed.
            relativeLayout.UpdateNow();
        }

        /// <summary>
        /// The four inspector buttons cover a half gauge with notice, a full gauge with notice, and
        /// then half and full gauges with two gold rewards: locked in the first case, current and
        /// opening a dialog in the second.
        /// </summary>
        [Sirenix.OdinInspector.Button]
        void SetTestData1()
        {
            SetData(5, 10, true, null);
        }

        [Sirenix.OdinInspector.Button]
        void SetTestData2()
        {
            SetData(10, 10, true, null);
        }

        [Sirenix.OdinInspector.Button]
        void SetTestData3()
        {
            SetData(5, 10, false, new RewardButton.Data[]
            {
            new RewardButton.Data() 
            {
                RewardType= "Gold",
                RewardName = "Gold",
                RewardCount = 100,
                RewardState = RewardButton.RewardState.Locked
            },
            new RewardButton.Data()
            {
                RewardType = "Gold",
                RewardName = "Gold",
                RewardCount = 200,
                RewardState = RewardButton.RewardState.Locked
            }
            });
        }

        [Sirenix.OdinInspector.Button]
        void SetTestData4()
        {
            SetData(10, 10, false, new RewardButton.Data[]
            {
            new RewardButton.Data()
            {
                RewardType= "Gold",
                RewardName = "Gold",
                RewardCount = 100,
                RewardState = RewardButton.RewardState.Current,
                OnRequestReward = () => 
                {
                    new ModalModule.OpenDialogueMessage
                    {
                        Description = "보상획득 미구현",
                        ConfirmText = "확인",
                    }.Dispatch();
                }
            },
            new RewardButton.Data()
            {
                RewardType = "Gold",
                RewardName = "Gold",
                RewardCount = 200,
                RewardState = RewardButton.RewardState.Current,
                OnRequestReward = () =>
                {
                    new ModalModule.OpenDialogueMessage
                    {
                        Description = "보상획득 미구현",
                        ConfirmText = "확인",
                    }.Dispatch();
                }
            }
            });
        }
    }
}
