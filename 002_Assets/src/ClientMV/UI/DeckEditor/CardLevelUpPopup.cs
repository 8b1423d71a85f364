/*
 * Shows the upgrade preview for one card: the player's gold and particle balances, the card before
 * and after the upgrade, the gold and particle prices, and a copy-count gauge. Initialize works
 * out whether gold suffices and whether the copy count is met or can be made up with particles. It
 * enables the upgrade button only when both hold. Pressing the button dispatches
 * RequestCardLevelUp and closes the popup. A waiting playlist plays while the popup is open, and
 * closing through the background returns to the menu playlist.
 */
using System;
using EvtaRel;
using ClientMV;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Localization;
using Melvezo;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardLevelUpPopup : BasePopup
    {
        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./Bg_Money/ParticleIcon")] StateSelector_V3 haveParticleSelector;
        [SceneObject("./Bg_Money/ParticleCountText")] Text haveParticleCountText;
        [SceneObject("./Bg_Money/GoldCountText")] Text haveGoldCountText;
        [SceneObject("./CARD_Detail_Before")] GraphicRenderTexture beforeCard;
        [SceneObject("./CARD_Detail_After")] CardViewLayout afterCard;

        [SceneObject("./PriceGroup/Icon_Particle")] StateSelector_V3 priceParticleSelector;
        [SceneObject("./PriceGroup/Text_Particle")] Text priceParticleText;
        [SceneObject("./PriceGroup/Text_Gold")] Text priceGoldText;

        [SceneObject("./UpgradeGauge")] MVProgressBar progressBar;
        [SceneObject("./UpgradeGauge")] StatusSelector upgradeGaugeStatus;
        [SceneObject("./UpgradeGauge/Text")] Text upgradeCountText;
        [SceneObject("./UpgradeButton")] Button upgradeButton;

        /// <summary>
        /// Set by Initialize; its card name and level are what the upgrade request sends.
        /// </summary>
        CardElement cardElement;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
                SoundModule.ReturnToMenuPlaylist();
            });
            upgradeButton.onClick.AddListener(OnClickUpgradeButton);
        }

        public void Initialize(CardElement card)
        {
            var getGoldMoneyQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);
            getGoldMoneyQuery.Query();
            int haveGold = getGoldMoneyQuery.Money;
            haveGoldCountText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(haveGold);

            cardElement = card;
            EvtaRel.Data.CardData cardData = cardElement.CardData;
            // next_level holds the current level here. afterCard is first set to it and beforeCard
            // is rendered at that moment; only then is afterCard moved to level + 1, so this order
            // has to be kept.
            int next_level = cardElement.Level;
            afterCard.Set(cardData, next_level, 0);
            beforeCard.RenderNow();

            afterCard.Set(cardData, next_level + 1, 0);

            bool isGoldEnough = false;
            if (haveGold >= cardElement.NextLevelUpGold)
            {
                isGoldEnough = true;
                priceGoldText.color = Color.white;

            }
            else
            {
                priceGoldText.color = Color.red;
            }

            priceGoldText.CheckDefaultFont().text = cardElement.NextLevelUpGold.ToString();

            bool isExtraEnough = false;
            // At level 1, both the owned count and the required count are shifted up by one; e.g.
            // Extra 2 and NextLevelUpCount 4 display as 3/5.
            int curExtra = (cardElement.Level != 1) ? cardElement.Extra : cardElement.Extra + 1;
            int nextExtra = (cardElement.Level != 1) ? cardElement.NextLevelUpCount : cardElement.NextLevelUpCount + 1;
            // A required count above 1 shows the gauge. Otherwise the gauge is marked
            // unupgradeable, filled, and shows the owned count as "+n". In that case isExtraEnough
            // stays false, so the particle price below is still computed.
            if (nextExtra > 1)
            {
                isExtraEnough = curExtra >= nextExtra;
                upgradeGaugeStatus.Set(false == isExtraEnough ? "UnUpgradeable" : "Upgradeable");
                upgradeCountText.CheckDefaultFont().text = string.Format("{0}/{1}", curExtra, nextExtra);
                progressBar.Value = (float)curExtra / (float)nextExtra;

                // The particle price is shown only while copies are still short.
                priceParticleText.SetActive(curExtra < nextExtra);
            }
            else
            {
                upgradeGaugeStatus.Set("UnUpgradeable");
                upgradeCountText.CheckDefaultFont().text = "+" + curExtra;
                progressBar.Value = 1.0f;

                priceParticleText.SetActive(true);
            }



            // 보유 입자        
            CardRarityData cardRarityData = DB.CardRarityDataRepository.Data[card.CardData.rarity];
            var particleMoneyQuery = new MoneyModule.GetMoneyQuery(cardRarityData.ParticleName);
            // A failed particle query only logs an error; the balance read afterwards is used
            // anyway.
            if (!particleMoneyQuery.Query())
            {
                Trace.Error("Invalid Money Type - Particle");
            }

            int haveParticle = particleMoneyQuery.Money;
            haveParticleCountText.CheckDefaultFont().text = ValueTextUpdater.GetLocaleValue(haveParticle);
            haveParticleSelector.Set(cardRarityData.ParticleName);            

            // 필요 입자
            bool isParticleEnough = false;
            // Missing copies are priced in particles. Example: nextExtra 5, curExtra 3 and a ratio
            // of 5 give 2 × 5 = 10 particles, shown in red when the balance is below that.
            if (false == isExtraEnough)
            {
                int shortCount = (nextExtra - curExtra);
                int requiredParticle = shortCount * cardRarityData.RatioOfExtraToParticle;
                priceParticleText.CheckDefaultFont().text = requiredParticle.ToString();
                priceParticleSelector.Set(cardRarityData.ParticleName);

                if (haveParticle >= requiredParticle)
                {
                    isParticleEnough = true;
                    priceParticleText.color = Color.white;
                }
                else
                {
                    priceParticleText.color = Color.red;
                }
            }

            // Gold is always required; the copy requirement can be covered either by the count or
            // by particles.
            upgradeButton.interactable = isGoldEnough && (isExtraEnough || isParticleEnough);
            SoundModule.PlayPlaylistSimple(Playlist.CardUpgradeWaitingLoop);

            Open();
        }

        private void OnClickUpgradeButton()
        {
            // The level sent is the level before the upgrade; CardLevelUpModule uses it as the
            // starting level of its presentation.
            new CardLevelUpModule.RequestCardLevelUp
            {
                CardName = cardElement.CardData.name,
                Level = cardElement.Level
            }.Dispatch();


            // Disabled at once, so a second click cannot send another request before the popup
            // closes.
            upgradeButton.interactable = false;
            SoundModule.PlayUISound(UISound.Confirm, upgradeButton.gameObject);
            Close();
        }
    }
}
