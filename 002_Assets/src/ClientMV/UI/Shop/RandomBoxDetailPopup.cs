/*
 * Shows the detail popup for a shop random box and runs the purchase preview that leads into the
 * card-opening presentation. The ShowShopRandomBoxDetailPopup handler stores the single item and,
 * when one exists, the matching 10-pack item. It then lays out pickup cards, frames and the end
 * time, and calls UpdateMoney, UpdatePrice and UpdateFree, which all read those stored fields. A
 * buy button dispatches BuyShopItem and starts a shaking-box preview with pooled effects. On
 * success, timed callbacks play effects and hand the rewarded cards to ShowRandomBox. Afterwards
 * resetPresentation restores the layout, kills the shake tween, despawns every effect and hides
 * the popup.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Modal;
using EvtaRel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using DrasaBex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.CommonTools;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Scene references are bound by the SceneObject paths relative to the popup root, so renaming
    /// a child in the prefab breaks the matching field.
    /// </summary>
    public class RandomBoxDetailPopup : BasePopup
    {
        [SceneObject("./")]
        StatusSelector selector;
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./CloseButton")]
        Button closeButton;
        [SceneObject("./MoneyGroup")]
        GameObject moneyGroup;
        [SceneObject("./MoneyGroup/Background")]
        GameObject moneyIconBG;
        [SceneObject("./MoneyGroup/CostBG/MoneyIcon")]
        StateSelector_V3 moneyIcon;
        [SceneObject("./MoneyGroup/Value")]
        Text moneyValueText;
        [SceneObject("./WindowFrame_Green")]
        GameObject frameGreen;
        [SceneObject("./WindowFrame_Purple")]
        GameObject framePurple;
        [SceneObject("./CardLayout")]
        GameObject cardLayout;
        [SceneObject("./BoxGroup")]
        RectTransform boxGroup;
        [SceneObject("./BoxNameText")]
        Text randomBoxNameText;
        [SceneObject("./BoxImage")]
        Image randomBoxIcon;
        [SceneObject("./CommentText")]
        Text commentText;
        [SceneObject("./CardLayout/Text_FreePurchaseCount")]
        Text freePurchaseText;

        // 구입버튼
        [SceneObject("./BuyButtonGroup")]
        GameObject buttonGroup;
        [SceneObject("./Buy1Button")]
        Button buyButton;
        [SceneObject("./Buy1PriceText")]
        Text priceText;
        [SceneObject("./Buy1PriceText/MoneyIcon")]
        StateSelector_V3 priceIconSelector;
        [SceneObject("./Buy10Button")]
        Button buy10Button;
        [SceneObject("./Buy10PriceText")]
        Text price10Text;
        [SceneObject("./Buy10PriceText/MoneyIcon")]
        StateSelector_V3 priceIcon10Selector;

        // 확률표 버튼
        [SceneObject("./InfoButton")]
        Button infoButton;

        // listing pickup cards
        [SceneObject("./ProbabilityCardList")]
        GameObject probabilityCardList;
        [SceneObject("./CardList")]
        Transform cardList;
        [SceneObject("./ProbabilityUpText")]
        Text probabilityText;
        [SceneObject("./Text_EndTime")]
        Text endTimeText;

        /// <summary>
        /// Localization key whose format string takes one argument, the remaining time text built
        /// in Update.
        /// </summary>
        readonly string FreePurchaseTime = "Text/Shop/Free";
        /// <summary>
        /// Localization key formatted with the available count and the reward count.
        /// </summary>
        readonly string FreePurchaseCount = "Text/Shop/FreeCount";

        /// <summary>
        /// Balance from the last successful money query, compared against ShopPrice to enable or
        /// disable the buy buttons.
        /// </summary>
        int money;
        /// <summary>
        /// The single-purchase item and its data; the second pair is the 10-pack and stays null
        /// when no 10-pack is offered, which UpdateMoney and UpdatePrice check before touching the
        /// 10-pack controls.
        /// </summary>
        ShopItemUIData shopItemUIData;
        ShopItemData shopItemData;
        ShopItemUIData shopItemUIData2;
        ShopItemData shopItemData2;

        RandomBoxData randomBoxData;

        /// <summary>
        /// When non-null, Update redraws a countdown to this time every frame; UpdateFree resets it
        /// on each popup open.
        /// </summary>
        Timestamp? freeTimeNext;
        /// <summary>
        /// Pool of card slots under cardList, filled in order with the box's pickup cards.
        /// </summary>
        List<CardView> cardViewList;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() => {
                Close();
                SoundModule.PlayUISound(UISound.Cancel);
            });
            closeButton.onClick.AddListener(() => {
                Close();
                SoundModule.PlayUISound(UISound.Cancel);
            });

            // Disabling the close button stops the popup from being closed while a purchase is in
            // flight; the next Handler call turns it back on.
            buyButton.onClick.AddListener(() => {
                closeButton.interactable = false;
                OnClickRandomBoxPopup(shopItemUIData);
                SoundModule.PlayUISound(UISound.Click, buyButton);
            });
            buy10Button.onClick.AddListener(() => {
                closeButton.interactable = false;
                OnClickRandomBoxPopup(shopItemUIData2);
                SoundModule.PlayUISound(UISound.Click, buyButton);
            });

            infoButton.onClick.AddListener(() => {
                // In Japan the probability table opens as a web page, using the item's own address
                // or a fixed fallback; elsewhere an in-game probability popup is shown for the
                // current item and box data.
                if(ShopHelper.IsJapan()) {
                    string url;
                    if(!StringExtMethod.IsNullOrEmpty(shopItemData.JapanProbability)) url = shopItemData.JapanProbability;
                    else url = "https://support.example/terms/405";

                    ToyModule.ShowWebPage showWebPage = new ToyModule.ShowWebPage() {
                        pageTitle = "MARVEL BattleLines",
                        pageUrl = url
                    };
                    showWebPage.Dispatch();
                    Debug.LogWarning("Probability Table Clicked "+showWebPage.pageUrl);
                } else
                {
                    new ShopMessage.ShowShopRandomBoxProbability
                    {
                        Data = shopItemData,
                        RandomBoxData = randomBoxData
                    }.Dispatch();
                }
            });

            // Closing the popup leaves the waiting-loop playlist started in Handler and goes back
            // to the menu music.
            OnClose += () => {
                SoundModule.ReturnToMenuPlaylist(true);
            };

            // GetComponentsInChildren is called without includeInactive, so only CardView slots
            // active at this point end up in the pool.
            cardViewList = new List<CardView>(cardList.GetComponentsInChildren<CardView>());
            // The popup starts hidden; Handler shows it through Open.
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (freeTimeNext != null)
            {
                var presentTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
                var nextTime = freeTimeNext.Value;

                // The countdown is only redrawn while the target time is still ahead, so once it
                // passes the last text stays on screen.
                if (nextTime >= presentTime)
                {
                    TimeSpan resultSpan = nextTime - presentTime;
                    string strRemainTime;
                    // Hours is shown only when non-zero, e.g. a 1h 2m 3s span renders "01:02:03"
                    // while 4m 5s renders "04:05".
                    if (resultSpan.Hours > 0)
                    {
                        strRemainTime = string.Format("{0:d2}:{1:d2}:{2:d2}", resultSpan.Hours, resultSpan.Minutes, resultSpan.Seconds);
                    }
                    else
                    {
                        strRemainTime = string.Format("{0:d2}:{1:d2}", resultSpan.Minutes, resultSpan.Seconds);
                    }
                    string strFreeCount = LocalizationDataRepository.TranslateText(FreePurchaseTime);
                    freePurchaseText.CheckDefaultFont().text = string.Format(strFreeCount, strRemainTime);
                }
            }
        }

        /// <summary>
        /// Entry point for opening the popup; it sets every stored field before the Update methods
        /// run, because they read those fields.
        /// </summary>
        [Handler]
        void Handler(ShopMessage.ShowShopRandomBoxDetailPopup msg)
        {
            selector.Set("Show");
            Open();
            infoButton.SetActive(true);
            closeButton.interactable = true;

            shopItemUIData = msg.Data;
            shopItemData = msg.Data.ShopItemData;

            // Box data is looked up by the name of the item's first entry; the pickup cards and
            // probability copy key come from it.
            randomBoxData = RandomBoxDataRepository.GetRandomBoxData(shopItemData.GetFirst().Name);

            // time bonus 상품 구매 중 2개 이상 구매시 10구매 버튼 숨김
            var isTimebonusBuying = shopItemUIData.TimeBonus && shopItemUIData.ShopItem.availableCount > 0 && shopItemData.Count > 0;

            // 10연차 상품 확인
            var gacha10 = new ShopSceneModule.Gacha10ShopItemQuery(shopItemUIData.ShopItemData.Name);
            // The 10-pack button shows only if a 10-pack item exists for this box and the
            // time-bonus free purchase is not currently available, because the 10-pack fields must
            // be filled before UpdateMoney and UpdatePrice read them.
            if (gacha10.Query() && !isTimebonusBuying)
            {
                shopItemUIData2 = gacha10.ShopItemUIData;
                shopItemData2 = shopItemUIData2.ShopItemData;

                buy10Button.transform.parent.SetActive(true);
            }
            else
            {
                shopItemUIData2 = null;
                shopItemData2 = null;

                buy10Button.transform.parent.SetActive(false);
            }

            // Title Text
            randomBoxNameText.SetTextTranslator(shopItemData.DisplayNameKey);

            // Image
            randomBoxIcon.sprite = BundleResources.Load<Sprite>(shopItemData.GetFirst().Image);

            // Text_ProbabilityCopy
            probabilityText.SetTextTranslator(randomBoxData.PrCopyKey);

            // DescriptionText 
            if (!StringExtMethod.IsNullOrEmpty(shopItemData.DescriptionKey))
            {
                commentText.SetActive(true);
                commentText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(shopItemData.DescriptionKey);
            }
            else
            {
                commentText.SetActive(false);
            }

            // 픽업 카드가 있다면 카드도 표시한다
            List<string> cardNames = randomBoxData.GetPickupCardNameList();
            // A box with pickup cards gets a smaller 340 image, the card list and the purple
            // frame; without them the image is 400 with the green frame.
            if (cardNames.Count > 0)
            {
                // layout 
                boxGroup.sizeDelta = new Vector2(340, 340);
                randomBoxIcon.rectTransform.sizeDelta = new Vector2(340, 340);
                probabilityCardList.SetActive(true);
                frameGreen.SetActive(false);
                framePurple.SetActive(true);
            } 
            else
            {
                // layout 
                boxGroup.sizeDelta = new Vector2(400, 400);
                randomBoxIcon.rectTransform.sizeDelta = new Vector2(400, 400);
                probabilityCardList.SetActive(false);
                frameGreen.SetActive(true);
                framePurple.SetActive(false);
            }

            // Slots are filled front to back; slots past the number of pickup names are hidden,
            // and names past the number of slots are not shown.
            for (int i = 0; i < cardViewList.Count; ++i)
            {
                var cardView = cardViewList[i];
                if (cardNames.Count > i)
                {
                    cardView.SetActive(true);
                    cardView.Set(CardDataRepository.GetCardData(cardNames[i]), 1, 0);
                }
                else
                {
                    cardView.SetActive(false);
                }
            }

            // EndTime
            if (shopItemData.EndDate != DateTime.MaxValue)
            {
                var endTime = shopItemData.EndDate.ToLocalTime();
                endTimeText.SetActive(true);
                // The hour is turned into 12-hour form by hand, e.g. 15:00 local becomes 3 with
                // "PM" and 09:00 becomes 9 with "AM".
                endTimeText.SetTextTranslator("Text/Shop/CardsPackEndTime", 
                    endTime.Year, 
                    endTime.Month,
                    endTime.Day,
                    endTime.Hour <= 12 ? endTime.Hour : endTime.Hour - 12,
                    endTime.Hour < 12 ? "AM" : "PM");
            }
            else
            {
                endTimeText.SetActive(false);
            }
            

            // Order matters: UpdateMoney sets button states, UpdatePrice sets labels and price
            // texts, and UpdateFree may start the countdown that Update draws.
            UpdateMoney();
            UpdatePrice();
            UpdateFree();
            SoundModule.PlayPlaylistSimple(Playlist.RandomBoxWaitingLoop);
        }

        // 내가 가진 돈 갱신
        void UpdateMoney()
        {
            // ToyStore에 의한 구매 또는 비용지출과 상관없는 아이템 
            if (!StringExtMethod.IsNullOrEmpty(shopItemData.ToyProductId) ||
                shopItemData.ShopPriceType == "None")
            {
                // Items sold through the store or with no cost hide the player's balance, and the
                // buy buttons keep whatever interactable state they already had.
                moneyGroup.SetActive(false);
                moneyIconBG.SetActive(false);
                return;
            }

            moneyGroup.SetActive(true);
            moneyIconBG.SetActive(true);
            string shopItemDataType = shopItemData.ShopPriceType;
            var moneyQuery = new MoneyModule.GetMoneyQuery(shopItemDataType);
            // If the money query fails, balance, button states and the balance icon are left as
            // they were.
            if (moneyQuery.Query())
            {
                money = moneyQuery.Money;

                moneyValueText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(money);
                // Cash-priced items are always purchasable here since the balance is not compared
                // against them.
                if (shopItemDataType == "USD" || shopItemDataType == "KRW")
                {
                    UpdateButton(buyButton, priceText, true); 
                    UpdateButton(buy10Button, price10Text, true);
                }
                else
                {
                    // The single buy is enabled for time-bonus items or when the balance covers
                    // the price; e.g. balance 90 against price 100 disables it and turns the price
                    // red.
                    if(shopItemData != null && shopItemData.ShopPrice != null) UpdateButton(buyButton, priceText, shopItemUIData.TimeBonus || (shopItemData.ShopPrice != null && !(money < shopItemData.ShopPrice)));
                    if(shopItemData2 != null && shopItemData2.ShopPrice != null) UpdateButton(buy10Button, price10Text, shopItemData2.ShopPrice != null && !(money < shopItemData2.ShopPrice));
                }

                UpdateMoneyTypeSelector(moneyIcon, shopItemDataType);
            }
        }

        void UpdatePrice()
        {
            UpdateMoneyTypeSelector(priceIconSelector, shopItemData.ShopPriceType);
            // A store-provided local price string wins over the numeric ShopPrice.
            priceText.CheckDefaultFont().text = !StringExtMethod.IsNullOrEmpty(shopItemData.ToyLocalPrice) ? shopItemData.ToyLocalPrice : shopItemData.ShopPrice.ToString();
            if(shopItemData2 != null)
            {
                UpdateMoneyTypeSelector(priceIcon10Selector, shopItemData2 == null ? shopItemData.ShopPriceType : shopItemData2.ShopPriceType);
                var buy10Translator = buy10Button.gameObject.FindChildByName<TextTranslator>("Text");
                // The 10-pack label shows the entry count as bonus form, e.g. a count of 11 gives
                // "10+1".
                var Count = $"{shopItemData2.GetFirst().Count - 1}+{1}";
                buy10Translator.SetStringFormatArgs(Count);
                buy10Translator.ApplyTranslate();
                price10Text.SetActive(true);
                price10Text.CheckDefaultFont().text = !StringExtMethod.IsNullOrEmpty(shopItemData2.ToyLocalPrice) ? shopItemData2.ToyLocalPrice : shopItemData2.ShopPrice.ToString();
            } else
            {
                price10Text.SetActive(false);
            }
            // A non-time-bonus item with price 0 and no store price is a free claim, so the button
            // reads RECEIVE and the price is hidden.
            if (!shopItemUIData.TimeBonus && shopItemData.ShopPrice == 0 && StringExtMethod.IsNullOrEmpty(shopItemData.ToyLocalPrice))
            {
                var translator = buyButton.gameObject.FindChildByName<Text>("Text");
                translator.SetTextTranslator("Text/Tutorial/Popup/RECEIVE");
                priceText.SetActive(false);
            }
            else
            {
                // The single-buy label key differs depending on whether a 10-pack is offered
                // beside it.
                string content = shopItemData2 == null ? "Text/ShopScene/Root/PopupCanvas/ShopDetailCardPopup/Root/BuyButton/Button/Text/00010666" : "Text/Shop/Purchase01";
                buyButton.gameObject.FindChildByName<Text>("Text").SetTextTranslator(content);
                priceText.SetActive(true);
            }
            if (!StringExtMethod.IsNullOrEmpty(shopItemData.ToyProductId) || shopItemData.ShopPriceType == "None")
            {
                // On a Korean device showing another game language, the won sign in store prices
                // is swapped for the text "KRW", e.g. "₩1,100" becomes "KRW1,100".
                if(Application.systemLanguage == UnityEngine.SystemLanguage.Korean && LocalizationDataRepository.TargetLanguage != ClientMV.Localization.Language.Korean)
                {
                    priceText.CheckDefaultFont().text = priceText.text.Replace("₩", "KRW");
                    price10Text.CheckDefaultFont().text = price10Text.text.Replace("₩", "KRW");
                }
            }
        }

        void UpdateFree()
        {
            freeTimeNext = null;
            // Only time-bonus items with a non-zero reward count show the free-purchase line.
            if (shopItemData.SellingType == SellingType.TimeBonus && shopItemData.Count > 0)
            {
                freePurchaseText.gameObject.SetActive(true);
            
                var rewardCount = shopItemData.Count;
                var availableCount = shopItemUIData.ShopItem.availableCount;

                if (availableCount > 0)
                {
                    // With free purchases left, time-bonus data shows the remaining count;
                    // otherwise only the countdown to the next free time is shown, drawn by
                    // Update.
                    if (shopItemUIData.TimeBonus)
                    {
                        freePurchaseText.SetTextTranslator(FreePurchaseCount, availableCount, rewardCount);
                    }
                    else
                    {
                        freeTimeNext = shopItemUIData.ShopItem.nextAvailableTime;
                    }
                }
                else
                {
                    // With none left, the count is shown first and then replaced by the countdown
                    // on the next frame while the next time is still ahead.
                    freePurchaseText.SetTextTranslator(FreePurchaseCount, availableCount, rewardCount);
                    freeTimeNext = shopItemUIData.ShopItem.nextAvailableTime;
                }
            }
            else
            {
                freePurchaseText.SetActive(false);
            }
        }

        /// <summary>
        /// A disabled button is marked by a red price text, an enabled one by white.
        /// </summary>
        void UpdateButton(Button targetButton, Text targetText, bool purchasable)
        {
            if (purchasable)
            {
                targetButton.interactable = true;
                targetText.color = Color.white;
            }
            else
            {
                targetButton.interactable = false;
                targetText.color = Color.red;
            }
        }

        /// <summary>
        /// Named currencies map to the same-named selector state, cash currencies to "Cash", and
        /// any other type is tried as a personal chest key whose KeyIcon is used, falling back to
        /// "Cash".
        /// </summary>
        private void UpdateMoneyTypeSelector(StateSelector_V3 targetSelector, string moneyType)
        {
            switch (moneyType)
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
                    targetSelector.Set(moneyType);
                    break;

                case "USD":
                case "KRW":
                    targetSelector.Set("Cash");
                    break;

                default:
                    var personalChestKeyData = RandomBoxDataRepository.GetPersonalChestKeyData(moneyType);
                    if (personalChestKeyData != null)
                    {
                        targetSelector.Set(personalChestKeyData.KeyIcon);
                    }
                    else
                    {
                        targetSelector.Set("Cash");
                    }

                    break;
            }
        }

        /// <summary>
        /// Runs on either buy button with the item for that button, so the same flow covers single
        /// and 10-pack purchases.
        /// </summary>
        void OnClickRandomBoxPopup(ShopItemUIData shopItemUIData)
        {
            SoundModule.PlayPlaylistSimple(Playlist.RandomBoxIntro);

            // Every effect spawned for this purchase is gathered here so resetPresentation can
            // despawn them all at once.
            var despawnList = new List<GameObject>();
            // Restores the hidden UI and the icon position, stops the looping shake registered
            // under the icon's hash code, despawns the collected effects and hides the popup.
            Action resetPresentation = 	() =>
            {
                randomBoxIcon.SetActive(true);
                SetActiveForRandomBoxPresentation(true);
                randomBoxIcon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                ActiveTweenPool.Instance.Kill(randomBoxIcon.GetHashCode(), false);
				foreach (var effect in despawnList)
				{
                    EffectPrefabPool.Despawn(effect);
				}

                gameObject.SetActive(false);
            };

            var boxImageHeight = -100f;

            // resetPresentation is passed to BuyShopItem alongside the success callback and is
            // also called at the end of PresentCardPack.
            new ShopMessage.BuyShopItem(shopItemUIData,
            () => 
            {
                UpdateMoney();

                var mailModule = GameSystem.FindModule<MailModule>();
                // Rewards for this purchase are taken from the mail module by item name, and their
                // product names become the card list to reveal.
                var rewards = mailModule.PopItemPurchased(shopItemUIData.ShopItem.itemName);
                List<string> cards = rewards.Select(x => x.ProductName).ToList();

                // The back button is locked for the whole presentation and unlocked in onComplete,
                // after the reward modal is opened.
                new UIHistoryModule.SetBackButton()
                {
                    LockPopupClose = true,
                    LockSceneTranslate = true
                }.Dispatch();

                Action onComplete = () =>
                {
                    new ModalModule.OpenMailRewardCall()
                    {
                        RewardKey = "SHOP_ITEM_PURCHASED",
                        RewardDataList = rewards,
                        IsSkipPresentation = true
                    }.Dispatch();

                    new UIHistoryModule.SetBackButton()
                    {
                        LockPopupClose = false,
                        LockSceneTranslate = false
                    }.Dispatch();
                };

                // Presentation
                var cardPackData = new RandomBoxCardPackData() { RandomBoxKey = shopItemUIData.ShopItemData.Name };
                new PreparePrefabOnRoot
                {
                    PrefabPath = "Prefabs/Cutscene/RandomBox/RandomBoxRoot",
                    Name = "RandomBoxRoot",
                    PresentationType = typeof(RandomBoxMainPresentation)
                }.Dispatch();

				// One Epic card is enough to schedule the vibration at 0.7s and the aura at 0.8s;
				// the break keeps them from being scheduled twice.
				foreach (var card in cards)
				{
                    var cardData = CardDataRepository.GetCardData(card);
                    if (cardData.rarity == CardRarity.Epic)
                    {
                        // aura effect play
                        DOVirtualEx.DelayedCallFix(.7f, () => VibrationModule.VibrateDevice(CustomAndroidVibration.Default, MoreMountains.NiceVibrations.HapticTypes.Failure, VibrationModule.VibrationConfig.Etc));
                        DOVirtualEx.DelayedCallFix(.8f, PlayGachaAura);
                        break;
					}
				}

				// Timeline after success: curtain effect at 1s, then at 2s the card pack is shown
				// and the popup is reset.
				DOVirtualEx.DelayedCallFix(1f, PlayOpenFrontCurtainEffect);
                DOVirtualEx.DelayedCallFix(2f, PresentCardPack);

                void PlayGachaAura()
				{
                    var obj = EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontAura", randomBoxIcon.transform.parent);
                    // Effects sit at boxImageHeight so they line up with where the preview tween
                    // moved the box.
                    obj.transform.localPosition = new Vector3(0f, boxImageHeight, 0f);
                    obj.transform.SetAsFirstSibling();
                    despawnList.Add(obj);
				}	

                void PlayOpenFrontCurtainEffect()
                {
                    var obj = EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_OpenFrontCurtain", randomBoxIcon.transform.parent);
                    obj.transform.localPosition = new Vector3(0f, boxImageHeight, 0f);
                    despawnList.Add(obj);
                }

                void PresentCardPack()
				{
                    new ShowRandomBox()
                    {
                        CardNames = cards,
                        CardPackData = cardPackData,
                        SkipIntro = true,
                        OnComplete = onComplete
                    }.Dispatch();

                    resetPresentation();
                }
            }, resetPresentation).Dispatch();

            //Presentation Preview
            SetActiveForRandomBoxPresentation(false);

            var rectTransform = randomBoxIcon.GetComponent<RectTransform>();
            // The icon slides down to boxImageHeight over 0.2s, then shakes with infinite loops
            // until resetPresentation kills it through the tween pool.
            rectTransform.DOAnchoredMove(new Vector2(0, boxImageHeight), 0.2f).OnComplete(() => 
            {
                var anim = rectTransform.DOShakeAnchorPos(1f, 15, 20, 90, true, true).SetLoops(-1);
                ActiveTweenPool.Instance.Add(randomBoxIcon.GetHashCode(), anim);

                var obj = EffectPrefabPool.Spawn("Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIGlow", randomBoxIcon.transform, null);
                var glowTransform = obj.transform;
                // The glow offset scales with how much the sprite is drawn at, e.g. a 340-high
                // rect showing a 680-high sprite puts it 100 units up.
                glowTransform.localPosition = new Vector3(0f, 0f, 0f) + new Vector3(0f, 200f * (randomBoxIcon.rectTransform.rect.height / randomBoxIcon.sprite.rect.height), 0f);
                despawnList.Add(obj);

                var backEffectObj = EffectTool.PlayLoop("Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenBackStart", randomBoxIcon.transform.parent);
                backEffectObj.transform.localPosition = new Vector3(0f, boxImageHeight, 0f);
                backEffectObj.transform.SetAsFirstSibling();
                despawnList.Add(backEffectObj);


                var frontEffectObj = EffectPrefabPool.Spawn("Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontStart", randomBoxIcon.transform.parent, null);
                frontEffectObj.transform.localPosition = new Vector3(0f, boxImageHeight, 0f);
                despawnList.Add(frontEffectObj);

            });
        }

        /// <summary>
        /// Hides or restores the parts of the popup that must not show during the preview.
        /// </summary>
        void SetActiveForRandomBoxPresentation(bool active)
        {
            // The ContentSizeFitter and VerticalLayoutGroup on cardLayout are switched off with
            // the rest, so they stop laying out its children during the preview.
            var contentSizeFitter = cardLayout.GetComponent<ContentSizeFitter>();
            contentSizeFitter.enabled = active;
            var verticalLayoutGroup = cardLayout.GetComponent<VerticalLayoutGroup>();
            verticalLayoutGroup.enabled = active;

            randomBoxNameText.gameObject.SetActive(active);
            commentText.gameObject.SetActive(active);

            // The info button, probability list and end time are only hidden here; passing true
            // does not bring them back, because Handler sets them on the next open.
            if (!active)
            {
                infoButton.SetActive(false);
                probabilityCardList.SetActive(false);
                endTimeText.gameObject.SetActive(false);
            }
            buttonGroup.gameObject.SetActive(active);
            freePurchaseText.gameObject.SetActive(active);

            // The background trigger is disabled during the preview so a background tap cannot
            // close the popup.
            bgTrigger.SetTriggerActive(active);
        }
        /// <summary>
        /// The null checks use Unity's overloaded comparison, so a destroyed popup or child is
        /// skipped instead of throwing.
        /// </summary>
        public override Tween GetCloseSequence()
        {
            if (null == gameObject)
                return null;

            Sequence sequence = DOTween.Sequence();
            // Input stays blocked from start to finish of the close sequence, and the children are
            // hidden at 0.2s before the popup itself is deactivated.
            sequence.OnStart(() => new ModalModule.EnableInputBlock().Dispatch());
            sequence.OnComplete(() => new ModalModule.DisableInputBlock().Dispatch());
            sequence.InsertCallback(.2f, () => {
                if (null != probabilityCardList)
                    probabilityCardList.SetActive(false);
                if(null != endTimeText)
                    endTimeText.gameObject.SetActive(false);
                if(null != infoButton)
                    infoButton.SetActive(false);
                if (null != gameObject)
                    gameObject.SetActive(false);
            });
            return sequence;
        }
    }
}
