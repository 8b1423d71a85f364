/*
 * A popup that shows one deck's leader title, leader description and card list when a Show message
 * arrives, and closes from the background or the confirm button.
 */
using ClientMV.Data;
using ClientMV.Localization;
using EvtaRel.Data;
using Melvezo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class DeckInfoPopup : BasePopup
    {
        public class Show : MessageBase
        {
            public EvtaRel.DeckInfo DeckInfo;
        }

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./LeaderTitleText")]
        private Text leaderNameText;

        [SceneObject("./DescriptionText")]
        private Text descriptionText;

        [SceneObject("./DeckCardList")]
        private Transform deckRoot;
        
        [SceneObject("./ConfirmButton")]
        private Button confirmButton;

        private List<CardView> cardList;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);
            confirmButton.onClick.AddListener(Close);

            // Card views are gathered once, in hierarchy order; deck card i is drawn into view i,
            // so there must be at least as many views as cards.
            cardList = new List<CardView>(deckRoot.GetComponentsInChildren<CardView>());

            // Starts hidden until ShowPopup opens it.
            gameObject.SetActive(false);
        }

        [Handler]
        private void ShowPopup(Show msg)
        {
            Open();

            var info = msg.DeckInfo;
            var leaderCard = CardDataRepository.GetCardData(info.LeaderCard);
            var titleKey = leaderCard.currentAliasKey;

            LeaderData leader = LeaderDataRepository.Find(info.LeaderCard);
            leaderNameText.SetTextTranslator(titleKey);
            // The leader's trigger values become the format arguments of the description text.
            string[] args = LeaderDataRepository.GetLeaderTriggerValue(leader.Name).ToArray();
            descriptionText.SetTextTranslator(leader.DescKey, args);

            // Only the first Cards.Count views are set here; the others keep whatever they showed
            // before.
            for (int i = 0; i < info.Cards.Count; i++)
            {
                var data = CardDataRepository.GetCardData(info.Cards[i].CardName);
                cardList[i].Set(data, info.Cards[i].Level);
            }
        }
    }
}
