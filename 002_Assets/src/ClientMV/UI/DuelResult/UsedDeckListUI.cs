/*
 * Shows the cards of the deck a player used, a title naming that player, and a button that
 * switches to the deck editor. Card views are collected once in Awake, and Initialize pairs them
 * with the deck's card entries by index.
 */
using ClientMV.Data;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.DuelResult
{
    using static ClientMV.Data.DB;
    public class UsedDeckListUI : MVUIPartBehaviour
    {
        [SceneObject("./TitleText")]
        private Text titleText;

        [SceneObject("./DeckEditorButton")]
        private Button goDeckEditorButton;

        [SceneObject("./deckRoot")]
        private Transform deckRoot;

        private List<CardView> cardList;


        #region Properties
        public bool Interactable
        {
            get { return this.goDeckEditorButton.interactable; }
            set { this.goDeckEditorButton.interactable = value; }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Requests the switch by dispatching a state message rather than loading anything
            // itself.
            this.goDeckEditorButton.onClick.AddListener(() =>
            {
                new MVStateModule.SwitchToState(MVStateModule.State.DeckEditor).Dispatch();
            });

            // Views are captured in hierarchy order, and that order decides which deck entry each
            // view shows.
            this.cardList = new List<CardView>(this.deckRoot.GetComponentsInChildren<CardView>());
            this.gameObject.SetActive(false);
        }
        public void Initialize(string userName, EvtaRel.DeckInfo deckInfo)
        {
            this.gameObject.SetActive(true);

            this.titleText.SetTextTranslator("Text/DuelResult/UsedCard", userName);

            // Precondition: deckInfo.Cards needs at least as many entries as there are card views,
            // because entry i fills view i. Entries beyond the view count are not shown.
            for (int i = 0; i < this.cardList.Count; i++)
            {
                var data = CardDataRepository.GetCardData(deckInfo.Cards[i].CardName);
                var level = deckInfo.Cards[i].Level;
                this.cardList[i].Set(data, level);
            }
        }
    }
}
