/*
 * Defines the request and reply payloads for the shop calls. Each outer class groups a nested Arg,
 * which is the request body, and a nested Ret, which is the reply body, and both implement
 * IJsonMessage. The outer classes hold no data of their own. Most replies carry a DocumentPatch
 * for the user's document. The exceptions are the restore reply, which returns statuses and table
 * resyncs, the check reply, which returns a single flag, and the enter reply, which returns
 * nothing. Each constructor stores every field first and only then runs Assert.IsNotNull on the
 * reference fields that message requires.
 */
using EvtaRel;
using System.Collections.Generic;
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Shop_ReadAll
	{
		public Shop_ReadAll() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public List<string> specialOfferProductIds;

			/// <summary>
			/// Only the offer id list is asserted, and an empty list passes. userPatch is stored
			/// unchecked, so readers of this reply should allow it to be null.
			/// </summary>
			public Ret(DocumentPatch userPatch, List<string> specialOfferProductIds)
			{
				this.userPatch = userPatch;
				this.specialOfferProductIds = specialOfferProductIds;
				Assert.IsNotNull(specialOfferProductIds, "must not be null: specialOfferProductIds List<string>");
			}
		}
	}

	public class Shop_Refresh
	{
		public Shop_Refresh() { }

		public class Arg : IJsonMessage
		{
			public string shopName;

			/// <summary>
			/// The name is asserted non-null, but an empty string still passes the check.
			/// </summary>
			public Arg(string shopName)
			{
				this.shopName = shopName;
				Assert.IsNotNull(shopName, "must not be null: shopName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Shop_Buy
	{
		public Shop_Buy() { }

		public class Arg : IJsonMessage
		{
			public string shopItemName;
			public bool isBuyingTimeBonus;

			/// <summary>
			/// Only the item name is asserted; the bool needs no check, and false is a normal value
			/// for it.
			/// </summary>
			public Arg(string shopItemName, bool isBuyingTimeBonus)
			{
				this.shopItemName = shopItemName;
				this.isBuyingTimeBonus = isBuyingTimeBonus;
				Assert.IsNotNull(shopItemName, "must not be null: shopItemName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Shop_BuyCardByGold
	{
		public Shop_BuyCardByGold() { }

		public class Arg : IJsonMessage
		{
			public CardName cardName;
			/// <summary>
			/// amount is stored without a range check, so zero or a negative value reaches the
			/// receiver unchanged.
			/// </summary>
			public int amount;

			public Arg(CardName cardName, int amount)
			{
				this.cardName = cardName;
				this.amount = amount;
				Assert.IsNotNull(cardName, "must not be null: cardName CardName");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			/// <summary>
			/// The reply names the shop item that the gold purchase resolved to. The request
			/// carries only a card and an amount, so this is the one place in the exchange where an
			/// item name appears.
			/// </summary>
			public string shopItemName;

			public Ret(DocumentPatch userPatch, string shopItemName)
			{
				this.userPatch = userPatch;
				this.shopItemName = shopItemName;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
				Assert.IsNotNull(shopItemName, "must not be null: shopItemName string");
			}
		}
	}

	public class Shop_DeliverInAppPurchaseData
	{
		public Shop_DeliverInAppPurchaseData() { }

		public class Arg : IJsonMessage
		{
			public string stampToken;
			public string productId;
			/// <summary>
			/// Kept as a long, so the amount is not limited to the int range; no check is made on
			/// it here.
			/// </summary>
			public long realCashMicros;
			public string market;
			/// <summary>
			/// currencyType is a bare int and goes unchecked, whereas all five string fields in
			/// this request are asserted.
			/// </summary>
			public int currencyType;
			public string currencyCode;
			public string countryCode;

			public Arg(string stampToken, string productId, long realCashMicros, string market, int currencyType, string currencyCode, string countryCode)
			{
				this.stampToken = stampToken;
				this.productId = productId;
				this.realCashMicros = realCashMicros;
				this.market = market;
				this.currencyType = currencyType;
				this.currencyCode = currencyCode;
				this.countryCode = countryCode;
				Assert.IsNotNull(stampToken, "must not be null: stampToken string");
				Assert.IsNotNull(productId, "must not be null: productId string");
				Assert.IsNotNull(market, "must not be null: market string");
				Assert.IsNotNull(currencyCode, "must not be null: currencyCode string");
				Assert.IsNotNull(countryCode, "must not be null: countryCode string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Shop_RestoreInAppPurchaseData
	{
		public Shop_RestoreInAppPurchaseData() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// This reply carries no DocumentPatch. Changes come back as DocumentTableResync
			/// entries in resyncList, with a status list beside them. Both lists are asserted
			/// non-null but may be empty.
			/// </summary>
			public List<RestoreStatus> status;
			public List<DocumentTableResync> resyncList;

			public Ret(List<RestoreStatus> status, List<DocumentTableResync> resyncList)
			{
				this.status = status;
				this.resyncList = resyncList;
				Assert.IsNotNull(status, "must not be null: status List<RestoreStatus>");
				Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
			}
		}
	}

	public class Shop_CheckBuyable
	{
		public Shop_CheckBuyable() { }

		public class Arg : IJsonMessage
		{
			public string shopItemName;

			public Arg(string shopItemName)
			{
				this.shopItemName = shopItemName;
				Assert.IsNotNull(shopItemName, "must not be null: shopItemName string");
			}
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// The only field is a bool, so this constructor asserts nothing, and false is a valid
			/// answer.
			/// </summary>
			public bool isBuyable;

			public Ret(bool isBuyable)
			{
				this.isBuyable = isBuyable;
			}
		}
	}

	public class Shop_Enter
	{
		public Shop_Enter() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		/// <summary>
		/// Shop_Enter has no payload in either direction, so the call is identified by its type
		/// alone.
		/// </summary>
		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}
}
