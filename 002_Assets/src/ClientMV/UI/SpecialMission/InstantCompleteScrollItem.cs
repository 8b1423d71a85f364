/*
 * Scroll row showing one round's rewards. SetData converts each MailRewardData to ProductData,
 * sorts them for display and fills a pool of reward slots that grows but never shrinks, hiding the
 * extras. It keeps a map from each original reward position to its sorted slot, so the
 * UpdateCardLevel handler can refresh the right slot when a rewarded card levels up. The result
 * popup calls SetSingle and Play on it.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
    using Melvezo;
    using IxmeZa;
    using EvtaRel;
    using ProductType = ClientMV.ProductType;
    using ClientMV.UI.StateSelector;
    using ClientMV.Localization;
    using System.Linq;
    using EvtaRel.Data;
    using UI.Modal;

    public class InstantCompleteScrollItem : ScrollItem
	{
        [SceneObject("./")]
        private StateSelector_V3 selector;

        [SceneObject("./Line")]
        private GameObject line;

        [SceneObject("./ScrollItemTitle")]
        private Text countText;

        [SceneObject("./RewardListGroup")]
        private Transform rewardListGroup;

        private InstantCompleteScrollData data;

        /// <summary>
        /// Slot pool kept across SetData calls; slots are reused in order and created only when
        /// more are needed.
        /// </summary>
        private List<RewardSlot_V2> rewardSlotList = new List<RewardSlot_V2>();

        /// <summary>
        /// Entry i is the index of the slot that shows RewardDataList[i] after sorting.
        /// </summary>
        private List<int> rewardSlotIndexList = new List<int>();

        public override void SetData(IScrollItemData scrollData)
        {
            this.data = scrollData as InstantCompleteScrollData;

            // Resets the selector on every SetData; Play switches it later.
            this.selector.Set("Initialize");
            this.line.SetActive(this.data.Index > 0);
            this.countText.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/InstantCompleteScrollItem/ScrollItemTitle/858E1167", new object[] { this.data.Index + 1 }); // {0}회차

            List<ProductData> productDataList = this.data.RewardDataList
                .Select(rewardData =>
                {
                    ProductType type;
                    // Names matching a MoneyType value are treated as money regardless of their
                    // stated product type; all others parse ProductType from the reward.
                    if (EnumImpl<MoneyType>.HasValue(rewardData.ProductName))
                    {
                        type = ProductType.Money;
                    }
                    else
                    {
                        type = EnumEx.Parse<ProductType>(rewardData.ProductType);
                    }
                    return new ProductData(type, rewardData.ProductName, rewardData.Count);
                })
                .ToList();

            // An unsorted copy keeps the original order for the index map. Example: rewards A, B,
            // C sorted to C, A, B give the map 1, 2, 0.
            List<ProductData> unsortedProductDataList = new List<ProductData>(productDataList);
            productDataList.Sort(ProductData.Comparision);
            this.rewardSlotIndexList = unsortedProductDataList.Select(productData => productDataList.IndexOf(productData)).ToList();

            RewardSlot_V2 originRewardSlot = BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2);
            for (int i = 0; i < productDataList.Count; ++i)
            {
                RewardSlot_V2 rewardSlot = null;
                if (i < this.rewardSlotList.Count)
                {
                    rewardSlot = this.rewardSlotList[i];
                    rewardSlot.SetActive(true);
                }
                else
                {
                    // New slots are created under rewardListGroup from the loaded prefab and kept
                    // in the pool.
                    rewardSlot = GameObject.Instantiate(originRewardSlot, this.rewardListGroup);
                    this.rewardSlotList.Add(rewardSlot);
                }

                rewardSlot.SetData(productDataList[i]);

                // Clicking the slot's compact card opens the card detail popup with upgrade setup;
                // the click handler is replaced on each SetData.
                rewardSlot.transform.FindChildByName<ShowDetailCardPointerHandler>("CARD_Compact_RT").OnClick = (cardView) =>
                {
                    new ModalModule.OpenDetailCardPopup { CardInfo = cardView.GetCardInfo(), SetupUpgrade = true }.Dispatch();
                };
            }

            // Pool slots past this round's reward count are hidden.
            for (int i = this.data.RewardDataList.Count; i < this.rewardSlotList.Count; ++i)
            {
                this.rewardSlotList[i].SetActive(false);
            }
        }

        public void SetSingle()
        {
            this.countText.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/InstantCompleteScrollItem/ScrollItemTitle/06712D03"); // 한 번에
        }

        public void Play()
        {
            this.selector.Set("Play");
        }

        [Handler]
        private void Handler(CardLevelUpModule.UpdateCardLevel msg)
        {
            for (int i = 0; i < this.data.RewardDataList.Count; ++i)
            {
                MailRewardData data = this.data.RewardDataList[i];
                // Only rewards whose product name equals the levelled card are rebuilt, using the
                // same money-or-parse rule as SetData. The slot is found through the index map.
                if (msg.CardName == data.ProductName)
                {
                    ProductType type;
                    if (EnumImpl<MoneyType>.HasValue(data.ProductName))
                    {
                        type = ProductType.Money;
                    }
                    else
                    {
                        type= EnumEx.Parse<ProductType>(data.ProductType);
                    }
                    this.rewardSlotList[this.rewardSlotIndexList[i]].SetData(new ProductData(type, data.ProductName, data.Count));
                }
            }
        }

        private int ProductNameToInt(string productName)
        {
            switch (productName)
            {
                case "Gold":
                    return 0;
                case "Exp":
                    return 1;
                default:
                    return 3;
            }
        }
	}
}
