/*
 * Builds one titled section of the shop screen and keeps it in sync with purchase and refresh
 * messages. InitTitle stores the shop type, tooltip comment and refresh data, then sets the
 * header, the currency display, the refresh button and the info button from them. InitItemList
 * picks a prefab for each item from the shop type and its first product, places an instance in a
 * grid, and indexes each item by name or store product key. The handlers use that index to react
 * to completed purchases, and use the stored refresh data to redraw the refresh button. InitTitle
 * must run before either button is clicked, because both read what it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.Common;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Per-item snapshot passed to item prefabs and shop messages: the item's static data, its
    /// server row, and flags computed once in the constructor.
    /// </summary>
    public class ShopItemUIData : UnityEvent
    {
        public readonly ShopItemData ShopItemData;
        public readonly ShopItemRow ShopItem;
        public readonly bool Available;
        public readonly bool TimeBonus;

        /// <summary>
        /// Example: a free time-bonus item with availableCount 1 and a nextAvailableTime in the
        /// past gets Available, TimeBonus and ShowIndicator all true. A paid ordinary item with
        /// availableCount 0 gets Available false.
        /// </summary>
        public ShopItemUIData(ShopItemData shopItemData, ShopItemRow shopItem)
        {
            ShopItemData = shopItemData;
            ShopItem = shopItem;

            bool isTimeBonus = shopItemData.SellingType == SellingType.TimeBonus;
            // The price type "None" marks a free item. Only free items need stock, and free
            // time-bonus items also need their timer to have run out, before they count as
            // available.
            bool isFree = shopItemData.ShopPriceType == "None";
            bool isKeyForChest = shopItemData.ShopPriceType.Contains("KeyForChest");
            bool isInStock = shopItem.availableCount > 0;
            // The current UTC time is read once here, so the flags do not change while the object
            // lives, even after the timer runs out.
            bool isTimeOk = shopItem.nextAvailableTime
                <= DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);

            if (isFree)
            {
                if (isTimeBonus)
                {
                    Available = isInStock && isTimeOk;
                }
                else
                {
                    Available = isInStock;
                }
            }
            else
            {
                // A paid time-bonus item counts as available even with zero stock.
                Available = isTimeBonus || isInStock;
            }

            TimeBonus = isTimeBonus && isInStock && isTimeOk;
            ShowIndicator = TimeBonus && Available;

            // For key-for-chest prices, the indicator is also forced on when the player holds at
            // least one key. A failed money query counts as zero keys.
            if (isKeyForChest)
            {
                var query = new MoneyModule.GetMoneyQuery(shopItemData.ShopPriceType);
                int amount = query.Query() ? query.Money : 0;

                if (amount > 0)
                {
                    ShowIndicator = true;
                }
            }
        }

        /// <summary>
        /// Settable, unlike the other flags, so code outside the constructor can change it later.
        /// </summary>
        public bool ShowIndicator { get; set; }
    }

    /// <summary>
    /// Handles one shop category: its header, optional refresh button, info tooltip and grid of
    /// item prefabs.
    /// </summary>
    public class ShopItemGroup : MVUIPartBehaviour
    {
        /// <summary>
        /// Refresh input passed to InitTitle. Row supplies startDate and refreshCount, and Data
        /// supplies the price list, the money type and RefreshMaxCount. IsUserRefresh false hides
        /// the button.
        /// </summary>
        public class RefreshData
        {
            public ShopRow Row { get; set; }
            public ShopData Data { get; set; }
            public bool IsUserRefresh { get; set; }
        }

        /// <summary>
        /// Message with no payload. Receiving it recomputes the refresh button from the stored
        /// refresh data.
        /// </summary>
        public class UpdateRefreshButton : MessageBase
        {
        }

        #region SceneObject
        /// <summary>
        /// Paths are relative to this object and are resolved into the fields below.
        /// </summary>
        [SceneObject("./TitleText")]
        private Text titleText = null;

        [SceneObject("./Button_Refresh")]
        private Button refreshButton = null;
        [SceneObject("./Button_Refresh/Button/Text_Price")]
        private Text refreshCostText = null;
        [SceneObject("./Button_Refresh/Button/Text_Price")]
        private Text refreshCostDisabledText = null;
        [SceneObject("./Button_Refresh/Button/MoneyIcon")]
        private StateSelector_V3 refreshCostIconSelector = null;

        /// <summary>
        /// Toggled together with itemGroupSizeFitter at the end of InitItemList to force a
        /// relayout.
        /// </summary>
        [SceneObject("./")]
        private ContentSizeFitter shopGroupSizeFitter = null;
        [SceneObject("./ItemGroup")]
        private ContentSizeFitter itemGroupSizeFitter = null;
        [SceneObject("./ItemGroup")]
        private GridLayoutGroup itemGroupGrid = null;

        [SceneObject("./CostGroup")]
        private GameObject costGroup = null;
        [SceneObject("./CostGroup/RewardIcon")]
        private StateSelector_V3 costIcon = null;
        [SceneObject("./CostGroup/Text_Cost")]
        private Text costText = null;

        [SceneObject("./Icon_Information")]
        private Button infoButton = null;
        #endregion

        private const string PREFAB_PATH = "Prefabs/UI/";

        /// <summary>
        /// Set by InitTitle and used by the refresh query and the reset message.
        /// </summary>
        private string myShopType;
        /// <summary>
        /// Tooltip text. An empty or null value hides the info button.
        /// </summary>
        private string comment;
        private RefreshData refreshData;
        /// <summary>
        /// UTC time of the next daily reset. It stays null until SetRefreshData runs with non-null
        /// refresh data, and the refresh click returns early while it is null.
        /// </summary>
        private DateTime? nextDay;
        /// <summary>
        /// Price for the current refresh step, shown in the confirmation dialogue.
        /// </summary>
        private int refreshPrice;
        /// <summary>
        /// Prefix joined with ToyProductId to build the key under which store-bought items are
        /// indexed in shopItemDatas.
        /// </summary>
        readonly string IN_APP_PURCHASE = "com.cyletix.melvezo.marvelbattlelines_";

        /// <summary>
        /// Keyed by ShopItemData.Name. Dictionary.Add throws if two items in one list share a name.
        /// </summary>
        private Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();
        /// <summary>
        /// Index used by the purchase handler. Items without a ToyProductId use their name as the
        /// key; store items use the prefix plus ToyProductId.
        /// </summary>
        private Dictionary<string, ShopItemUIData> shopItemDatas
            = new Dictionary<string, ShopItemUIData>();

        /// <summary>
        /// Maps shop type to localization key. InitTitle throws KeyNotFoundException for a type not
        /// listed here.
        /// </summary>
        private Dictionary<string, string> titleNames;

        protected override void Awake()
        {
            base.Awake();

            titleNames = new Dictionary<string, string>
            {
                { EvtaRel.ShopType.Tutorial, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/035AAD69" },
                { EvtaRel.ShopType.NewArrivals, "ShopUI/Tab/New" },
                { EvtaRel.ShopType.GemRecharge, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/1DFA8DF8" },
                { EvtaRel.ShopType.GoldRecharge, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/7EF25747" },
                { EvtaRel.ShopType.SpecialOps, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/3B55EB59" },
                { EvtaRel.ShopType.Trial, "Text/InfinityMode/ModeName" },
                { EvtaRel.ShopType.RChallenge, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/Challenge" },
                { EvtaRel.ShopType.Arena, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/Arena" },
                { EvtaRel.ShopType.PersonalChest, "Text/Shop/PersonalChestTitle" },
                { EvtaRel.ShopType.CardPack, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/035AAD69" },
                { EvtaRel.ShopType.MonthlyPackage, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/37BC4F99" },
                { EvtaRel.ShopType.SpecialCardDeal, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/38657755" },
                { EvtaRel.ShopType.PremiumCardDeal, "Text/Shop/PremiumCardDealTitle" },
                { EvtaRel.ShopType.NewSpecialOffer, "Text/Shop/NewSpecialOfferTitle" },
                { EvtaRel.ShopType.Package, "Text/Shop/PackageTitle" },
                { EvtaRel.ShopType.SpecialOffer, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/BD83C943" },
                { EvtaRel.ShopType.DailyOffer, "Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/D0F00FE3" },
                { EvtaRel.ShopType.DevOnly, "Text/_workbench_dev00001_3/Canvas/OptionPopup/Frame/ContentsGroup/Dev/TitleText/029DA329" },
            };

            // Hidden until SetRefreshData decides whether it applies.
            refreshButton.SetActive(false);

            // Registered once in Awake. It reads nextDay, refreshData and refreshPrice at click
            // time, so it uses whatever InitTitle and SetRefreshData last stored.
            refreshButton.onClick.AddListener(() =>
            {
                // Does nothing when no reset time is known or user refresh is off for this shop.
                if (nextDay == null
                    || refreshData.IsUserRefresh == false)
                {
                    return;
                }

                // The dialogue opens only if the module accepts the refresh query for this shop
                // type.
                var moduleQuery = new ShopSceneModule.RefreshQuery(myShopType);
                if (moduleQuery.Query() == false)
                {
                    return;
                }

                string description = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Shop/Refresh");
                // Only the Hours and Minutes components go into the text. For example, 5 h 30 min
                // left gives arguments 5, 30 and the price.
                var limit = (TimeSpan)(nextDay - DateTime.UtcNow);
                new ModalModule.OpenDialogueMessage
                {
                    Description = string.Format(description, limit.Hours, limit.Minutes, refreshPrice),
                    ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Yes"),
                    CancelText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/No"),
                    OnConfirmAction = () =>
                    {
                        // The reset request is sent only when the player confirms, keyed by this
                        // group's shop type.
                        var msg = new ShopMessage.ResetShopItem();
                        msg.ShopName = myShopType;
                        msg.Dispatch();
                    },
                }.Dispatch();

                // The click sound plays after the dialogue message is dispatched, whether or not
                // the player later confirms.
                SoundModule.PlayUISound(UISound.Click, refreshButton);
            });
        }

        [Handler]
        private void OnHandle(ShopMessage.CompleteBuyShopItem msg)
        {
            // Store purchases carry ProductId, which matches the prefix-plus-ToyProductId keys.
            // Otherwise the item name is used. Purchases not in this group's index are ignored.
            string productId = msg.ProductId ?? msg.ShopItemData.Name;
            ShopItemUIData uiData;
            if (shopItemDatas.TryGetValue(productId, out uiData))
            {
                // 상점 정보를 새로고침하라는 메세지를 전송
                new ShopSceneModule.RefreshGroup
                {
                    // Asks for the whole category to be reloaded by the item's shop name, which
                    // normally leads back to InitItemList.
                    ShopType = uiData.ShopItemData.ShopName
                }.Dispatch();

                AfterPurchase(uiData.ShopItemData);
            }
        }

        [Handler]
        private void OnHandle(UpdateRefreshButton msg)
        {
            SetRefreshData();
        }

        /// <summary>
        /// Random boxes and personal chests get no popup here. Other items without a ToyProductId
        /// show their rewards, popped from MailModule by item name, in a skipped-presentation
        /// reward popup. Store items open the mailbox instead.
        /// </summary>
        private void AfterPurchase(ShopItemData data)
        {
            // Only the first product decides the branch.
            ProductData pdata = data.GetFirst();

            if (pdata.Type != ProductType.RandomBox
                && pdata.Type != ProductType.PersonalChest)
            {
                if (data.ToyProductId.IsNullOrEmpty())
                {
                    var module = GameSystem.FindModule<MailModule>();
                    new ModalModule.OpenMailRewardCall()
                    {
                        RewardKey = "SHOP_ITEM_PURCHASED",
                        RewardDataList = module.PopItemPurchased(data.Name),
                        IsSkipPresentation = true,
                    }.Dispatch();
                }
                else
                {
                    new ModalModule.OpenMailBoxPopup().Dispatch();
                }
            }
        }

        /// <summary>
        /// Stores the state the buttons read, then sets the title and cost display. SetRefreshData
        /// and SetInfoButton run last because they depend on the values stored here.
        /// </summary>
        public void InitTitle(string shopType, string comment_, RefreshData refresh, string shopPriceType = null)
        {
            myShopType = shopType;
            comment = comment_;
            refreshData = refresh;

            titleText.SetTextTranslator(titleNames[shopType]);

            // If a price type is given but the money query fails, costGroup keeps its previous
            // visibility.
            if (shopPriceType != null)
            {
                var query = new MoneyModule.GetMoneyQuery(shopPriceType);
                if (query.Query() == true)
                {
                    costGroup.SetActive(true);
                    costIcon.Set(shopPriceType);
                    costText.CheckDefaultFont().text = query.Money.ToString();
                }
            }
            else
            {
                costGroup.SetActive(false);
            }

            SetRefreshData();
            SetInfoButton();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Old instances and both indexes are cleared first, so
        /// calling it again does not duplicate items.
        /// </summary>
        public void InitItemList(string shopType, List<ShopItemUIData> itemDataQueue)
        {
            items.Clear();
            itemGroupGrid.transform.ClearChildren();
            shopItemDatas.Clear();

            foreach (ShopItemUIData uiData in itemDataQueue)
            {
                // An empty prefab name means the item is skipped and gets no instance or index
                // entry. This happens for unlisted shop types and for a null shopType.
                string prefabName = string.Empty;

                if (shopType != null)
                {
                    switch (shopType)
                    {
                        case EvtaRel.ShopType.GemRecharge:
                        case EvtaRel.ShopType.GoldRecharge:
                            prefabName = "ShopItem_Recharge_V2";
                            break;

                        case EvtaRel.ShopType.SpecialOps:
                        // The literal "Challenge" is handled in addition to the RChallenge
                        // constant.
                        case "Challenge":
                        case EvtaRel.ShopType.RChallenge:
                        case EvtaRel.ShopType.Arena:
                            if (uiData.ShopItemData.GetFirst().Type == ProductType.Card
                                || uiData.ShopItemData.GetFirst().Type == ProductType.CardPack)
                            {
                                prefabName = "ShopItem_Mode_Card_V2";
                            }
                            else
                            {
                                prefabName = "ShopItem_Mode_Normal_V2";
                            }
                            break;

                        // Uses the chest prefab when the first product is a personal-chest box,
                        // and the plain item prefab otherwise.
                        case EvtaRel.ShopType.PersonalChest:
                            {
                                RandomBoxPersonalChestData data
                                    = RandomBoxDataRepository
                                        .GetPersonalChest(uiData.ShopItemData.ProductDatas[0].Name);

                                if (data != null)
                                {
                                    prefabName = "ShopItem_PersonalChest";
                                }
                                else
                                {
                                    prefabName = "ShopItem_PersonalChest_Item";
                                }
                            }
                            break;
                        case EvtaRel.ShopType.CardPack:
                        case EvtaRel.ShopType.NewArrivals:
                            // Bundles with Count above 1, and products with no random-box data,
                            // leave the name empty and are skipped. A box with pickup cards gets
                            // the event prefab.
                            if (uiData.ShopItemData.ProductDatas[0].Count > 1)
                            {
                                break;
                            }

                            {
                                var data = RandomBoxDataRepository.GetRandomBoxData(
                                    uiData.ShopItemData.ProductDatas[0].Name);

                                if (data != null)
                                {
                                    if (data.GetPickupCardNameList().Count > 0) //픽업 카드팩이면 다른리소스 사용
                                    {
                                        prefabName = "ShopItem_EventRandomBox";
                                    }
                                    else
                                    {
                                        prefabName = "ShopItem_RandomBox_V2";
                                    }
                                }
                            }
                            break;

                        // Cards and card packs, then random boxes, then everything else each get
                        // their own daily prefab, decided by the first product type.
                        case EvtaRel.ShopType.DailyOffer:
                            if (uiData.ShopItemData.GetFirst().Type == ProductType.Card
                                || uiData.ShopItemData.GetFirst().Type == ProductType.CardPack)
                            {
                                prefabName = "ShopItem_Daily_Card_V2";
                            }
                            else if (uiData.ShopItemData.GetFirst().Type == ProductType.RandomBox)
                            {
                                prefabName = "ShopItem_RandomBox_V2";
                            }
                            else
                            {
                                prefabName = "ShopItem_Daily_Normal_V2";
                            }
                            break;

                        case EvtaRel.ShopType.SpecialCardDeal:
                        case EvtaRel.ShopType.PremiumCardDeal:
                            prefabName = "ShopItem_SpecialCardDeal_V2";
                            break;

                        case EvtaRel.ShopType.NewSpecialOffer:
                            prefabName = "ShopItem_CosmicCluster_V2";
                            break;

                        case EvtaRel.ShopType.Package:
                        case EvtaRel.ShopType.MonthlyPackage:
                            prefabName = "ShopItem_Package_V2";
                            break;

                        case EvtaRel.ShopType.SpecialOffer:
                            prefabName = "ShopItem_CosmicCluster_V2";
                            break;

                        case EvtaRel.ShopType.DevOnly:
                        case EvtaRel.ShopType.Tutorial:
                            prefabName = "ShopItem_RandomBox_V2";
                            break;
                    }
                }

                if (prefabName.Length > 0)
                {
                    BaseShopItem prefab = BundleResources.Load<BaseShopItem>(PREFAB_PATH + prefabName);
                    if (prefab != null)
                    {
                        // shopItem 오브젝트 생성
                        BaseShopItem shopItem = Instantiate(prefab, transform);
                        shopItem.SetData(uiData);
                        var size = shopItem.GetComponent<RectTransform>().rect.size;
                        // The grid cell size is taken from each new instance, so the last item's
                        // size applies to every cell.
                        itemGroupGrid.cellSize = new Vector2(size.x, size.y);
                        shopItem.transform.SetParent(itemGroupGrid.transform);

                        // Suffixing the item name keeps instances of the same prefab distinct in
                        // the hierarchy.
                        shopItem.name = shopItem.name + "_" + uiData.ShopItemData.Name;
                        items.Add(uiData.ShopItemData.Name, shopItem.gameObject);

                        // For store items with a repeated ToyProductId, the first item keeps the
                        // key. For example, ToyProductId "p1" is stored under the prefix plus
                        // "p1".
                        if (uiData.ShopItemData.ToyProductId.IsNullOrEmpty())
                        {
                            shopItemDatas.Add(uiData.ShopItemData.Name, uiData);
                        }
                        else if (!shopItemDatas.ContainsKey(IN_APP_PURCHASE + uiData.ShopItemData.ToyProductId))
                        {
                            shopItemDatas.Add(IN_APP_PURCHASE + uiData.ShopItemData.ToyProductId, uiData);
                        }
                    }
                    else
                    {
                        // A missing prefab is logged and skipped, so the rest of the list still
                        // builds.
                        Debug.Log("Prefab Instantiate Failed : " + PREFAB_PATH + prefabName);
                    }
                }
            }

            // UI 강제 갱신
            itemGroupSizeFitter.enabled = false;
            // Disabling and re-enabling each fitter marks its layout for rebuild, so the grid and
            // the whole group resize to the new items.
            itemGroupSizeFitter.enabled = true;
            shopGroupSizeFitter.enabled = false;
            shopGroupSizeFitter.enabled = true;
        }

        /// <summary>
        /// Returns null when no item with that name was built in the last InitItemList.
        /// </summary>
        public GameObject FindItemByName(string itemName)
        {
            GameObject gameObject = null;
            items.TryGetValue(itemName, out gameObject);
            return gameObject;
        }

        /// <summary>
        /// With null refresh data, only the button is hidden and nextDay keeps its last value.
        /// Otherwise nextDay is recomputed, and the button is shown only when user refresh is on
        /// and the money type resolves.
        /// </summary>
        private void SetRefreshData()
        {
            if (refreshData == null)
            {
                refreshButton.SetActive(false);
            }
            else
            {
                ServerDataModule serverDataModule = GameSystem.FindModule<ServerDataModule>();
                EvtaRel.TimezoneOffset offset = serverDataModule.User.Account.TryRead().timezoneOffset;

                // nextDay is startDate, read in the account's timezone offset, plus one day, then
                // converted to UTC.
                nextDay = (refreshData.Row.startDate.ToTimestamp(offset) + TimeSpan.FromDays(1.0))
                    .ToDateTime(DrasaBex.Timezone.UTC);

                if (refreshData.IsUserRefresh == false)
                {
                    refreshButton.SetActive(false);
                    return;
                }

                ShopRow shopData = refreshData.Row;
                ShopData row = refreshData.Data;

                // Prices come from a slash-separated list, and int.Parse throws on non-numeric
                // entries. Example: "10/20/50" with RefreshMaxCount 3 gives 10 for refreshCount 0
                // and 20 for count 1. A count of 5 gives Math.Min(5, 2) = 2, so the price is 50.
                List<int> priceList = row.RefreshPrice.Split('/').Select(int.Parse).ToList();
                int refreshIndex = Math.Min(shopData.refreshCount, row.RefreshMaxCount - 1);
                refreshPrice = priceList[refreshIndex];

                bool isEnough = false;
                string costMoneyType = row.RefreshMoneyType;
                MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery(costMoneyType);

                // An unknown money type is logged and hides the button.
                if (query.Query() == true)
                {
                    isEnough = query.Money >= refreshPrice;
                }
                else
                {
                    Trace.Error("SerRefreshData() - INVALID_MONEY");
                    refreshButton.SetActive(false);
                    return;
                }

                refreshButton.SetActive(true);
                // When the player cannot afford the refresh, the button stays visible but cannot
                // be clicked.
                refreshButton.interactable = isEnough;

                refreshCostIconSelector.Set(costMoneyType);

                if (isEnough)
                {
                    refreshCostText.CheckDefaultFont().text = refreshPrice.ToString();
                }
                else
                {
                    refreshCostDisabledText.CheckDefaultFont().text = refreshPrice.ToString();
                }
            }
        }

        private void SetInfoButton()
        {
            // Listeners are cleared before adding, so repeated InitTitle calls do not stack
            // popups. The popup reads comment and nextDay when clicked.
            infoButton.SetActive(!comment.IsNullOrEmpty());
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(() =>
            {
                new ModalModule.OpenTooltipInfoPopup
                {
                    Comment = comment,
                    NextDay = nextDay,
                    Position = Camera.main.WorldToScreenPoint(infoButton.transform.position),
                }.Dispatch();
            });
        }
    }
}
