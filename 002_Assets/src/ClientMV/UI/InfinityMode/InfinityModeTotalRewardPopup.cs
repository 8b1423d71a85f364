/*
 * Popup that lists a set of rewards, with card and leader rewards in one group and all other
 * rewards in another. Initialize fills the popup and then opens it, optionally showing a stage
 * line and a stage-specific title. Tapping the background or pressing the confirm button plays the
 * confirm sound and closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Sound;
using IxmeZa;

namespace ClientMV.UI.InfinityMode
{
    using static ClientMV.Data.DB;
    public class InfinityModeTotalRewardPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./StageText")]
        private TextTranslator stageText;
        [SceneObject("./TitleText")]
        private TextTranslator titleText;
        [SceneObject("./CardGroup")]
        private Transform cardGroup;
        [SceneObject("./PointGroup")]
        private Transform pointGroup;
        [SceneObject("./Line")]
        private GameObject line;
        [SceneObject("./ConfirmButton")]
        private Button confirmButton;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm, bgTrigger);
                Close();
            });

            confirmButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm, bgTrigger);
                Close();
            });
        }

        /// <summary>
        /// If stageId is 0, the stage text is hidden and the other title is used. Any other value
        /// looks up that stage's data.
        /// </summary>
        public void Initialize(List<ProductData> rewardList, int stageId = 0)
        {
            if (stageId != 0)
            {
                var data = InfinityModeDataRepository.GetStageData(stageId);
                stageText.SetActive(true);
                // The format argument is the stage Number minus one; for example, stage Number 5
                // passes 4.
                stageText.SetStringFormatArgs(data.Number-1);
                stageText.ApplyTranslate();
                titleText.SetTextTranslator("Text/_workbench_designerA/HordeModeResultPopup/NotchSupport/HordeModeCumulativeResultPopup/Frame/TitleText/9C3BFD1A");
            }

            else
            {
                stageText.SetActive(false);
                titleText.SetTextTranslator("Text/_workbench_designerB_3/Canvas/InfinityModeTotalRewardPopup/Frame/TitleText/673F6849");
            }

            // List.Sort reorders the caller's list in place. Sorting before filtering keeps both
            // groups in the ProductData.Comparision order.
            rewardList.Sort(ProductData.Comparision);
            var cardRewardList = rewardList.Where(x => x.Type == ProductType.Card || x.Type == ProductType.Leader).ToList();
            // The card group and the separator line are hidden together when there are no card or
            // leader rewards. The point group stays as it is.
            cardGroup.SetActive(cardRewardList.Any());
            line.SetActive(cardRewardList.Any());
            foreach (var reward in cardRewardList)
            {
                CreateRewardSlot(reward, cardGroup);
            }

            // This filter is the exact complement of the card filter, so each reward gets exactly
            // one slot.
            var pointRewardList = rewardList.Where(x => x.Type != ProductType.Card && x.Type != ProductType.Leader).ToList();
            foreach (var reward in pointRewardList)
            {
                CreateRewardSlot(reward, pointGroup);
            }

            Open();
        }

        /// <summary>
        /// Loads the RewardSlot_V2 prefab on every call, creates a copy under the given group and
        /// hands it the reward data.
        /// </summary>
        private void CreateRewardSlot(ProductData productData, Transform parent)
        {
            var rewardSlotPrefab = BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2);
            var rewardSlot = Instantiate(rewardSlotPrefab, parent);
            rewardSlot.SetData(productData);
        }
    }
}
