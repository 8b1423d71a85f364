/*
 * Shows a purchase popup priced in keys: it lists the player's exchange currency and held keys,
 * and when keys fall short, it shows how much exchange currency covers the gap. Initialize must
 * run first; it stores the buy callback, fills the texts, decides whether buying is possible,
 * picks one of three titles and then opens the popup. Buy plays a click, invokes the callback and
 * quick-closes. Background and cancel play a click and close.
 */
namespace ClientMV.UI
{
    using System;
    using UnityEngine;
    using ClientMV;
    using UnityEngine.UI;
    using ClientMV.Sound;
    using Melvezo;
    using EvtaRel;
    using ClientMV.Data;
    using static ClientMV.Data.DB;

    public class ChestKeyPurchasePopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./TitleText")]
        ClientMV.Localization.TextTranslator titleText;

        [SceneObject("./MoneyGroup/MoneyIcon_Key")]
        StateSelector.StateSelector_V3 moneyIcon;
        [SceneObject("./MoneyGroup/ValueText_Key")]
        Text moneyText;
        [SceneObject("./MoneyGroup/Text_TitleKey")]
        Text moneytitleText;

        [SceneObject("./BuyButtonGroup/2/MoneyIcon")]
        StateSelector.StateSelector_V3 priceIcon;
        [SceneObject("./BuyButtonGroup/2/PriceText")]
        Text priceText;

        [SceneObject("./MoneyGroup/MoneyIcon")]
        StateSelector.StateSelector_V3 exchangeMoneyIcon;
        [SceneObject("./MoneyGroup/ValueText")]
        Text exchangeMoneyText;

        [SceneObject("./CancelButton")]
        Button cancelButton;
        [SceneObject("./BuyButton")]
        Button buyButton;
        [SceneObject("./BuyButton/Text")]
        Text buyButtonText;

        /// <summary>
        /// Set by Initialize, and the buy listener invokes it directly, so Initialize must run
        /// before the buy button can be pressed.
        /// </summary>
        private Action onClickBuy;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() => { SoundModule.PlayUISound(UISound.Click, bgTrigger.gameObject); Close(); });
            cancelButton.onClick.AddListener(() => { SoundModule.PlayUISound(UISound.Click, cancelButton.gameObject); Close(); });
            // The callback runs before QuickClose.
            buyButton.onClick.AddListener(() => { SoundModule.PlayUISound(UISound.Click, cancelButton.gameObject); onClickBuy(); QuickClose(); });
        }

        public void Initialize(int itemCount, EvtaRel.MoneyType priceKeyType, PersonalChestKeyData priceKeyData, int price, Action onClickBuy)
        {
            this.onClickBuy = onClickBuy;

            //로비 상단 스와이프형 머니 블럭
            var exchangeQuery = new MoneyModule.GetMoneyQuery(priceKeyData.ExchangeMoneyType);
            // A failed query counts as 0 credit.
            int exchangeCredit = exchangeQuery.Query() ? exchangeQuery.Money : 0;
            exchangeMoneyIcon.Set(priceKeyData.ExchangeMoneyType);
            exchangeMoneyText.text = exchangeCredit.ToString();

            // ============================================================================================================

            //보유 키
            var holdingQuery = new MoneyModule.GetMoneyQuery(priceKeyType.RawValue);
            int holdingKeyCount = holdingQuery.Query() ? holdingQuery.Money : 0;
            moneyIcon.Set(priceKeyData.KeyIcon);
            moneyText.text = holdingKeyCount.ToString();
            moneytitleText.SetTextTranslator(priceKeyData.NameLocalKey);

            //구매버튼
            buyButton.interactable = holdingKeyCount >= price;

            if (holdingKeyCount < price)
            {
                //구매버튼에 차감되는 값 표시
                int deductCredit = (price - holdingKeyCount) * priceKeyData.ExchangeRate;

                priceText.SetActive(true);
                priceText.text = (deductCredit).ToString();

                priceIcon.Set(priceKeyData.ExchangeMoneyType);

                buyButton.interactable = exchangeCredit >= deductCredit;
            }
            else
            {
                priceText.SetActive(false);
                buyButtonText.SetTextTranslator("Text/Button/Confirm");
            }

            //타이틀
            if (holdingKeyCount >= price)
                titleText.SetTextTranslator("Text/_workbench_ys37003_3/Canvas/StageTicketPurchasePopup/Frame/TitleText/1",
                    LocalizationDataRepository.TranslateText(priceKeyData.NameLocalKey), price, itemCount);
            else if (holdingKeyCount < price && holdingKeyCount > 0)
                titleText.SetTextTranslator("Text/_workbench_ys37003_3/Canvas/StageTicketPurchasePopup/Frame/TitleText/2",
                    LocalizationDataRepository.TranslateText(priceKeyData.NameLocalKey), price - holdingKeyCount, itemCount);
            else
                titleText.SetTextTranslator("Text/_workbench_ys37003_3/Canvas/StageTicketPurchasePopup/Frame/TitleText/3",
                    LocalizationDataRepository.TranslateText(priceKeyData.NameLocalKey), price, itemCount);

            // Opens only after every text and state has been set.
            Open();
        }
    }
}
