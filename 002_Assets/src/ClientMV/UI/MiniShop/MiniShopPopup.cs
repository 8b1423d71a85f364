/*
 * Shows a small gem-recharge shop popup. Awake wires the background, close and mail buttons.
 * Initialize needs ShopModule to be registered: it fills the scroll view with one item group for
 * the gem-recharge shop type, sends billing requests on Android and iOS, and sets the mail
 * new-mark. Handler methods then keep that mark current and show or hide an input blocker around
 * purchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ClientMV.UI.MiniShop
{
    public class MiniShopPopup : BasePopup
    {
        ShopModule shopModule;

        private const string PREFAB_PATH = "Prefabs/UI/";
        private const string PREFAB_NAME = "ShopItemGroup";

        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;

        [SceneObject("./ScrollRect")]
        private MVScrollRect_V2 scrollRect;

        [SceneObject("./InputBlock")]
        private GameObject inputBlock;

        [SceneObject("./MailButton")]
        [HideInInspector]
        private readonly Button mailButton;

        [SceneObject("./Button_Ok")]
        private Button closeButton;

        protected override void Awake()
        {
            base.Awake();
            // Clicking the background closes the popup the same way as the OK button, with the
            // same click sound.
            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, closeButton.gameObject);
                Close();
            });
            closeButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, closeButton.gameObject);
                Close();
            });
            mailButton.onClick.AddListener(() =>
            {
                // The mailbox popup is opened by dispatching a request.
                new ModalModule.OpenMailBoxPopup().Dispatch(null);
                SoundModule.PlayUISound(UISound.Click, mailButton.gameObject);
            });
        }

        public void Initialize()
        {
            shopModule = GameSystem.FindModule<ShopModule>();

            string gemRechargeShopType = ShopType.GemRecharge;
            List<ShopItemUIData> shopDataList = shopModule.GetShopItems(gemRechargeShopType);
            // The group prefab is loaded from PREFAB_PATH + PREFAB_NAME, that is
            // Prefabs/UI/ShopItemGroup, and is parented under the scroll content.
            ShopItemGroup shopItemGroup = ShopItemGroup.Instantiate(BundleResources.Load<ShopItemGroup>(PREFAB_PATH + PREFAB_NAME), scrollRect.content.transform);
            shopItemGroup.InitTitle(gemRechargeShopType, "※임시", null, null);
            shopItemGroup.InitItemList(gemRechargeShopType, shopDataList);
            shopItemGroup.name = shopItemGroup.name + "_" + gemRechargeShopType;

            InitToy(shopDataList);

            // Only the Y of the content's anchored position is replaced, with -100; X stays as it
            // was.
            scrollRect.content.anchoredPosition = scrollRect.content.anchoredPosition.OverrideY(-100);

            UpdateMailIndicator();
        }

        private void InitToy(List<ShopItemUIData> shopDataList)
        {
            // On Android and iOS a restore is requested on every Initialize, whether or not any
            // item has a product id.
            if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
            {
                new Melvezo.ToyModule.BillingRetoreRequest().Dispatch(null);
            }

            // Only items with a non-empty ToyProductId go into the product request, and no request
            // is sent if none has one.
            var validShopDataList = shopDataList.FindAll((x) => { return !x.ShopItemData.ToyProductId.IsNullOrEmpty(); });
            if (UnityPlatform.IsAndroid || UnityPlatform.IsIOS)
            {
                if (validShopDataList.Any())
                {
                    var request = new Melvezo.ToyModule.BillingRequestProducts();
                    request.RequestProducts = validShopDataList;
                    request.Dispatch(null);
                }
            }
        }

        private void UpdateMailIndicator()
        {
            var reddotModule = GameSystem.FindModule<ReddotIndicatorModule>();
            // Skipped when the mail button is not bound. Otherwise its state selector shows
            // NEW_MARK_ON when the reddot module reports mail content, and NEW_MARK_OFF when it
            // does not.
            if (mailButton != null)
            {
                bool mailState = reddotModule.GetContentStatus(ClientMV.Data.IndicatorData.Mail);
                if (mailState)
                {
                    mailButton.GetComponent<ClientMV.UI.StateSelector.StateSelector_V3>().Set(ReddotIndicatorModule.NEW_MARK_ON);
                }
                else
                {
                    mailButton.GetComponent<ClientMV.UI.StateSelector.StateSelector_V3>().Set(ReddotIndicatorModule.NEW_MARK_OFF);
                }
            }
        }

        [Melvezo.Handler]
        private bool Handler(ShopSceneModule.RefreshQuery qry)
        {
            // Answers the refresh query with true and does nothing else.
            return true;
        }

        [Melvezo.Handler]
        private void OnHandle(ReddotMessage.UpdateMissionMenuIndicatorMessage msg)
        {
            // Indicator updates for other types are ignored.
            if (msg.Type == ClientMV.Data.IndicatorData.Mail)
            {
                UpdateMailIndicator();
            }
        }

        [Melvezo.Handler]
        void Handler(ShopUI.EnableInputBlock msg)
        {
            // The blocker stays shown until a purchase completes or a disable message arrives.
            inputBlock.SetActive(true);
        }

        [Melvezo.Handler]
        void OnHandle(ShopMessage.CompleteBuyShopItem msg)
        {
            inputBlock.SetActive(false);
        }

        [Melvezo.Handler]
        void Handler(ShopUI.DisableInputBlock msg)
        {
            inputBlock.SetActive(false);
        }
    }
}
