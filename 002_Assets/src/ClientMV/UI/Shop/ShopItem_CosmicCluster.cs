/*
 * Shop tile that bundles up to three products with a daily countdown. Awake binds three fixed
 * child slots into ProductView records and hooks each slot's card click to a card detail popup.
 * SetData fills the name, event band and slots, and for Fixed, Random and Periodic items sets
 * nextDay to one day after the buy state's start date. Update runs every frame, turning the time
 * left until nextDay into a localized hours-and-minutes or minutes-only label, or hiding the label
 * when no time is left. Clicking the tile refreshes the shop and opens the special offer popup.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Localization;
using static ClientMV.UI.Modal.ModalModule;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using ClientMV.Protocol;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    public class ShopItem_CosmicCluster : BaseShopItem
    {
        /// <summary>
        /// Number of child slots under productGroup; Awake requires at least this many children.
        /// </summary>
        private readonly int ITEM_MAX_COUNT = 3;

        #region SceneObject
        [SceneObject("./Text_ProductName")] private Text nameText;
        [SceneObject("./ProductGroup")] private Transform productGroup;
        [SceneObject("./Text_RemainingTime")] private Text remainTimeText;
        [SceneObject("./EventBand")] private GameObject eventBand;
        #endregion

        private List<ProductView> productViewList = new List<ProductView>();
        /// <summary>
        /// Set only for Fixed, Random and Periodic items. While it is null, Update shows no
        /// countdown.
        /// </summary>
        private DateTime? nextDay;

        protected override void Awake()
        {
            base.Awake();
            
            for (var i = 0; i < ITEM_MAX_COUNT; ++i)
            {
                var productObject = productGroup.GetChild(i);
                
                this.productViewList.Add(new ProductView
                {
                    Root            = productObject.gameObject,
                    IconImage       = productObject.Find("ItemIcon").GetComponent<Image>(),
                    CardView        = productObject.Find("CARD_Hand_RT").GetComponent<CardView>(),
                    NameText        = productObject.Find("Text_ProductName").GetComponent<Text>(),
                    CountText       = productObject.FindChildByName("Text_Bundle").GetComponent<Text>(),
                    BonusText       = productObject.FindChildByName("Text_Bonus").GetComponent<Text>()
                });
            }
            
            foreach (var productView in this.productViewList)
                productView.CardView.GetComponent<ShowDetailCardPointerHandler>().OnClick = OnCardClick;
        }
        
        private void Update()
        {
            // An empty text at the end of Update hides the label, which happens when nextDay is
            // null or already past.
            string text = string.Empty;
            if (this.nextDay.HasValue)
            {

                System.DateTime dateTime = this.nextDay.Value;
                System.DateTime utcNow = System.DateTime.UtcNow;
                
                if (dateTime >= utcNow)
                {
                    System.TimeSpan timeSpan = dateTime - utcNow;
                    
                    // Uses the Hours component, not total hours. For example, 2 h 15 m left gives
                    // the hours-and-minutes format with 2 and 15, while 45 m gives the minutes
                    // format with 45.
                    if (0 < timeSpan.Hours)
                    {
                        var countHourMinutesText = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountHHMM/C6E8B0BD");
                        text = $"{string.Format(countHourMinutesText, timeSpan.Hours, timeSpan.Minutes)}";
                    }
                    else
                    {
                        var countMinuteText = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountMM/51654A7A");
                        text = $"{string.Format(countMinuteText, timeSpan.Minutes)}";
                    }
                }
            }
            
            // Text and visibility are written on every frame.
            if (false == text.IsNullOrEmpty())
            {
                this.remainTimeText.CheckDefaultFont().text = text;
                this.remainTimeText.CheckDefaultFont().SetActive(true);
            }
            else
            {
                this.remainTimeText.CheckDefaultFont().SetActive(false);
            }
        }

        protected override void OnClick()
        {
            var query = new ShopSceneModule.RefreshQuery(data.ShopItemData.ShopName);
            if (query.Query() == false) 
                return;

            var message = new ShopMessage.ShowSpecialOffersDetailPopup();
            message.Data = data;
            message.Dispatch();
        }

        public override void SetData(ShopItemUIData data)
        {
            base.SetData(data);
            
            nameText.SetTextTranslator(data.ShopItemData.DisplayNameKey);

            switch (data.ShopItemData.SellingType)
            {
                case SellingType.Fixed:
                case SellingType.Random:
                case SellingType.Periodic:
                    {
                        var serverDataModule = GameSystem.FindModule<ServerDataModule>();
                        var buyState         = serverDataModule.User.Shop.ReadByKey(data.ShopItemData.ShopName);
                        var timezoneOffset   = serverDataModule.User.Account.TryRead().timezoneOffset;
                        // Converts the buy state's start date with the user's timezone offset,
                        // adds one day and stores the result as UTC, which Update compares with
                        // DateTime.UtcNow.
                        nextDay              = (buyState.startDate.ToTimestamp(timezoneOffset) + TimeSpan.FromDays(1)).ToDateTime(Timezone.UTC);
                    }
                    break;
                
                case SellingType.Once:
                    // Once items show no countdown. Selling types not listed here leave the label
                    // and nextDay unchanged.
                    remainTimeText.SetActive(false);
                    break;
            }

            // The event band shows only when the bonus item count is positive.
            eventBand.SetActive(data.ShopItemData.BonusItemCount > 0);

            {
                var productDatas = data.ShopItemData.ProductDatas;
                for (var i = 0; i < this.productViewList.Count; ++i)
                {
                    var productView = this.productViewList[i];
                    // Every slot is hidden first, and only slots with product data are shown
                    // again. With two products, the third slot stays hidden, and products past the
                    // third are not shown.
                    productView.Root.SetActive(false);
                    if (i >= productDatas.Count)
                        continue;

                    var type  = productDatas[i].Type;
                    var name  = productDatas[i].Name;
                    var image = productDatas[i].Image;

                    productView.Root.SetActive(true);
                    productView.NameText.CheckDefaultFont().text = productDatas[i].GetDisplayName();
                    productView.CountText.CheckDefaultFont().text = $"x{productDatas[i].Count}";

                    if (type == ProductType.Card)
                    {                        
                        // Looks up the player's level for this card name and draws the card at
                        // that level.
                        var response = new CardModule.GetCardLevel() { CardName = name };
                        response.Query();
                        
                        productView.IconImage.SetActive(false);
                        productView.CardView.SetActive(true);
                        productView.CardView.Set(CardDataRepository.GetCardData(name), response.Level);
                    }
                    else
                    {
                        productView.IconImage.SetActive(true);
                        productView.CardView.SetActive(false);                        
                        productView.IconImage.sprite = BundleResources.Load<Sprite>(image);
                    }

                    // The bonus label appears only in Japan, and only for Money products named Gem
                    // or Gold.
                    if (ShopHelper.IsJapan() && type == ProductType.Money && (name == "Gem" || name == "Gold"))
                    {
                        productView.BonusText.SetActive(true);
                        productView.BonusText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText("Text/ShopScene/Bonus");
                    }
                    else
                    {
                        productView.BonusText.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the card detail popup for the clicked card view, with upgrade setup turned on.
        /// </summary>
        private static void OnCardClick(CardView _cardView)
        {
            var message = new OpenDetailCardPopup();
            message.CardInfo = _cardView.GetCardInfo();
            message.SetupUpgrade = true;
            message.Dispatch();
        }

        /// <summary>
        /// References to one product slot's parts, bound once in Awake and reused by each SetData
        /// call.
        /// </summary>
        public class ProductView
        {
            public GameObject Root;
            public Image      IconImage;
            public CardView   CardView;
            public Text       NameText;
            public Text       CountText;
            public Text       BonusText;
        }
    }
}
