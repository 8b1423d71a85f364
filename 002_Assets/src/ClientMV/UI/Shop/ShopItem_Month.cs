/*
 * Shows a subscription-style shop tile with icon, name and description. On click it refreshes the
 * shop, then opens a detail popup chosen by the first product's type. OnClick reads the inherited
 * data field, so SetData must have run first.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ClientMV.UI.Shop.ShopSceneModule;
using ClientMV.Localization;
using ClientMV.Protocol;
using IxmeZa;

namespace ClientMV.UI.Shop
{
    /// <summary>
    /// 월정액, 디럭스 등등 사용
    /// </summary>
    public class ShopItem_Month : BaseShopItem
    {
        [SceneObject("./ItemIcon")] private Image icon;
        [SceneObject("./Text_ProductName")] private Text nameText;
        [SceneObject("./Text_ProductComment")] private Text descriptionText;

        public override void SetData(ShopItemUIData data)
        {
            base.SetData(data);

            // The icon comes from the first product only.
            icon.sprite = BundleResources.Load<Sprite>(data.ShopItemData.GetFirst().Image);

            TextTranslatorEx.SetTextTranslator(nameText, data.ShopItemData.DisplayNameKey);
            TextTranslatorEx.SetTextTranslator(descriptionText, data.ShopItemData.DescriptionKey);
        }

        protected override void OnClick()
        {
            ShopSceneModule.RefreshQuery refreshQuery = new ShopSceneModule.RefreshQuery(data.ShopItemData.ShopName);
            // If the refresh query for this shop fails, no popup opens.
            if (refreshQuery.Query() == false)
                return;

            ProductData productData = data.ShopItemData.GetFirst();
            // Deck opens the deck popup with the product name as DeckName, and Subscription opens
            // its own popup. Any other type opens the money detail popup. Every popup receives the
            // whole item data.
            switch (productData.Type)
            {
                case ProductType.Deck:
                    {
                        var popup = new ShopMessage.ShowShopDeckDetailPopup();
                        popup.Data = data;
                        popup.DeckName = productData.Name;
                        popup.Dispatch();
                        break;
                    }
                case ProductType.Subscription:
                    {
                        var popup = new ShopMessage.ShowSubscriptionDetailPopup();
                        popup.Data = data;
                        popup.Dispatch();
                        break;
                    }
                default:
                    {
                        var popup = new ShopMessage.ShowShopMoneyDetailPopup();
                        popup.Data = data;
                        popup.Dispatch();
                        break;
                    }
            }
        }
    }
}
