/*
 * Popup that previews the current deck (leader card, title, leader description and card images)
 * and lets the player confirm or cancel. Initialize stores the select and cancel callbacks, fills
 * the view and opens. DeckModule.UpdateCurrentDeck messages refill it, such as after a choice in
 * the drop-down opened from the deck-select button. The background and cancel button run
 * onClickCancel, the select button runs onClickSelect, and each then closes the popup with a
 * sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class DeckSelectPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./Button_DeckSelect/Text")]
        private Text deckSelectButtonText;
        [SceneObject("./Button_DeckSelect")]
        private Button deckSelectButton;
        [SceneObject("./CARD_Leader")]
        private CardViewLayout leaderCard;
        [SceneObject("./DescriptionText")]
        private Text descriptionText;
        [SceneObject("./LeaderTitleText")]
        private Text titleText;
        [SceneObject("./CancelButton")]
        private Button cancelButton;
        [SceneObject("./SelectButton")]
        private Button selectButton;
        [SceneObject("./DeckCardList")]
        private Transform deckRoot;
        private List<CardViewImage> deckCardList;
        private Action onClickSelect;
        private Action onClickCancel;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() =>
            {
                // The callback is cleared after it runs, so a second trigger before the popup
                // closes does not call it again.
                if (this.onClickCancel != null)
                {
                    this.onClickCancel();
                    this.onClickCancel = null;
                }

                this.Close();
                SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger.gameObject);
            });

            this.deckSelectButton.onClick.AddListener(this.ShowDropdown);

            this.cancelButton.onClick.AddListener(() =>
            {
                if (this.onClickCancel != null)
                {
                    this.onClickCancel();
                    this.onClickCancel = null;
                }

                this.Close();
                SoundModule.PlayUISound(UISound.Cancel, this.cancelButton.gameObject);
            });

            this.selectButton.onClick.AddListener(() =>
            {
                if (this.onClickSelect != null)
                {
                    this.onClickSelect();
                    this.onClickSelect = null;
                }

                this.Close();
                SoundModule.PlayUISound(UISound.Confirm, this.selectButton.gameObject);
            });

            // The card image slots are collected once. Their count sets how many deck cards the
            // preview shows.
            this.deckCardList = new(this.deckRoot.GetComponentsInChildren<CardViewImage>());
        }

        public void Initialize(Action onClickSelect, Action onClickCancel, DeckInfo deckInfo)
        {
            this.onClickSelect = onClickSelect;
            this.onClickCancel = onClickCancel;
            this.SetDeck(deckInfo);
            this.Open();
        }

        [Melvezo.Handler]
        private void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            this.SetDeck(msg.DeckInfo);
        }

        private void SetDeck(DeckInfo deckInfo)
        {
            this.deckSelectButtonText.text = deckInfo.GetDisplayName();

            CardData leaderCardData = CardDataRepository.GetCardData(deckInfo.LeaderCard);
            // The leader's alias key is the title's translation key, and a fallback when no user
            // name is shown.
            string castleKey = leaderCardData.currentAliasKey;

            this.leaderCard.Set(leaderCardData);
            // A player-character leader shows the user's name if it is not empty. Every other
            // leader always shows the translated key.
            if (LeaderDataRepository.IsPlayerCharacterName(leaderCardData.name))
            {
                ServerDataModule serverData = GameSystem.FindModule<ServerDataModule>();
                if (!string.IsNullOrEmpty(serverData.UserName))
                {
                    this.titleText.CheckDefaultFont().text = serverData.UserName;
                }
                else
                {
                    this.titleText.SetTextTranslator(castleKey);
                }
            }
            else
            {
                this.titleText.SetTextTranslator(castleKey);
            }

            LeaderData leaderData = LeaderDataRepository.Find(deckInfo.LeaderCard);
            // The leader's trigger values fill the arguments of the translated description.
            string[] values = LeaderDataRepository.GetLeaderTriggerValue(deckInfo.LeaderCard).ToArray();
            this.descriptionText.SetTextTranslator(leaderData.DescKey, values);

            // Slot i shows deckInfo.Cards[i], so Cards needs at least as many entries as there are
            // slots.
            for (int i = 0; i < this.deckCardList.Count; i++)
            {
                this.deckCardList[i].Set(CardDataRepository.GetCardData(deckInfo.Cards[i].CardName), deckInfo.Cards[i].Level);
            }
        }

        private void ShowDropdown()
        {
            new ModalModule.OpenDeckSelectDropdownPopup()
            {
                // The button's world position goes to screen space through Camera.main. Its local
                // rect lets the drop-down place itself above or below the button.
                startPosition = Camera.main.WorldToScreenPoint(this.deckSelectButton.transform.position),
                Rect = (this.deckSelectButton.transform as RectTransform).rect,
            }.Dispatch();
            SoundModule.PlayUISound(UISound.Click, this.deckSelectButton.gameObject);
        }
    }
}
