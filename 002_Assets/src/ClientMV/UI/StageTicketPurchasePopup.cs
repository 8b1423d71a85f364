/*
 * Asks the player to buy an entry ticket for one stage with a given currency. Initialize stores
 * the stage and currency, queries the player's holdings, fills in the icon, amount and price,
 * enables the buy button only when the holdings cover the price, and opens the popup. The buy
 * button dispatches PuhrchaseTicket with the stored stage ID and closes the popup quickly. The
 * shop button switches to the recharge shop for that currency, and a background click closes the
 * popup.
 */
using ClientMV.Sound;
using EvtaRel;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class StageTicketPurchasePopup : BasePopup
    {
        public class PuhrchaseTicket : Melvezo.MessageBase
        {
            public int StageID;
        }

        [Melvezo.SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [Melvezo.SceneObject("./MoneyGroup/MoneyIcon")]
        StateSelector.StateSelector_V3 moneyIcon;
        [Melvezo.SceneObject("./MoneyGroup/ValueText")]
        Text moneyText;
        [Melvezo.SceneObject("./BuyButtonGroup/2/MoneyIcon")]
        StateSelector.StateSelector_V3 priceIcon;
        [Melvezo.SceneObject("./BuyButtonGroup/2/PriceText")]
        Text priceText;
        [Melvezo.SceneObject("./ShopButton")]
        Button shopButton;
        [Melvezo.SceneObject("./BuyButton")]
        Button buyButton;

        int stageID;
        MoneyType moneyType;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.bgTrigger.gameObject);
                this.Close();
            });

            this.shopButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.shopButton.gameObject);

                // Gem maps to the gem recharge shop; every other currency goes to the gold
                // recharge shop.
                var shopType = this.moneyType == MoneyType.Gem 
                    ? ShopType.GemRecharge
                    : ShopType.GoldRecharge;

                MVStateModule.SwitchToShop message = new MVStateModule.SwitchToShop();
                message.ShopType = shopType;
                message.Dispatch();
            });
            this.buyButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.shopButton.gameObject);

                PuhrchaseTicket message = new PuhrchaseTicket();
                message.StageID = this.stageID;
                message.Dispatch();
                this.QuickClose();
            });
        }

        public void Initialize(int stageID, MoneyType moneyType, int price)
        {
            this.stageID = stageID;
            this.moneyType = moneyType;

            var queryGetMoney = new MoneyModule.GetMoneyQuery(moneyType.RawValue);
            bool result = queryGetMoney.Query();
            // A failed query counts as zero holdings, which disables buying for any positive
            // price.
            var money = result ? queryGetMoney.Money : 0;

            // 요금제
            this.moneyIcon.Set(moneyType.RawValue);
            // 보유량
            this.moneyText.text = money.ToString();
            // 가격
            this.priceIcon.Set(moneyType.RawValue);
            this.priceText.text = price.ToString();
            // Example: holding 80 against a price of 100 leaves the button non-interactable;
            // holding 100 enables it.
            this.buyButton.interactable = money >= price;

            Open();
        }
    }
}
