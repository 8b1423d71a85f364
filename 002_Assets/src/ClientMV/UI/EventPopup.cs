/*
 * Shows an event choice popup with a speaker. The popup has three reward buttons and a cancel
 * button. Initialize starts a chain of animations: the character box slides in, then its speech
 * bubble appears, then the frame scales up from zero. The background trigger stays off until that
 * chain ends. Each select button passes its 1-based index to the scenario duel module. Cancel
 * clears that module's pending result action instead. After either, the popup plays the confirm
 * sound and closes.
 */
using ClientMV.Cutscene;
using static ClientMV.Data.DB;
using ClientMV.Sound;
using ClientMV.UI;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class EventPopup : BasePopup
    {
        /// <summary>
        /// Initialize switches this trigger off, and it is switched back on only when the frame
        /// scale tween completes. A background tap therefore cannot act during the intro animation.
        /// </summary>
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;

        [SceneObject("./Frame")] private GameObject frame;
        [SceneObject("./Button_Cancel")] private Button cancelButton;

        [SceneObject("./CharacterBox")] private CharacterBox characterBox;
        [SceneObject("./Vanish Point")] private CharacterBoxTemplate vanishPoint;
        [SceneObject("./SpeechBubble")] private SpeechBubble speechBubble;

        [SceneObject("./TitleText")] private Text titleText;
        [SceneObject("./CommentText")] private Text commentText;

        [SceneObject("./ButtonGroup/Button1/RewardIcon_Big")] private RewardIcon selectIcon1;
        [SceneObject("./ButtonGroup/Button1/Button_GrayblueSub40")] private Button selectButton1;

        [SceneObject("./ButtonGroup/Button2/RewardIcon_Big")] private RewardIcon selectIcon2;
        [SceneObject("./ButtonGroup/Button2/Button_GrayblueSub40")] private Button selectButton2;

        [SceneObject("./ButtonGroup/Button3/RewardIcon_Big")] private RewardIcon selectIcon3;
        [SceneObject("./ButtonGroup/Button3/Button_GrayblueSub40")] private Button selectButton3;

        [Injection] private ScenarioDuelModule scenarioDuelModule;

        /// <summary>
        /// The character box slides horizontally from x -546 to x -184, a move of 362 units. It
        /// keeps y at -56 and z at 0 in local space.
        /// </summary>
        private Vector3 characterBoxFrom = new Vector3(-546, -56, 0);
        private Vector3 characterBoxTo = new Vector3(-184, -56, 0);

        protected override void Awake()
        {
            base.Awake();

            // Cancel clears the pending event result action rather than executing it, so no choice
            // index reaches the module.
            cancelButton.onClick.AddListener(() =>
            {
                scenarioDuelModule.ClearEventResultAction();
                SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                Close();
            });
            // The indices 1, 2 and 3 line up with Button1 to Button3 and with EventPopupButton1 to
            // EventPopupButton3 in the init data.
            selectButton1.onClick.AddListener(() =>
            {
                SelectButton(1);
                SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                Close();
            });
            selectButton2.onClick.AddListener(() =>
            {
                SelectButton(2);
                SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                Close();
            });
            selectButton3.onClick.AddListener(() =>
            {
                SelectButton(3);
                SoundModule.PlayUISound(UISound.Confirm, cancelButton);
                Close();
            });
        }

        private void SelectButton(int index)
        {
            // The module receives the 1-based button index unchanged.
            scenarioDuelModule.ExcutionEventResultAction(index);
        }

        public void Initialize(EventPopupInitialize initialize)
        {
            // Switching the trigger off first keeps it off for the whole slide, bubble and scale
            // sequence that follows.
            bgTrigger.SetTriggerActive(false);

            titleText.SetTextTranslator(initialize.TitleKey);
            commentText.SetTextTranslator(initialize.DescriptionKey);
            
            // Scaling x and y to zero hides the frame while keeping z at 1. PopupScaleAnimation
            // later grows the frame back to full size.
            frame.transform.localScale = new Vector3(0, 0, 1);

            // SpeakerName has two uses: it is the key for the speaker's card data, and it is the
            // name shown in the speech bubble.
            CardData sakaaData = CardDataRepository.GetCardData(initialize.SpeakerName);
            CharacterBoxTemplateData boxData = new CharacterBoxTemplateData(vanishPoint);
            string sayText = LocalizationDataRepository.TranslateText(initialize.SpeakerSayKey);

            // The bubble stays hidden until the character box finishes its appearance animation.
            speechBubble.SetActive(false);
            characterBox.Initialize(sakaaData, boxData);
            characterBox.PlayAppearance(characterBoxFrom, characterBoxTo, () =>
            {
                // The bubble is placed at the box's final local position plus the box's own bubble
                // offset. Passing true makes the bubble animate, and that animation is what starts
                // the frame scale-up.
                OpenSpeechBubble(characterBox.transform.localPosition + characterBox.GetSpeechBubbleOffset(), initialize.SpeakerName, sayText, characterBox.FacePivot.gameObject, true);
            });
            
            // Each icon gets the Type and Name of its matching button entry.
            selectIcon1.SetData(initialize.EventPopupButton1.Type, initialize.EventPopupButton1.Name);
            selectIcon2.SetData(initialize.EventPopupButton2.Type, initialize.EventPopupButton2.Name);
            selectIcon3.SetData(initialize.EventPopupButton3.Type, initialize.EventPopupButton3.Name);
        }
        
        private void OpenSpeechBubble(Vector3 position, string speakerName, string text, GameObject target,
            bool isPlayAppearance)
        {
            speechBubble.SetActive(true);
            speechBubble.transform.localPosition = position;
            speechBubble.Initialize(SpeechBubbleType.Auto, speakerName, text, target);

            // When isPlayAppearance is false, the bubble is shown without animation. This method
            // then never calls PopupScaleAnimation, so it leaves the frame at its current scale.
            if (isPlayAppearance)
                speechBubble.PlayAppearance(true, PopupScaleAnimation);
        }
        
        private void PopupScaleAnimation()
        {
            // Resetting to zero here makes the tween always start from a hidden frame, whatever
            // state the frame is in.
            frame.transform.localScale = new Vector3(0, 0, 1);
            
            // The frame grows uniformly to scale 1 over 0.2 seconds. OutBack easing briefly
            // overshoots past 1 before it settles.
            var prevTween = frame.transform.DOScale(1f, 0.2f);
            prevTween.SetEase(Ease.OutBack);
            prevTween.OnComplete(() =>
            {
                bgTrigger.SetTriggerActive(true);
            });
        }
        
        public class EventPopupInitialize
        {
            /// <summary>
            /// TitleKey and DescriptionKey go through SetTextTranslator, and SpeakerSayKey goes
            /// through TranslateText. All three are treated as localization keys rather than
            /// display text.
            /// </summary>
            [JsonProperty] public string TitleKey;
            [JsonProperty] public string DescriptionKey;
            [JsonProperty] public string SpeakerName;
            [JsonProperty] public string SpeakerSayKey;
            [JsonProperty] public EventPopupButton EventPopupButton1;
            [JsonProperty] public EventPopupButton EventPopupButton2;
            [JsonProperty] public EventPopupButton EventPopupButton3;
        }

        public class EventPopupButton
        {
            [JsonProperty] public string Name;
            [JsonProperty] public string Type;
            [JsonProperty] public int Amount;
        }
    }
}
