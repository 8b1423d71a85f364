/*
 * Runs a roguelike event popup. A speaker slides in, a speech bubble appears, and then the choice
 * frame scales in. Each of three buttons offers one card. Initialize resolves every card once and
 * stores it by button index in ButtonCardNameDictionary. When a button is clicked, SelectButton
 * reads the same card back, so the card applied is the card shown. Initialize must run before any
 * button is clicked. The cancel button closes without any action.
 */
using System;
using System.Collections.Generic;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Roguelike;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class RoguelikeEventPopup : BasePopup
    {

        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./Frame")]
        private GameObject frame;

        [SceneObject("./Button_Cancel")]
        private Button cancelButton;

        [SceneObject("./CharacterBox")]
        private CharacterBox characterBox;
        [SceneObject("./Vanish Point")]
        private CharacterBoxTemplate vanishPoint;
        [SceneObject("./SpeechBubble")]
        private SpeechBubble speechBubble;

        [SceneObject("./TitleText")]
        private Text titleText;
        [SceneObject("./CommentText")]
        private Text commentText;

        [SceneObject("./ButtonGroup/Button1/RewardIcon_Big")]
        private RewardIcon selectIcon1;
        [SceneObject("./ButtonGroup/Button1/Button_GrayblueSub40")]
        private Button selectButton1;
        [SceneObject("./ButtonGroup/Button2/RewardIcon_Big")]
        private RewardIcon selectIcon2;
        [SceneObject("./ButtonGroup/Button2/Button_GrayblueSub40")]
        private Button selectButton2;
        [SceneObject("./ButtonGroup/Button3/RewardIcon_Big")]
        private RewardIcon selectIcon3;
        [SceneObject("./ButtonGroup/Button3/Button_GrayblueSub40")]
        private Button selectButton3;


        /// <summary>
        /// The character box slides right, from x -546 to x -184, at the same height.
        /// </summary>
        private Vector3 characterBoxFrom = new Vector3(-546, -56, 0);
        private Vector3 characterBoxTo = new Vector3(-184, -56, 0);

        private RoguelikeEventPopupData data;

        /// <summary>
        /// Keys 1 to 3 match the button indices, and the values are the card names resolved for
        /// those buttons.
        /// </summary>
        private Dictionary<int, string> ButtonCardNameDictionary = new Dictionary<int, string>();

        protected override void Awake()
        {
            base.Awake();

            cancelButton.onClick.AddListener(
                () =>
                {
                    SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                    Close();
                });
            // A click first dispatches the button's action, then plays the confirm sound and
            // closes the popup.
            selectButton1.onClick.AddListener(
                () =>
                {
                    SelectButton(1);
                    SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                    Close();
                });
            selectButton2.onClick.AddListener(
                () =>
                {
                    SelectButton(2);
                    SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                    Close();
                });
            selectButton3.onClick.AddListener(
                () =>
                {
                    SelectButton(3);
                    SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                    Close();
                });
        }

        public void Initialize(RoguelikeEventPopupData data)
        {
            this.data = data;
            // The background trigger stays off until the frame has finished scaling in, in
            // PopupScaleAnimation.
            bgTrigger.SetTriggerActive(false);
            titleText.SetTextTranslator(data.TitleKey);
            commentText.SetTextTranslator(data.DescriptionKey);
            // The frame starts collapsed, hidden until the speech bubble's appearance finishes.
            frame.transform.localScale = new Vector3(0, 0, 1);


            CardData cardData = CardDataRepository.GetCardData(data.SpeakerName);
            CharacterBoxTemplateData dummyData = new CharacterBoxTemplateData(vanishPoint);
            string sayText = LocalizationDataRepository.TranslateText(data.SpeakerSayKey);

            speechBubble.SetActive(false);

            characterBox.Initialize(cardData, dummyData);
            // The animations run in a chain: the character arrives, then the speech bubble opens
            // and plays, then the frame scales in, then the background trigger turns on.
            characterBox.PlayAppearance(characterBoxFrom, characterBoxTo,
                () =>
                {
                    OpenSpeechBubble(characterBox.transform.localPosition + characterBox.GetSpeechBubbleOffset(), 
                        data.SpeakerName, sayText, characterBox.FacePivot.gameObject, true);
                });

            // Dictionary.Add throws on a duplicate key, so the entries from an earlier Initialize
            // must be cleared before the buttons are resolved again.
            this.ButtonCardNameDictionary.Clear();
            // EventButtonData is read at indices 1, 2 and 3, one per button.
            selectIcon1.SetData("Card", GetButtonCardName(1), null);
            selectIcon2.SetData("Card", GetButtonCardName(2), null);
            selectIcon3.SetData("Card", GetButtonCardName(3), null);
        }

        private string GetButtonCardName(int index)
        {
            // ButtonType decides how CardName is read. It can be a card name, a list of names
            // split by commas or spaces, a rarity name, or a season. An unknown type logs an error
            // and stores an empty name.
            string buttonType = this.data.EventButtonData[index].ButtonType;
            string cardName = "";
            switch (buttonType)
            {
                case "Card":
                    cardName = this.data.EventButtonData[index].CardName;
                    break;
                case "RandomCard":
                    cardName = this.PickRandomCard(this.data.EventButtonData[index].CardName);
                    break;
                case "RandomRarityCard":
                    cardName = this.PickRandomRarityCard(this.data.EventButtonData[index].CardName);
                    break;
                case "RandomSeasonCard":
                    cardName = this.PickSeasonRarityCard(this.data.EventButtonData[index].CardName);
                    break;
                default:
                    Debug.LogError("RoguelikeEventPopup.ButtonType is not Define");
                    break;
            }

            this.ButtonCardNameDictionary.Add(index, cardName);
            return cardName;
        }

        private string PickRandomCard(string cardNameList)
        {
            // "CardA, CardB" splits into "CardA" and "CardB". The empty entry between the comma
            // and the space is dropped.
            string[] split = cardNameList.Split(
                new char[]
                {
                    ',',
                    ' '
                }, 
                StringSplitOptions.RemoveEmptyEntries);

            List<CardData> cardList = new List<CardData>();

            foreach (string cardName in split)
            {
                CardData card = CardDataRepository.GetCardData(cardName);
                cardList.Add(card);
            }

            // Range() picks the returned card from the looked-up list.
            return cardList.Range().name;
        }

        private string PickRandomRarityCard(string strRarity)
        {
            var allCardData = CardDataRepository.GetAllCard();

            CardRarity rarity = EnumImpl<CardRarity>.FromRawValue(strRarity);

            // The rarity string is parsed to the enum, and cards with boosterBan set are left out
            // before one card is picked.
            return allCardData.FindAll(x => (x.boosterBan == false && x.rarity == rarity)).Range().name;
        }

        private string PickSeasonRarityCard(string season)
        {
            var allCardData = CardDataRepository.GetAllCard();

            // Only cards of the given season without boosterBan are candidates.
            return allCardData.FindAll(x => (x.boosterBan == false && x.season == season)).Range().name;
        }

        private void OpenSpeechBubble(Vector3 position, string speakerName, string text, GameObject target, bool isPlayAppearance)
        {
            speechBubble.SetActive(true);
            speechBubble.transform.localPosition = position;
            speechBubble.Initialize(SpeechBubbleType.Auto, speakerName, text, target);
            // Only with isPlayAppearance does the frame scale in afterwards. Without it, the frame
            // stays at zero scale.
            if (isPlayAppearance)
            {
                speechBubble.PlayAppearance(true, () =>
                {
                    PopupScaleAnimation();
                });
            }
        }

        private void PopupScaleAnimation()
        {
            frame.transform.localScale = new Vector3(0, 0, 1);

            // The frame scales to 1 over 0.2 seconds with an OutBack overshoot.
            var scaleTween = frame.transform.DOScale(1, 0.2f);

            scaleTween.SetEase(Ease.OutBack);
            scaleTween.OnComplete(() => { bgTrigger.SetTriggerActive(true); });
        }

        private void SelectButton(int index)
        {
            var buttonData = data.EventButtonData[index];
            var actionType = buttonData.ActionType;
            string actionValue = buttonData.ActionValue;
            // The value "SelectCard" stands for the card shown on this button, read back from the
            // dictionary.
            if (actionValue == "SelectCard")
            {
                actionValue = this.ButtonCardNameDictionary[index];
            }

            string priceValue = buttonData.PriceValue;

            // AddCard adds the action card. TradeCard gives up the card named in PriceValue for
            // the action card. Heal and Damage read the action value as an integer, and int.Parse
            // throws on text that is not a number. Any other action type does nothing.
            switch (actionType)
            {
                case RoguelikeEventPopupActionType.AddCard:
                    CardInfo addCardInfo = new CardInfo(actionValue);
                    new RoguelikeModule.AddCard() { CardInfo = addCardInfo }.Dispatch(null);
                    break;
                case RoguelikeEventPopupActionType.TradeCard:
                    CardInfo oldCardInfo = new CardInfo(priceValue);
                    CardInfo newCardInfo = new CardInfo(actionValue);
                    new RoguelikeModule.TradeCard() { BeforeCardInfo = oldCardInfo, AfterCardInfo = newCardInfo }.Dispatch(null);
                    break;
                case RoguelikeEventPopupActionType.Heal:
                    int healCount = int.Parse(actionValue);
                    new RoguelikeModule.HealLeaderHp() { Heal = healCount }.Dispatch(null);
                    break;
                case RoguelikeEventPopupActionType.Damage:
                    int damageCount = int.Parse(actionValue);
                    new RoguelikeModule.DamageLeaderHp() { Damage = damageCount }.Dispatch(null);
                    break;
                default:
                    break;
            }
        }
    }
}
