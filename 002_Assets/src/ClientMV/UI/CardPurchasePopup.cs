/*
 * Shows a popup that offers a card in several bundle sizes, each with its price, currency icon and
 * sold-out state, and buys the chosen bundle through the shop module. Awake binds one product
 * group to each child of the Products object, in child order. Initialize later fills those groups
 * from the SellData list by the same index, so the list needs at least as many entries as there
 * are groups. A purchase click closes both this popup and the acquirable stage popup.
 */
using System;
using System.Collections.Generic;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Modal;
using EvtaRel.EpochDateBorder;
using ClientMV.Sound;
using System.Linq;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class CardPurchasePopup : BasePopup
    {
        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./SubText")] TextTranslator subText;
        [SceneObject("./Text_PurchaseCountTitle/Text_Count")] Text countText;
        [SceneObject("./Text_ResetTime")] Text resetTimeText;
        [SceneObject("./Products")] Transform products;

        /// <summary>
        /// Fixed offer for one bundle. Price is the unit shop price times count, e.g. 50 × 3 = 150,
        /// and SoldOut is set only when availableCount is exactly 0.
        /// </summary>
        public class SellData
        {
            public readonly string CardName;
            public readonly int Count;
            public readonly int Price;
            public readonly string MoneyType;
            public readonly bool SoldOut;

            public SellData(string cardName, int count, ShopItemData itemData, int availableCount)
            {
                this.CardName = cardName;
                this.Count = count;
                this.Price = itemData.ShopPrice * count;
                this.MoneyType = itemData.ShopPriceType;
                this.SoldOut = availableCount == 0;
            }
        }

        /// <summary>
        /// References into one product child, resolved once in Awake by child name or component
        /// type.
        /// </summary>
        public class ProductGruop
        {
            public List<CardView> CardViewList;
            public Text CountText;
            public Text PriceText;
            public StateSelector_V3 MoneyIcon;
            public Button Button;
            public GameObject SoldOut;
        }

        readonly List<ProductGruop> productGroupList = new List<ProductGruop>();
        /// <summary>
        /// Assigned by Initialize; the click handlers index into it when clicked, not when they are
        /// bound.
        /// </summary>
        List<SellData> sellDataList;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click);
                Close();
            });
            
            for (int i = 0; i < this.products.childCount; i++)
            {
                // Copying i gives each listener its own index; a for-loop variable is shared by
                // every closure that captures it.
                int index = i;
                Transform transform = this.products.GetChild(index);
                var productGroup = new ProductGruop
                {
                    CardViewList = new List<CardView>(transform.GetComponentsInChildren<CardView>()),
                    CountText = transform.FindChildByName<Text>("Text_Amount"),
                    PriceText = transform.FindChildByName<Text>("Text_Price"),
                    MoneyIcon = transform.FindChildByName<StateSelector_V3>("MoneyIcon"),
                    Button = transform.GetComponentInChildren<Button>(),
                    SoldOut = transform.FindChildByName("Text_SoldOut").gameObject
                };
                productGroup.Button.onClick.AddListener(() =>
                        {
                            // The purchase calls BuyCardByGold with the slot's card and count. The
                            // popup closes whether or not the shop module is found.
                            ShopModule shopModule = Melvezo.GameSystem.FindModule<ShopModule>();
                            if (shopModule != null)
                            {
                                SellData data = sellDataList[index];
                                if (data != null)
                                {
                                    shopModule.BuyCardByGold(data.CardName, data.Count);
                                }
                            }

                            Close();
                            new AcquirableStagePopup.CloseMessage().Dispatch();
                        });

                this.productGroupList.Add(productGroup);
            }
        }

        public void Initialize(string cardName, List<SellData> sellDataList, int remainCount, int totalCount)
        {
            this.sellDataList = sellDataList;

            EvtaRel.Data.CardData cardData = CardDataRepository.GetCardData(cardName);
            this.subText.SetStringFormatArgs(LocalizationDataRepository.TranslateText(cardData.currentAliasKey));
            this.subText.ApplyTranslate();

            for (int i = 0; i < this.productGroupList.Count; i++)
            {
                ProductGruop productGroup = productGroupList[i];

                // The card's level is queried and shown on every card view of the group.
                var getCardLevel = new CardModule.GetCardLevel { CardName = cardName };
                getCardLevel.Query();

                foreach (CardView cardView in productGroup.CardViewList)
                {
                    cardView.Set(cardData, getCardLevel.Level, 0);
                }

                productGroup.CountText.text = this.sellDataList[i].Count.ToString();
                productGroup.PriceText.text = this.sellDataList[i].Price.ToString();
                productGroup.MoneyIcon.Set(this.sellDataList[i].MoneyType);
                // A sold-out bundle hides its button and shows the sold-out label instead.
                productGroup.Button.SetActive(!this.sellDataList[i].SoldOut);
                productGroup.SoldOut.SetActive(this.sellDataList[i].SoldOut);

                // The button stays visible but is disabled when the player's balance in the
                // offer's currency is below its price.
                var query = new MoneyModule.GetMoneyQuery(this.sellDataList[i].MoneyType);
                query.Query();
                productGroup.Button.interactable = query.Money >= this.sellDataList[i].Price;
            }

            // The count text is filled and then hidden.
            this.countText.text = string.Format("{0}/{1}", remainCount, totalCount);
            this.countText.SetActive(false);

            // The reset time comes from BorderShop's BorderTime. Hours above 12 are reduced by 12
            // and labelled PM, e.g. 15h 30m shows "PM 03:30"; other hours show unchanged with AM.
            TimeSpan timeSpan = new BorderShop().BorderTime;
            int hours = timeSpan.Hours;
            string di = "AM";
            if (hours > 12)
            {
                hours = hours - 12;
                di = "PM";
            }
            this.resetTimeText.text = string.Format("{0} {1:00}:{2:00}", di, hours, timeSpan.Minutes);
        }
    }
}
