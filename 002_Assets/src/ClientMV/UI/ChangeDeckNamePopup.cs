/*
 * Lets the player rename a deck. Initialize fills the input with the current name and focuses it,
 * and confirming broadcasts ChangeDeckName with the deck index and the entered text. Both the
 * background and the confirm button close the popup with a click sound played from the background
 * object.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using SELRINOR.Network;
using ClientMV.Data;
using ClientMV.Sound;
using EvtaRel.Data;
using ClientMV.Presentation;

namespace ClientMV.UI
{
    public class ChangeDeckNamePopup : BasePopup
    {        
        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./InputField")] InputField inputField;
        [SceneObject("./InputField/Placeholder")] Text placeHolderText;
        [SceneObject("./ConfirmButton")] Button confirmButton;

        public class ChangeDeckName : Melvezo.MessageBase
        {
            public int Index;
            public string DeckName;
        }

        /// <summary>
        /// Deck index passed to Initialize and sent back unchanged in the message.
        /// </summary>
        int index;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                Sound.SoundModule.PlayUISound(Sound.UISound.Click, bgTrigger.gameObject);
                Close();
            });
            this.confirmButton.onClick.AddListener(this.OnClassConfirm);
        }

        public void Initialize(int index, string deckName)
        {
            this.index = index;
            this.placeHolderText.text = deckName;
            this.inputField.text = deckName;
            this.inputField.ActivateInputField();
            Open();
        }

        void OnClassConfirm()
        {
            // With an empty field nothing is sent; the popup still closes and the name stays as it
            // was.
            if (false == this.inputField.text.IsNullOrEmpty())
            {
                new ChangeDeckName
                {
                    Index = this.index,
                    DeckName = this.inputField.text
                }.Dispatch();
            }

            Sound.SoundModule.PlayUISound(Sound.UISound.Click, bgTrigger.gameObject);
            Close();
        }
    }
}
