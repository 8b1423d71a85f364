/*
 * Runs the shop scene. When it is registered it loads all shop data through the shop module and
 * builds one UI group message per shop type. It sends those groups to the shop UI, then sends
 * billing, seen-card and tab-selection requests. Every group passes through InitShopGroup, which
 * reads one shop type's items, trims or filters them, adds a comment and refresh data, and assigns
 * the tabs the type belongs to. It then dispatches either an add or an update message, or holds
 * the group back. Purchase, reset and chest handlers call the shop module first and rebuild the
 * affected groups and the personal chest popup in its callbacks. Three pieces of state are shared:
 * the special offer names from the latest read, the list of 10-count gacha items, and the tab
 * table that drives tab assignment and the new-mark on each tab.
 */
using ClientMV.Data;
using EvtaRel;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using static Melvezo.ToyModule;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.ReddotIndicator;
using SELRINOR.Network;
using ClientMV.UI.StateSelector;
using static ClientMV.Presentation.SceneTransition;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using ClientMV.Protocol;
using ClientMV.CommonTools;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Scene module for the shop. It reacts to shop messages and queries through its [Handler]
    /// methods and reaches the other game modules through GameSystem.FindModule.
    /// </summary>
    public class ShopSceneModule : Module
    {
        [SceneObject("Root/ShopCamera")]
        public readonly Camera Camera;

        [SceneObject("Root/PopupCanvas")]
        readonly Canvas popupCanvas;

        [SceneObject("ShopUI_V2")]
        ShopUI shopUI;

        /// <summary>
        /// The three module references are looked up once in OnRegistered. Every handler below
        /// depends on them, so no handler can run usefully before registration.
        /// </summary>
        ShopModule shopModule;
        CardModule cardModule;
        ServerDataModule serverDataModule;

        /// <summary>
        /// Asks this module to rebuild the whole shop without a scene switch, opening the given
        /// shop type's category, or tab 0 when it is empty.
        /// </summary>
        public class InitShopScene : MessageBase
        {
            public string ShopType;
        }

        /// <summary>
        /// Asks this module to rebuild one group with an update message instead of an add.
        /// ChestResetComplete dispatches it after a chest reset.
        /// </summary>
        public class RefreshGroup : MessageBase
        {
            public string ShopType { get; set; }
        }

        /// <summary>
        /// Checks whether the named shop's stored start date still matches the current shop day.
        /// See the matching handler below.
        /// </summary>
        public class RefreshQuery : QueryBase
        {
            public RefreshQuery(string shopName)
            {
                ShopName = shopName;
            }

            public string ShopName { get; private set; }
        }

        /// <summary>
        /// Names returned by the latest successful ReadAll in Initialize or after a purchase. Only
        /// SpecialOffer items whose names are in this set can appear in that group.
        /// </summary>
        HashSet<string> specialOfferItems = new HashSet<string>();
        /// <summary>
        /// Items of the PersonalChest_10 and CardPack_10 shop types. Those groups are never
        /// dispatched to the UI; they are kept here so a single-count item can find its 10-count
        /// variant by name.
        /// </summary>
        List<ShopItemUIData> gacha10Shop_ItemList = new List<ShopItemUIData>();

        /// <summary>
        /// Looks up the 10-count variant of a single item. On success the handler fills
        /// ShopItemUIData.
        /// </summary>
        public class Gacha10ShopItemQuery : QueryBase
        {
            public Gacha10ShopItemQuery(string itemName)
            {
                ItemName = itemName;
            }

            public string ItemName { get; private set; }

            public ShopItemUIData ShopItemUIData;
        }

        /// <summary>
        /// Row index is the UI tab index and each row lists the shop types shown under that tab.
        /// GetTabIndexList uses it to tag each group message, and UpdateTabIndicator uses it to
        /// light a tab's new-mark when any type in the row has a flagged item. A type missing from
        /// every row gets an empty tab list.
        /// </summary>
        string[][] tabIndexByShopType = {
            new[] { ShopType.NewArrivals,ShopType.PersonalChest, ShopType.SpecialCardDeal, ShopType.NewSpecialOffer, ShopType.MonthlyPackage, ShopType.Package  },
            new[] { ShopType.CardPack, ShopType.DailyOffer, ShopType.Tutorial},
            new[] { ShopType.GemRecharge, ShopType.GoldRecharge },
            new[] { ShopType.SpecialOps, ShopType.Trial, ShopType.Arena, ShopType.RChallenge},
            };

        /// <summary>
        /// Startup order matters here. Modules are found first, then mobile-only purchase restore
        /// is requested, an entry placement message is sent, and the UI is initialised before
        /// indicators read its mail button. The shop is loaded last.
        /// </summary>
        public override void OnRegistered()
        {
            shopModule = GameSystem.FindModule<ShopModule>();
            cardModule = GameSystem.FindModule<CardModule>();
            serverDataModule = Melvezo.GameSystem.FindModule<ServerDataModule>();

            // The billing restore request is sent only on Android and iOS builds. Other platforms
            // skip it.
            if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
            {
                new BillingRetoreRequest().Dispatch();
            }

            CreateTapjoyPlacement msg = new CreateTapjoyPlacement();
            msg.placementID = "EnterStore";
            msg.Dispatch();

            shopUI.Init();

            InitIndicator();

            // 상점 장면의 ModuleSetup 이 등록하면 MVStateModule 이 연 상점의 분류(SwitchToShop.ShopType)로 상점을 엽니다
            Initialize(GameSystem.FindModule<MVStateModule>().ShopToShow?.ShopType, true);
        }

        /// <summary>
        /// Loads all shop data and populates the UI. With isSwitchScene true, the scene transition
        /// is released through ManualWaitFinish once loading ends, whether it succeeds or fails.
        /// The failure callback of ReadAll is Complete itself, so a failed read still ends the
        /// transition wait but builds no groups.
        /// </summary>
        public void Initialize(string initType, bool isSwitchScene = false)
        {
            // Enter is called before ReadAll on every initialisation, including re-initialisation
            // from RefreshQuery.
            shopModule.Enter();
            shopModule.ReadAll(result =>
            {
                // The special offer set must be filled before the SpecialOffer group is built
                // below, because InitShopGroup filters that group against it.
                SetSpecialOfferItems(result);

                var tutorial = GameSystem.FindModule<TutorialModule>();
                var playerPrefs = GameSystem.FindModule<PlayerPrefsModule>();
                // Tutorial branch. If the shop tutorial is neither marked complete in player prefs
                // nor cleared, and its prerequisite tutorial is completed, only the Tutorial group
                // is added. The method then returns early. That early return skips the banner, the
                // other groups, billing product requests, seen-card marking, tab selection and
                // DisableInputBlock.
                if (tutorial != null && playerPrefs != null)
                {
                    var shopComplete = playerPrefs.GetBool(TutorialConstants.SHOP_COMPLETE_PREF) || TutorialDataRepository.Cleared(TutorialConstants.CLEAR_SHOPTUTORIAL_HARDCODED);
                    if (shopComplete == false)
                    {
                        var query = new TutorialModule.AskPrerequisiteTutorialCompleted() { Key = TutorialConstants.CLEAR_SHOPTUTORIAL_HARDCODED };
                        // Query() must succeed and Completed must be true. A failed query falls
                        // through to the normal shop build.
                        if (query.Query() && query.Completed)
                        {
                            InitShopGroup(ShopType.Tutorial, false);

                            Complete();
                            return;
                        }
                    }
                }

                var seasonalModule = GameSystem.FindModule<SeasonalControlModule>();
                // The banner group is added only when the seasonal module returns a non-empty
                // prefab path for the shop menu banner.
                var bannerPath = seasonalModule.GetPrefabPath("ShopMenuBanner");
                if (!string.IsNullOrEmpty(bannerPath))
                {
                    new ShopUI.AddBannerGroup() { BannerPath = bannerPath }.Dispatch();
                }

                // The DevOnly group is added only when the feature matrix enables it. Its items
                // are not collected into the product list.
                if (FeatureMatrix.Get("DevOnlyShop") == FeatureOption.Enable)
                {
                    InitShopGroup(ShopType.DevOnly, false);
                }


                // The order of these calls is the order in which add messages reach the UI. The
                // items returned from every group are collected, including the SpecialOffer and
                // 10-count groups that are never dispatched, so they still count for billing and
                // seen cards.
                List<ShopItemUIData> products = new List<ShopItemUIData>();
                products.AddRange(InitShopGroup(ShopType.NewArrivals, false));
                products.AddRange(InitShopGroup(ShopType.NewSpecialOffer, false));
                products.AddRange(InitShopGroup(ShopType.SpecialOffer, false));
                products.AddRange(InitShopGroup(ShopType.PersonalChest, false));
                products.AddRange(InitShopGroup(ShopType.PersonalChest_10, false));
                products.AddRange(InitShopGroup(ShopType.GemRecharge, false));
                products.AddRange(InitShopGroup(ShopType.SpecialCardDeal, false));
                products.AddRange(InitShopGroup(ShopType.Package, false));
                products.AddRange(InitShopGroup(ShopType.MonthlyPackage, false));
                products.AddRange(InitShopGroup(ShopType.CardPack, false));
                products.AddRange(InitShopGroup(ShopType.CardPack_10, false));
                products.AddRange(InitShopGroup(ShopType.GoldRecharge, false));
                products.AddRange(InitShopGroup(ShopType.DailyOffer, false));
                products.AddRange(InitShopGroup(ShopType.SpecialOps, false));
                products.AddRange(InitShopGroup(ShopType.Arena, false));
                products.AddRange(InitShopGroup(ShopType.Trial, false));
                products.AddRange(InitShopGroup(ShopType.RChallenge, false));
                products.AddRange(InitShopGroup(ShopType.PremiumCardDeal, false));

                // The transition is released once the groups are dispatched. The billing,
                // seen-card and tab steps below run after it.
                Complete();

                // Only items with a non-empty store product id are sent to the platform billing
                // request, and only on mobile and only when at least one exists.
                var toyProducts = products.FindAll(x => false == string.IsNullOrEmpty(x.ShopItemData.ToyProductId));
                if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
                {
                    if (toyProducts.Any())
                    {
                        new BillingRequestProducts() { RequestProducts = toyProducts }.Dispatch();
                    }
                }

                // Each item's parcel input is a list of key arrays whose first entry is a kind and
                // second an id. For example, the entry ["card", "C01"] adds "C01" to the seen-card
                // list, while entries of any other kind are ignored.
                var parcelKeys = products.Select(x => x.ShopItem.parcelInput.Data);
                var cards = new List<string>();
                foreach (var keys in parcelKeys)
                {
                    foreach (var key in keys)
                    {
                        if (key[0] == "card")
                        {
                            cards.Add(key[1]);
                        }
                    }
                }
                if (cards.Any()) cardModule.AddSeenCard(cards);

                // An empty initial type selects tab 0 directly. Otherwise the scroll to that
                // category is deferred by MoveToCategoryChore, so it runs after the groups
                // dispatched above.
                if (string.IsNullOrEmpty(initType))
                {
                    new ShopUI.SetTabIndex() { TabIndex = 0 }.Dispatch();
                }
                else
                {
                    Chore.Execute(MoveToCategoryChore(initType, 0.1f));
                }


                // The input block is lifted only at the end of the normal path. The tutorial
                // branch returns before reaching it.
                new ShopUI.DisableInputBlock().Dispatch();
            }
            , Complete);

            void Complete()
            {
                if (isSwitchScene)
                {
                    new ManualWaitFinish().Dispatch();
                }
            }
        }

        #region Handlers
        /// <summary>
        /// Rebuilds the full shop in place, with no scene transition to release.
        /// </summary>
        [Handler]
        void Handler(InitShopScene msg)
        {
            Initialize(msg.ShopType, false);
        }

        /// <summary>
        /// Update path of InitShopGroup. Nothing is dispatched if the shop type now has no items.
        /// </summary>
        [Handler]
        void Handler(RefreshGroup msg)
        {
            InitShopGroup(msg.ShopType, true);
        }

        /// <summary>
        /// Purchase flow. Input is blocked first. On success, the shop data is re-read, the chest
        /// popup and completion message follow, and indicators are refreshed. On failure, only the
        /// failure presentation runs, a cancel sound plays and input is unblocked.
        /// </summary>
        [Handler]
        void Handler(ShopMessage.BuyShopItem msg)
        {
            new ShopUI.EnableInputBlock().Dispatch();

            ShopItemData shopItemData = msg.ShopItemUIData.ShopItemData;

            // The flag is true only for a TimeBonus-selling item whose UI data does not currently
            // mark it as a time bonus. For example, SellingType TimeBonus with TimeBonus false
            // gives true, and the same item with TimeBonus true gives false.
            var isTimeBonus = shopItemData.SellingType == ClientMV.Protocol.SellingType.TimeBonus && msg.ShopItemUIData.TimeBonus == false;
            shopModule.Buy(shopItemData.Name, isTimeBonus, () =>
            {
                new ShopItemGroup.UpdateRefreshButton().Dispatch();

                // This second ReadAll is asynchronous. CompleteBuyShopItem is dispatched only when
                // it returns, which can be after the sound, indicator and presentation steps below
                // have run.
                shopModule.ReadAll(result =>
                {
                    SetSpecialOfferItems(result);

                    UpdatePersonalChestUI(shopItemData);

                    new ShopMessage.CompleteBuyShopItem() { ShopItemData = shopItemData }.Dispatch();
                });

                SoundModule.PlayUISound(UISound.Buy);

                // The two daily key items hide their own new-mark and notify their view. When the
                // item was a time bonus and more than one purchase remains available, they also
                // schedule a local push two hours ahead.
                switch(shopItemData.Name)
                {
                    case "DailyOffer_BasicVaultKey":
                    case "DailyOffer_BasicKey":
                        msg.ShopItemUIData.ShowIndicator = false;
                        msg.ShopItemUIData.Invoke();

                        if (msg.ShopItemUIData.TimeBonus && msg.ShopItemUIData.ShopItem.availableCount > 1)
                        {
                            new ToyLocalPush()
                            {
                                localPushType = LocalPushType.DailyOfferVaultKey,
                                pushMsg = LocalizationDataRepository.TranslateText("Text/Push/FreeVaultKeyRequest"),
                                hour = 2,
                                min = 0,
                            }.Dispatch();
                        }

                        new ReddotMessage.UpdateShopCall().Dispatch();
                        break;
                    default:

                        break;
                }
                // Any item whose name contains "Chest" also requests a shop red-dot update. This
                // is separate from the switch, so a name matching both dispatches the update
                // twice.
                if(shopItemData.Name.Contains("Chest") == true)
                {
                    new ReddotMessage.UpdateShopCall().Dispatch();
                }

                // The tab new-marks are recomputed after the presentation, from the shop module's
                // current item flags.
                msg.OnSuccessPresentation?.Invoke();

                UpdateTabIndicator();
            }
            , () =>
            {
                msg.OnFailPresentation?.Invoke();

                UnityEngine.Debug.Log("Buy Fail");
                SoundModule.PlayUISound(UISound.Cancel);

                new ShopUI.DisableInputBlock().Dispatch();
            });
        }

        [Handler]
        void Handler(ShopMessage.ResetShopItem msg)
        {
            // The message's shop name is used as the shop type. After the server refresh the group
            // is rebuilt with an update message and the refresh button is updated.
            var shopType = msg.ShopName;

            shopModule.Refresh(shopType, () =>
            {
                InitShopGroup(shopType, true);

                new ShopItemGroup.UpdateRefreshButton().Dispatch();
            });
        }

        [Handler]
        void Handler(ShopMessage.SpecialCardDealReset msg)
        {
            // After refreshing the named shop, the SpecialCardDeal group is rebuilt as well unless
            // it was the shop refreshed, so that group is never rebuilt twice.
            var shopType = msg.ShopName;

            shopModule.Refresh(shopType, () =>
            {
                InitShopGroup(shopType, true);

                if (shopType != ShopType.SpecialCardDeal)
                {
                    InitShopGroup(ShopType.SpecialCardDeal, true);
                }
            });
        }

        [Handler]
        void Handler(ShopMessage.ShowPersonalChestBoxUI msg)
        {
            // Builds the personal chest popup for the clicked item. The popup also carries its
            // 10-count variant, found by name containment among the stored gacha items. For
            // example, "ChestA" would match "ChestA_10" but not itself; data2 is null when there
            // is no such variant.
            string ItemName = msg.Data.ShopItemData.Name;
            ShopItemUIData data1 = msg.Data;
            ShopItemUIData data2 = gacha10Shop_ItemList.Find(item => item.ShopItemData.Name != ItemName && item.ShopItemData.Name.Contains(ItemName));
            RandomBoxPersonalChestData propData = RandomBoxDataRepository.GetPersonalChest(ItemName);
            // Remaining card counts start from the static chest table. They are replaced by the
            // server's card box row for this chest when one exists, with keys converted through
            // RawValue.
            Dictionary<string, int> remainCardCountDic = propData.CardCountDic;
            CardBoxRow cardBoxRow = serverDataModule.User.CardBox.ReadAll().Find(row => row.cardBoxKey == ItemName);
            if (cardBoxRow != null)
            {
                remainCardCountDic = cardBoxRow.remainCards.ToDictionary(x => x.Key.RawValue, x => x.Value);
            }

            new PersonalChestUI.Show()
            {
                ShopItemUIData1 = data1,
                ShopItemUIData2 = data2,
                PersonalChestData = propData,
                RemainCardCountDic = remainCardCountDic,
                MyCardList = cardModule.GetAllCards().ToList()
            }.Dispatch();
        }

        [Handler]
        bool Handler(Gacha10ShopItemQuery msg)
        {
            // Returns true only when a 10-count variant whose name contains the requested name,
            // and is not equal to it, was found. ShopItemUIData is left null otherwise.
            if (gacha10Shop_ItemList == null) return false;

            msg.ShopItemUIData = gacha10Shop_ItemList.Find(item => item.ShopItemData.Name != msg.ItemName && item.ShopItemData.Name.Contains(msg.ItemName));

            return msg.ShopItemUIData != null;
        }

        [Handler]
        void Handler(ShopMessage.ShowShopRandomBoxProbability msg)
        {
            // The dialogue opens only when the probability text translates to a non-empty string.
            // The display name goes on the first line and the probability text below it.
            string probability = LocalizationDataRepository.TranslateText(msg.RandomBoxData.ProbabilityTextKey);
            if (probability.Length > 0)
            {
                var displayName = LocalizationDataRepository.TranslateText(msg.RandomBoxData.DisplayNameKey);
                var desc = displayName + "\n" + probability;

                new ModalModule.OpenDialogueMessage()
                {
                    Description = desc,
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    Color = FrameColor.GrayBlue
                }.Dispatch();
            }
        }

        /// <summary>
        /// Compares the shop's start date with the shop day computed from the current UTC time and
        /// the user's timezone offset. When they differ, the shop day has rolled over. The handler
        /// then shows a notice, clears all groups, starts a full rebuild and returns false. It
        /// returns true while the stored day is still current.
        /// </summary>
        [Handler]
        bool Handler(RefreshQuery qry)
        {
            var shopRow = shopModule.GetShop(qry.ShopName);
            var startDate = shopRow.startDate;

            var user = Melvezo.GameSystem.FindModule<ServerDataModule>();
            // TryRead reads the account row for its timezone offset, which shifts the border
            // between shop days.
            var offset = user.User.Account.TryRead().timezoneOffset;
            var now = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
            if (startDate != EpochDate<EvtaRel.EpochDateBorder.BorderShop>.FromTimestamp(now, offset))
            {
                new ModalModule.OpenDialogueMessage()
                {
                    Description = LocalizationDataRepository.TranslateText("Text/Shop/DailyRefresh"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    Color = FrameColor.GrayBlue
                }.Dispatch();

                new ShopUI.ClearShopGroup().Dispatch();

                Initialize(null, false);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The back button and scene changes stay locked for the whole reset. The error callback
        /// unlocks them. On success they are unlocked only inside ChestResetComplete, after its
        /// ReadAll succeeds.
        /// </summary>
        [Handler]
        void Handler(PersonalChestUI.ResetChest msg)
        {
            new UIHistoryModule.SetBackButton()
            {
                LockPopupClose = true,
                LockSceneTranslate = true
            }.Dispatch();

            // The reset targets the first product of the item, the same product whose type
            // UpdatePersonalChestUI checks.
            var goodsName = msg.ShopItemUIData.ShopItemData.ProductDatas[0].Name;
            shopModule.ResetPersonalChest(goodsName, () =>
            {
                Chore.Execute(ChestResetComplete(msg.ShopItemUIData.ShopItemData));
            }, error =>
            {
                new UIHistoryModule.SetBackButton()
                {
                    LockPopupClose = false,
                    LockSceneTranslate = false
                }.Dispatch();
            });
        }

        /// <summary>
        /// Replaces the set rather than merging, so names dropped by the server no longer qualify
        /// for the SpecialOffer group.
        /// </summary>
        void SetSpecialOfferItems(List<string> items)
        {
            specialOfferItems.Clear();
            specialOfferItems.AddRange(items);
        }
        #endregion

        #region Chore

        /// <summary>
        /// Plays the chest effect, waits two seconds, then re-reads the shop. Once the read
        /// succeeds it updates the chest popup, rebuilds the chest's group through RefreshGroup,
        /// shows a completion dialogue and unlocks the back button. The effect object is destroyed
        /// only through the dialogue's cancel action.
        /// </summary>
        IEnumerator ChestResetComplete(ShopItemData shopItemData)
        {
            var effectGo = EffectTool.PlayOnce("Prefabs/FX/Fx_UI_PersonerChest", this.popupCanvas.transform, true);

            yield return WaitFor.Seconds(2f);
            
            shopModule.ReadAll((result) =>
            {
                UpdatePersonalChestUI(shopItemData);

                new ShopSceneModule.RefreshGroup() { ShopType = shopItemData.ShopName }.Dispatch();


                new ModalModule.OpenDialogueMessage()
                {
                    Description = LocalizationDataRepository.TranslateText("Text/Shop/PersonalChestRestCompleteDesc"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    OnCancelAction = () =>
                    {
                        if (effectGo != null)
                        {
                            EffectTool.Destroy(effectGo);
                        }
                    }
                }.Dispatch();
                new UIHistoryModule.SetBackButton()
                {
                    LockPopupClose = false,
                    LockSceneTranslate = false
                }.Dispatch();
            });
        }

        /// <summary>
        /// Acts only when the item's first product is a personal chest. Remaining counts are
        /// rebuilt the same way as in the show handler, preferring the server card box row over the
        /// static table.
        /// </summary>
        void UpdatePersonalChestUI(ShopItemData shopItemData)
        {
            if (shopItemData.ProductDatas[0].Type == ProductType.PersonalChest)
            {
                var propData = RandomBoxDataRepository.GetPersonalChest(shopItemData.ProductDatas[0].Name);
                Dictionary<string, int> remainCardCountDic = propData.CardCountDic;
                CardBoxRow cardBoxRow = serverDataModule.User.CardBox.ReadAll().Find(row => row.cardBoxKey == shopItemData.ProductDatas[0].Name);
                if (cardBoxRow != null)
                {
                    remainCardCountDic = cardBoxRow.remainCards.ToDictionary(x => x.Key.RawValue, x => x.Value);
                }

                new PersonalChestUI.Update()
                {
                    RemainCardCountDic = remainCardCountDic,
                    MyCardList = cardModule.GetAllCards().ToList()
                }.Dispatch();
            }
        }
        /// <summary>
        /// Maps a shop name to a placement id and dispatches a placement message for it. Empty
        /// names return early. Names outside the six listed cases leave the id empty and dispatch
        /// nothing.
        /// </summary>
        void CreateTapjoyPlacement(string currentShopName)
        {

            if (currentShopName.IsNullOrEmpty())
            {
                return;
            }

            string placementID = string.Empty;
            switch (currentShopName)
            {
                case "Cash": // 재화 충전 
                    placementID = "EnterRecharge";
                    break;
                case "Gem":// 젬
                    placementID = "EnterStore_Gem";
                    break;
                case "Gold":// 골드
                    placementID = "EnterStore_Gold";
                    break;
                case "Special":// 스페셜오퍼
                    placementID = "EnterStore_Special";
                    break;
                case "SpecialMission":
                    placementID = "EnterStore_point1";
                    break;
                case "Operation":
                    placementID = "EnterStore_point2";
                    break;
            }

            if (false == placementID.IsNullOrEmpty())
            {
                var module = new CreateTapjoyPlacement();
                module.placementID = placementID;
                module.Dispatch();
            }
        }

        /// <summary>
        /// Builds the group message for one shop type. The message is an update when isUpdate is
        /// true and an add otherwise. The method returns the items the group ends up with, even
        /// when dispatch is suppressed. An empty shop returns a new empty list without sending
        /// anything. An unknown type logs an error and also returns an empty list.
        /// </summary>
        List<ShopItemUIData> InitShopGroup(string shopType, bool isUpdate)
        {
            var dataList = shopModule.GetShopItems(shopType);
            if (dataList.Count == 0)
            {
                return new List<ShopItemUIData>();
            }

            ShopUI.ShopGroupMessage msg;
            if (isUpdate)
            {
                msg = new ShopUI.UpdateShopGroup() { ShopType = shopType, DataList = dataList } as ShopUI.ShopGroupMessage;
            }
            else
            {
                msg = new ShopUI.AddShopGroup() { ShopType = shopType, DataList = dataList } as ShopUI.ShopGroupMessage;
            }

            // This check is always true here, because empty lists returned earlier. It also
            // ensures that DataList[0] in the refresh-shop cases exists.
            if (0 < msg.DataList.Count)
            {
                // Set by the 10-count, SpecialOffer and locked progress-shop cases. When true, the
                // message is built and its items returned, but it is never sent to the UI.
                bool suppressDispatch = false;

                switch (shopType)
                {
                    case ShopType.GemRecharge:
                    case ShopType.GoldRecharge:
                    case ShopType.DevOnly:
                    case ShopType.Tutorial:
                    case ShopType.NewArrivals:
                        // Nothing
                        break;
                    case ShopType.DailyOffer:
                        {
                            var userServer = GameSystem.FindModule<ServerDataModule>();
                            int userLevel = userServer.User.LevelAndExp.TryRead().level;
                            // The cap depends on level and item count. For example, level 9 with 5
                            // items gives 4. Level 12 with 7 items gives 6. Level 20 with 10 items
                            // gives 8. A list shorter than its level's threshold falls through to
                            // the next test and is kept whole, so level 9 with 3 items stays at 3,
                            // and level 12 with 5 items is checked against 8 and stays at 5.
                            if ((userLevel <= 9) && (msg.DataList.Count >= 4))
                            {
                                msg.DataList = msg.DataList.Take(4).ToList();
                            }
                            else if ((userLevel <= 14) && (msg.DataList.Count >= 6))
                            {
                                msg.DataList = msg.DataList.Take(6).ToList();
                            }
                            else
                            {
                                if (msg.DataList.Count >= 8)
                                {
                                    msg.DataList = msg.DataList.Take(8).ToList();
                                }
                            }

                            msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/DailyOffer/AC3112B1");
                            // DailyOffer carries refresh data with IsUserRefresh false. The
                            // progress shops below set it to true.
                            msg.Refresh = new ShopItemGroup.RefreshData() { Row = shopModule.GetShop(shopType), Data = ShopDataRepository.Find(shopType), IsUserRefresh = false };
                        }
                        break;

                    case ShopType.PersonalChest:
                        msg.Comment = LocalizationDataRepository.TranslateText("Text/Shop/PersonalChestDesc");
                        break;

                    case ShopType.PersonalChest_10:
                        // Only this type's previous entries are removed before the new ones are
                        // added, so the other 10-count type's items survive.
                        gacha10Shop_ItemList.RemoveAll(item => item.ShopItemData.ShopName == shopType);
                        gacha10Shop_ItemList.AddRange(msg.DataList);
                        suppressDispatch = true;
                        break;

                    case ShopType.CardPack:
                        msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/CardPack/2F504754");
                        break;

                    case ShopType.CardPack_10:
                        gacha10Shop_ItemList.RemoveAll(item => item.ShopItemData.ShopName == shopType);
                        gacha10Shop_ItemList.AddRange(msg.DataList);
                        suppressDispatch = true;
                        break;

                    case ShopType.SpecialCardDeal:
                        msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/SpecialCardDeal");
                        break;
                    case ShopType.PremiumCardDeal:
                    case ShopType.Package:
                        // Both types use a description key built from the type name, so each needs
                        // its own "Desc" key.
                        msg.Comment = LocalizationDataRepository.TranslateText($"Text/Shop/{shopType}Desc");
                        break;
                    case ShopType.NewSpecialOffer:
                        // Picks the first item that has a real end date. Its local start and end
                        // times fill a ten-slot format string, with minutes padded to two digits,
                        // so 9:05 gives hour 9 and minute "05". When no item has an end date, a
                        // plain description is used.
                        ShopItemUIData querySaleData = msg.DataList.Find(data => data.ShopItemData.EndDate != DateTime.MaxValue);
                        if (querySaleData != null)
                        {
                            DateTime startDate = (System.TimeZone.CurrentTimeZone as System.TimeZone).ToLocalTime(querySaleData.ShopItemData.StartDate);
                            DateTime endDate = (System.TimeZone.CurrentTimeZone as System.TimeZone).ToLocalTime(querySaleData.ShopItemData.EndDate);

                            var desc = LocalizationDataRepository.TranslateText($"Text/Shop/NewSpecialOfferDesc_BlackFriday");

                            msg.Comment = string.Format(desc,
                        startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute.ToString("00"),
                        endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute.ToString("00"));
                        }
                        else
                        {
                            msg.Comment = LocalizationDataRepository.TranslateText("Text/Shop/NewSpecialOfferDesc");
                        }
                        break;

                    case ShopType.MonthlyPackage:
                        {
                            // The day count defaults to 28. It is replaced by the subscription
                            // data's Days only when the "28DaysBundle" item exists, has a
                            // subscription product, and that product's daily data is found.
                            int day = 28;

                            var monthly = msg.DataList.Find(data => data.ShopItemData.Name == "28DaysBundle");
                            if (monthly != null)
                            {
                                var subscription = monthly.ShopItemData.GetProductData(ProductType.Subscription);
                                if (subscription != null)
                                {
                                    string key = subscription.Name;
                                    var data = SubscriptionDataRepository.GetDailySubscriptionData(key);
                                    if (data != null)
                                    {
                                        day = data.Days;
                                    }
                                }
                            }

                            var comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/MonthlyPackage/C585B71E");
                            msg.Comment = string.Format(comment, day);
                        }
                        break;
                    case ShopType.SpecialOffer:
                        // SpecialOffer keeps only items named in the last read. If more than one
                        // qualifies, it shuffles them by random key and keeps one, so each build
                        // can return a different single offer.
                        suppressDispatch = true;
                        msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/SpecialOffer/36836383");
                        msg.DataList = msg.DataList.FindAll(x => specialOfferItems.Contains(x.ShopItemData.Name));

                        if (msg.DataList.Count > 1)
                        {
                            var rng = Melvezo.RandomEx.Random;
                            msg.DataList = msg.DataList.OrderBy(x => rng.Next()).Take(1).ToList();
                        }
                        break;

                    // The progress shops (SpecialOps, Challenge, RChallenge, Arena) share one
                    // pattern. They get a user-refreshable refresh bar and take their cost type
                    // from the first item. Their dispatch is suppressed only when the unlock query
                    // for the related state succeeds and reports it unavailable; a failed query
                    // leaves the group visible.
                    case ShopType.SpecialOps:
                        {
                            msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/Refresh/363AD55F");
                            msg.Refresh = new ShopItemGroup.RefreshData() { Row = shopModule.GetShop(shopType), Data = ShopDataRepository.Find(shopType), IsUserRefresh = true };

                            var query = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.SpecialMission);
                            if (query.Query())
                            {
                                suppressDispatch = (query.IsAvailable == false);
                            }

                            msg.CostType = msg.DataList[0].ShopItemData.ShopPriceType;
                        }
                        break;

                    case ShopType.Challenge:
                        {
                            msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/Refresh/363AD55F");
                            msg.Refresh = new ShopItemGroup.RefreshData() { Row = shopModule.GetShop(shopType), Data = ShopDataRepository.Find(shopType), IsUserRefresh = true };

                            var query = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.Operation);
                            if (query.Query())
                            {
                                suppressDispatch = (query.IsAvailable == false);
                            }

                            msg.CostType = msg.DataList[0].ShopItemData.ShopPriceType;
                        }
                        break;

                    case ShopType.RChallenge:
                        {
                            msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/Refresh/363AD55F");
                            msg.Refresh = new ShopItemGroup.RefreshData() { Row = shopModule.GetShop(shopType), Data = ShopDataRepository.Find(shopType), IsUserRefresh = true };

                            var query = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.ArenaPreparation);
                            if (query.Query())
                            {
                                suppressDispatch = (query.IsAvailable == false);
                            }

                            msg.CostType = msg.DataList[0].ShopItemData.ShopPriceType;
                        }
                        break;
                    case ShopType.Arena:
                        {
                            msg.Comment = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopComment/Refresh/363AD55F");
                            msg.Refresh = new ShopItemGroup.RefreshData() { Row = shopModule.GetShop(shopType), Data = ShopDataRepository.Find(shopType), IsUserRefresh = true };

                            var query = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.RankStandby);
                            if (query.Query())
                            {
                                suppressDispatch = (query.IsAvailable == false);
                            }

                            msg.CostType = msg.DataList[0].ShopItemData.ShopPriceType;
                        }
                        break;

                    default:
                        Trace.Error("InitShopGroup() - INVALID_SHOP_TYPE");
                        return new List<ShopItemUIData>();
                }

                // Tab indices are attached before dispatch. A type in no row of the tab table,
                // such as SpecialOffer or Challenge, gets an empty list.
                msg.TabIndexList = GetTabIndexList(shopType);

                if (suppressDispatch == false) msg.Dispatch();
            }

            return msg.DataList;
        }

        /// <summary>
        /// Waits one fixed update and then the given delay before asking the UI to scroll to the
        /// category. Initialize passes 0.1 seconds.
        /// </summary>
        IEnumerator MoveToCategoryChore(string shopType, float delay = 0)
        {
            yield return WaitFor.FixedUpdate();
            yield return WaitFor.Seconds(delay);

            new ShopUI.MoveToCategory() { ShopType = shopType }.Dispatch();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateMissionMenuIndicatorMessage msg)
        {
            var reddotIndicatdorCheckTarget = msg.Type;

            // Only the Mail indicator type is handled here. Every other type is ignored by this
            // module.
            switch (reddotIndicatdorCheckTarget)
            {
                case IndicatorData.Mail:
                    UpdateMailIndicator();
                    break;
            }
        }

        /// <summary>
        /// Unlock changes can alter which shop items are flagged, so both the mail mark and all tab
        /// marks are recomputed.
        /// </summary>
        [Handler]
        void OnHandle(UnlockMessage.UnlockChangedCall msg)
        {
            InitIndicator();
        }

        void InitIndicator()
        {
            UpdateMailIndicator();
            UpdateTabIndicator();
        }

        /// <summary>
        /// Sets the mail button's state selector to the on or off new-mark state from the indicator
        /// module. A missing button does nothing. The button is expected to carry a
        /// StateSelector_V3 component.
        /// </summary>
        void UpdateMailIndicator()
        {
            var indicatorModule = GameSystem.FindModule<ReddotIndicatorModule>();
            var btnMail = shopUI.MailButton;
            var dataType = IndicatorData.Mail;

            if (btnMail != null)
            {
                var status = indicatorModule.GetContentStatus(dataType);
                var stateSelector = btnMail.GetComponent<StateSelector_V3>();
                if (status)
                {
                    stateSelector.Set(ReddotIndicatorModule.NEW_MARK_ON);
                }
                else
                {
                    stateSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
                }
            }
        }

        void UpdateTabIndicator()
        {
            for (int i = 0; i < tabIndexByShopType.Length; i++)
            {
                UpdateTabIndicatorByTabIndex(i);
            }
        }

        /// <summary>
        /// A tab shows its new-mark when any shop type in its row has at least one item flagged
        /// ShowIndicator. A row whose types all have no items shows no mark.
        /// </summary>
        void UpdateTabIndicatorByTabIndex(int index)
        {
            var shopTypeIndexedArray = tabIndexByShopType[index];
            var showTabIndicator = shopTypeIndexedArray
                .Select(shopType => CheckHasIndicator(shopType))
                .Any(indicatorStatus => indicatorStatus == true);

            shopUI.SetToggleTabNewMarkByTabIndex(index, showTabIndicator);
        }

        /// <summary>
        /// Returns at the first flagged item. An empty item list returns false.
        /// </summary>
        bool CheckHasIndicator(string shopType)
        {
            var shopData = shopModule.GetShopItems(shopType);
            foreach (var item in shopData)
            {
                if (item.ShowIndicator == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every tab row that lists the type, in row order. For example, PersonalChest
        /// gives [0], GoldRecharge gives [2], and a type in no row gives an empty list.
        /// </summary>
        List<int> GetTabIndexList(string shopType)
        {
            var ret = new List<int>();

            for (int index = 0; index < tabIndexByShopType.Length; index++)
            {
                var shopArray = tabIndexByShopType[index];

                if (shopArray.Contains(shopType))
                {
                    ret.Add(index);
                }
            }

            return ret;
        }
    }

    #endregion

}
