/*
 * Drives the UI for one shop entry. SetData stores the ShopItemUIData, shows the object and
 * refreshes button availability, the sell-state selector, the price and the new mark. It then
 * subscribes to the data so that later changes run the same refreshes again. A click runs the shop
 * refresh query and, if that succeeds, dispatches a detail-popup message chosen by shop name and
 * by the type of the first product. For unavailable random-selling items outside the special
 * shops, UpdateSellType stores a next-purchase time, and Update shows it each frame as a
 * whole-second countdown.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using ClientMV.Sound;
    using ClientMV.Localization;
    using ShopItemData = ClientMV.Data.ShopItemData;

    public abstract class BaseShopItem : MVUIPartBehaviour
    {
        /// <summary>
        /// Both this Button and sellTypeSelector bind to the item's own root object.
        /// </summary>
        [SceneObject("./")]
        private Button button;

        [SceneObject("./")]
        private StateSelector_V3 sellTypeSelector;

        [SceneObject("./Text_Price/MoneyIcon")]
        private StateSelector_V3 moneyIconSelector;

        [SceneObject("./Text_Price")]
        private Text priceText;

        [SceneObject("./Text_UntilNextPurchase")]
        private Text untilNextPurchaseText;

        protected ShopItemUIData data;

        /// <summary>
        /// Written only by UpdateSellType; while it is null, Update leaves untilNextPurchaseText
        /// untouched.
        /// </summary>
        private DateTime? nextPurchaseTimeUtc;

        protected BaseShopItem()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // OnClick runs before the sound, and the click sound still plays when OnClick returns
            // early because its query failed.
            button.onClick.AddListener(delegate
            {
                OnClick();
                SoundModule.PlayUISound(Sound.UISound.Click, this.button);
            });
        }

        private void Update()
        {
            if (nextPurchaseTimeUtc.HasValue)
            {
                DateTime nextTime = nextPurchaseTimeUtc.Value;
                DateTime current = DateTime.UtcNow;

                // The text is rewritten only while the target time has not passed, so once it
                // passes the text keeps its last value.
                if (nextTime >= current)
                {
                    TimeSpan timeSpan = nextTime - current;
                    // Flooring drops the fraction so ToString gives whole seconds: 3723.6 s left
                    // becomes 3723 s and prints "01:02:03" instead of "01:02:03.6000000".
                    timeSpan = TimeSpan.FromSeconds(Math.Floor(timeSpan.TotalSeconds));

                    untilNextPurchaseText.CheckDefaultFont().text = timeSpan.ToString();
                }
            }
        }

        public virtual void SetData(ShopItemUIData data_)
        {
            this.data = data_;

            this.gameObject.SetActive(true);
            this.button.interactable = data.Available;

            this.UpdateSellType();
            this.UpdatePrice();
            this.UpdateNewIndicator();

            // On every data change, Available is read again and the same three refreshes rerun,
            // keeping the item in step with the data.
            data.AddListener(delegate
            {
                button.interactable = data.Available;

                this.UpdateSellType();
                this.UpdatePrice();
                this.UpdateNewIndicator();
            });
        }

        protected virtual void OnClick()
        {
            // The shop's refresh query must succeed first; on false, no popup is dispatched.
            var query = new ShopSceneModule.RefreshQuery(this.data.ShopItemData.ShopName);
            if (query.Query() == false)
            {
                return;
            }
            switch (this.data.ShopItemData.ShopName)
            {
                // Recharge shops always open the money detail popup, whatever their product type
                // is.
                case "GemRecharge":
                case "GoldRecharge":
                    new ShopMessage.ShowShopMoneyDetailPopup()
                    {
                        Data = this.data
                    }.Dispatch();
                    break;
                default:
                    // Only the first product decides the popup, and product types other than the
                    // four below dispatch nothing.
                    ProductData product = this.data.ShopItemData.GetFirst();
                    switch (product.Type)
                    {
                        case ProductType.Money:
                        case ProductType.Cash:
                            {
                                // A Money or Cash item with more than one product is shown as a
                                // special offer; a single product uses the money popup.
                                if (this.data.ShopItemData.ProductDatas.Count > 1)
                                {
                                    new ShopMessage.ShowSpecialOffersDetailPopup()
                                    {
                                        Data = this.data
                                    }.Dispatch();
                                }
                                else
                                {
                                    new ShopMessage.ShowShopMoneyDetailPopup()
                                    {
                                        Data = this.data
                                    }.Dispatch();
                                }
                            }
                            break;
                        case ProductType.RandomBox:
                            new ShopMessage.ShowShopRandomBoxDetailPopup()
                            {
                                Data = this.data
                            }.Dispatch();
                            break;
                        case ProductType.PersonalChest:
                            new ShopMessage.ShowPersonalChestBoxUI()
                            {
                                Data = this.data
                            }.Dispatch();
                            break;
                    }
                    break;
            }
        }

        private void UpdateSellType()
        {
            if (data.Available)
            {
                // Because && binds tighter than ||, the item is free when TimeBonus is set, or
                // when it has no store product id and a ShopPrice of 0.
                if (data.TimeBonus || data.ShopItemData.ToyProductId.IsNullOrEmpty() == true && (data.ShopItemData.ShopPrice == 0))
                {
                    sellTypeSelector.Set("FreeProduct");
                }
                else
                {
                    sellTypeSelector.Set("SellItem");
                }
            }
            else
            {
                // Unavailable items get a countdown only for Random selling outside
                // SpecialCardDeal and SpecialOffer; every other case shows SoldOut.
                switch (this.data.ShopItemData.SellingType)
                {
                    case ClientMV.Protocol.SellingType.Random:
                        if (data.ShopItemData.ShopName == EvtaRel.ShopType.SpecialCardDeal ||
                            data.ShopItemData.ShopName == EvtaRel.ShopType.SpecialOffer)
                        {
                            sellTypeSelector.Set("SoldOut");
                        }
                        else
                        {
                            var serverDataModule = Melvezo.GameSystem.FindModule<global::SELRINOR.Network.ServerDataModule>();
                            var shopRow = serverDataModule.User.Shop.ReadByKey(data.ShopItemData.ShopName);

                            // The next purchase is one day after the shop row's start date, read
                            // with the account's timezone offset and converted to UTC; a start at
                            // 10:00 gives 10:00 the next day.
                            nextPurchaseTimeUtc = (shopRow.startDate.ToTimestamp(serverDataModule.User.Account.TryRead().timezoneOffset) + TimeSpan.FromDays(1)).ToDateTime(DrasaBex.Timezone.UTC);
                            sellTypeSelector.Set("UntilNextPurchase");
                        }
                        break;
                    default:
                        sellTypeSelector.Set("SoldOut");
                        break;
                }
            }
        }


        private void UpdatePrice()
        {
            // Set only for non-store items priced 0; TimeBonus is handled separately at the end.
            bool isFree = false;

            ShopItemData shopItemData = data.ShopItemData;
            // Store-backed items prefer the localized price string; otherwise IAPPrice is
            // formatted with "N", for example 4.99 becomes "$4.99", using the current culture's
            // separators.
            if (shopItemData.ToyProductId.IsNullOrEmpty() == false)
            {
                if (shopItemData.ToyLocalPrice.IsNullOrEmpty() == false)
                {
                    priceText.CheckDefaultFont().text = shopItemData.ToyLocalPrice;
                }
                else
                {
                    priceText.CheckDefaultFont().text = string.Format("${0:N}", shopItemData.IAPPrice.Value);
                }
            }
            else
            {
                if (shopItemData.ShopPrice == 0)
                {
                    isFree = true;
                }

                priceText.CheckDefaultFont().text = shopItemData.ShopPrice.ToString();
            }

            // Named currencies map directly to icon states; any other price type is looked up as a
            // personal chest key, with "Cash" as the fallback.
            switch (shopItemData.ShopPriceType)
            {
                case "Gold":
                case "Gem":
                case "SpecialMission":
                case "Operation":
                case "Arena":
                case "RChallenge":
                    moneyIconSelector.Set(shopItemData.ShopPriceType);
                    break;
                default:
                    var chestKeyData = ClientMV.Data.DB.RandomBoxDataRepository.GetPersonalChestKeyData(shopItemData.ShopPriceType);
                    if (chestKeyData != null)
                    {
                        moneyIconSelector.Set(chestKeyData.KeyIcon);
                    }
                    else
                    {
                        moneyIconSelector.Set("Cash");
                    }
                    break;
            }

            // Free or time-bonus items replace the icon chosen above with "Cash" and hide the
            // price text.
            if (this.data.TimeBonus || isFree == true)
            {
                moneyIconSelector.Set("Cash");
                priceText.SetActive(false);
            }
            else
            {
                priceText.SetActive(true);
            }
        }

        public void UpdateNewIndicator()
        {
            // Looks up a StateSelector_V3 on this object at each call; if none is found, the new
            // mark is left unchanged.
            StateSelector_V3 selector = transform.GetComponent<StateSelector_V3>();
            if (selector != null)
            {
                selector.Set(this.data.ShowIndicator ? ReddotIndicator.ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicator.ReddotIndicatorModule.NEW_MARK_OFF);
            }
        }
    }
}
