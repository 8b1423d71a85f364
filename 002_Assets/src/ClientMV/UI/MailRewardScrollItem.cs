/*
 * Draws one scroll row of mail rewards. Awake gathers the RewardSlot_V2 children and makes each
 * slot's compact card open the card detail popup with upgrade setup. SetData fills those slots in
 * order from a MailRewardScrollData row, hides any that are unused, and centres only the first
 * row.
 */
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.Modal;

namespace ClientMV.UI
{
    public class MailRewardScrollItem : ScrollItem
    {
        [SceneObject("./")]
        HorizontalLayoutGroup horizontalLayoutGroup;

        List<RewardSlot_V2> rewardSlotList;

        protected override void Awake()
        {
            base.Awake();
            // Slots are filled in this hierarchy order, so it decides which slot shows which
            // reward.
            rewardSlotList = new List<RewardSlot_V2>(GetComponentsInChildren<RewardSlot_V2>());

            foreach (var rewardSlot in rewardSlotList)
            {
                var showDetailCardPointer = rewardSlot.transform.FindChildByName<ShowDetailCardPointerHandler>("CARD_Compact_RT");
                // The click reads the card shown in the slot at click time, so this handler, set
                // once, serves every later SetData.
                showDetailCardPointer.OnClick = (cardView) =>
                {
                    new ModalModule.OpenDetailCardPopup
                    {
                        CardInfo = cardView.GetCardInfo(),
                        SetupUpgrade = true

                    }.Dispatch();
                };
            }
        }

        public override void SetData(IScrollItemData scrollData)
        {
            var data = scrollData as MailRewardScrollData;

            for (var i = 0; i < rewardSlotList.Count; i++)
            {
                if (i < data.RewardDataList.Count)
                {
                    var rewardData = data.RewardDataList[i];
                    ProductType productType;

                    // A product name that is a MoneyType value is shown as Money whatever its
                    // ProductType string; any other name has its ProductType parsed into the enum.
                    if (EvtaRel.EnumImpl<EvtaRel.MoneyType>.HasValue(rewardData.ProductName))
                    {
                        productType = ProductType.Money;
                    }
                    else
                    {
                        productType = rewardData.ProductType.Parse<ProductType>();
                    }

                    rewardSlotList[i].SetActive(true);
                    rewardSlotList[i].SetData(new ProductData(productType, rewardData.ProductName, rewardData.Count, null));
                }
                else
                {
                    // Slots past the row's reward count are hidden; for 7 rewards the last row
                    // shows one slot.
                    rewardSlotList[i].SetActive(false);
                }
            }

            // Row 0 is centred and later rows are left-aligned, so a short later row lines up
            // under the full rows above it.
            horizontalLayoutGroup.childAlignment = (this.Index == 0) ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
        }
    }
}
