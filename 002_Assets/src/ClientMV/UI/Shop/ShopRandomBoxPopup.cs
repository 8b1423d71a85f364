/*
 * Shows the cards drawn from a purchased random box in a popup that reveals them one at a time. A
 * purchase-complete message sets the title from the box's display name. A page message stores the
 * card list, sizes the reward area for one or two rows and opens the popup. Opening fades a black
 * overlay out, shows the window and starts a coroutine that builds a slot per card, plays each
 * slot's animation in turn and only then enables card detail clicks and both buttons. Closing
 * slides the window up, then destroys the slots and restores the starting state so the popup can
 * be reused.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using static Melvezo.ToyModule;
using IxmeZa;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    /// <summary>
    /// 상점의 랜덤박스 팝업이 열리며, 랜덤하게 얻은 카드의 리스트를 확인해볼 수 있는 클래스입니다.
    /// </summary>
    public class ShopRandomBoxPopup : BasePopup
    {
        /// <summary>
        /// Seconds for the overlay fade and for the gap between successive slot reveals.
        /// </summary>
        private const float TWEEN_INTERVAL = 0.3f;

        /// <summary>
        /// Card prefab holder passed by reference to LoadIfNull each time a card is built.
        /// </summary>
        private GameObject csPrefab;
        
        [SceneObject("./Background")]
        private Image backgroundImage;

        [SceneObject("./GlowOverlay")]
        private Image overlayImage;

        [SceneObject("./RewardGrouop")]
        private RectTransform rewardGroup;

        [SceneObject("./Product")]
        private GameObject product;

        [SceneObject("./Content/Rewards/TitleText")]
        private Text title;

        /// <summary>
        /// Template slot that is cloned once per card; its StatusSelector_old drives the reveal
        /// animation states.
        /// </summary>
        [SceneObject("./RewardSlotSample")]
        private StatusSelector_old rewardSlotSample;

        [SceneObject("./CardPointUI")]
        private CardPointUI cardPointUI;

        [SerializeField, FoldoutGroup("Object Link"), Indent(1), Title("Window")]
        private GameObject window;

        [SerializeField, FoldoutGroup("Object Link"), Indent(1), Title("Button")]
        private Button confirmButton;

        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private Button closeButton;

        /// <summary>
        /// Window position captured in Awake and restored after the close slide has moved it.
        /// </summary>
        private Vector3 beginPosition;

        /// <summary>
        /// Running highest rarity seen by GetColorByCardRarity(string); it is reset to Common on
        /// close.
        /// </summary>
        private CardRarity mostHighLevel;

        /// <summary>
        /// Cards from the last page message, read when the reveal coroutine builds the slots.
        /// </summary>
        private List<string> cardList = null;

        protected override void Awake()
        {
            base.Awake();
            // Both buttons close the popup. They start disabled and are enabled only at the end of
            // PlayRewardProduction, so the popup cannot be dismissed mid-reveal.
            this.closeButton.onClick.AddListener(this.Close);
            this.confirmButton.onClick.AddListener(this.Close);
            this.beginPosition = window.transform.localPosition;
            this.mostHighLevel = CardRarity.Common;
            confirmButton.enabled = false;
            closeButton.enabled = false;
            
            closeButton.onClick.AddListener(() => {
                ClientMV.Sound.SoundModule.PlayUISound(UISound.Cancel, closeButton);
            });
            confirmButton.onClick.AddListener(() =>
            {
                ClientMV.Sound.SoundModule.PlayUISound(UISound.Click, confirmButton);
            });
            // The card point panel is shown only when the CardPoint feature option is Enable.
            FeatureOption option = FeatureMatrix.Get("CardPoint");
            cardPointUI.SetActive(option == FeatureOption.Enable);
            this.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            var notch = base.GetComponentInParent<NotchSupport>();
            // With a NotchSupport parent that is disabled, the panel is raised by its bottom
            // margin: y -500 with a margin of 40 becomes -460.
            if (notch != null && notch.enabled == false)
            {
                float y = cardPointUI.transform.localPosition.y + notch.MarginBottom;
                cardPointUI.transform.localPosition = cardPointUI.transform.localPosition.OverrideY(y);
            }
        }

        [Handler]
        private void OnHandle(ShopMessage.CompleteBuyShopItem msg)
        {
            if (msg.ShopItemData == null)
                return;

            // Only the first product counts; a purchase whose first product is not a random box is
            // ignored.
            ProductData productData = msg.ShopItemData.GetFirst();
            if (productData.Type != ProductType.RandomBox)
                return;

            ZENMETIXTrackingEvent tracking = new ZENMETIXTrackingEvent();
            tracking.eventName = "Gatcha pulls";
            tracking.Dispatch();

            // The product name is the lookup key for the box data, whose display-name key becomes
            // the title's translation.
            RandomBoxData randomBox = DB.RandomBoxDataRepository.GetRandomBoxData(productData.Name);
            string key = randomBox.DisplayNameKey;
            TextTranslatorEx.SetTextTranslator(title, key);
        }

        [Handler]
        private void OnHandle(ShopMessage.SetRandomBoxPageMessage msg)
        {
            this.cardList = msg.CardList;
            // Child 1 of product is the second row, used only past three cards. With 3 cards it is
            // hidden and the group is 650 high; with 4 it is shown and the group is 800 high.
            product.transform.GetChild(1).SetActive(cardList.Count > 3);
            this.rewardGroup.sizeDelta = this.rewardGroup.sizeDelta.OverrideY(cardList.Count <= 3 ? 650 : 800);
            this.Open();
        }

        public override Tween GetOpenSequence()
        {
            this.overlayImage.SetActive(true);
            this.overlayImage.color = Color.black;
            // The fade runs on its own and is not part of the returned sequence, which holds only
            // the callback that shows the window and starts the reveal coroutine.
            this.overlayImage.DOFade(0, TWEEN_INTERVAL).OnComplete(() =>
            {
                this.overlayImage.SetActive(false);
            });
            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallbackFix(() =>
            {
                this.backgroundImage.SetActive(true);
                window.SetActive(true);
                Chore.Execute(PlayRewardProduction);
            });
            sequence.Play();
            return sequence;
        }

        public override Tween GetCloseSequence()
        {
            if (this.gameObject == null) return null;
            // Buttons are locked again so the next opening stays locked until its own reveal ends.
            this.confirmButton.enabled = false;
            this.closeButton.enabled = false;
            
            Sequence sequence = DOTween.Sequence();
            // Slides the window up 300 units in 0.2 s, then resets everything in the following
            // callback.
            sequence.Append(this.window.transform.DOLocalMoveY(300, 0.2f).SetEase(Ease.InExpo));
            sequence.AppendCallbackFix(() =>
            {
                // Destroying the slots in both rows keeps the next page from adding to the old
                // cards.
                this.product.transform.GetChild(0).ClearChildren();
                this.product.transform.GetChild(1).ClearChildren();
                this.window.transform.localPosition = this.beginPosition;
                this.backgroundImage.SetActive(false);
                window.SetActive(false);
                this.overlayImage.color = new Color(1, 1, 1, 0);
                this.overlayImage.SetActive(false);
                this.mostHighLevel = CardRarity.Common;
            });
            sequence.Play();
            return sequence;
        }

        /// <summary>
        /// Raises mostHighLevel to this card's rarity when it is higher, comparing by the enum's
        /// numeric order, then maps the rarity to a colour; any value outside the five listed gives
        /// black.
        /// </summary>
        private Color GetColorByCardRarity(string cardName)
        {
            var cardData = DB.CardDataRepository.GetCardData(cardName);
            this.mostHighLevel = cardData.rarity <= this.mostHighLevel ? this.mostHighLevel : cardData.rarity;
            switch (cardData.rarity)
            {
                case CardRarity r when r == CardRarity.Common:
                    return Color.white;
                case CardRarity r when r == CardRarity.Uncommon:
                    return Color.green;
                case CardRarity r when r == CardRarity.Rare:
                    return Color.blue;
                case CardRarity r when r == CardRarity.Epic:
                    return Color.magenta;
                case CardRarity r when r == CardRarity.Legendary:
                    return Color.yellow;
                default:
                    return Color.black;
            }
        }

        /// <summary>
        /// Same colour mapping, without a card lookup and without touching mostHighLevel.
        /// </summary>
        private Color GetColorByCardRarity(CardRarity rarity)
        {
            switch (rarity)
            {
                case CardRarity r when r == CardRarity.Common:
                    return Color.white;
                case CardRarity r when r == CardRarity.Uncommon:
                    return Color.green;
                case CardRarity r when r == CardRarity.Rare:
                    return Color.blue;
                case CardRarity r when r == CardRarity.Epic:
                    return Color.magenta;
                case CardRarity r when r == CardRarity.Legendary:
                    return Color.yellow;
                default:
                    return Color.black;
            }
        }

        /// <summary>
        /// Builds one slot and hand-card view per name. Indexes 0 to 2 go to the first row and 3
        /// onward to the second, so five cards split into 3 and 2.
        /// </summary>
        public void SetRandomBoxPage(List<string> randomBox, bool packCard = false)
        {
            var count = randomBox.Count;
            for (var i = 0; i < count; i++)
            {
                var parant = i >= 3 ? product.transform.GetChild(1) : product.transform.GetChild(0);
                GameObject set = Instantiate(rewardSlotSample.gameObject, parant);
                set.transform.SetSiblingIndex(i);
                GameObject card = Instantiate<GameObject>(BundleResources.LoadIfNull(ref csPrefab, "Prefabs/UI/Card/CARD_Hand"), set.transform);
                var cardData = DB.CardDataRepository.GetCardData(randomBox[i]);
                // The card is parented to the slot and reset to unit scale at the slot's origin.
                card.transform.localScale = Vector3.one;
                card.transform.localPosition = Vector3.zero;
                card.SetActive(true);
                var cardHandLayout = card.GetComponent<CardViewHandLayout>();
                cardHandLayout.Set(cardData, 1, 0);

                if (packCard)
                {
                    // Pack mode overlaps cards by setting the product layout spacing to -120; the
                    // reveal coroutine calls this method with the default false.
                    product.GetComponent<HorizontalLayoutGroup>().spacing = -120;
                }

                var detailHandler = card.GetComponent<ShowDetailCardPointerHandler>();
                // Detail clicks stay off until PlayRewardProduction has revealed every slot.
                detailHandler.enabled = false;
                detailHandler.OnClick = index =>
                {
                    // A click opens the detail popup for the clicked card's name and level, with
                    // SetupUpgrade set.
                    CardInfo cardInfo = index.GetCardInfo();

                    ModalModule.OpenDetailCardPopup msg = new ModalModule.OpenDetailCardPopup();
                    msg.CardData = DB.CardDataRepository.GetCardData(cardInfo.CardName);
                    msg.Level = cardInfo.Level;
                    msg.SetupUpgrade = true;
                    msg.Dispatch();
                };

                // Only Rare and Epic cards get looping glow effects under the card's Groups child.
                // The back glow is moved to first sibling so it draws behind the card, and both
                // glows are tinted by the rarity's name.
                if (cardData.rarity == CardRarity.Rare || cardData.rarity == CardRarity.Epic)
                {
                    var back = CommonTools.EffectTool.PlayLoop("Prefabs/Cutscene/RandomBox/Fx_RandomBox_CardHandGlowBack", card.transform.FindChildByName("Groups"));
                    back.transform.SetAsFirstSibling();
                    var front = CommonTools.EffectTool.PlayLoop("Prefabs/Cutscene/RandomBox/Fx_RandomBox_CardHandGlowFront", card.transform.FindChildByName("Groups"));
                    ColorSelector.Set(back, cardData.rarity.ToString());
                    ColorSelector.Set(front, cardData.rarity.ToString());
                }
            }
        }

        /// <summary>
        /// 랜덤 박스가 생성된 이후, 그 내용물이 하나씩 생성되는 이펙트에 사용하는 함수입니다.
        /// </summary>
        private IEnumerator PlayRewardProduction()
        {
            // Waits one frame before building the slots and another before gathering them.
            yield return null;
            this.SetRandomBoxPage(this.cardList);
            yield return null;

            // Clones of the sample slot carry StatusSelector_old, so this collects them, first row
            // before second.
            var rewardList = new List<StatusSelector_old>(this.product.GetComponentsInChildren<StatusSelector_old>());

            foreach (var rewardStatus in rewardList)
            {
                // Null checks skip slots destroyed while the coroutine waits, such as by the
                // clearing in GetCloseSequence.
                if (rewardStatus == null) continue;
                rewardStatus.SetStatus("Initialize");
            }

            yield return WaitFor.Seconds(0.2f);

            // Reveals slots one at a time with a sound, 0.3 s apart. With five cards the last
            // starts 1.4 s after the 0.2 s pause began, and the buttons unlock at 1.7 s.
            foreach (var rewardStatus in rewardList)
            {
                if (rewardStatus == null) continue;

                rewardStatus.SetStatus("Play");
                SoundModule.PlaySoundGroup("UI_Deck_Cardslot_Release");
                yield return WaitFor.Seconds(TWEEN_INTERVAL);
            }

            foreach (var rewardStatus in rewardList)
            {
                if (rewardStatus == null) continue;

                rewardStatus.GetComponentInChildren<ShowDetailCardPointerHandler>().enabled = true;
            }

            confirmButton.enabled = true;
            closeButton.enabled = true;

        }
    }
}
