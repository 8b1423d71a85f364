/*
 * Fills a shop card for bundle offers and keeps its countdown label current. Awake binds the first
 * three children of ProductGroup to slot views and hides them, so it must run before SetData.
 * SetData shows the bundle name, optional comments and up to three product slots, and for
 * recurring selling types it sets when the countdown ends. Update redraws the remaining time every
 * frame from nextDay and hides the label when there is nothing to show.
 */
using System;
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.Protocol;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    public class ShopItem_SpecialOffers : BaseShopItem
    {
        public class ProductView
        {
            public GameObject Root;

            public Image IconImage;

            public Text NameText;

            public Text CountText;

            public Text BonusText;
        }
        
        [SceneObject("./Text_ProductName")]
        private Text nameText;

        [SceneObject("./ProductGroup")]
        private Transform productGroup;

        [SceneObject("./Text_RemainingTime")]
        private Text remainTimeText;
        
        [SceneObject("./Text_MainComment")]
        private Text mainComment;
        
        [SceneObject("./Text_SubComment")]
        private Text subComment;

        /// <summary>
        /// End of the current offer period in UTC; it stays null until SetData handles a recurring
        /// selling type.
        /// </summary>
        private DateTime? nextDay = null;
        
        /// <summary>
        /// ProductGroup needs at least this many children, since Awake fetches each one by index.
        /// </summary>
        private readonly int ITEM_MAX_COUNT = 3;

        private List<ProductView> productViewList = new List<ProductView>();

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < ITEM_MAX_COUNT; i++)
            {
                var product = productGroup.GetChild(i);

                productViewList.Add(new ProductView
                {
                    Root = product.gameObject,
                    IconImage = product.Find("ItemIcon").GetComponent<Image>(),
                    NameText = product.Find("Text_ProductName").GetComponent<Text>(),
                    CountText = product.FindChildByName("Text_Bundle").GetComponent<Text>(),
                    BonusText = product.FindChildByName("Text_Bonus").GetComponent<Text>()
                });
            }

            // Slots stay hidden until SetData shows the ones that have products.
            foreach (var productView in productViewList)
            {
                productView.Root.SetActive(false);
            }
        }

        private void Update()
        {
            string leftTimeText = string.Empty;

            if (nextDay.HasValue)
            {
                var nextDayValue = nextDay.Value;
                var leftTime = nextDayValue - DateTime.UtcNow;
                
                // Only a future end time produces text; once the end passes, the text stays empty
                // and the label hides.
                if (nextDayValue >= DateTime.UtcNow)
                {
                    // Hours and Minutes are components of the span, not totals. A span of 1 h 5
                    // min 30 s shows 1 and 5, and under an hour only minutes show, so 40 seconds
                    // shows 0.
                    if (leftTime.Hours > 0)
                    {
                        var stringFormat =
                            LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountHHMM/C6E8B0BD");
                        leftTimeText = string.Format(stringFormat, leftTime.Hours, leftTime.Minutes);
                    }
                    else
                    {
                        var stringFormat = 
                            LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountMM/51654A7A");
                        leftTimeText = string.Format(stringFormat, leftTime.Minutes);
                    }
                }
            }

            if (leftTimeText.IsNullOrEmpty() == false)
            {
                remainTimeText.CheckDefaultFont().text = leftTimeText;
                remainTimeText.CheckDefaultFont().SetActive(true);
            }
            else
            {
                remainTimeText.CheckDefaultFont().SetActive(false);
            }
        }

        public override void SetData(ShopItemUIData data)
        {
            base.SetData(data);

            nameText.SetTextTranslator(data.ShopItemData.DisplayNameKey);

            // These two bundle names use the comment layout and a single icon slot instead of the
            // product list.
            var isLevelUpBundle = data.ShopItemData.Name == "LevelUpBundle" ||
                                  data.ShopItemData.Name == "NewcomerBundle";

            if (isLevelUpBundle)
            {
                mainComment.SetActive(true);
                subComment.SetActive(false);
                
                mainComment.SetTextTranslator(data.ShopItemData.DescriptionKey);
                subComment.SetTextTranslator(data.ShopItemData.SubTextKey);
            }
            else
            {
                mainComment.SetActive(false);
                subComment.SetActive(false);
            }
            
            // Recurring types count down to one day after the shop's start date, read with the
            // account's timezone offset; Once offers show no countdown.
            switch (data.ShopItemData.SellingType)
            {
                case SellingType.Fixed:
                case SellingType.Random:
                case SellingType.Periodic:
                    var dataModule = GameSystem.FindModule<ServerDataModule>();

                    var shopTable =
                        dataModule.User.Shop.ReadByKey(data.ShopItemData.ShopName);

                    var timezone = 
                        dataModule.User.Account.TryRead().timezoneOffset;
                
                    this.nextDay = (shopTable.startDate.ToTimestamp(timezone) + TimeSpan.FromDays(1)).ToDateTime(DrasaBex.Timezone.UTC);
                    break;
                case SellingType.Once:
                    remainTimeText.SetActive(false);
                    break;
            }
            
            // Level-up bundles show only slot 0, with the first product's image and its name
            // hidden; returning here leaves slots 1 and 2 untouched.
            if (isLevelUpBundle)
            {
                productViewList[0].Root.SetActive(true);
                productViewList[0].IconImage.sprite = BundleResources.Load<Sprite>(data.ShopItemData.GetFirst().Image);
                productViewList[0].NameText.SetActive(isLevelUpBundle == false);
                return;
            }
            
            var products = data.ShopItemData.ProductDatas;

            // Slot i always shows product i. A Money product or a missing index leaves its slot
            // hidden instead of shifting later products forward.
            for (int i = 0; i < productViewList.Count; i++)
            {
                var productView = productViewList[i];

                productView.Root.SetActive(false);

                if (i >= products.Count || products[i].Type == ProductType.Money)
                {
                    continue;
                }

                var type = products[i].Type;
                var name = this.GetProductNameText(type, products[i].Name);
                var imageName = products[i].Image;
                
                productView.Root.SetActive(true);

                productView.IconImage.sprite = 
                    BundleResources.Load<Sprite>(imageName);
                productView.NameText.CheckDefaultFont().text = name;
                productView.CountText.CheckDefaultFont().text = $"x{products[i].Count}";
                productView.BonusText.SetActive(false);
                
                // Only Cash products go on to look for a bonus.
                if (products[i].Type != ProductType.Cash)
                {
                    continue;
                }
                
                bool isJapan = ShopHelper.IsJapan();

                // The bonus is the first Money product whose name appears inside this Cash
                // product's name, for example Money named Gem inside Cash named GemPack.
                var valuePack = products.Find(product =>
                    product.Type == ProductType.Money && products[i].Name.Contains(product.Name));

                int cash = products[i].Count;
                int bonus = valuePack == null ? 0 : valuePack.Count;
                
                // With Cash 100 and a bonus of 20, this branch shows x100 plus a separate bonus
                // line, while the other branch shows x120.
                if (isJapan && bonus > 0)
                {
                    productView.CountText.CheckDefaultFont().text = $"x{products[i].Count}";
                    productView.BonusText.SetActive(true);
                    productView.BonusText.CheckDefaultFont().text = 
                        $"+ {LocalizationDataRepository.TranslateText("Text/ShopScene/Bonus")} {bonus}";
                }
                else
                {
                    productView.CountText.CheckDefaultFont().text = $"x{cash + bonus}";
                }
            }
        }
        
        /// <summary>
        /// Picks a localized name by product type. RandomBox uses the display name of the shop item
        /// with that name, and Money builds a reward key from the name. Cash maps names containing
        /// Gem or Gold to their reward keys, checking Gem first, and any other case returns the raw
        /// name.
        /// </summary>
        public string GetProductNameText(ProductType productType, string productName)
        {
            switch (productType)
            {
                case ProductType.RandomBox:
                    return LocalizationDataRepository.TranslateText(ShopItemDataRepository.Get(productName).DisplayNameKey);
                case ProductType.Money:
                    return LocalizationDataRepository.TranslateText($"Text/Reward/{productName}");
                case ProductType.Cash:

                    if (productName.Contains("Gem"))
                    {
                        return LocalizationDataRepository.TranslateText($"Text/Reward/Gem");
                    }
                    else if (productName.Contains("Gold"))
                    {
                        return LocalizationDataRepository.TranslateText($"Text/Reward/Gold");
                    }
                    
                    return productName;
                default:
                    return productName;
            }
        }
    }
}
