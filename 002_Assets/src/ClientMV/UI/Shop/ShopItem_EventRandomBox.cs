/*
 * Fills an event random-box shop tile. SetData sets the icon and name and picks the free-purchase
 * text. It also shows the box's first pickup card at the player's level and writes the event end
 * time. SetData and Update share freeTimeNext: once SetData stores a next free time, Update
 * rewrites the free-purchase text every frame with a countdown until that time is reached.
 * ProductDatas[0] is indexed directly, so the item must hold at least one product.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Data;
using IxmeZa;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// 앞면 : 이름(아이콘) 카드 카운트
    /// 뒷면 : 이름(아이콘) 상세 팝업
    /// </summary>
    public class ShopItem_EventRandomBox : BaseShopItem
    {
        [SceneObject("./ItemIcon")] private Image icon;
        [SceneObject("./Text_ProductName")] private Text nameText;
        [SceneObject("./Text_FreePurchaseCount")] private Text freePurchaseText;
        [SceneObject("./CARD_Compact_RT")] private CardView cardView;

        [SceneObject("./Text_EndTime")] private Text endTimeText;

        /// <summary>
        /// Next UTC time a free purchase becomes available. While it is null, Update leaves the
        /// text alone. Only SetData assigns it.
        /// </summary>
        private DrasaBex.Timestamp? freeTimeNext = null;
        /// <summary>
        /// Localization key. Its translation is used as a format string, and its {0} receives the
        /// countdown built in Update.
        /// </summary>
        private readonly string FreePurchaseTime = "Text/Shop/Free";
        private readonly string FreePurchaseCount = "Text/Shop/FreeCount";

        private void Update()
        {
            if (freeTimeNext.HasValue)
            {
                DrasaBex.Timestamp endTime = freeTimeNext.Value;
                DrasaBex.Timestamp utcNow = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
                // After the stored time has passed nothing is written, so the last countdown text
                // stays on screen.
                if (endTime >= utcNow)
                {
                    TimeSpan remain = endTime - utcNow;

                    string timeString;
                    // With one hour or more, three fields are shown: 1h 5m 3s becomes 01:05:03.
                    // Under an hour, only minutes and seconds: 4m 9s becomes 04:09.
                    if (remain.Hours > 0)
                    {
                        timeString = string.Format("{0:d2}:{1:d2}:{2:d2}", remain.Hours, remain.Minutes, remain.Seconds);
                    }
                    else
                    {
                        timeString = string.Format("{0:d2}:{1:d2}", remain.Minutes, remain.Seconds);
                    }
                    var textTrans = LocalizationDataRepository.TranslateText(FreePurchaseTime);
                    FontManager.CheckDefaultFont(freePurchaseText).text = string.Format(textTrans, timeString);
                }
            }
        }

        public override void SetData(ShopItemUIData data)
        {
            base.SetData(data);

            ProductData product = data.ShopItemData.GetFirst();

            icon.sprite = BundleResources.Load<Sprite>(product.Image);

            TextTranslatorEx.SetTextTranslator(nameText, data.ShopItemData.DisplayNameKey);

            // 무료 구매
            ShopItemData shopItemData = data.ShopItemData;
            // The free-purchase label appears only for TimeBonus selling with a positive limit.
            // Count is the limit and availableCount is how many are left.
            if (shopItemData.SellingType == SellingType.TimeBonus && shopItemData.Count > 0)
            {
                freePurchaseText.gameObject.SetActive(true);
                int limitCount = shopItemData.Count;
                int availableCount = data.ShopItem.availableCount;
                if (availableCount > 0)
                {
                    // With purchases left and TimeBonus set, the remaining/limit count is shown.
                    // With purchases left but no TimeBonus, the countdown starts instead.
                    if (data.TimeBonus)
                    {
                        TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
                    }
                    else
                    {
                        freeTimeNext = data.ShopItem.nextAvailableTime;
                    }
                }
                else
                {
                    // With none left, the count is written and the countdown also starts. While
                    // the next time is still ahead, Update overwrites this text on the following
                    // frame.
                    TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
                    freeTimeNext = data.ShopItem.nextAvailableTime;
                }
            }
            else
            {
                freePurchaseText.gameObject.SetActive(false);
            }

            // 상품에 카드 정보를 표시한다
            cardView.SetActive(false);
            // The card view stays hidden unless the box, looked up by the first product's name,
            // lists at least one pickup card.
            RandomBoxData rfd = RandomBoxDataRepository.GetRandomBoxData(shopItemData.ProductDatas[0].Name);
            if (rfd != null)
            {
                System.Collections.Generic.List<string> pickupCardNameList = rfd.GetPickupCardNameList();
                if (pickupCardNameList.Count > 0)
                {
                    string firstCardName = pickupCardNameList.First();
                    CardModule.GetCardLevel query =
                        new CardModule.GetCardLevel
                        {
                            CardName = firstCardName
                        };
                    // Query fills Level for the first pickup card, and that level is passed to the
                    // card view together with the card data.
                    query.Query();
                    int level = query.Level;

                    var card = CardDataRepository.GetCardData(pickupCardNameList.First());
                    cardView.Set(card, level);
                    cardView.SetActive(true);
                }
            }

            // 상품 종료 시간 표시
            if (shopItemData.EndDate != DateTime.MaxValue)
            {
                // Reached only when EndDate is not DateTime.MaxValue, which stands for no end
                // date. The date is converted to local time for display.
                var eventEndTime = shopItemData.EndDate.ToLocalTime();

                endTimeText.SetActive(true);

                // The hour is turned into 12-hour form: 0 gives 12 AM, 9 gives 9 AM, 12 gives 12
                // PM, 15 gives 3 PM.
                TextTranslatorEx.SetTextTranslator(endTimeText, "Text/Shop/CardsPackEndTime",
                eventEndTime.Year,
                eventEndTime.Month,
                eventEndTime.Day,
                eventEndTime.Hour == 0 ? 12 : (eventEndTime.Hour <= 12 ? eventEndTime.Hour : eventEndTime.Hour - 12),
                eventEndTime.Hour < 12 ? "AM" : "PM");
            }
            else
            {
                // With no end date the label is hidden.
                endTimeText.SetActive(false);
            }
        }
    }
}
