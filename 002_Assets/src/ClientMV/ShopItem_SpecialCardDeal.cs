/*
 * Shows one special card deal slot in the shop: it fills its card views from the shop item's card
 * entries, works out the next daily reset and the refresh price, and opens confirmation or detail
 * dialogs. Awake wires the reload button and the card-detail clicks. SetData sets nextDay,
 * myShopType and refreshPrice, which the reload handler and Update read. Update redraws the
 * countdown every frame from nextDay. SetData also forwards the new data to the deal popup, and
 * clicking the slot opens that popup.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Melvezo;
using SELRINOR.Network;
using EvtaRel;
using EvtaRel.Data;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Shop;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.Protocol;
using ClientMV.Localization;

using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
	using static ClientMV.Data.DB;

	namespace UI
	{
		namespace Shop
		{
			public class ShopItem_SpecialCardDeal : BaseShopItem
			{
				#region SceneObject
				[SceneObject("./")]				private StateSelector_V3	selector;

				[SceneObject("./ItemIconGroup")]	private Transform		productRoot;

				[SceneObject("./Button_Reload")]	private Button			reloadButton;
				[SceneObject("./Button_Reload/Text")]	private Text			reloadButtonText;
				[SceneObject("./Button_Reload/TextDisable")]	private Text		reloadButtonTextDisable;

				[SceneObject("./Text_RemainingTime")]	private Text			remainTimeText;
				#endregion

				private List<CardView> cardViewList;

				#region protected/private func
				protected override void Awake()
				{
					base.Awake();

					reloadButton.onClick.AddListener(() =>
					{
						// Until SetData has set nextDay, a click does nothing.
						if (!nextDay.HasValue) { return; }

						// A false refresh query stops the click before any dialog opens.
						if (new ShopSceneModule.RefreshQuery(myShopType).Query() == false)
						{
							return;
						}

						// Only the Hours and Minutes parts of the span reach the message, so a
						// reset 3h20m away formats as 3 and 20.
						TimeSpan span = nextDay.Value - DateTime.UtcNow;

						string format = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/Refresh");
						// A zero price switches to the free wording, but the same three arguments
						// are still passed to it.
						if (refreshPrice == 0)
						{
							format = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/Refresh/Free");
						}

						new ModalModule.OpenDialogueMessage()
						{
							Description = string.Format(format, span.Hours, span.Minutes, refreshPrice),
							ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Yes"),
							CancelText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/No"),
							OnConfirmAction = () => 
							{
								// The reset message is sent only when the player confirms the
								// dialog.
								new ShopMessage.SpecialCardDealReset()
								{
									ShopName = myShopType,
								}.Dispatch();
							}
						}.Dispatch();

						SoundModule.PlayUISound(UISound.Click, reloadButton);
					});

					// Card views are gathered once, in hierarchy order, and SetData fills them by
					// index. Every view needs a ShowDetailCardPointerHandler, or the next loop
					// fails.
					cardViewList = new List<CardView>(productRoot.GetComponentsInChildren<CardView>());
					foreach (CardView cardView in cardViewList)
					{
						cardView.GetComponent<ShowDetailCardPointerHandler>().OnClick = (CardView _cardView) =>
						{
							new ModalModule.OpenDetailCardPopup()
							{
								CardInfo = _cardView.GetCardInfo(),
								SetupUpgrade = true,
							}.Dispatch();
						};
					}
				}

				private void Update()
				{
					string text = string.Empty;

					if (nextDay.HasValue)
					{
						DateTime today = nextDay.Value;
						DateTime now = DateTime.UtcNow;

						// Once the reset time has passed, the text stays empty and the countdown
						// is hidden.
						if (today >= now)
						{
							TimeSpan left = today - now;
							// For example, 1h05m left uses the HHMM format with 1 and 5, while
							// 0h45m left uses the MM format with 45.
							if (left.Hours > 0)
							{
								string format = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountHHMM/C6E8B0BD");
								text = string.Format(format, left.Hours, left.Minutes);
							}
							else
							{
								string format = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/CloseTimeCountMM/51654A7A");
								text = string.Format(format, left.Minutes);
							}
						}
					}

					if (false == text.IsNullOrEmpty())
					{
						remainTimeText.CheckDefaultFont().text = text;
						remainTimeText.CheckDefaultFont().SetActive(true);
					}
					else
					{
						remainTimeText.CheckDefaultFont().SetActive(false);
					}
				}
				#endregion

				public override void SetData(ShopItemUIData data)
				{
					base.SetData(data);

					// 슬롯 이미지 갱신
					List<CardData> cardDataList = new List<CardData>();
					// Each parcel entry starts with a type. Only "card" entries are kept, and
					// their second element is the card name.
					foreach (string[] values in data.ShopItem.parcelInput.Data)
					{
						if (values[0] == "card")
						{
							CardData cardData = CardDataRepository.GetCardData(values[1]);
							cardDataList.Add(cardData);
						}
					}

					// Views beyond the number of cards are hidden, and cards beyond the number of
					// views are not shown.
					for (int i = 0; i < cardViewList.Count; ++i)
					{
						if (i < cardDataList.Count)
						{
							CardModule.GetCardLevel query = new CardModule.GetCardLevel()
							{
								CardName = cardDataList[i].name,
							};
							query.Query();

							cardViewList[i].SetActive(true);
							cardViewList[i].Set(cardDataList[i], query.Level, 0);
						}
						else
						{
							cardViewList[i].SetActive(false);
						}
					}

					// Selector 위치 결정
					myShopType = data.ShopItemData.ShopName;
					// PremiumCardDeal selects the ProductType2 layout, and every other shop type
					// selects ProductType1.
					selector.Set(myShopType == ShopType.PremiumCardDeal ? "ProductType2" : "ProductType1");
					{
						// 갱신가격 세팅
						ServerDataModule game = Melvezo.GameSystem.FindModule<ServerDataModule>();
						ShopRow row = game.User.Shop.ReadByKey(myShopType);

						// The next reset is the row's start date, read with the account's timezone
						// offset, plus one day, converted to UTC.
						nextDay = (row.startDate.ToTimestamp(game.User.Account.TryRead().timezoneOffset) + TimeSpan.FromDays(1)).ToDateTime(DrasaBex.Timezone.UTC);
						ShopData shopData = ShopDataRepository.Find(myShopType);
						// RefreshPrice is a slash-separated price list indexed by refresh count.
						// With "0/50/100" and refreshCount 1, the price is 50. With refreshCount 5
						// and RefreshMaxCount 3, the index is clamped to 2 and the price is 100.
						string[] prices = shopData.RefreshPrice.Split('/');
						List<int> priceList = prices.Select(int.Parse).ToList();
						int refreshCountIndex = Math.Min(row.refreshCount, shopData.RefreshMaxCount - 1);
						refreshPrice = priceList[refreshCountIndex];

						bool isValidRefreshPrice = false;
						{
							MoneyModule.GetMoneyQuery getMoneyQuery = new MoneyModule.GetMoneyQuery(shopData.RefreshMoneyType);
							// If the money query fails, the button stays non-interactable.
							if (getMoneyQuery.Query())
							{
								isValidRefreshPrice = refreshPrice <= getMoneyQuery.Money;
							}
							else
							{
								Trace.Error("ShopItem_SpecialCardDeal - INVALID_MONEY");
							}
						}
						reloadButton.interactable = isValidRefreshPrice;
					}

					{
						// Free refreshes are the "0" entries. With "0/0/50", refreshCount 1 leaves
						// 1 free refresh, and the remaining-count text is shown. refreshCount 2
						// leaves none, so the cost text shows the price.
						int freeRefreshCount = ShopDataRepository.Data[myShopType].RefreshPrice.Split('/').Where(price => price.Equals("0")).Count();
						int leftFreeCount = freeRefreshCount - Melvezo.GameSystem.FindModule<ServerDataModule>().User.Shop.ReadByKey(myShopType).refreshCount;
						if (leftFreeCount <= 0)
						{
							string costMessage = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/ShopScene/SpecialCardDeal/Cost");
							reloadButtonText.CheckDefaultFont().text = string.Format(costMessage, refreshPrice);
							// Both labels get the same text, so the button reads the same whether
							// it is interactable or not.
							reloadButtonTextDisable.CheckDefaultFont().text = string.Format(costMessage, refreshPrice);
						}
						else
						{
							string leftCountMessage = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/CardSDealRefresh");
							reloadButtonText.CheckDefaultFont().text = string.Format(leftCountMessage, leftFreeCount);
							reloadButtonTextDisable.CheckDefaultFont().text = string.Format(leftCountMessage, leftFreeCount);
						}
					}

					// The reload button is deactivated at the end of every SetData, after its
					// label and interactable state are prepared.
					reloadButton.SetActive(false);
					new SpecialCardDealPopup.UpdateSpecialCardDealPopup()
					{
						Data = data,
					}.Dispatch();
				}

				protected override void OnClick()
				{
					// This is the same refresh check the reload button uses; false keeps the popup
					// closed.
					if (new ShopSceneModule.RefreshQuery(this.data.ShopItemData.ShopName).Query() == false)
					{
						return;
					}

					new SpecialCardDealPopup.OpenSpecialCardDealPopup()
					{
						Data = data,
					}.Dispatch();
				}

				DateTime? nextDay = null;
				string myShopType;
				int refreshPrice = 0;
			}
		}
	}
}
