/*
 * Fills the duel-result strip that shows the play time and both player names, and lets the player
 * open the opponent's deck. Awake wires the deck button and hides the strip. Initialize shows the
 * strip, writes the texts and stores the deck info. A later click on the button sends that stored
 * deck info in a DeckInfoPopup.Show message.
 */
using ClientMV.Localization;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Action = System.Action;

namespace ClientMV.UI.DuelResult
{
    public class PVPInfoUI : MVUIPartBehaviour
    {
        [SceneObject("./PlayTime/Text")]
        private Text playTimeText;

        [SceneObject("./OpponentName/NameText")]
        private Text OpponentNameText;

        [SceneObject("./MyName/NameText")]
        private Text myNameText;

        [SceneObject("./OpponentDeckButton")]
        private Button opponentDeckButton;


        #region Properties
        /// <summary>
        /// Forwards to the opponent deck button, so toggling it enables or blocks only the deck
        /// popup and leaves the rest of the strip alone.
        /// </summary>
        public bool Interactable
        {
            get { return this.opponentDeckButton.interactable; }
            set { this.opponentDeckButton.interactable = value; }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();


            // The lambda reads the opponentDeckInfo field at click time, so it sends whatever the
            // latest Initialize call stored. Before any Initialize call it sends the field's
            // default value.
            this.opponentDeckButton.onClick.AddListener(() => 
            {
                var deckInfoPopup = new DeckInfoPopup.Show();
                deckInfoPopup.DeckInfo = opponentDeckInfo;
                deckInfoPopup.Dispatch();
            });

            this.gameObject.SetActive(false);
        }

        private EvtaRel.DeckInfo opponentDeckInfo;
        public void Initialize(TimeSpan playTime, string myName, string OpponentName, EvtaRel.DeckInfo opponentDeckInfo)
        {
            this.gameObject.SetActive(true);

            // Only the Minutes and Seconds components are used, as plain integers. For example, 1
            // h 2 min 5 s becomes PLAY TIME 2:5.
            this.playTimeText.CheckDefaultFont().text = string.Format("PLAY TIME {0}:{1}", playTime.Minutes, playTime.Seconds);
            this.myNameText.CheckDefaultFont().text = myName;
            this.OpponentNameText.CheckDefaultFont().text = OpponentName;
            this.opponentDeckInfo = opponentDeckInfo;
        }
    }
}
