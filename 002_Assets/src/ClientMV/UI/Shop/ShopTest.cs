/*
 * Inspector tool that fills a shop list with every item the shop module returns. It picks a prefab
 * for each item from its product type and, for money and package products, from its name.
 * CreateAll collects items from nine shop types in a fixed order and instantiates one view per
 * item under content, calling SetData on each. DeleteAll is a separate inspector button that
 * clears the children of this object's own transform.
 */
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using System.Linq;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Protocol;

namespace ClientMV.UI.Shop
{
	public class ShopTest : MVUIPartBehaviour
	{
		/// <summary>
		/// Prefab for decks, packages without a matching name, and any product type without its own
		/// case.
		/// </summary>
		[SerializeField]
		private BaseShopItem default_;
		[SerializeField]
		private BaseShopItem money;
		[SerializeField]
		private BaseShopItem randomBox;
		[SerializeField]
		private BaseShopItem card;
		[SerializeField]
		private BaseShopItem special;
		[SerializeField]
		private BaseShopItem month;
		[SerializeField]
		private BaseShopItem specialOffer;

		[Injection]
		private ShopModule shopModule;

		[SceneObject("./Content")]
		private Transform content;

		protected override void Awake()
		{
			base.Awake();
		}

		[Button(ButtonSizes.Small)]
		private void DeleteAll()
		{
			// Clears the direct children of this object's transform rather than those of content.
			transform.ClearChildren();
		}

		[Button(ButtonSizes.Small)]
		private void CreateAll()
		{
			List<ShopItemUIData> shopItemUIDataList = new List<ShopItemUIData>();

			// Items appear in the order of these calls, so special offers come first and
			// challenges last. An item returned for two types is shown twice.
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.SpecialOffer).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.MonthlyPackage).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.SpecialCardDeal).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.DailyOffer).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.CardPack).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.GemRecharge).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.GoldRecharge).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.SpecialOps).ToList());
			shopItemUIDataList.AddRange(shopModule.GetShopItems(ShopType.Challenge).ToList());

			foreach (var shopItemUIData in shopItemUIDataList)
			{
				switch (shopItemUIData.ShopItemData.ProductType)
				{
					case ProductType.Card:
						var newCard = Instantiate(card, content);
						newCard.SetData(shopItemUIData);
						break;
					case ProductType.Deck:
						var newDeck = Instantiate(default_, content);
						newDeck.SetData(shopItemUIData);
						break;
					case ProductType.RandomBox:
						var newRandom = Instantiate(randomBox, content);
						newRandom.SetData(shopItemUIData);
						break;
					case ProductType.Money:
						// Money items named NewcomerBundle or LevelUpBundle use the special offer
						// prefab; all other money items use the money prefab.
						switch (shopItemUIData.ShopItemData.Name)
						{
							case "NewcomerBundle":
							case "LevelUpBundle":
								var specialOffer = Instantiate(this.specialOffer, content);
								specialOffer.SetData(shopItemUIData);
								break;
							default:
								var newMoney = Instantiate(money, content);
								newMoney.SetData(shopItemUIData);
								break;
						}
						break;
					case ProductType.Package:
						// Packages are matched by exact name to the special and monthly prefabs,
						// falling back to the default prefab.
						switch (shopItemUIData.ShopItemData.Name)
						{
							case "SpecialCardsPack":
								var special = Instantiate(this.special, content);
								special.SetData(shopItemUIData);
								break;
							case "28DaysBundle":
								var month = Instantiate(this.month, content);
								month.SetData(shopItemUIData);
								break;
							default:
								var def = Instantiate(default_, content);
								def.SetData(shopItemUIData);
								break;
						}
						break;
					default:
						var newDefault = Instantiate(default_, content);
						newDefault.SetData(shopItemUIData);
						break;
				}
			}
		}
	}
}
