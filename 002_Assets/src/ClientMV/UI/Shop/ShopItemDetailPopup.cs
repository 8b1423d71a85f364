using ShopItemData = ClientMV.Data.ShopItemData;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using WELVIVIK;
using DrasaBex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    using CardType = EvtaRel.Data.CardType;
    using FeatureState = Melvezo.FeatureOption;
    public class ShopItemDetailPopup : BasePopup
    {
        /// <summary>
        /// Root selector for the whole popup; it receives the layout state names (the Type values
        /// as strings), "Show", and the withdrawal-description states set at the end of
        /// UpdatePriceDisplay.
        /// </summary>
        [SceneObject("./")]
        private StatusSelector selector;

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./MoneyGroup/Background")]
        private GameObject moneyIconBG;

        /// <summary>
        /// The three icon selectors take a currency name as their state, either the item's
        /// ShopPriceType or the fallback "Cash".
        /// </summary>
        [SceneObject("./MoneyGroup/CostBG/MoneyIcon")]
        private StateSelector_V3 moneyIconSelector;

        [SceneObject("./MoneyGroup/Value")]
        private Text moneyValueText;

        [SceneObject("./MoneyGroup")]
        private GameObject moneyIcon;

        /// <summary>
        /// Second balance group, shown only when an item priced in one currency grants a different
        /// currency (see UpdatePriceDisplay).
        /// </summary>
        [SceneObject("./MoneyGroup2")]
        private GameObject moneyIcon2;

        [SceneObject("./MoneyGroup2/CostBG/MoneyIcon")]
        private StateSelector_V3 moneyIcon2Selector;

        [SceneObject("./MoneyGroup2/Value")]
        private Text moneyValue2Text;

        [SceneObject("./CloseButton")]
        private Button closeButton;
        [SceneObject("./CARD_Detail")]
        private CardViewLayout card;

        [SceneObject("./CardCountText")]
        private Text countText;

        [SceneObject("./CommentText")]
        private Text commentText;

        [SceneObject("./BuyButton")]
        private Button buyButton;

        [SceneObject("./InfoButton")]
        private Button infoButton;

        /// <summary>
        /// progressBar and upgradeSelector are two components on the same UpgradeGauge node: one
        /// draws the fill, the other switches its visual states.
        /// </summary>
        [SceneObject("./UpgradeGauge")]
        private MVProgressBar progressBar;

        [SceneObject("./UpgradeGauge")]
        private StatusSelector upgradeSelector;

        [SceneObject("./UpgradeGauge/Text")]
        private Text upgradeCountText;

        [SceneObject("./PriceText")]
        private Text priceText;

        [SceneObject("./PriceText/MoneyIcon")]
        private StateSelector_V3 priceIconSelector;

        [SceneObject("./BoxImage")]
        private Image boxImage;

        [SceneObject("./BoxNameText")]
        private Text boxNameText;

        [SceneObject("./TitleText")]
        private Text deckNameText;

        [SceneObject("./DeckCardList")]
        private Transform cardListRoot;

        [SceneObject("./FlowText")]
        private FlowText flowText;

        [SceneObject("./Root/BackGroup")]
        private StatusSelector backGroupStatusSelector;

        [SceneObject("./BoxGroup/BoxNumberText")]
        private Text productCountText;

        [SceneObject("./BoxGroup/BoxBonusNumberText")]
        private Text bonusProductCountText;

        [SceneObject("./CardLayout/Text_FreePurchaseCount")]
        private Text freePurchaseText;

        [SceneObject("./CardLayout/Deck/SubText")]
        private Text subText;

        [SceneObject("./SpecialOffersGroup/BoxNameText")]
        private Text spOffersNameText;

        [SceneObject("./SpecialOffersGroup/SubText")]
        private Text spOffersSubText;

        [SceneObject("./SpecialOffersGroup/ProductGroup")]
        private Transform spOffersProductGroup;

        /// <summary>
        /// Group for the two legal-information buttons; UpdateJapanButton shows it only when
        /// ShopHelper.IsJapan() is true.
        /// </summary>
        [SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct")]
        private GameObject payermentServiceAct;

        [SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct/Button_FundSettlementLaw")]
        private Button fundSettlementLawButton;

        [SceneObject("./CardLayout/ButtonGroup_PaymentServicesAct/Button_SpecifiedCommercialLaw")]
        private Button specifiedCommericalLawButton;

        /// <summary>
        /// Its visibility is driven by the root selector states "ShowWithdrawalDescOn" and
        /// "HiddenWithdrawalDesc", not by SetActive.
        /// </summary>
        [SceneObject("./Text_WithdrawalDesc")]
        private Button withDrawalDescButton;

        /// <summary>
        /// Balance of the item's price currency, read by UpdataMoney. When UpdataMoney returns
        /// early or its query fails, the value from the previous item stays in place and is used by
        /// the affordability checks.
        /// </summary>
        private int money;
        /// <summary>
        /// The item currently on display. Each buy-button closure reads it at click time, not at
        /// the moment the closure was created.
        /// </summary>
        private ShopItemData shopItemData;
        /// <summary>
        /// Card views cached once in Awake, in hierarchy order. The deck handler fills them in that
        /// order and OnHandle searches them by card name.
        /// </summary>
        private List<CardViewImage> deckCardList;

        /// <summary>
        /// Layout kind of the last handler that ran; GetOpenSequence switches on it to pick the
        /// open animation.
        /// </summary>
        [Sirenix.OdinInspector.ShowInInspector]
        private Type type = Type.Card;
        /// <summary>
        /// When non-null, Update rewrites freePurchaseText every frame until this moment has
        /// passed.
        /// </summary>
        private Timestamp? freeTimeNext;
        /// <summary>
        /// Localization key whose translation is used as a format string, with {0} replaced by the
        /// remaining time.
        /// </summary>
        private readonly string FreePurchaseTime = "Text/Shop/Free";

        [Sirenix.OdinInspector.ShowInInspector]
        private string popupType;

        /// <summary>
        /// Each value name doubles as a selector state through ToString(); Etc is shared by the
        /// money and subscription handlers.
        /// </summary>
        public enum Type
        {
            Card,
            Deck,
            SpecialOffers,
            Etc
        }
        public class CardPackEndCall : MessageBase { }

        /// <summary>
        /// Wires the listeners that never change, caches the child views, and then hides the popup
        /// until a handler opens it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Tapping the background and tapping the close button do the same thing: close the
            // popup and play the cancel sound.
            bgTrigger.AddListener(() =>
            {
                Close();

                SoundModule.PlayUISound(UISound.Cancel, null);
            });

            closeButton.onClick.AddListener(() =>
            {
                Close();

                SoundModule.PlayUISound(UISound.Cancel, null);
            });

            // Opens a fixed external terms page in a web view. The button can only be reached
            // while the withdrawal description is shown.
            withDrawalDescButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm);
                NPAccount.Instance.ShowWeb(string.Empty, "http://m.publisher.example/terms/60");
            });

            // The parameterless GetComponentsInChildren skips inactive objects, so deck slots that
            // are inactive when Awake runs are never cached.
            deckCardList = new List<CardViewImage>(cardListRoot.GetComponentsInChildren<CardViewImage>());

            // Each special-offer slot's card view opens the full card detail popup with the
            // upgrade view set up, using whichever card that slot shows at click time.
            foreach (CardView cardView in spOffersProductGroup.GetComponentsInChildren<CardView>())
            {
                ShowDetailCardPointerHandler handler = cardView.GetComponent<ShowDetailCardPointerHandler>();
                handler.OnClick = (_cardView) =>
                {
                    new ModalModule.OpenDetailCardPopup
                    {
                        CardInfo = _cardView.GetCardInfo(),
                        SetupUpgrade = true,
                    }.Dispatch();
                };
            }

            // Deactivated right after wiring so the popup starts hidden; every handler calls
            // Open() before filling its content.
            gameObject.SetActive(false);
            // Two separate close callbacks: one restores the menu music playlist, the other closes
            // the gyroscope card effect that the card handler opens.
            OnClose += () =>
            {
                SoundModule.ReturnToMenuPlaylist(true);
            };

            OnClose += () =>
            {
                new GyroscopeDetailCard.Close().Dispatch();
            };
        }

        /// <summary>
        /// Countdown for the free-purchase label. Once the stored time has passed, the label simply
        /// stops updating and keeps its last text.
        /// </summary>
        private void Update()
        {
            if (freeTimeNext.HasValue)
            {
                var nextTime = freeTimeNext.Value;
                var now = Timestamp.FromDateTime(System.DateTime.UtcNow, Timezone.UTC);

                if (nextTime >= now)
                {
                    var timeSpanValue = nextTime - now;
                    // The hours field is included only when it is non-zero. For example, 1 h 5 m 9
                    // s gives "01:05:09", while 4 m 7 s gives "04:07".
                    var retTime = timeSpanValue.Hours > 0
                        ? $"{timeSpanValue.Hours:d2}:{timeSpanValue.Minutes:d2}:{timeSpanValue.Seconds:d2}"
                        : $"{timeSpanValue.Minutes:d2}:{timeSpanValue.Seconds:d2}";

                    var textValue = LocalizationDataRepository.TranslateText(FreePurchaseTime);
                    freePurchaseText.CheckDefaultFont().text = string.Format(textValue, retTime);
                }
            }
        }

        /// <summary>
        /// Keeps only the ShopItemData; the handlers read the other parts of the message data, such
        /// as TimeBonus, straight from the message.
        /// </summary>
        private void InitializeValue(ShopItemUIData data)
        {
            shopItemData = data.ShopItemData;
        }

        /// <summary>
        /// Reads the balance of the currency the item is priced in and updates the balance label,
        /// the affordability state and both price icons.
        /// </summary>
        private void UpdataMoney()
        {
            // Items sold through a ToyProductId, and items whose price type is "None", have no
            // in-game balance to read, so money and the icons are left untouched.
            if (!shopItemData.ToyProductId.IsNullOrEmpty())
                return;

            if (shopItemData.ShopPriceType == "None")
                return;

            var cost = shopItemData.ShopPriceType;
            var moneyQuery = new MoneyModule.GetMoneyQuery(cost);
            // On a failed query nothing on screen changes. For example, a price of 300 Gem against
            // a balance of 250 disables the buy button and turns the price red; the handlers later
            // recompute this state.
            if (moneyQuery.Query())
            {
                money = moneyQuery.Money;
                moneyValueText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(money);
                if (shopItemData != null)
                    UpdateButtonState(money >= shopItemData.ShopPrice);

                moneyIconSelector.Set(cost);
                priceIconSelector.Set(cost);
            }
        }

        /// <summary>
        /// Sets the price label, the currency icons, the buy-button caption and the
        /// withdrawal-description state. It runs last in every handler, so its selector and icon
        /// settings win over earlier ones.
        /// </summary>
        private void UpdatePriceDisplay(ShopItemData shopItemData, bool isFree)
        {
            freePurchaseText.SetActive(false);

            // && binds tighter than ||, so the price is hidden when the item is free, or when it
            // has no local price and ShopPrice is 0.
            if (isFree || shopItemData.ToyLocalPrice.IsNullOrEmpty() && shopItemData.ShopPrice == 0)
                priceText.SetActive(false);
            else
                priceText.SetActive(true);

            // A store-formatted local price string takes precedence over the numeric in-game
            // price.
            if (!shopItemData.ToyLocalPrice.IsNullOrEmpty())
            {
                priceText.CheckDefaultFont().text = shopItemData.ToyLocalPrice;
            }
            else
            {
                priceText.CheckDefaultFont().text = shopItemData.ShopPrice.ToString();
            }


            // Resets the money groups to their default state: the first group with its background
            // on, the second group off.
            moneyIcon.SetActive(true);
            moneyIcon2.SetActive(false);
            moneyIconBG.SetActive(true);

            // Recognised in-game currencies use their own name as the icon state. Every other
            // value, including "KRW" and "USD", falls to the "Cash" icon.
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
                    moneyIconSelector.Set(shopItemData.ShopPriceType);
                    priceIconSelector.Set(shopItemData.ShopPriceType);
                    break;
                case "KRW":
                case "USD":
                default:
                    moneyIconSelector.Set("Cash");
                    priceIconSelector.Set("Cash");
                    break;
            }

            var product = shopItemData.GetFirst();

            // When the first product is a currency other than the one it is paid with (for example
            // Gold bought with Gem), the Gem balance stays in the first group, the Gold balance
            // appears in the second, and the shared background is hidden.
            if (product.Type == ProductType.Money)
            {
                if (shopItemData.ShopPriceType != product.Name)
                {
                    var moneyQuery = new MoneyModule.GetMoneyQuery(product.Name);
                    if (moneyQuery.Query())
                    {
                        moneyIcon2.SetActive(true);
                        moneyIcon2Selector.Set(product.Name);
                        moneyValue2Text.CheckDefaultFont().text = moneyQuery.Money.ToString();

                        moneyIconBG.SetActive(false);
                    }
                }
            }

            // Uses the same free test as the price label: free items get the "receive" caption,
            // and everything else gets the buy caption.
            if (isFree || shopItemData.ShopPrice == 0 && shopItemData.ToyLocalPrice.IsNullOrEmpty())
            {
                var text = buyButton.gameObject.FindChildByName<Text>( "Text");
                text.SetTextTranslator("Text/Tutorial/Popup/RECEIVE");
            }
            else
            {
                var text = buyButton.gameObject.FindChildByName<Text>("Text");
                text.SetTextTranslator("Text/ShopScene/Root/PopupCanvas/ShopDetailCardPopup/Root/BuyButton/Button/Text/00010666");
            }

            // Items with a ToyProductId or a "None" price show no balances at all. The early
            // return skips the final "HiddenWithdrawalDesc" call.
            if (!shopItemData.ToyProductId.IsNullOrEmpty() || shopItemData.ShopPriceType == "None")
            {
                moneyIcon.SetActive(false);
                moneyIcon2.SetActive(false);
                moneyIconBG.SetActive(false);

                // Edits the price text set above: when the device language is Korean but the UI
                // language is not, the won sign is replaced with "KRW".
                if (Application.systemLanguage == SystemLanguage.Korean
                    && LocalizationDataRepository.TargetLanguage != Language.Korean)
                {
                    priceText.CheckDefaultFont().text = priceText.text.Replace("₩", "KRW");
                }

                // 토이 상품일때 철회 설명 텍스트 버튼 on 예외처리
                selector.Set(ShopHelper.IsKorea()
                    && !isFree
                    ? "ShowWithdrawalDescOn"
                    : "HiddenWithdrawalDesc");
                return;
            }

            // Every item with an in-game price ends with the withdrawal description hidden.
            selector.Set("HiddenWithdrawalDesc");
        }

        /// <summary>
        /// Button interactability and price colour always change together: white means the item can
        /// be bought, red means it cannot.
        /// </summary>
        private void UpdateButtonState(bool availableCondition)
        {
            if (availableCondition)
            {
                buyButton.interactable = true;
                priceText.color = Color.white;
            }
            else
            {
                buyButton.interactable = false;
                priceText.color = Color.red;
            }
        }

        /// <summary>
        /// Shows the legal-information buttons only for Japan, each according to the item's own
        /// flag. Listeners are removed before they are added, so reopening the popup does not stack
        /// click handlers.
        /// </summary>
        private void UpdateJapanButton(ShopItemData shopItemData)
        {
            var isJapan = ShopHelper.IsJapan();

            if (isJapan)
            {
                payermentServiceAct.SetActive(true);

                if (shopItemData.FundSettlementLaw())
                {
                    fundSettlementLawButton.SetActive(true);
                    fundSettlementLawButton.onClick.RemoveAllListeners();
                    // Opens a fixed legal-information page through the Toy module's web view.
                    fundSettlementLawButton.onClick.AddListener(() =>
                    {
                        Debug.LogWarning($"fundSettlementLawButton");
                        new ToyModule.ShowWebPage
                        {
                            pageTitle = "資金決済法に基づく情報提供",
                            pageUrl = "https://m.publisher.example/terms/402"
                        }.Dispatch();
                    });
                }
                else
                {
                    fundSettlementLawButton.SetActive(false);
                    fundSettlementLawButton.onClick.RemoveAllListeners();
                }

                if (shopItemData.SpecifiedCommercialLaw())
                {
                    specifiedCommericalLawButton.SetActive(true);
                    specifiedCommericalLawButton.onClick.RemoveAllListeners();
                    specifiedCommericalLawButton.onClick.AddListener(() =>
                    {
                        // The page address depends on the build platform. On anything other than
                        // Android or iOS it stays an empty string.
                        var pageUrl = string.Empty;
                        if (UnityPlatform.IsForAndroid)
                            pageUrl = "https://m.publisher.example/terms/403";
                        else if (UnityPlatform.IsForIOS)
                            pageUrl = "https://m.publisher.example/terms/404";

                        Debug.LogWarning($"specifiedCommericalLawButton");
                        new ToyModule.ShowWebPage
                        {
                            pageTitle = "特定商取引に基づく表記",
                            pageUrl = pageUrl
                        }.Dispatch();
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
                // Outside Japan, the whole group and both buttons are hidden and their listeners
                // cleared.
                payermentServiceAct.SetActive(false);
                fundSettlementLawButton.onClick.RemoveAllListeners();
                fundSettlementLawButton.SetActive(false);
                specifiedCommericalLawButton.onClick.RemoveAllListeners();
                specifiedCommericalLawButton.SetActive(false);
            }
        }

        [Melvezo.Handler]
        private void Handler(ShopMessage.ShowShopDetailCardPopup msg)
        {
            type = Type.Card;
            popupType = nameof(ShopMessage.ShowShopDetailCardPopup);
            selector.Set(type.ToString());
            selector.Set("Show");

            Open();
            closeButton.interactable = true;

            buyButton.onClick.RemoveAllListeners();
            // After dispatching the purchase, the listener removes itself and locks the close
            // button, so a second tap cannot send another purchase before the popup hides.
            buyButton.onClick.AddListener(() =>
            {
                new ShopMessage.BuyShopItem(msg.Data).Dispatch();

                buyButton.onClick.RemoveAllListeners();
                closeButton.interactable = false;

                gameObject.SetActive(false);
            });

            InitializeValue(msg.Data);
            UpdataMoney();

            // Each parcel row is indexed as [kind, card name, count]; only the first row whose
            // kind is "card" is used.
            var parcelInput = msg.Data.ShopItem.parcelInput.Data.FirstOrDefault(x => x[0] == "card");
            // This return comes after Open and UpdataMoney, so the popup stays open with the
            // card-specific fields still holding their previous values.
            if (parcelInput == null)
            {
                Debug.LogError($"<UI> 카드가 없는 상품을 ShopItem_card에 넣었습니다. Name: {msg.Data.ShopItemData.Name}");
                return;
            }

            var cardName = parcelInput[1];

            var cardValue = parcelInput[2];
            var cardData = CardDataRepository.GetCardData(cardName);

            // Defaults for a card the player does not own: level 1, no extra copies, and the
            // requirement for level 1.
            var level = 1;
            var extra = 0;
            var upgradeMaxCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

            var cardModule = GameSystem.FindModule<CardModule>();

            if (cardModule != null)
            {
                CardRow row = cardModule.GetCard(cardName);

                if (row != null)
                {
                    level = row.level;
                    extra = row.extra;
                    upgradeMaxCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

                    // An owned card at level 1 has one added to both the copy count and the
                    // requirement. For example, a row with extra 2 and a requirement of 4 is shown
                    // as 3/5.
                    if (level == 1)
                    {
                        extra++;
                        upgradeMaxCount++;
                    }
                }
            }

            // This branch only covers the defaults left in place when there is no CardModule or no
            // row for the card. It shows the "not holding" text with an empty gauge.
            if (level == 1 && extra == 0)
            {
                upgradeSelector.Set("UnUpgradeable");
                upgradeSelector.Set("HideGaugeText");

                upgradeCountText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText("Text/NotHolding");
                progressBar.Value = 0;
            }
            else if (upgradeMaxCount > 1)
            {
                var canUpgrade = extra >= upgradeMaxCount;
                upgradeSelector.Set(canUpgrade == false ? "UnUpgradeable" : "Upgradeable");
                upgradeSelector.Set("ShowGaugeText");

                upgradeCountText.CheckDefaultFont().text = $"{extra}/{upgradeMaxCount}";
                progressBar.Value = (float)extra / upgradeMaxCount;
            }
            else
            {
                // With a requirement of 1 or less, the gauge text is a plain signed count such as
                // "+2" (no sign at 0), and the bar value is set to the raw count.
                upgradeSelector.Set("UnUpgradeable");
                upgradeSelector.Set("ShowGaugeText");

                upgradeCountText.CheckDefaultFont().text = $"{(extra > 0 ? "+" : string.Empty)}{extra}";
                progressBar.Value = extra;
            }

            // The card face uses the owned level; the count text shows the bundle size from the
            // parcel, not the player's copies.
            card.Set(cardData, level, 0);
            countText.CheckDefaultFont().text = cardValue.ToString();

            if (!shopItemData.DescriptionKey.IsNullOrEmpty())
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            var timeBonus = msg.Data.TimeBonus;
            // A time bonus counts as affordable whatever the balance. Unlike the other handlers,
            // this one does not force the button on for ToyProductId items.
            bool isEnough = timeBonus ? true : money >= shopItemData.ShopPrice;
            UpdateButtonState(isEnough);

            UpdateJapanButton(shopItemData);
            // Called after UpdateJapanButton, so its withdrawal-description state is the last one
            // applied to the root selector.
            UpdatePriceDisplay(shopItemData, timeBonus);

            // Stopped every time; event cards get no summary, so the flow text stays stopped for
            // them.
            flowText.Stop();
            if (cardData.cardType != CardType.EventCard)
            {
                flowText.Init(LocalizationDataRepository.TranslateText(cardData.summaryKey));
                flowText.Play();
            }

            backGroupStatusSelector.Set("Card");

            // Pairs with the close callback added in Awake, which dispatches the matching
            // GyroscopeDetailCard.Close.
            new GyroscopeDetailCard.Open(card.gameObject).Dispatch();
        }

        [Melvezo.Handler]
        private void Handler(ShopMessage.ShowShopDeckDetailPopup msg)
        {
            type = Type.Deck;
            popupType = nameof(ShopMessage.ShowShopDeckDetailPopup);
            selector.Set(type.ToString());
            selector.Set("Show");

            Open();
            InitializeValue(msg.Data);
            UpdataMoney();

            var sampleDeckData = InitialDeckDataRepository.Get(msg.DeckName);

            deckNameText.SetTextTranslator(sampleDeckData.DisplayNameKey);

            var cardDataList = sampleDeckData.Cards.Select(x => CardDataRepository.GetCardData(x)).ToList();

            var cardDataCount = 0;
            var cardViewCount = cardDataList.Count;

            // Slots beyond the deck's card count are hidden, and cards beyond the slot count are
            // not shown. For example, 15 cards in 20 slots leaves the last 5 slots hidden.
            foreach (var cardView in deckCardList)
            {
                if (cardDataCount < cardViewCount)
                {
                    cardView.SetActive(true);
                    cardView.Set(cardDataList[cardDataCount], 1, 0);
                }
                else
                {
                    cardView.SetActive(false);
                }

                cardDataCount++;
            }

            closeButton.interactable = true;
            buyButton.onClick.RemoveAllListeners();
            // Items with a ToyProductId go to the store. A non-null local price (an empty string
            // also counts) triggers the billing policy check; otherwise a test purchase is sent
            // only while the "TestingModule" feature is enabled, and if it is not, nothing is
            // dispatched but the popup still hides.
            buyButton.onClick.AddListener(() =>
            {
                if (!shopItemData.ToyProductId.IsNullOrEmpty())
                {
                    if (shopItemData.ToyLocalPrice != null)
                    {
                        new ToyModule.CheckBillingPolicy()
                        {
                            productId = shopItemData.ToyProductId,
                            itemLocalName = shopItemData.Name,
                            itemLocalPrice = shopItemData.ToyLocalPrice,
                        }.Dispatch();
                    }
                    else if (FeatureMatrix.Get("TestingModule") == FeatureState.Enabled)
                    {
                        new TestingModule.InAppPurchase()
                        {
                            productId = shopItemData.ToyProductId,
                        }.Dispatch();
                    }
                }
                else
                {
                    new ShopMessage.BuyShopItem(msg.Data).Dispatch();
                }

                closeButton.interactable = false;
                buyButton.onClick.RemoveAllListeners();
                gameObject.SetActive(false);
            });

            if (!shopItemData.DescriptionKey.IsNullOrEmpty())
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            var timeBonus = msg.Data.TimeBonus;
            // ToyProductId items are always buyable, because UpdataMoney read no balance for them.
            if (!shopItemData.ToyProductId.IsNullOrEmpty())
            {
                UpdateButtonState(true);
            }
            else
            {
                bool isEnough = timeBonus ? true : money >= shopItemData.ShopPrice;
                UpdateButtonState(isEnough);
            }

            UpdateJapanButton(shopItemData);

            infoButton.SetActive(false);

            UpdatePriceDisplay(shopItemData, timeBonus);

            // There is no else branch, so with an empty key subText keeps whatever active state it
            // already had.
            if (!msg.Data.ShopItemData.SubTextKey.IsNullOrEmpty())
            {
                subText.SetActive(true);
                subText.SetTextTranslator(msg.Data.ShopItemData.SubTextKey);
            }

            backGroupStatusSelector.Set("Card");
        }

        [Melvezo.Handler]
        private void Handler(ShopMessage.ShowShopMoneyDetailPopup msg)
        {
            type = Type.Etc;
            popupType = nameof(ShopMessage.ShowShopMoneyDetailPopup);
            selector.Set(type.ToString());
            selector.Set("Show");

            Open();
            InitializeValue(msg.Data);
            UpdataMoney();

            var product = shopItemData.GetFirst();
            // A bonus product is recognised only when the item has exactly two products, and it is
            // always the second one.
            var bonusProduct = shopItemData.ProductDatas.Count == 2 ? shopItemData.ProductDatas[1] : null;

            boxNameText.SetTextTranslator(shopItemData.DisplayNameKey);
            boxImage.sprite = BundleResources.Load<Sprite>(product.Image);

            closeButton.interactable = true;
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                if (!shopItemData.ToyProductId.IsNullOrEmpty())
                {
                    if (shopItemData.ToyLocalPrice != null)
                    {
                        new ToyModule.CheckBillingPolicy()
                        {
                            productId = shopItemData.ToyProductId,
                            itemLocalName = shopItemData.Name,
                            itemLocalPrice = shopItemData.ToyLocalPrice,
                        }.Dispatch();
                    }
                    else if (FeatureMatrix.Get("TestingModule") == FeatureState.Enabled)
                    {
                        new TestingModule.InAppPurchase()
                        {
                            productId = shopItemData.ToyProductId,
                        }.Dispatch();
                    }
                }
                else
                {
                    new ShopMessage.BuyShopItem(msg.Data).Dispatch();
                }

                closeButton.interactable = false;
                buyButton.onClick.RemoveAllListeners();
                gameObject.SetActive(false);
            });

            // Outside Japan, the bonus is merged into one number (100 plus a bonus of 20 shows
            // "120"). In Japan, the base amount shows "100" and the bonus gets its own "+<Bonus>
            // 20" label.
            if (!ShopHelper.IsJapan())
            {
                var productCount = product.Count;

                if (bonusProduct != null)
                {
                    productCount += bonusProduct.Count;
                }
                // A total of zero hides the count label entirely instead of showing "0".
                if (productCount > 0)
                {
                    productCountText.gameObject.SetActive(true);
                    productCountText.CheckDefaultFont().text = productCount.ToString();
                }
                else
                {
                    productCountText.gameObject.SetActive(false);
                }
                bonusProductCountText.gameObject.SetActive(false);
            }
            else
            {
                if (product.Count > 0)
                {
                    productCountText.gameObject.SetActive(true);
                    productCountText.CheckDefaultFont().text = product.Count.ToString();
                }
                else
                {
                    productCountText.gameObject.SetActive(false);
                }
                if (bonusProduct != null && bonusProduct.Count > 0)
                {
                    bonusProductCountText.gameObject.SetActive(true);
                    bonusProductCountText.CheckDefaultFont().text = "+" + LocalizationDataRepository.TranslateText("Text/ShopScene/Bonus") + " " + bonusProduct.Count.ToString();
                }
                else
                {
                    bonusProductCountText.gameObject.SetActive(false);
                }
            }

            if (!shopItemData.DescriptionKey.IsNullOrEmpty())
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            var timeBonus = msg.Data.TimeBonus;
            if (!shopItemData.ToyProductId.IsNullOrEmpty())
            {
                UpdateButtonState(true);
            }
            else
            {
                bool isEnough = timeBonus ? true : money >= shopItemData.ShopPrice;
                UpdateButtonState(isEnough);
            }

            UpdateJapanButton(shopItemData);

            infoButton.SetActive(false);

            UpdatePriceDisplay(shopItemData, timeBonus);

            backGroupStatusSelector.Set("Normal");
        }

        [Melvezo.Handler]
        private void Handler(ShopMessage.ShowSubscriptionDetailPopup msg)
        {
            type = Type.Etc;
            popupType = "ShowShopSubscriptionDetailPopup";
            selector.Set(type.ToString());
            selector.Set("Show");

            Open();
            InitializeValue(msg.Data);
            UpdataMoney();

            var product = shopItemData.GetFirst();

            boxNameText.SetTextTranslator(shopItemData.DisplayNameKey);
            boxImage.sprite = BundleResources.Load<Sprite>(product.Image);

            closeButton.interactable = true;
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                if (!shopItemData.ToyProductId.IsNullOrEmpty())
                {
                    if (shopItemData.ToyLocalPrice != null)
                    {
                        new ToyModule.CheckBillingPolicy()
                        {
                            productId = shopItemData.ToyProductId,
                            itemLocalName = shopItemData.Name,
                            itemLocalPrice = shopItemData.ToyLocalPrice,
                        }.Dispatch();
                    }
                    else if (FeatureMatrix.Get("TestingModule") == FeatureState.Enabled)
                    {
                        new TestingModule.InAppPurchase()
                        {
                            productId = shopItemData.ToyProductId,
                        }.Dispatch();
                    }
                }
                else
                {
                    new ShopMessage.BuyShopItem(msg.Data).Dispatch();
                }

                closeButton.interactable = false;
                buyButton.onClick.RemoveAllListeners();


                gameObject.SetActive(false);
            });


            productCountText.gameObject.SetActive(false);
            bonusProductCountText.gameObject.SetActive(false);


            if (!shopItemData.DescriptionKey.IsNullOrEmpty())
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            var timeBonus = msg.Data.TimeBonus;
            if (!shopItemData.ToyProductId.IsNullOrEmpty())
            {
                UpdateButtonState(true);
            }
            else
            {
                bool isEnough = timeBonus ? true : money >= shopItemData.ShopPrice;
                UpdateButtonState(isEnough);
            }

            UpdateJapanButton(shopItemData);

            infoButton.SetActive(false);

            UpdatePriceDisplay(shopItemData, timeBonus);

            backGroupStatusSelector.Set("Normal");
        }

        [Melvezo.Handler]
        private void Handler(ShopMessage.ShowSpecialOffersDetailPopup msg)
        {
            type = Type.SpecialOffers;
            popupType = "ShowShopSpecialOffersDetailPopup";
            selector.Set(type.ToString());
            selector.Set("Show");

            Open();
            InitializeValue(msg.Data);
            UpdataMoney();

            spOffersNameText.SetTextTranslator(shopItemData.DisplayNameKey);
            spOffersSubText.SetTextTranslator(shopItemData.SubTextKey);

            closeButton.interactable = true;
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                if (!shopItemData.ToyProductId.IsNullOrEmpty())
                {
                    if (shopItemData.ToyLocalPrice != null)
                    {
                        new ToyModule.CheckBillingPolicy()
                        {
                            productId = shopItemData.ToyProductId,
                            itemLocalName = shopItemData.Name,
                            itemLocalPrice = shopItemData.ToyLocalPrice,
                        }.Dispatch();
                    }
                    else if (FeatureMatrix.Get("TestingModule") == FeatureState.Enabled)
                    {
                        new TestingModule.InAppPurchase()
                        {
                            productId = shopItemData.ToyProductId,
                        }.Dispatch();
                    }
                }
                else
                {
                    new ShopMessage.BuyShopItem(msg.Data).Dispatch();
                }

                closeButton.interactable = false;
                buyButton.onClick.RemoveAllListeners();


                gameObject.SetActive(false);
            });

            List<ProductData> products = msg.Data.ShopItemData.ProductDatas;

            // Every slot is hidden first and only re-shown when it has a product, so slots left
            // over from a longer previous offer do not stay visible.
            for (int i = 0; i < spOffersProductGroup.childCount; i++)
            {
                Transform productTransform = spOffersProductGroup.GetChild(i);
                productTransform.SetActive(false);

                if (i >= products.Count)
                    continue;

                // This local type shadows the popup's type field for the rest of the loop body.
                var type = products[i].Type;
                var name = products[i].Name;
                var image = products[i].Image;

                productTransform.SetActive(true);

                productTransform.Find("Text_ProductName").GetComponent<Text>().CheckDefaultFont().text = GetProductNameText(products[i], msg.Data.ShopItemData.DisplayNameKey);
                productTransform.Find("Text_Bundle").GetComponent<Text>().CheckDefaultFont().text = $"x{products[i].Count}";

                var itemImage = productTransform.Find("ItemIcon").GetComponent<Image>();
                var cardView = productTransform.Find("CARD_Compact_RT").GetComponent<CardView>();

                if (type == ProductType.Card)
                {
                    itemImage.SetActive(false);
                    cardView.SetActive(true);

                    var cardData = CardDataRepository.GetCardData(name);
                    // Card products are drawn at the player's current level for that card, taken
                    // from the CardModule query.
                    var getCardLevel = new CardModule.GetCardLevel
                    {
                        CardName = cardData.name
                    };

                    getCardLevel.Query();
                    var level = getCardLevel.Level;
                    cardView.Set(cardData, level, 0);
                }
                else
                {
                    cardView.SetActive(false);
                    itemImage.SetActive(true);

                    itemImage.sprite = BundleResources.Load<Sprite>(image);
                }

                var bonusText = productTransform.FindChildByName("Text_Bonus").GetComponent<Text>();

                // In Japan, Gem and Gold products get a "Bonus" label. The continue skips the hide
                // below, so every other product has the label turned off.
                if (ShopHelper.IsJapan() && type == ProductType.Money)
                {
                    if (name == "Gem" || name == "Gold")
                    {
                        bonusText.SetActive(true);
                        bonusText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText("Text/ShopScene/Bonus");
                        continue;
                    }
                }

                bonusText.SetActive(false);
            }

            if (!shopItemData.DescriptionKey.IsNullOrEmpty())
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            var timeBonus = msg.Data.TimeBonus;
            if (!shopItemData.ToyProductId.IsNullOrEmpty())
            {
                UpdateButtonState(true);
            }
            else
            {
                bool isEnough = timeBonus ? true : money >= shopItemData.ShopPrice;
                UpdateButtonState(isEnough);
            }

            UpdateJapanButton(shopItemData);

            infoButton.SetActive(false);

            UpdatePriceDisplay(shopItemData, timeBonus);

            backGroupStatusSelector.Set("Normal");
        }

        /// <summary>
        /// Subscription products are named with the shop item's translated display key; all other
        /// products use their own display name.
        /// </summary>
        public string GetProductNameText(ProductData product, string shopItemName)
        {
            switch (product.Type)
            {
                case ProductType.Subscription:
                    return LocalizationDataRepository.TranslateText(shopItemName);
            }

            return product.GetDisplayName();
        }

        /// <summary>
        /// The Card layout gets an empty sequence with a 0.2 s delay that blocks input while it
        /// runs. Deck and Etc return an empty sequence with no blocking, and SpecialOffers falls to
        /// the base open animation.
        /// </summary>
        public override Tween GetOpenSequence()
        {
            var sequence = DOTween.Sequence();

            switch (type)
            {
                case Type.Card:
                    sequence.OnStart(() =>
                    {
                        new ModalModule.EnableInputBlock().Dispatch();
                    });
                    sequence.OnComplete(() =>
                    {
                        new ModalModule.DisableInputBlock().Dispatch();
                    });
                    sequence.SetDelay(0.2f);

                    break;
                case Type.Deck:
                case Type.Etc:
                    break;
                default:
                    return base.GetOpenSequence();
            }

            return sequence;
        }

        /// <summary>
        /// Blocks input for the whole close. At 0.2 s it hides the info button, clears its
        /// listeners and deactivates the popup.
        /// </summary>
        public override Tween GetCloseSequence()
        {
            // Unity's overloaded equality treats a destroyed object as null, so a popup that has
            // already been destroyed returns no sequence.
            if (gameObject == null)
                return null;

            var sequence = DOTween.Sequence();
            sequence.OnStart(() =>
            {
                new ModalModule.EnableInputBlock().Dispatch();
            });
            sequence.OnComplete(() =>
            {
                new ModalModule.DisableInputBlock().Dispatch();
            });
            sequence.InsertCallback(0.2f, () =>
            {
                if (infoButton != null)
                {
                    infoButton.SetActive(false);
                    infoButton.onClick.RemoveAllListeners();
                }

                // Checked again inside the callback, because the object may be destroyed during
                // the 0.2 s wait.
                if (gameObject != null)
                    gameObject.SetActive(false);
            });

            return sequence;
        }

        [Melvezo.Handler]
        private bool OnHandle(ShopMessage.GetShopItemCardViewImage query)
        {
            foreach (var deckCard in deckCardList)
            {
                if (deckCard.GetCardInfo().CardName == query.CardName)
                {
                    query.CardViewImage = deckCard;
                    return true;
                }
            }

            return false;
        }
    }
}
