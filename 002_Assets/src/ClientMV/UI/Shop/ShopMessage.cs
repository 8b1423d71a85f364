/*
 * Message and query types for the shop screen. Most carry a ShopItemUIData from the item that
 * raised them to whichever handler opens a detail popup, buys, resets or updates indicators. The
 * query types hold an input field plus a field tagged QueryReply.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.UI.Common;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV.UI.Shop
{
    /// <summary>
    /// Container only. It groups the shop message and query types under one name.
    /// </summary>
    public class ShopMessage
    {
        public class ShowShopDetailCardPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
            /// <summary>
            /// Public field, unlike the property-based Data, giving the point the card popup starts
            /// from.
            /// </summary>
            public Vector3 StartPosition;
        }

        public class ShowShopRandomBoxDetailPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
        }

        public class ShowShopDeckDetailPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
            public string DeckName { get; set; }
        }

        public class ShowShopMoneyDetailPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
        }

        public class ShowSubscriptionDetailPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
        }

        public class ShowSpecialOffersDetailPopup : MessageBase
        {
            public ShopItemUIData Data { get; set; }
        }

        public class ShowPersonalChestBoxUI : MessageBase
        {
            public ShopItemUIData Data { get; set; }
        }

        public class ShowShopRandomBoxProbability : MessageBase
        {
            public ShopItemData Data { get; set; }
            public RandomBoxData RandomBoxData { get; set; }
        }

        /// <summary>
        /// Both callbacks are optional and default to null. All three fields are fixed at
        /// construction.
        /// </summary>
        public class BuyShopItem : MessageBase
        {
            public readonly ShopItemUIData ShopItemUIData;
            public readonly System.Action OnSuccessPresentation;
            public readonly System.Action OnFailPresentation;

            public BuyShopItem(ShopItemUIData data, System.Action onSuccessPresentation = null, System.Action onFailPresentation = null)
            {
                ShopItemUIData = data;
                OnSuccessPresentation = onSuccessPresentation;
                OnFailPresentation = onFailPresentation;
            }
        }

        /// <summary>
        /// ShopItemGroup looks up ProductId first and falls back to ShopItemData.Name when it is
        /// null.
        /// </summary>
        public class CompleteBuyShopItem : MessageBase
        {
            public string ProductId { get; set; }
            public ShopItemData ShopItemData { get; set; }
        }

        /// <summary>
        /// The refresh dialogue in ShopItemGroup sends this with ShopName set to its shop type.
        /// </summary>
        public class ResetShopItem : MessageBase
        {
            public string ShopName { get; set; }
        }

        /// <summary>
        /// Adds no fields. Handlers can tell it apart by type while it keeps ShopName.
        /// </summary>
        public class SpecialCardDealReset : ResetShopItem
        {
        }

        public class BuyDeckItemCall : MessageBase
        {
            public string DisplayName { get; set; }
            public List<string> CardPack { get; set; }
            public bool IsAddDeck { get; set; }
            public bool IsSupplyPack { get; set; }
        }

        public class RemoveToggleReddotIndicator : MessageBase
        {
            public string ShopName { get; set; }
        }

        /// <summary>
        /// CardName is the input. CardViewImage is the field tagged as the reply.
        /// </summary>
        public class GetShopItemCardViewImage : QueryBase
        {
            public string CardName;
            [QueryReply] public CardViewImage CardViewImage;
        }

        /// <summary>
        /// Name is the input and Path is tagged as the reply. Item is a third field with no reply
        /// tag.
        /// </summary>
        public class FindShopItemPathByName : QueryBase
        {
            public string Name;
            [QueryReply] public string Path;
            public GameObject Item;
        }

        public class SetRandomBoxPageMessage : MessageBase
        {
            public List<string> CardList;
        }
    }
}
