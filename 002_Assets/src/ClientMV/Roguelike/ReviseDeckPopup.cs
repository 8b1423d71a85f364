/*
 * Popup that lets the player swap one deck card for an offered card: Initialize fills two button
 * rows from the module, and a deck button acts only after a new card has been picked. The pick is
 * kept in selectedCardName, reset on each Initialize, and a completed swap closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.UI;
using ClientMV.Localization;

namespace ClientMV.Roguelike
{
    using static ClientMV.Data.DB;
    // 덱 고치기: 새 카드 RoguelikeModule.MAX_REVISABLE_CARD_COUNT 장 중 하나를 고른 뒤 덱에서 바꿀 카드를 고릅니다
    public class ReviseDeckPopup : BasePopup
    {
        public class OpenMessage : MessageBase
        {
            public bool IsDuelReward;
        }


        [SceneObject("./TitleText")]
        private Text titleText;
        [SceneObject("./NewCardButtonContainer")]
        private Transform newCardButtonContainer;
        [SceneObject("./DeckCardButtonContainer")]
        private Transform deckCardButtonContainer;
        [SceneObject("./Button_Cancel")]
        private Button cancelButton;


        private string selectedCardName;


        protected override void Awake()
        {
            base.Awake();

            cancelButton.onClick.AddListener(Close);
        }

        public void Initialize(RoguelikeModule module, bool isDuelReward)
        {
            titleText.CheckDefaultFont().text = isDuelReward ? "전투 보상\n카드 획득" : "카드\n획득";
            selectedCardName = null;

            string[] cardNames = module.GetRevisableCardNames();
            // Clicking an offered card only records its name; clicking another replaces the
            // earlier pick.
            FillButtons(newCardButtonContainer, cardNames.Length, i => cardNames[i], i => { selectedCardName = cardNames[i]; });

            var cards = module.UserStatus.DeckInfo.Cards;
            FillButtons(deckCardButtonContainer, cards.Count, i => cards[i].CardName, i =>
            {
                // Deck buttons are ignored until a new card has been chosen.
                if (selectedCardName == null) return;

                module.UserStatus.ReplaceCard(i, selectedCardName);
                Close();
            });
        }

        // 첫 자식 버튼을 본으로 count 개를 만듭니다
        private void FillButtons(Transform container, int count, Func<int, string> getCardName, Action<int> onClick)
        {
            Transform template = container.GetChild(0);
            // The first child is the template and stays hidden; clones are appended after it.
            template.SetActive(false);

            for (int i = 0; i < count; i++)
            {
                // Copies the loop variable so each click handler keeps its own index; the for
                // variable is shared across iterations, so without the copy every button would
                // report count.
                int index = i;
                var button = Instantiate(template.GetComponent<Button>(), container);
                var cardData = CardDataRepository.GetCardData(getCardName(index));
                button.GetComponentInChildren<Text>().CheckDefaultFont().text = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                button.onClick.AddListener(() => onClick(index));
                button.SetActive(true);
            }
        }
    }
}
