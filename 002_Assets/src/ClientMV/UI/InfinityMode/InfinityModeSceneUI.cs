/*
 * Drives the deck and rank panel of the infinity mode screen through messages, in both directions.
 * Awake wires each button to play a click sound and dispatch a request: the deck-select dropdown,
 * the deck editor, the deck detail view or the start of a duel. The handlers fill the screen from
 * incoming messages. InitializeDeck sets the cost text, picks which deck button is shown and shows
 * the deck. UpdateCurrentDeck reuses the same deck display. InitializeRank fills or hides the
 * record block. useSelectButton is set by InitializeDeck and is read later by the detail-view
 * button.
 */
using ClientMV.UI.ArenaPreparation;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.UI.Common;
using ClientMV.Localization;
using ClientMV.Sound;
using DeckInfo = EvtaRel.DeckInfo;

namespace ClientMV.UI.InfinityMode
{
    using static ClientMV.Data.DB;
    public class InfinityModeSceneUI : MVUIPartBehaviour
    {
        public class StartDuel : MessageBase
        {
        }

        /// <summary>
        /// Sent to set up the screen. UseSelectButton chooses between the select and edit buttons,
        /// and TicketCount fills the cost text.
        /// </summary>
        public class InitializeDeck : MessageBase
        {
            public bool UseSelectButton;
            public DeckInfo DeckInfo;
            public int TicketCount;
        }

        /// <summary>
        /// A null MyRankData means the player has no record; see the InitializeRank handler.
        /// </summary>
        public class InitializeRank : MessageBase
        {
            public Protocol.InfinityRanker MyRankData;
        }

        public class GoDeckEditor : MessageBase
        {
        }

        [SceneObject("./Button_DeckSelect/Text")]
        private Text deckSelectButtonText;

        [SceneObject("./Button_DeckSelect")]
        private Button deckSelectButton;

        [SceneObject("./Button_DeckEdit")]
        private Button deckEditButton;

        [SceneObject("./Button_DeckDetailView")]
        private Button deckDetailViewButton;

        [SceneObject("./StartButton")]
        private Button startButton;

        [SceneObject("./CostText")]
        private Text costText;

        [SceneObject("./Text_NoRecode")]
        private Text noRecoreText;

        [SceneObject("./MyRankGroup")]
        private GameObject MyRankGroup;

        [SceneObject("./Text_RankNumber")]
        private Text myRankNumberText;

        [SceneObject("./Text_BestRecordNumber")]
        private Text bestRecordNumberText;

        [SceneObject("./Text_TotalTurnNumber")]
        private Text totalTurnNumberText;

        /// <summary>
        /// Holds false until an InitializeDeck message arrives. It is then passed to the detail
        /// popup as DeckSelectable.
        /// </summary>
        private bool useSelectButton;

        protected override void Awake()
        {
            base.Awake();

            deckSelectButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, deckSelectButton.gameObject);
                new ModalModule.OpenDeckSelectDropdownPopup()
                {
                    // The dropdown is anchored at the button's screen position, taken from the
                    // main camera, and sized from its RectTransform rect.
                    startPosition = Camera.main.WorldToScreenPoint(deckSelectButton.transform.position),
                    Rect = (deckSelectButton.transform as RectTransform).rect
                }.Dispatch();
            });

            deckEditButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, deckEditButton.gameObject);
                new GoDeckEditor().Dispatch();
            });

            deckDetailViewButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, deckDetailViewButton.gameObject);
                new ModalModule.OpenDeckDetailViewPopup()
                {
                    DeckSelectable = useSelectButton
                }.Dispatch();
            });

            startButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click);
                new StartDuel().Dispatch();
            });

            // Every time Awake runs, it dispatches a placement-creation message with the ID
            // "EnterInfinity".
            new ToyModule.CreateTapjoyPlacement()
            {
                placementID = "EnterInfinity"
            }.Dispatch();
        }

        #region InfinityModeSceneUI Messages

        [Handler]
        private void Handler(InitializeDeck msg)
        {
            useSelectButton = msg.UseSelectButton;
            // Exactly one of the select and edit buttons is active at a time.
            deckSelectButton.SetActive(useSelectButton);
            deckEditButton.SetActive(!useSelectButton);

            // For example, a TicketCount of 3 shows "1 / 3".
            costText.CheckDefaultFont().text = $"1 / {msg.TicketCount}";

            SelectDeck(msg.DeckInfo);
        }

        [Handler]
        private void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            SelectDeck(msg.DeckInfo);
        }

        /// <summary>
        /// Used by both deck handlers, so a deck change redraws the label, the leader and the card
        /// list together. The leader's card data is looked up by the deck's LeaderCard ID, and its
        /// currentAliasKey becomes the leader name.
        /// </summary>
        private void SelectDeck(DeckInfo deckInfo)
        {
            deckSelectButtonText.text = deckInfo.GetDisplayName();

            var leaderCard = CardDataRepository.GetCardData(deckInfo.LeaderCard);
            new DeckLeader.InitDeckLeader()
            {
                LeaderName = leaderCard.currentAliasKey,
                LeaderCardData = leaderCard,
            }.Dispatch();

            new DeckCardList.InitDeckCardList()
            {
                CardInfos = deckInfo.Cards
            }.Dispatch();
        }

        [Handler]
        private void Handler(InitializeRank msg)
        {
            // With no rank data, only the no-record text is shown.
            if (msg.MyRankData == null)
            {
                noRecoreText.SetActive(true);
                MyRankGroup.SetActive(false);
            }

            else
            {
                noRecoreText.SetActive(false);
                MyRankGroup.SetActive(true);

                myRankNumberText.text = msg.MyRankData.rank.ToString();

                // The floor from the rank data is mapped to stage data, so the stage's Number is
                // shown, not the raw floor value.
                var stageData = InfinityModeDataRepository.GetStageData(msg.MyRankData.floor);
                bestRecordNumberText.text = stageData.Number.ToString();

                totalTurnNumberText.text = msg.MyRankData.totalTurn.ToString();
            }
        }

        #endregion
    }
}
