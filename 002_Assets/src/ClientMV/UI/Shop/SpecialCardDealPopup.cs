/*
 * Drives a shop popup that shows the cards of one shop item, the player's balance and the price,
 * and offers buy, close and refresh actions. An OpenSpecialCardDealPopup message activates the
 * object and runs SetData. SetData stores the item and refreshes the balance. It then fills the
 * card views and rewires the buy button. Finally it updates, in order, the buy button state, the
 * refresh button, the price display and the region-specific buttons. UpdateSpecialCardDealPopup
 * reruns SetData only while the popup is active. The money and shopItemData fields carry state
 * between these steps, so UpdataMoney has to run before SetData compares money with the price.
 */
namespace ClientMV.UI.Shop
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ClientMV;
	using ClientMV.UI.Modal;
	using ClientMV.UI.StateSelector;
	using static ClientMV.Data.DB;
	using ShopItemData = ClientMV.Data.ShopItemData;
	using EvtaRel.Data;
	using DG.Tweening;
	using Melvezo;
	using WELVIVIK;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using ClientMV.Localization;
	using ClientMV.Sound;

	public class SpecialCardDealPopup : BasePopup
	{
		/// <summary>돈 보유량.</summary>
		private int money;
		
		[SceneObject("./")]
		private CanvasGroup canvasGroup;

		[SceneObject("./")]
		private StatusSelector selector;

		/// <summary>뒷배경 버튼</summary>
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;

		/// <summary>돈 아이콘 오브젝트</summary>
		[SceneObject("./MoneyGroup/Background")]
		private GameObject moneyIconBG;

		/// <summary>돈(가격 아이콘) 아이콘 셀렉터.</summary>
		[SceneObject("./MoneyGroup/CostBG/MoneyIcon")]
		private StateSelector_V3 moneyIconSelector;

		/// <summary>돈 보유량.</summary>
		[SceneObject("./MoneyGroup/Value")]
		private Text moneyValueText;

		[SceneObject("./MoneyGroup")]
		private GameObject moneyIcon;

		[SceneObject("./MoneyGroup2")]
		private GameObject moneyIcon2;

		[SceneObject("./MoneyGroup2/CostBG/MoneyIcon")]
		private StateSelector_V3 moneyIcon2Selector;

		[SceneObject("./MoneyGroup2/Value")]
		private Text moneyValue2Text;

		[SceneObject("./CloseButton")]
		private Button closeButton;

		[SceneObject("./CommentText")]
		private Text commentText;

		[SceneObject("./BuyButton")]
		private Button buyButton;

		[SceneObject("./InfoButton")]
		private Button infoButton;

		[SceneObject("./PriceText")]
		private Text priceText;

		[SceneObject("./PriceText/MoneyIcon")]
		private StateSelector_V3 priceIconSelector;

		[SceneObject("./TitleText")]
		private Text deckNameText;

		[SceneObject("./DeckCardList")]
		private Transform cardListRoot;

		/// <summary>부가적인 설명.</summary>
		[SceneObject("./CardLayout/Deck/SubText")]
		private Text subText;

		#region JP Button
		[SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct")]
		private GameObject payermentServiceAct;

		[SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct/Button_FundSettlementLaw")]
		private Button fundSettlementLawButton;

		[SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct/Button_SpecifiedCommercialLaw")]
		private Button specifiedCommericalLawButton;

		[SceneObject("./Text_WithdrawalDesc")]
		private Button withDrawalDescButton;
		#endregion JP Button

		[SceneObject("./Button_Reload")]
		private Button reloadButton;

		[SceneObject("./Button_Reload/Text")]
		private Text reloadButtonText;

		private ShopItemData shopItemData;

		/// <summary>
		/// Fixed pool of card views built once in Awake. SetData indexes it by card position, so it
		/// must hold at least as many entries as the item has cards.
		/// </summary>
		private List<CardViewImage> deckCardList;

		public class OpenSpecialCardDealPopup : MessageBase
		{
			public ShopItemUIData Data { get; set; }
		}

		public class UpdateSpecialCardDealPopup : MessageBase
		{
			public ShopItemUIData Data { get; set; }
		}

		public class CardPackEndCall : MessageBase
		{
		}

		public SpecialCardDealPopup()
		{
		}

		/// <summary>
		/// Wires the close handlers and the per-card detail clicks, then hides the popup at zero
		/// alpha until an open message arrives.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			this.bgTrigger.AddListener(() => { this.Close(); SoundModule.PlayUISound(UISound.Cancel, null); });
			this.closeButton.onClick.AddListener(() =>
			{
				this.Close();
				SoundModule.PlayUISound(UISound.Cancel, null);
			});

			this.withDrawalDescButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Confirm, null);
				NPAccount.Instance.ShowWeb(string.Empty, "http://m.publisher.example/terms/60");
			});

			// GetComponentsInChildren skips inactive children by default, so only card views that
			// are active at Awake time join the pool.
			this.deckCardList = new List<CardViewImage>(this.cardListRoot.GetComponentsInChildren<CardViewImage>());

			foreach (var card in this.deckCardList)
			{
				// Each pooled card view must carry a ShowDetailCardPointerHandler, because OnClick
				// is assigned to the result of GetComponent without a check.
				var showCardDetailAction = card.GetComponent<ShowDetailCardPointerHandler>();
				showCardDetailAction.OnClick = _cardView =>
				{
					var openDetailCardPopup = new ClientMV.UI.Modal.ModalModule.OpenDetailCardPopup();
					openDetailCardPopup.CardInfo = _cardView.GetCardInfo();
					openDetailCardPopup.SetupUpgrade = true;
					openDetailCardPopup.Dispatch(null);
				};
			}

			this.canvasGroup.alpha = 0f;
			this.gameObject.SetActive(false);
		}

		[Handler]
		private void OnHandle(OpenSpecialCardDealPopup msg)
		{
			this.gameObject.SetActive(true);
			this.canvasGroup.alpha = 0f;
			this.SetData(msg.Data);
			this.canvasGroup.alpha = 1f;

			// Selector states are applied in this order: Deck, then Show. Open then starts the
			// open tween.
			this.selector.Set("Deck");
			this.selector.Set("Show");
			this.Open();
		}

		[Handler]
		private void Handler(UpdateSpecialCardDealPopup msg)
		{
			// Updates sent to a hidden popup are dropped, so a closed popup only picks up new data
			// at its next open message.
			if (this.gameObject.activeSelf == false)
				return;

			this.SetData(msg.Data);
		}
		
		/// <summary>
		/// 각 창 Sequence Override
		/// </summary>
		public override Tween GetOpenSequence()
		{
			// An empty sequence means opening has no animation of its own.
			var sequence = DOTween.Sequence();

			return sequence;
		}

		public override Tween GetCloseSequence()
		{
			// Unity's overloaded equality makes this true once the object is destroyed, so no
			// tween is built for a destroyed popup.
			if (this.gameObject == null)
				return null;

			var sequence = DOTween.Sequence();

			// After 0.2 seconds the info button is hidden and its listeners cleared, and then the
			// popup is deactivated. Later update messages are ignored from then on.
			sequence.InsertCallback(0.2f, () =>
			{
				this.infoButton.SetActive(false);
				this.infoButton.onClick.RemoveAllListeners();
				this.gameObject.SetActive(false);
			});

			return sequence;
		}

		/// <summary>
		/// 기본 데이터 세팅
		/// </summary>
		/// <param name="data"></param>
		private void SetData(ShopItemUIData data)
		{
			// Stored first because UpdataMoney, the buy handler and every helper below read this
			// field.
			this.shopItemData = data.ShopItemData;

			// 재화 정보 갱신
			this.UpdataMoney();
			
			TextTranslatorEx.SetTextTranslator(this.deckNameText, shopItemData.DisplayNameKey);

			var cards = new List<CardData>();
			// Each parcel input entry holds a type at index 0 and a key for
			// CardDataRepository.GetCardData at index 1. Only card entries are kept, in input
			// order. For example, entries card/A, gold/100, card/B give the two cards A and B.
			foreach (var input in data.ShopItem.parcelInput.Data)
			{
				var type = input[0];
				switch (type)
				{
					case "card":
						var cardData = CardDataRepository.GetCardData(input[1]);
						cards.Add(cardData);
						break;
				}
			}

			//모든 카드 숨김 처리 이후, 카드 수 만큼 반복
			foreach (var item in deckCardList)
			{
				item.SetActive(false);
			}

			// Card i goes into pool slot i, with its level taken from a GetCardLevel query by card
			// name. Slots past the card count stay hidden by the loop above.
			for (int i = 0; i < cards.Count; i++)
			{
				var getCardLevelModule = new CardModule.GetCardLevel();
				getCardLevelModule.CardName = cards[i].name;

				getCardLevelModule.Query();

				deckCardList[i].SetActive(true);
				deckCardList[i].Set(cards[i],getCardLevelModule.Level, 0);
			}

			// Clearing first leaves exactly one buy handler after repeated SetData calls. The
			// handler captures this call's data.
			this.buyButton.onClick.RemoveAllListeners();
			this.buyButton.onClick.AddListener(() =>
			{
				// toy 상품
				if (!string.IsNullOrEmpty(shopItemData.ToyProductId))
				{
					// With a Toy product id, a non-null local price goes through the billing
					// policy check. Otherwise the testing purchase is sent, but only when the
					// testing feature is enabled. If neither applies, nothing is dispatched, yet
					// the popup still hides.
					if (data.ShopItemData.ToyLocalPrice != null)
					{
						//Toy ToySDK CheckBilling 호출
						var checkBilling = new Melvezo.ToyModule.CheckBillingPolicy();
						checkBilling.productId = shopItemData.ToyProductId;
						checkBilling.itemLocalName = shopItemData.Name;
						checkBilling.itemLocalPrice = shopItemData.ToyLocalPrice;
						checkBilling.Dispatch();
					}
					else if (Melvezo.FeatureMatrix.Get<FeatureMatrix.TestingModule>() == FeatureMatrix.TestingModule.Enable)
					{
						var inAppPurchase = new TestingModule.InAppPurchase();
						inAppPurchase.productId = shopItemData.ToyProductId;
						inAppPurchase.Dispatch();
					}
				}
				else
				{
					// Items without a Toy product id are bought through the shop message, which
					// carries the full UI data.
					new ShopMessage.BuyShopItem(data).Dispatch();
				}
				// The handler removes itself and deactivates the popup directly, without the close
				// tween, so a second click cannot dispatch again.
				this.buyButton.onClick.RemoveAllListeners();
				this.gameObject.SetActive(false);
			});

			var stringKey = data.ShopItemData.DescriptionKey;
			if (!string.IsNullOrEmpty(stringKey))
			{
				this.commentText.SetActive(true);
				FontManager.CheckDefaultFont(this.commentText).text = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(stringKey);
			}
			else
			{
				this.commentText.SetActive(false);
			}

			var subTextkey = data.ShopItemData.SubTextKey;
			if (!string.IsNullOrEmpty(subTextkey))
			{
				this.subText.SetActive(true);
				TextTranslatorEx.SetTextTranslator(this.subText, data.ShopItemData.SubTextKey);
			}
			else
			{
				this.subText.SetActive(false);
			}
			
			// Toy items always leave the buy button enabled. Otherwise the button follows the
			// balance check. For example, a balance of 90 against a price of 100 disables it and
			// turns the price red.
			if (!string.IsNullOrEmpty(shopItemData.ToyProductId))
				this.UpdateButtonState(true);
			else
				this.UpdateButtonState(this.money >= shopItemData.ShopPrice);

			// UpdatePriceDisplay runs after UpdataMoney, so its icon choices override the icons
			// UpdataMoney set.
			this.UpdateReloadButton(shopItemData.ShopName, data.Available);
			// 물건 가격 정보 갱신
			this.UpdatePriceDisplay(shopItemData);

			//팝업창 버튼 수정하기
			this.UpdateJapanButton(shopItemData);
		}

		/// <summary>
		/// 보유 골드 표시 갱신
		/// </summary>
		private void UpdataMoney()
		{
			//Toy 결제인 경우
			if (!string.IsNullOrEmpty(shopItemData.ToyProductId))
			{
				//갱신 필요 없음.
				return;
			}

			// Items priced with type None show no balance and leave money unchanged.
			if (shopItemData.ShopPriceType == "None")
			{
				return;
			}
			else
			{
				string priceType = shopItemData.ShopPriceType;
				var query = new MoneyModule.GetMoneyQuery(priceType);
				// On a failed query, the balance text, the icons and money all keep their earlier
				// values.
				if (query.Query())
				{
					//값 저장
					money = query.Money;
					//화면 출력
					FontManager.CheckDefaultFont(this.moneyValueText).text = ValueTextUpdater.GetLocaleValue(money);
					//돈 비교
					if (shopItemData != null && shopItemData.ShopPrice != null)
					{
						this.UpdateButtonState(money >= shopItemData.ShopPrice);
					}
					//아이콘 갱신
					this.moneyIconSelector.Set(priceType);
					this.priceIconSelector.Set(priceType);
				}
			}
		}
		
		/// <summary>
		/// 가격 표시 갱신
		/// </summary>
		private void UpdatePriceDisplay(ShopItemData shopItemData)
		{
			// A non-empty Toy local price string takes precedence over the numeric shop price.
			if (!string.IsNullOrEmpty(shopItemData.ToyLocalPrice))
			{
				FontManager.CheckDefaultFont(this.priceText).text = shopItemData.ToyLocalPrice;
			}
			else
			{
				FontManager.CheckDefaultFont(this.priceText).text = shopItemData.ShopPrice.ToString();
			}

			// Default layout: the first money group and its background are shown and the second
			// group is hidden. Later steps may switch these.
			moneyIcon.SetActive(true);
			moneyIcon2.SetActive(false);
			moneyIconBG.SetActive(true);

			// The listed in-game currencies use their own icon state. USD, KRW and any other type
			// fall back to the Cash state.
			switch (shopItemData.ShopPriceType) 
			{
				case "Gold":
				case "Gem":
				case "SpecialMission":
				case "Operation":
				case "InstantCompleteTicket":
				case "CommonParticle":
				case "UncommonParticle":
				case "RareParticle":
				case "EpicParticle":
				case "Arena":
				case "RChallenge":
					{
						moneyIconSelector.Set(shopItemData.ShopPriceType);
						priceIconSelector.Set(shopItemData.ShopPriceType);
						break;
					}
				case "USD":
				case "KRW":
					{
						moneyIconSelector.Set("Cash");
						priceIconSelector.Set("Cash");
						break;
					}
				default:
					{
						moneyIconSelector.Set("Cash");
						priceIconSelector.Set("Cash");
						break;
					}
			}

			//첫 상품이 재화인 경우 해당 재화 보유량 표시
			ProductData firstProduct = shopItemData.GetFirst();
			// When the first product is money of a type other than the price type, that money's
			// balance appears in the second group and the background is hidden. For example, a
			// Gem-priced item whose first product is Gold shows the Gold balance.
			if(firstProduct.Type == ProductType.Money && shopItemData.ShopPriceType != firstProduct.Name)
			{
				var query = new MoneyModule.GetMoneyQuery(firstProduct.Name);
				if(query.Query())
				{
					moneyIcon2.SetActive(true);
					moneyIcon2Selector.Set(firstProduct.Name);
					FontManager.CheckDefaultFont(moneyValue2Text).text = query.Money.ToString();
					moneyIconBG.SetActive(false);
				}
			}

			// A zero price switches the buy label to the receive text key. Any other price uses
			// the buy text key.
			if (shopItemData.ShopPrice == 0 && shopItemData.ShopPrice != null)
			{
				TextTranslatorEx.SetTextTranslator(buyButton.gameObject.FindChildByName<Text>("Text"), "Text/Tutorial/Popup/RECEIVE");
			}
            else
            {
				TextTranslatorEx.SetTextTranslator(buyButton.gameObject.FindChildByName<Text>("Text"), "Text/ShopScene/Root/PopupCanvas/ShopDetailCardPopup/Root/BuyButton/Button/Text/00010666");
			}
			// The withdrawal description is hidden by default. It is shown only for Toy or
			// None-priced items when ShopHelper.IsKorea is true.
			selector.Set("HiddenWithdrawalDesc");
			if(!string.IsNullOrEmpty(shopItemData.ToyProductId) || shopItemData.ShopPriceType == "None")
			{
				moneyIcon.SetActive(false);
				moneyIcon2.SetActive(false);
				moneyIconBG.SetActive(false);
				// On a Korean-language device running a non-Korean game language, the won sign in
				// the price text is replaced by KRW.
				if(Application.systemLanguage == SystemLanguage.Korean && ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage != Language.Korean)
				{
					FontManager.CheckDefaultFont(priceText).text = priceText.text.Replace("₩","KRW");
				}
				selector.Set(!ShopHelper.IsKorea() ? "HiddenWithdrawalDesc" : "ShowWithdrawalDesc");
			}
		}

		/// <summary>
		/// 확인 버튼 활성화 또는 비활성화
		/// </summary>
		/// <param name="availableCondition"> 사용 가능 여부 </param>
		private void UpdateButtonState(bool availableCondition)
		{
			// Enabled means an interactable buy button with a white price; disabled means a
			// non-interactable button with a red price.
			if (availableCondition)
			{
				this.buyButton.interactable = true;
				this.priceText.color = Color.white;
			}
			else
			{
				this.buyButton.interactable = false;
				this.priceText.color = Color.red;
			}
		}

		/// <summary>
		/// Shows the payment-services group only when ShopHelper.IsJapan is true. Each of its two
		/// buttons appears only when its matching item check returns true. Listeners are cleared
		/// every time, so handlers do not stack across SetData calls.
		/// </summary>
		private void UpdateJapanButton(ShopItemData shopItemData)
		{
			//일본일 경우
			if(ShopHelper.IsJapan())
			{
				payermentServiceAct.SetActive(true);

				if(shopItemData.FundSettlementLaw())
				{
					fundSettlementLawButton.SetActive(true);
					fundSettlementLawButton.onClick.RemoveAllListeners();
					fundSettlementLawButton.onClick.AddListener( ()=>
					{
						Debug.LogWarning("fundSettlementLawButton");
						var showWebpage = new Melvezo.ToyModule.ShowWebPage();
						showWebpage.pageTitle = "資金決済法に基づく情報提供";
						showWebpage.pageUrl = "https://m.publisher.example/terms/402";
						showWebpage.Dispatch();
					});
				}
				else
				{
					fundSettlementLawButton.SetActive(false);
					fundSettlementLawButton.onClick.RemoveAllListeners();
				}

				// webLink stays empty on platforms other than Android and iOS. The click closure
				// captures the value chosen here.
				string webLink = string.Empty;
				if(UnityPlatform.IsForAndroid)
					webLink = "https://m.publisher.example/terms/403";
				else if(UnityPlatform.IsForIOS)
					webLink = "https://m.publisher.example/terms/404";

				if(shopItemData.SpecifiedCommercialLaw())
				{
					specifiedCommericalLawButton.SetActive(true);
					specifiedCommericalLawButton.onClick.RemoveAllListeners();
					specifiedCommericalLawButton.onClick.AddListener( ()=>
					{
						Debug.LogWarning("specifiedCommericalLawButton");
						var showWebpage = new Melvezo.ToyModule.ShowWebPage();
						showWebpage.pageTitle = "特定商取引に基づく表記";
						showWebpage.pageUrl = webLink;
						showWebpage.Dispatch();
					});
				}
				else
				{
					specifiedCommericalLawButton.SetActive(false);
					specifiedCommericalLawButton.onClick.RemoveAllListeners();
				}
			}
			else
			{
				payermentServiceAct.SetActive(false);
				fundSettlementLawButton.onClick.RemoveAllListeners();
				fundSettlementLawButton.SetActive(false);
				specifiedCommericalLawButton.onClick.RemoveAllListeners();
				specifiedCommericalLawButton.SetActive(false);
			}
		}

		/// <summary>
		/// Shows and enables the refresh button only for available items whose refresh count is
		/// still below RefreshMaxCount. Otherwise the button is hidden and non-interactable.
		/// </summary>
		private void UpdateReloadButton(string shopName, bool available)
		{
			if (available)
			{
				var shopData = ShopDataRepository.Find(shopName);
				var server = Melvezo.GameSystem.FindModule<SELRINOR.Network.ServerDataModule>();
				var shopModuleData = server.User.Shop.ReadByKey(shopName);
				var timeZoneOffset = server.User.Account.TryRead().timezoneOffset;
				// nextDay is the shop's start date, converted with the account's timezone offset,
				// plus one day, expressed in UTC. The click handler measures the remaining time
				// against it.
				DateTime? nextDay = (shopModuleData.startDate.ToTimestamp(timeZoneOffset) + TimeSpan.FromDays(1)).ToDateTime(DrasaBex.Timezone.UTC);

				// RefreshPrice is a slash-separated price list indexed by refresh count and
				// clamped to the last allowed slot. With "0/0/5" and a maximum of 3, refreshCount
				// 2 gives index 2 and price 5; refreshCount 5 also gives index 2.
				var refreshPrice = shopData.RefreshPrice.Split('/').Select(int.Parse).ToList()[Math.Min(shopModuleData.refreshCount, shopData.RefreshMaxCount - 1)];

				//갱신 버튼 초기 활성화 상태 
				//활성화 값 조건: 갱신 최대 카운트 조건 비교

				if(nextDay != null && shopModuleData.refreshCount <= shopData.RefreshMaxCount -1 )
				{
					reloadButton.SetActive(true);
					reloadButton.interactable = true;
					reloadButton.onClick.RemoveAllListeners();
					reloadButton.onClick.AddListener(() =>
					{
						// The refresh query must succeed before anything else happens. After that,
						// the button is locked, and here only the cancel action re-enables it.
						var refreshQuery = new ShopSceneModule.RefreshQuery(shopName);
						
						//응답 확인 이후 진행
						if(refreshQuery.Query() == false)
							return;

						reloadButton.interactable = false;

						var timeSpan = (nextDay.Value - DateTime.UtcNow);

						var refreshMsg = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/Refresh");

						//가격이 0일경우 무료 갱신 텍스트를 출력한다.
						if(refreshPrice == 0)
							refreshMsg = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/Refresh/Free");


						var openDialogueMessage = new ModalModule.OpenDialogueMessage();
						// The format arguments are the remaining hours, the remaining minutes and
						// the price, and the free text is used when the price is zero. For
						// example, 3 h 20 min left at price 5 gives 3, 20, 5.
						openDialogueMessage.Description = string.Format(refreshMsg, timeSpan.Hours, timeSpan.Minutes, refreshPrice);
						openDialogueMessage.ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Yes");
						openDialogueMessage.CancelText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/No");
						openDialogueMessage.OnConfirmAction = () =>
						{
							var message = new ShopMessage.SpecialCardDealReset();
							message.ShopName = shopName;
							message.Dispatch();
						};
						openDialogueMessage.OnCancelAction = () =>
						{
							reloadButton.interactable = true;
						};
						openDialogueMessage.Dispatch();
						
						SoundModule.PlayUISound(UISound.Click, reloadButton);
					});

					//갱신 비용 버튼 Text
					var maxRefreshValue = ClientMV.Data.DB.ShopDataRepository.Data[shopName].RefreshPrice.Split('/').Count(price => price.Equals("0"));

					var remainCount = maxRefreshValue - shopModuleData.refreshCount;

					//비용 5젬
					//5회 남은 무료 갱신횟수
					if (remainCount <= 0)
					{
						var message = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/ShopScene/SpecialCardDeal/Cost");
						FontManager.CheckDefaultFont(reloadButtonText).text = string.Format(message, refreshPrice);
					}
					else
                    {
						var message = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/CardSDealRefresh");
						FontManager.CheckDefaultFont(reloadButtonText).text = string.Format(message, remainCount);
					}

					//젬 부족시 비활성화.
					var fundMoney = new MoneyModule.GetMoneyQuery(shopData.RefreshMoneyType);
					if (fundMoney.Query())
					{
						var fundAvailableCondition = refreshPrice <= fundMoney.Money;
						reloadButton.interactable = fundAvailableCondition;
					}
					else
					{
						Trace.Error("SerRefreshData() - INVALID_MONEY");
						reloadButton.interactable = false;
					}
				}
				else
				{
					reloadButton.interactable = false;
					reloadButton.SetActive(false);
				}
			}
			else
			{
				reloadButton.interactable = false;
				reloadButton.SetActive(false);
			}
		}
	}
}
