using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using ClientMV.Data;
using DG.Tweening;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.MVLayoutGroup;
using ClientMV.UI.StateSelector;
using ClientMV.Protocol;
using UnityEngine;
using UnityEngine.UI;
using Language = ClientMV.Localization.Language;

namespace ClientMV.UI.Shop
{
    /// <summary>
    /// Popup for a personal chest: it shows how many cards are left by rarity, splits the chest's
    /// cards into three lists, and offers two purchase options paid with a chest key currency. The
    /// popup stays hidden until a Show message arrives, and later Update messages refresh it in
    /// place.
    /// </summary>
    public class PersonalChestUI : MVUIPartBehaviour
    {
        /// <summary>
        /// The root CanvasGroup's alpha hides the popup while its layout is being prepared in the
        /// Show handler.
        /// </summary>
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./")]
        private PopupUIAnimation popupUIAnimation;

        [SceneObject("./CardSwipeViewer")]
        private CardSlideViewer cardSlideViewer;

        //머니그룹
        [SceneObject("./MoneyGroup/MoneyIcon")]
        private StateSelector_V3 moneyIcon;
        [SceneObject("./MoneyGroup/ValueText")]
        private Text moneyText;
        [SceneObject("./MoneyGroup/MoneyIcon_Key")]
        private StateSelector_V3 moneyIcon_key;
        [SceneObject("./MoneyGroup/ValueText_Key")]
        private Text moneyText_key;
        [SceneObject("./MoneyGroup/Text_TitleKey")]
        private Text keyTitleText;

        [SceneObject("./Text_EndTime")]
        private Text endTimeText;

        [SceneObject("./Button_ProbabilityView")]
        private Button probabilityButton;
        [SceneObject("./Button_Reset")]
        private Button resetButon;

        //카드 수 그룹
        [SceneObject("./NumberOfCardsGroup")]
        private MVGridLayoutGroup cardCountGroup;
        [SceneObject("./Text_RemainingCardPack")]
        private Text packCountText;

        [SceneObject("./HintButton")]
        private Button hintButton;

        //구매 버튼
        [SceneObject("./Button_Buy1")]
        private Button buy1Button;
        [SceneObject("./Button_Buy1/Text")]
        private TextTranslator buy1ButtonText;
        [SceneObject("./CurrentPrice_Buy1/Text_Price")]
        private Text buy1PriceText;
        [SceneObject("./CurrentPrice_Buy1/Text_TitleKey")]
        private Text buy1PriceNameText;
        [SceneObject("./CurrentPrice_Buy1/MoneyIcon")]
        private StateSelector_V3 buy1MoneyIcon;

        [SceneObject("./Button_Buy2")]
        private Button buy2Button;
        [SceneObject("./Button_Buy2/Text")]
        private TextTranslator buy2ButtonText;
        [SceneObject("./CurrentPrice_Buy2/Text_Price")]
        private Text buy2PriceText;
        [SceneObject("./CurrentPrice_Buy2/Text_TitleKey")]
        private Text buy2PriceNameText;
        [SceneObject("./CurrentPrice_Buy2/MoneyIcon")]
        private StateSelector_V3 buy2MoneyIcon;

        /// <summary>
        /// These hold the two purchase options from the Show message. Option 1 also supplies the
        /// probability text, the key type, the end date, the history name and the shop group to
        /// refresh.
        /// </summary>
        private ShopItemUIData shopItemUIData1;
        private ShopItemUIData shopItemUIData2;

        /// <summary>
        /// Holds the full card list of the chest. CardCountDic gives each card's total count and
        /// fixes the set of cards, and CardRatioDic decides which list each card goes into.
        /// </summary>
        private RandomBoxPersonalChestData personalChestData;

        /// <summary>
        /// Holds the remaining count per card name. It may lack cards, and RemainCardCountDic
        /// treats a missing card as 0.
        /// </summary>
        private Dictionary<string, int> remainCardCountDic;
        /// <summary>
        /// Holds the player's owned cards. A card is marked IsMyCard when a row with the same
        /// cardName.RawValue exists here.
        /// </summary>
        private List<CardRow> myCardList;

        /// <summary>
        /// Holds the count texts under cardCountGroup in hierarchy order. UpdateUI indexes it in
        /// reverse of rarity Order.
        /// </summary>
        private List<Text> remainCardCountList;

        //스크롤
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;

        [SceneObject("./ScrollRect/RatioUp/CardGroup")]
        private Transform ratioUpCardGroup;
        [SceneObject("./ScrollRect/Main/CardGroup")]
        private Transform mainCardGroup;
        [SceneObject("./ItemSample")]
        private PersonalChestScrollItem itemSample;

        /// <summary>
        /// The item lists and data lists work in pairs by index. UpdateScroll pushes
        /// mainDataList[i] into mainItemList[i], so both must be built by the same InitializeScroll
        /// call.
        /// </summary>
        private List<PersonalChestScrollItem> ratioUpItemList = new List<PersonalChestScrollItem>();
        private List<PersonalChestScrollItem> mainItemList = new List<PersonalChestScrollItem>();
        private List<PersonalChestScrollData> ratioUpDataList = new List<PersonalChestScrollData>();
        private List<PersonalChestScrollData> mainDataList = new List<PersonalChestScrollData>();
        /// <summary>
        /// The sub list has no instantiated items here, because it is handed to scrollRect, which
        /// renders its own rows.
        /// </summary>
        private List<PersonalChestScrollData> subDataList = new List<PersonalChestScrollData>();

        /// <summary>
        /// Opens the popup with both purchase options, the chest definition and the current counts.
        /// </summary>
        public class Show : MessageBase
        {
            public ShopItemUIData ShopItemUIData1;
            public ShopItemUIData ShopItemUIData2;
            public RandomBoxPersonalChestData PersonalChestData;
            public Dictionary<string, int> RemainCardCountDic;
            public List<CardRow> MyCardList;
        }

        /// <summary>
        /// Refreshes counts and ownership only. It keeps the instantiated rows, so the chest's card
        /// set must not change between Show and Update.
        /// </summary>
        public class Update : MessageBase
        {
            public Dictionary<string, int> RemainCardCountDic;
            public List<CardRow> MyCardList;
        }

        /// <summary>
        /// Dispatched after the user confirms the reset dialog. Some other handler decides what a
        /// reset does.
        /// </summary>
        public class ResetChest : MessageBase
        {
            public ShopItemUIData ShopItemUIData;
        }

        protected override void Awake()
        {
            base.Awake();

            // Collecting the texts once here fixes their order for the index math in UpdateUI.
            remainCardCountList = new List<Text>(cardCountGroup.GetComponentsInChildren<Text>());

            hintButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, resetButon.gameObject);
                var openDialueMessage = new ModalModule.OpenDialogueMessage();
                // The argument is the total number of cards in the chest, the sum over
                // CardCountDic, not the remaining number.
                openDialueMessage.Description = string.Format(DB.LocalizationDataRepository.TranslateText("Text/_workbench_ys37003_3/Canvas/PersonerChestUI/Frame/TitleGroup/Text_Comment/90160BC5"), personalChestData.CardCountDic.Values.Sum());
                openDialueMessage.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                openDialueMessage.Dispatch();
            });

            probabilityButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, resetButon.gameObject);

                // The probability text always comes from the first product of option 1, even
                // though two options exist.
                var randomBoxData = DB.RandomBoxDataRepository.GetRandomBoxData(shopItemUIData1.ShopItemData.ProductDatas[0].Name);
                var openDialueMessage = new ModalModule.OpenDialogueMessage();
                openDialueMessage.Description = DB.LocalizationDataRepository.TranslateText(randomBoxData.ProbabilityTextKey);
                openDialueMessage.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                openDialueMessage.Dispatch();
            });

            resetButon.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, resetButon.gameObject);

                var openDialueMessage = new ModalModule.OpenDialogueMessage();
                openDialueMessage.Description = DB.LocalizationDataRepository.TranslateText("Text/Shop/PersonalChestRestDesc");
                openDialueMessage.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                openDialueMessage.CancelText = DB.LocalizationDataRepository.TranslateText("Text/Button/Cancel");
                // ResetChest is sent only from the confirm callback, so cancelling the dialog
                // changes nothing.
                openDialueMessage.OnConfirmAction = () =>
                {
                    new ResetChest() { ShopItemUIData = shopItemUIData1 }.Dispatch();
                };
                openDialueMessage.Dispatch();
            });

            buy1Button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, resetButon.gameObject);
                BuyItem(shopItemUIData1);
            });
            buy2Button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, resetButon.gameObject);
                BuyItem(shopItemUIData2);
            });

            // The object is deactivated after all listeners are wired, and the Show handler
            // reactivates it.
            this.gameObject.SetActive(false);
        }


        [Handler]
        IEnumerator Handler(Show msg)
        {
            this.gameObject.SetActive(true);
            canvasGroup.alpha = 0;
            yield return WaitFor.OnDisplaying();
            yield return null;

            shopItemUIData1 = msg.ShopItemUIData1;
            shopItemUIData2 = msg.ShopItemUIData2;
            personalChestData = msg.PersonalChestData;
            remainCardCountDic = msg.RemainCardCountDic;
            myCardList = msg.MyCardList;

            // The slide viewer gets only cards that are both Epic rarity and a character type.
            // Every other card appears only in the lists below.
            var cardDatas = personalChestData.CardCountDic.Keys
                                    .Select(x => DB.CardDataRepository.GetCardData(x))
                                    .Where(x => x.rarity == CardRarity.Epic)
                                    .Where(x => x.cardType.IsCharacterCard())
                                    .ToList();

            // InitializeScroll must run before UpdateUI, because UpdateUI calls UpdateScroll,
            // which writes into the item and data lists built here.
            cardSlideViewer.Initialize(cardDatas);
            InitializeScroll();

            UpdateUI();
            cardCountGroup.UpdateAlign();

            {
                // The back action plays the hide animation first. It deactivates the object and
                // refreshes history only when the animation completes.
                var message = new UIHistoryModule.PushHistory();
                message.Name = "PersonalChest";
                message.NameKey = shopItemUIData1.ShopItemData.DisplayNameKey;
                message.OnBack = () => {
                    popupUIAnimation.Hide().onComplete += () =>
                    {
                        this.gameObject.SetActive(false);
                        new UIHistoryModule.CallUpdateHistory().Dispatch();
                    };
                };
                message.IsHideBackButton = false;
                message.Dispatch();
            }

            canvasGroup.alpha = 1;
            popupUIAnimation.Show();
        }

        [Handler]
        void Handler(Update msg)
        {
            remainCardCountDic = msg.RemainCardCountDic;
            myCardList = msg.MyCardList;
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Every section below works from this per-card remaining map, so all figures match one
            // snapshot.
            Dictionary<string, int> history = RemainCardCountDic();
            //등급별 남은 카드 수 출력
            foreach (CardRarity cardRarity in CardRarity.Values)
            {
                int count = 0;
                foreach (var itemData in history.Where(x => DB.CardDataRepository.GetCardData(x.Key).rarity == cardRarity))
                {
                    count += itemData.Value;
                }

                // The texts are mapped in reverse of rarity Order. With 4 texts, Order 0 goes to
                // index 3 and Order 3 to index 0. Each Order must be smaller than the number of
                // texts.
                var idx = remainCardCountList.Count - 1 - cardRarity.Order;
                // A rarity with no remaining cards hides its whole child, not only the number.
                cardCountGroup.transform.GetChild(idx).SetActive(count > 0);
                remainCardCountList[idx].text = count.ToString();
            }

            UpdateScroll();

            //나머지 카드 수
            packCountText.text = string.Format("{0} / {1}", history.Values.Sum(), personalChestData.CardCountDic.Values.Sum());

            // Reset becomes available once at least one card has been drawn. When all cards
            // remain, the sums are equal and the button is disabled.
            resetButon.interactable = (history.Values.Sum() < personalChestData.CardCountDic.Values.Sum());

            //보유 재화
            var getMoneyQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gem.RawValue);
            // If the query fails, the value shown is 0 rather than a stale amount.
            int money = (getMoneyQuery.Query() ? getMoneyQuery.Money : 0);
            moneyIcon.Set(MoneyType.Gem.RawValue);
            moneyText.text = money.ToString();

            // The key type is the price type of option 1, and both buttons below show that same
            // key icon and name.
            var key_data = DB.RandomBoxDataRepository.GetPersonalChestKeyData(shopItemUIData1.ShopItemData.ShopPriceType);

            var getMoneyQuery_key = new MoneyModule.GetMoneyQuery(shopItemUIData1.ShopItemData.ShopPriceType);
            int money_key = (getMoneyQuery_key.Query() ? getMoneyQuery_key.Money : 0);

            //열쇠종류에 따른 아이콘 표시
            var icon = key_data.KeyIcon;
            moneyIcon_key.Set(icon);
            moneyText_key.text = money_key.ToString();
            keyTitleText.SetTextTranslator(key_data.NameLocalKey);

            //가격
            int personalChestCount = DB.RandomBoxDataRepository.GetPersonalChestCount(personalChestData.ChestName);
            // The number of cards drawn is the product count times the chest count. For example, 2
            // × 5 = 10, and that figure is shown in the button's text.
            int buyCount1 = shopItemUIData1.ShopItemData.ProductDatas[0].Count * personalChestCount;
            buy1ButtonText.SetStringFormatArgs(buyCount1);
            buy1ButtonText.ApplyTranslate();

            buy1MoneyIcon.Set(icon);
            // The text shows the price against the keys owned. For example, a price of 3 with 7
            // keys owned shows "3/7".
            buy1PriceText.text = $"{shopItemUIData1.ShopItemData.ShopPrice}/{money_key}";
            buy1PriceNameText.SetTextTranslator(key_data.NameLocalKey);
            // The button is enabled only when enough cards remain for a full draw. With 8
            // remaining and buyCount1 = 10 it is disabled, and with 10 remaining it is enabled.
            buy1Button.interactable = history.Values.Sum() >= buyCount1;

            int buyCount2 = shopItemUIData2.ShopItemData.ProductDatas[0].Count * personalChestCount;
            buy2ButtonText.SetStringFormatArgs(buyCount2);
            buy2ButtonText.ApplyTranslate();

            buy2MoneyIcon.Set(icon);
            buy2PriceText.text = $"{shopItemUIData2.ShopItemData.ShopPrice}/{money_key}";
            buy2PriceNameText.SetTextTranslator(key_data.NameLocalKey);
            buy2Button.interactable = history.Values.Sum() >= buyCount2;

            // DateTime.MaxValue means the item has no end date, and then the end-time text is
            // hidden.
            if (shopItemUIData1.ShopItemData.EndDate != DateTime.MaxValue)
            {
                var localEndDateTime = shopItemUIData1.ShopItemData.EndDate.ToLocalTime();
                endTimeText.SetActive(true);
                // The hour is shown in 12-hour form. Hour 15 becomes 3 PM, hour 12 stays 12 PM,
                // and hour 9 is 9 AM.
                endTimeText.SetTextTranslator("Text/Shop/CardsPackEndTime", localEndDateTime.Year, localEndDateTime.Month, localEndDateTime.Day,
                    localEndDateTime.Hour <= 12 ? localEndDateTime.Hour : localEndDateTime.Hour - 12, localEndDateTime.Hour < 12 ? "AM" : "PM");
            }
            else
                endTimeText.SetActive(false);
        }

        /// <summary>
        /// Buying runs as a chain of callbacks. First the key purchase popup opens, and its buy
        /// button sends BuyShopItem. On success the purchased rewards are taken from the mail
        /// module and the random box presentation plays. When that finishes, the shop group is
        /// refreshed and the reward popup is shown.
        /// </summary>
        private void BuyItem(ShopItemUIData shopItemUIData)
        {
            var personalChestCount = DB.RandomBoxDataRepository.GetPersonalChestCount(personalChestData.ChestName);

            //Key
            var moneyType = MoneyType.FromRawValue(shopItemUIData.ShopItemData.ShopPriceType);
            var keyData = DB.RandomBoxDataRepository.GetPersonalChestKeyData(moneyType.RawValue);
            var price = (int)shopItemUIData.ShopItemData.ShopPrice;

            new ModalModule.OpenChestKeyPurchasePopup()
            {
                // This count uses the same product count times chest count as the button label in
                // UpdateUI.
                ItemCount = shopItemUIData.ShopItemData.ProductDatas[0].Count * personalChestCount,
                PriceKeyType = moneyType,
                PriceKeyData = keyData,
                Price = price,
                OnClickBuy = () =>
                {
                    new ShopMessage.BuyShopItem(shopItemUIData,
                        () =>
                        {
                            var mailModule = GameSystem.FindModule<MailModule>();
                            // Taking the purchased rewards out of the mail module gives both the
                            // card names for the presentation and the list for the reward popup.
                            var rewards = mailModule.PopItemPurchased(shopItemUIData.ShopItem.itemName);
                            var productNames = rewards.Select(x => x.ProductName).ToList();

                            var cardPackData = new RandomBoxCardPackData
                                                {
                                                    RandomBoxKey = shopItemUIData.ShopItemData.Name
                                                };

                            Action onComplete = () =>
                            {
                                // The refresh always uses the shop name of option 1, whichever
                                // button started the purchase.
                                new ShopSceneModule.RefreshGroup() { ShopType = shopItemUIData1.ShopItemData.ShopName }.Dispatch();

                                new ModalModule.OpenMailRewardCall()
                                {
                                    // IsSkipPresentation is set because the random box
                                    // presentation has already played by the time this popup
                                    // opens.
                                    RewardKey = "SHOP_ITEM_PURCHASED",
                                    RewardDataList = rewards,
                                    IsSkipPresentation = true
                                }.Dispatch();

                                // This unlocks the back button that was locked before the
                                // presentation started.
                                new UIHistoryModule.SetBackButton()
                                {
                                    LockPopupClose = false,
                                    LockSceneTranslate = false,
                                }.Dispatch();
                            };

                            // Popup close and scene changes are locked while the presentation
                            // plays. Only the presentation's OnComplete unlocks them.
                            new UIHistoryModule.SetBackButton()
                            {
                                LockPopupClose = true,
                                LockSceneTranslate = true,
                            }.Dispatch();

                            new ShowRandomBox()
                            {
                                CardNames = productNames,
                                CardPackData = cardPackData,
                                SkipIntro = false,
                                OnComplete = onComplete
                            }.Dispatch();
                        }).Dispatch();
                }
            }.Dispatch();
        }

        /// <summary>
        /// This method rebuilds all three sections. Cards with a ratio above 100 go to the ratio-up
        /// group, and the rest split into Epic-or-higher for main and lower for the sub scroll.
        /// Ratio-up and main get one instantiated item per row of up to six cards.
        /// </summary>
        private void InitializeScroll()
        {
            ratioUpItemList.Clear();
            mainItemList.Clear();
            ratioUpDataList.Clear();
            mainDataList.Clear();
            subDataList.Clear();

            //남은 카드 수
            var dic = RemainCardCountDic();
            // Every card key in CardCountDic is looked up in CardRatioDic, so the ratio map is
            // expected to cover the whole chest.
            var ratioUpList = dic.Where(x => personalChestData.CardRatioDic[x.Key] > 100).ToList();
            var mainList = dic.Where(x => personalChestData.CardRatioDic[x.Key] <= 100).Where(x => DB.CardDataRepository.GetCardData(x.Key).rarity.Order >= CardRarity.Epic.Order).ToList();
            var subList = dic.Where(x => personalChestData.CardRatioDic[x.Key] <= 100).Where(x => DB.CardDataRepository.GetCardData(x.Key).rarity.Order < CardRarity.Epic.Order).ToList();

            ratioUpDataList.AddRange(ToScrollDataList(ratioUpList));
            mainDataList.AddRange(ToScrollDataList(mainList));
            subDataList.AddRange(ToScrollDataList(subList));

            // When no card has a raised ratio, the whole ratio-up section is hidden and its old
            // children are left as they are.
            if (ratioUpList.Count > 0)
            {
                ratioUpCardGroup.ClearChildren();
                ratioUpCardGroup.parent.SetActive(true);

                foreach (var data in ratioUpDataList)
                {
                    // Each clone of itemSample stands for one data row, and it is recorded so
                    // UpdateScroll can refresh it by index.
                    var component = Instantiate(itemSample, ratioUpCardGroup);
                    component.SetActive(true);
                    component.SetData(data);
                    ratioUpItemList.Add(component);
                }
            }
            else
            {
                ratioUpCardGroup.parent.SetActive(false);
            }

            mainCardGroup.ClearChildren();
            foreach (var data in mainDataList)
            {
                var component = Instantiate(itemSample, mainCardGroup);
                component.SetActive(true);
                component.SetData(data);
                mainItemList.Add(component);
            }

            // The sub list is kept in this class as well, so UpdateScroll can change its rows in
            // place and then ask the scroll view to redraw.
            scrollRect.SetData(subDataList);
        }

        /// <summary>
        /// This builds a map with exactly the chest's cards, using remaining counts in place of
        /// totals. Cards missing from remainCardCountDic get 0, and extra keys are ignored. For
        /// example, chest {A:3, B:2} with remaining {A:1} gives {A:1, B:0}.
        /// </summary>
        private Dictionary<string, int> RemainCardCountDic()
        {
            // Copying CardCountDic and then only overwriting values keeps the same key order on
            // every call. InitializeScroll and UpdateScroll rely on that to line up by index.
            var dic = new Dictionary<string, int>(personalChestData.CardCountDic);
            foreach(var key in personalChestData.CardCountDic.Keys)
            {
                var remainCardCount = remainCardCountDic.ContainsKey(key) ? remainCardCountDic[key] : 0;
                dic[key] = remainCardCount;
            }

            return dic;
        }

        /// <summary>
        /// This method repeats the three-way split from InitializeScroll and writes the new counts
        /// into the existing rows by position, so no objects are created.
        /// </summary>
        private void UpdateScroll()
        {
            //남은 카드 수
            var dic = RemainCardCountDic();

            var ratioUpList = dic.Where(x => personalChestData.CardRatioDic[x.Key] > 100).ToList();
            var mainList = dic.Where(x => personalChestData.CardRatioDic[x.Key] <= 100).Where(x => DB.CardDataRepository.GetCardData(x.Key).rarity.Order >= CardRarity.Epic.Order).ToList();
            var subList = dic.Where(x => personalChestData.CardRatioDic[x.Key] <= 100).Where(x => DB.CardDataRepository.GetCardData(x.Key).rarity.Order < CardRarity.Epic.Order).ToList();

            UpdateDataList(ratioUpDataList, ratioUpList);
            UpdateDataList(mainDataList, mainList);
            UpdateDataList(subDataList, subList);

            // Items are refreshed by index, and the data objects were changed in place just above.
            for (int i = 0; i < ratioUpItemList.Count; i++)
            {
                ratioUpItemList[i].SetData(ratioUpDataList[i]);
            }

            for (int i = 0; i < mainItemList.Count; i++)
            {
                mainItemList[i].SetData(mainDataList[i]);
            }

            scrollRect.UpdateItemList();
        }

        /// <summary>
        /// Card i goes to row i / 6, slot i % 6. For example, i = 13 goes to row 2, slot 1. The
        /// list must match the length and order that ToScrollDataList built.
        /// </summary>
        private void UpdateDataList(List<PersonalChestScrollData> scrollDataList, List<KeyValuePair<string, int>> dataList)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                scrollDataList[i / 6].CardInfoList[i % 6].RemainCount = dataList[i].Value;
                scrollDataList[i / 6].CardInfoList[i % 6].IsMyCard = myCardList.Exists(row => row.cardName.RawValue == dataList[i].Key);
            }
        }

        /// <summary>
        /// This groups cards into rows of at most six in the input order. For example, 14 cards
        /// give rows of 6, 6 and 2, and an empty input gives an empty list.
        /// </summary>
        private List<PersonalChestScrollData> ToScrollDataList(List<KeyValuePair<string, int>> targetList)
        {
            var scrollDataList = new List<PersonalChestScrollData>();
            PersonalChestScrollData data = null;

            foreach (var item in targetList)
            {
                // A row is added to the result only when it is full and the next card arrives, so
                // the last row is added after the loop.
                if (data == null)
                {
                    data = new PersonalChestScrollData();
                }
                else if (data.CardInfoList.Count == 6)
                {
                    scrollDataList.Add(data);
                    data = new PersonalChestScrollData();
                }

                data.CardInfoList.Add(new PersonalChestScrollData.CardInfo
                {
                    CardName = item.Key,
                    TotalCount = personalChestData.CardCountDic[item.Key],
                    RemainCount = item.Value,
                    IsMyCard = myCardList.Exists(row => row.cardName.RawValue == item.Key)
                });
            }

            // This adds the final row, which may be partial, and is skipped when there were no
            // cards at all.
            if (data != null)
                scrollDataList.Add(data);
            return scrollDataList;
        }
    }
}
