/*
 * Shows a deck editor popup for one card: a horizontal scroll strip of detail views built from a
 * passed card list, with buttons to upgrade, add to or remove from the deck, see where the card is
 * acquired and decompose spare copies. Initialize sizes the strip, scrolls to the starting card
 * and ties index changes to UpdateUI, then a coroutine waits before fading in and opening.
 * UpdateUI stores the current card element and indicator flags, which SetupUpgrade and every
 * button handler read afterwards. The handlers mostly close the popup quickly and dispatch
 * messages rather than changing card data here.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using EvtaRel.Data;
using ClientMV.UI.Modal;
using ClientMV.DeckEditor;
using ClientMV.Sound;
using ClientMV.ReddotIndicator;
using ClientMV.Localization;
using static ClientMV.DuelScene.GyroscopeDetailCard;

namespace ClientMV.UI.DeckEditor
{
    using static ClientMV.Data.DB;
    public class DeckEditorDetailCardPopup : BasePopup
    {
        [SceneObject("./")]
        ButtonGroupUIAnimation buttonUIAnimation;
        [SceneObject("./")]
        DetailCardUIAnimation cardUIAnimation;
        [SceneObject("./Frame")]
        CanvasGroup canvasGroup;
        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [SceneObject("./SlotSample")]
        RectTransform slotSample;
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./CollectionHintButton")]
        Button getInfoButton;
        [SceneObject("./MaxLevelDecomposeButton")]
        Button maxLevelDecomposeButton;
        [SceneObject("./UpgradeGauge")]
        MVProgressBar progressBar;
        [SceneObject("./UpgradeGauge")]
        StatusSelector upgradeGaugeStatus;
        [SceneObject("./UpgradeGauge/Text")]
        Text upgradeCountText;
        [SceneObject("./UpgradeButton")]
        Button upgradeButton;
        [SceneObject("./UpgradeButton")]
        StatusSelector upgradeButtonStatusSelector;
        [SceneObject("./AddToDeckButton")]
        Button addToDeckButton;
        [SceneObject("./RemoveFromDeckButton")]
        Button removeFromDeckButton;
        [SceneObject("./InfoText")]
        Text infoText;
        [SceneObject("./FlowText")]
        FlowText flowText;

        /// <summary>
        /// Set only by UpdateUI; until then CardData returns null.
        /// </summary>
        CardElement cardElement;
        public CardData CardData { get { return cardElement == null ? null : cardElement.CardData; } }

        /// <summary>
        /// Screen position the card animation starts from when opening, taken from Initialize.
        /// </summary>
        Vector3 startPosition;
        /// <summary>
        /// Camera effect enabled in Awake and disabled when the close sequence completes or is
        /// killed.
        /// </summary>
        FxPro fxPro;

        /// <summary>
        /// Flags from the last UpdateUI; SetupUpgrade reads the enhance flag to decide the upgrade
        /// button's red dot.
        /// </summary>
        bool isCardEnhanceIndicator, isCardNewIndicator;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() =>
            {
                this.Close();
                SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger.gameObject);
            });
            this.upgradeButton.onClick.AddListener(() =>
            {
                CardLevelUp();
                SoundModule.PlayUISound(UISound.Click, this.upgradeButton.gameObject);
            });
            this.addToDeckButton.onClick.AddListener(() =>
            {
                AddToDeck();
                SoundModule.PlayUISound(UISound.Confirm, this.addToDeckButton.gameObject);
            });
            this.removeFromDeckButton.onClick.AddListener(() =>
            {
                RemoveFromDeck();
                SoundModule.PlayUISound(UISound.Confirm, this.removeFromDeckButton.gameObject);
            });
            this.getInfoButton.onClick.AddListener(() =>
            {
                ShowGetInfo();
                SoundModule.PlayUISound( UISound.Click, this.getInfoButton.gameObject);
            });
            this.maxLevelDecomposeButton.onClick.AddListener(() =>
            {
                ShowSelectDecompose();
                SoundModule.PlayUISound(UISound.Click, this.maxLevelDecomposeButton.gameObject);
            });

            // Found by hierarchy path; if absent, fxPro stays null and the close callbacks skip
            // it.
            var camera = GameObject.Find("Root/GameCamera");
            if (camera != null)
            {
                fxPro = camera.GetComponent<FxPro>();
                fxPro.enabled = true;
            }

            // On close, every item in the scroll list hides its warning band.
            this.OnClose += () =>
            {
                scrollRect.GetItemList().ForEach(x => x.GetComponent<DetailCardScrollItem>().HideWarningBand());
            };
        }

        [Handler]
        void Handler(DeckEditorDetailCardPopup.Update msg)
        {
            // Update messages are ignored while the popup is inactive in the hierarchy.
            if (!gameObject.activeInHierarchy)
                return;

            UpdateUI(msg.CardElement, msg.IsCardEnhanceIndicator, msg.IsCardNewIndicator);
        }

        public void Initialize(CardElement cardElement, bool isCardEnhanceIndicator, bool isCardNewIndicator, Vector3 startPosition, List<CardElement> cardElementList)
        {
            // Stays invisible until IOpen sets alpha to 1 after its wait.
            canvasGroup.alpha = 0f;
            this.startPosition = startPosition;

            var viewSize = (int)scrollRect.GetComponent<RectTransform>().rect.width;
            var hLayout = scrollRect.content.GetComponent<HorizontalLayoutGroup>();

            // Example: a 1000-wide view and a 600-wide slot give centerMargin 400; the viewport
            // becomes 750 wide, spacing 600 and each side padding 200 + 375 = 575.
            var centerMargin = Mathf.RoundToInt(viewSize - slotSample.rect.width);

            // Must come before the padding lines, which read this new viewport width.
            scrollRect.viewport.sizeDelta = scrollRect.viewport.sizeDelta.OverrideX(viewSize * 0.75f);
            hLayout.spacing = centerMargin + 200;
            hLayout.padding.left = centerMargin / 2 + (int)scrollRect.viewport.sizeDelta.x / 2;
            hLayout.padding.right = centerMargin / 2 + (int)scrollRect.viewport.sizeDelta.x / 2;

            // The start index is the position of cardElement in the list by reference; FindIndex
            // gives -1 when it is not there.
            scrollRect.SetData(cardElementList.Select(x => new DetailCardScrollData(x.CardData, x.Level)).ToList(), cardElementList.FindIndex(x => x == cardElement), 0f);

            // Clearing first drops listeners from earlier Initialize calls, which captured older
            // lists.
            scrollRect.OnIndexChanged.RemoveAllListeners();
            scrollRect.OnIndexChanged.AddListener(index =>
            {
                // The index maps back into the list passed here, and the indicator flags are the
                // ones given to Initialize, not those of a later Update message.
                UpdateUI(cardElementList[index], isCardEnhanceIndicator, isCardNewIndicator);
            });

            Chore.Execute(IOpen());
        }

        IEnumerator IOpen()
        {
            // Waits one frame, then until WaitFor.OnDisplaying completes.
            yield return null;
            yield return WaitFor.OnDisplaying();
            canvasGroup.alpha = 1f;
            Open();
        }

        public void UpdateUI(CardElement cardElement, bool isCardEnhanceIndicator, bool isCardNewIndicator)
        {
            this.cardElement = cardElement;
            this.isCardEnhanceIndicator = isCardEnhanceIndicator;
            this.isCardNewIndicator = isCardNewIndicator;

            // Finds the scroll item at the target index and binds its detail layout to the card
            // animation and an Open message.
            var detailView = scrollRect.GetItemList().Find(x => x.Index == scrollRect.TargetIndex).GetComponentInChildren<CardViewDetailLayout>();
            cardUIAnimation.SetCard(detailView.transform);
            new Open(detailView.gameObject).Dispatch();

            // Runs after the flags are stored because SetupUpgrade reads isCardEnhanceIndicator.
            SetupUpgrade(cardElement);
            {
                var isInDeckText = string.Empty;
                // Exactly one of the add and remove buttons is shown, with an info text key
                // matching deck membership.
                if (cardElement.IsInDeck)
                {
                    isInDeckText = "Text/DeckEditorDetailCardPopup_new/IsInDeck";
                    addToDeckButton.SetActive(false);
                    removeFromDeckButton.SetActive(true);
                    infoText.SetTextTranslator(isInDeckText);
                }
                else
                {
                    addToDeckButton.SetActive(true);
                    removeFromDeckButton.SetActive(false);
                    isInDeckText = "Text/DeckEditorDetailCardPopup_new/DeckIsNotFull";
                    infoText.SetTextTranslator(isInDeckText);
                }
            }

            var query = new CardModule.GetAcquirableStageIdList { CardName = cardElement.CardData.name };
            // The && means Count is read only when the query succeeds; a failed query counts as no
            // stages.
            var hasStageFlag = query.Query() && query.AcquirableStageIdList.Count > 0;
            var hasGoldFlag = new CardModule.IsMyCard { CardName = cardElement.CardData.name }.Query();

            // Acquisition info is available if any stage gives the card, or if the player owns it
            // and it can be bought with gold.
            getInfoButton.interactable = hasStageFlag || (hasGoldFlag && cardElement.CardData.IsPurchasableByGold());
            maxLevelDecomposeButton.interactable = cardElement.Extra > 0;

            var msg = new DeckEditorSceneModule.ViewButtons { Rarity = cardElement.CardData.rarity };
            // If the query fails, visibility stays as earlier calls left it; the decompose button
            // also needs NextLevelUpCount at or below zero.
            if (msg.Query())
            {
                this.getInfoButton.SetActive(msg.VIewGetInfoButton);
                this.maxLevelDecomposeButton.SetActive(cardElement.NextLevelUpCount <= 0 && msg.ViewDecomposeButton);
                this.progressBar.SetActive(msg.ViewUpgradeButton);
                this.upgradeButton.SetActive(msg.ViewUpgradeButton);
            }

            flowText.Stop();
            flowText.Init(LocalizationDataRepository.TranslateText(cardElement.CardData.summaryKey));

            // Event cards get the summary text but it does not scroll; Play also needs the text
            // object active.
            if (cardElement.CardData.cardType != CardType.EventCard && flowText.gameObject.activeInHierarchy)
            {
                flowText.Play();
            }
        }

        public override Tween GetOpenSequence()
        {
            var sequence = DOTween.Sequence();
            // The card moves in from startPosition while the buttons show in parallel, after a 0.2
            // second delay; input is unblocked when it finishes.
            sequence.Append(cardUIAnimation.Show(startPosition));
            sequence.Join(buttonUIAnimation.Show());
            sequence.OnComplete(() => new UI.Modal.ModalModule.DisableInputBlock().Dispatch());
            sequence.SetDelay(0.2f);
            return sequence;
        }

        public override Tween GetCloseSequence()
        {
            if (gameObject == null)
                return null;

            var sequence = DOTween.Sequence();

            if(cardUIAnimation != null)
                sequence.Join(cardUIAnimation.Hide());

            if (buttonUIAnimation != null)
                sequence.Join(buttonUIAnimation.Hide());

            // Input is blocked while closing; OnComplete and OnKill both unblock it and disable
            // the camera effect, so an interrupted close still releases input.
            sequence.OnStart(() => new UI.Modal.ModalModule.EnableInputBlock().Dispatch());

            // A local copy of fxPro is what the callbacks capture.
            var fx = fxPro;
            sequence.OnComplete(() =>
            {
                new UI.Modal.ModalModule.DisableInputBlock().Dispatch();
                if (fx != null)
                    fx.enabled = false;
            });
            sequence.OnKill(() =>
            {
                new UI.Modal.ModalModule.DisableInputBlock().Dispatch();
                if (fx != null)
                    fx.enabled = false;
            });

            return sequence;
        }

        void SetupUpgrade(CardElement cardElement)
        {
            // At level 1 one is added to both counts. Example: level 1, Extra 2, NextLevelUpCount
            // 3 gives 3/3, a full gauge and Upgradeable; level 2, Extra 2, NextLevelUpCount 5
            // gives 2/5 at 0.4.
            var cardExtraPoint = cardElement.Level != 1 ? cardElement.Extra : cardElement.Extra + 1;
            var nextLevelCardCount = cardElement.Level != 1 ? cardElement.NextLevelUpCount : cardElement.NextLevelUpCount + 1;
            var isMaxNextCardExtra = cardExtraPoint >= nextLevelCardCount;

            // With a next count of 1 or less, the gauge is full and unupgradeable and shows a
            // plus-signed count; level 3, Extra 4, NextLevelUpCount 0 shows "+4".
            if (nextLevelCardCount > 1)
            {
                upgradeGaugeStatus.Set(isMaxNextCardExtra ? "Upgradeable" : "UnUpgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{cardExtraPoint}/{nextLevelCardCount}";
                progressBar.Value = cardExtraPoint / (float)nextLevelCardCount;
            }
            else
            {
                upgradeGaugeStatus.Set("UnUpgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{(cardExtraPoint > 0 ? "+" : string.Empty)}{cardExtraPoint}";
                progressBar.Value = 1f;
            }

            // Interactable whenever the next count is positive, even when the gauge says
            // UnUpgradeable.
            upgradeButton.interactable = nextLevelCardCount > 0;

            // Red dot only when there are enough copies and the enhance flag is set.
            UpdateCardIndicator(isMaxNextCardExtra && isCardEnhanceIndicator, isCardNewIndicator);
        }

        void CardLevelUp()
        {
            QuickClose();
            // The feature value is cast to CardUpgradeMode: Cost opens a level-up popup with the
            // element, any other value requests the level up directly.
            var cardLevelMode = FeatureMatrix.Get("CardLevelUp");
            switch ((CardUpgradeMode)cardLevelMode)
            {
                case CardUpgradeMode.Cost:
                    new ModalModule.OpenCardLevelUpPopup { CardElement = cardElement }.Dispatch();
                    break;

                default:
                    new CardLevelUpModule.RequestCardLevelUp { CardName = cardElement.CardData.name, Level = cardElement.Level }.Dispatch();
                    break;
            }
        }

        /// <summary>
        /// Refreshes an active popup with a new card and flags, through Handler.
        /// </summary>
        public class Update : MessageBase
        {
            public CardElement CardElement;
            public bool IsCardEnhanceIndicator, IsCardNewIndicator;
        }

        /// <summary>
        /// Carries the shown card when its add button is pressed.
        /// </summary>
        public class ClickedAddToDeck : MessageBase
        {
            public CardElement CardElement;
        }

        void AddToDeck()
        {
            // Closes before dispatching, as in the other deck actions.
            QuickClose();

            new ClickedAddToDeck { CardElement = cardElement }.Dispatch();
        }

        void RemoveFromDeck()
        {
            QuickClose();

            // Removal is keyed by the card element's Index.
            new DeckEditorMessage.RemoveFromDeck { CardIndex = cardElement.Index }.Dispatch();
        }

        void UpdateCardIndicator(bool upgardeIndicator, bool newindicator)
        {
            upgradeButtonStatusSelector.Set(upgardeIndicator ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);

            if (cardElement != null)
            {
                // Viewing a card flagged new queues its name in CardModule.RemoveNewCards and asks
                // the red-dot system to clear card indicators.
                if (newindicator)
                {
                    var cardModule = GameSystem.FindModule<CardModule>();
                    cardModule.RemoveNewCards.Add(cardElement.CardData.name);

                    new ReddotMessage.RemoveCardIndicatorMessage().Dispatch();
                }
            }
        }

        void ShowGetInfo()
        {
            if (cardElement == null)
                return;

            new ModalModule.OpenAcquirableStagePopupCall(cardElement.CardData.name).Dispatch();
        }

        void ShowSelectDecompose()
        {
            if (cardElement == null)
                return;

            // Offers Extra copies for decomposition at the current level; the name is turned into
            // the CardName enum from its raw string.
            new ModalModule.OpenSelectDecomposePopup
            {
                CardName = EvtaRel.EnumImpl<EvtaRel.CardName>.FromRawValue(cardElement.CardData.name),
                Level = cardElement.Level,
                CardCount = cardElement.Extra
            }.Dispatch();
        }
    }
}
