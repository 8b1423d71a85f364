/*
 * Wraps the shop calls in a ShopHandler created on first use. Every method except Enter works
 * asynchronously: it builds a Shop_*.Arg from its parameters, posts it with SendAsync under route
 * "Shop", and reports through callback or through errorCallback with a LogicError. Enter instead
 * calls connection.Send and returns Shop_Enter.Ret directly to its caller, so it takes no
 * callbacks, and failures follow whatever Send does on error.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private ShopHandler shopHandler;

		public ShopHandler Shop
		{
			// The first read creates the handler; after that the cached instance is returned.
			get { return shopHandler ?? (shopHandler = new ShopHandler(connection)); }
		}

		public class ShopHandler
		{
			private readonly ISilvervineConnection connection;

			public ShopHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// isBuyingTimeBonus travels in the same Arg as shopItemName, so one "Buy" route covers
			/// both the true and false choices.
			/// </summary>
			public void BuyAsync(string shopItemName, bool isBuyingTimeBonus, Action<Shop_Buy.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_Buy.Arg, Shop_Buy.Ret>("Shop", "Buy", new Shop_Buy.Arg(shopItemName, isBuyingTimeBonus), callback, errorCallback);
			}

			/// <summary>
			/// cardName is a CardName value rather than a string, and amount is forwarded as given,
			/// with no check for zero or negative values.
			/// </summary>
			public void BuyCardByGoldAsync(CardName cardName, int amount, Action<Shop_BuyCardByGold.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_BuyCardByGold.Arg, Shop_BuyCardByGold.Ret>("Shop", "BuyCardByGold", new Shop_BuyCardByGold.Arg(cardName, amount), callback, errorCallback);
			}

			public void CheckBuyableAsync(string shopItemName, Action<Shop_CheckBuyable.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_CheckBuyable.Arg, Shop_CheckBuyable.Ret>("Shop", "CheckBuyable", new Shop_CheckBuyable.Arg(shopItemName), callback, errorCallback);
			}

			/// <summary>
			/// All seven purchase values are passed to the Arg in declaration order; realCashMicros
			/// is a long and currencyType is an int, and none of the values are checked before
			/// sending.
			/// </summary>
			public void DeliverInAppPurchaseDataAsync(string stampToken, string productId, long realCashMicros, string market, int currencyType, string currencyCode, string countryCode, Action<Shop_DeliverInAppPurchaseData.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_DeliverInAppPurchaseData.Arg, Shop_DeliverInAppPurchaseData.Ret>("Shop", "DeliverInAppPurchaseData", new Shop_DeliverInAppPurchaseData.Arg(stampToken, productId, realCashMicros, market, currencyType, currencyCode, countryCode), callback, errorCallback);
			}

			/// <summary>
			/// Unlike the other methods, Enter hands back the Ret that Send returns, so its caller
			/// gets the reply as a return value rather than through a callback.
			/// </summary>
			public Shop_Enter.Ret Enter()
			{
				return connection.Send<Shop_Enter.Arg, Shop_Enter.Ret>("Shop", "Enter", new Shop_Enter.Arg());
			}

			public void ReadAllAsync(Action<Shop_ReadAll.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_ReadAll.Arg, Shop_ReadAll.Ret>("Shop", "ReadAll", new Shop_ReadAll.Arg(), callback, errorCallback);
			}

			public void RefreshAsync(string shopName, Action<Shop_Refresh.Ret> callback, Action<LogicError> errorCallback)
			{
				// shopName is forwarded unchanged as the only field of the Refresh request.
				connection.SendAsync<Shop_Refresh.Arg, Shop_Refresh.Ret>("Shop", "Refresh", new Shop_Refresh.Arg(shopName), callback, errorCallback);
			}

			public void RestoreInAppPurchaseDataAsync(Action<Shop_RestoreInAppPurchaseData.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Shop_RestoreInAppPurchaseData.Arg, Shop_RestoreInAppPurchaseData.Ret>("Shop", "RestoreInAppPurchaseData", new Shop_RestoreInAppPurchaseData.Arg(), callback, errorCallback);
			}
		}
	}
}
