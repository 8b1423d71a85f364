/*
 * Shop tile for a single card product. SetData reads the card name and amount from the item's
 * parcel input, looks up the player's copy of that card for level and extra count, and picks one
 * of three gauge states. OnClick refreshes the shop state and, if that succeeds, opens the card
 * detail popup.
 */
using System;
using System.Linq;
using ClientMV.Localization;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    public class ShopItem_Card : BaseShopItem
    {
        #region SceneObject
        [SceneObject("./CARD_Hand_RT")] private CardView cardView;
        [SceneObject("./CardLevelupGauge")] private StatusSelector upgradeSelector;
        [SceneObject("./CardLevelupGauge")] private MVProgressBar progressBar;
        [SceneObject("./Text_Gauge")] private Text progressText;
        [SceneObject("./Text_Amount")] private Text amountText;
        #endregion

        public override void SetData(ShopItemUIData data)
        {
            base.SetData(data);

            //card/{cardName}/{amount}
            var elemnet = data.ShopItem.parcelInput.Data.FirstOrDefault(x => x[0] == "card");
            // Uses the first parcel entry whose first field is "card". Field 1 is the card name,
            // and field 2 is the amount string, shown verbatim.
            var cardName = elemnet[1];
            var amount = elemnet[2];

            var cardData = CardDataRepository.GetCardData(cardName);

            // Defaults for a card the player does not own: level 1 and no extra copies.
            ushort level = 1;
            ushort extra = 0;
            var requiredCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

            var cardModule = GameSystem.FindModule<CardModule>();
            if (cardModule != null)
            {
                var cardInServer = cardModule.GetCard(cardName);
                if (cardInServer != null)
                {
                    level = (ushort)cardInServer.level;
                    extra = (ushort)cardInServer.extra;
                    requiredCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

                    // At level 1 both values grow by one. For example, an owned card with extra 0
                    // and a required count of 2 shows "1/3". Since extra is then at least 1, the
                    // "not holding" branch below is reached only when there is no server card.
                    if (level == 1)
                    {
                        extra++;
                        requiredCount++;
                    }
                }
            }

            cardView.IsGrayscale = !data.Available;

            // There are three cases: not owned; required count above 1, which shows extra/required
            // progress; and otherwise, which shows "+extra".
            if (level == 1 && extra == 0)
            {
                upgradeSelector.Set("UnUpgradeable");
                upgradeSelector.Set("HideGaugeText");

                FontManager.CheckDefaultFont(progressText).text = LocalizationDataRepository.TranslateText("Text/NotHolding");

                progressBar.Value = 0f;
            }
            else if (requiredCount > 1)
            {
                // Complete as soon as the extra count reaches the required count; for example, 5/5
                // or 6/5.
                var maximum = extra >= requiredCount;

                upgradeSelector.Set(maximum ? "Complete" : "Progress");
                upgradeSelector.Set("ShowGaugeText");

                FontManager.CheckDefaultFont(progressText).text = $"{extra}/{requiredCount}";

                progressBar.Value = (float)extra / requiredCount;
            }
            else
            {
                upgradeSelector.Set("UnUpgradeable");
                upgradeSelector.Set("ShowGaugeText");

                FontManager.CheckDefaultFont(progressText).text = string.Concat(extra > 0 ? "+" : string.Empty, extra);

                // The extra count is assigned to the bar value directly, so any extra of 1 or more
                // sets it to at least 1.
                progressBar.Value = extra;
            }

            cardView.Set(cardData, level, 0);

            var showDetailCardPointerHandler = cardView.GetComponent<ShowDetailCardPointerHandler>();
            // Turns off the card view's own detail click handling on this tile.
            showDetailCardPointerHandler.enabled = false;

            var nameText = this.transform.FindChildByName<Text>("Text_ProductName");
            if (nameText != null)
            {
                nameText.SetTextTranslator(cardData.currentAliasKey);
            }
            FontManager.CheckDefaultFont(amountText).text = amount;
        }

        protected override void OnClick()
        {
            // If the refresh query fails, nothing opens. Otherwise the popup gets the item data
            // and the tile's world position as StartPosition.
            var query = new ShopSceneModule.RefreshQuery(data.ShopItemData.ShopName);
            if (!query.Query())
            {
                return;
            }

            var message = new ShopMessage.ShowShopDetailCardPopup();
            message.Data = data;
            message.StartPosition = transform.position;
            message.Dispatch();
        }
    }
}
