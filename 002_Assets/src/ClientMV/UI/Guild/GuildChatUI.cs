/*
 * Drives the guild chat panel. It fills the guild header from a Show message and sends typed chat
 * as a message. It also shows a countdown until a pending card request expires, keeping the
 * request button disabled until then. While the on-screen keyboard is up, it moves the chat scroll
 * area by the keyboard's height. Start records the baseline Y positions and hides the panel, and
 * Update places the scroll area relative to that baseline every frame. The current card request
 * row is shared by the Show and UpdateCardRequestRow handlers and by ResetTimerChore. Each handler
 * stores the row, sets the label and button, and restarts the countdown.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using Melvezo;
using DG.Tweening;
using DrasaBex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace ClientMV.UI.Guild
{
    using static ClientMV.Data.DB;
    public class GuildChatUI : MVUIPartBehaviour
    {
        /// <summary>
        /// A null CardRequestRow means there is no pending request, so the button is enabled and
        /// the countdown is hidden.
        /// </summary>
        public class Show : MessageBase
        {
            public GuildDetailData     DetailData;
            public CardRequestRow      CardRequestRow;
        }

        public class Hide : MessageBase
        {
        }
        
        /// <summary>
        /// Swaps only the card request row, without redrawing the guild header.
        /// </summary>
        public class UpdateCardRequestRow : MessageBase
        {
            public CardRequestRow      CardRequestRow;
        }



        [SceneObject("./GuildInfo/Emblem")]
        private Image               emblem;
        [SceneObject("./GuildInfo/GuildName")]
        private Text                guildNameText;
        [SceneObject("./GuildInfo/Text_Lv")]
        private Text                guildLevelText;
        [SceneObject("./LevelGauge")]
        private MVProgressBar       guildExpBar;
        [SceneObject("./LevelGauge/Text_Gauge")]
        private Text                guildExpText;
        [SceneObject("./GuildInfo/Text_Members")]
        private Text                guildMemberCountText;
        [SceneObject("./GuildInfo/Text_WeeklySupport")]
        private Text                guildWeeklySupportText;
        [SceneObject("./GuildInfo/Text_Notice")]
        private Text                guildNoticeText;
        
        [SceneObject("./EtcButton")]
        private Button              etcButton;

        [SceneObject("./ChatInputField")]
        private InputField          chatInputField;
        
        [SceneObject("./Text_RequestTime")]
        private Text                requestCardTimeText;
        [SceneObject("./RequestCardButton")]
        private Button              requestCardButton;
        

        [SceneObject("./ScrollRect")]
        private Transform           scrollRectTF;
        [SceneObject("./InputGroup")]
        private Transform           inputGroupTF;
        
        /// <summary>
        /// Subtracted from the keyboard height when the scroll area is moved up for the keyboard.
        /// </summary>
        [SerializeField]
        private float               chatInputVarHeight = 115f;
        /// <summary>
        /// Baselines captured in Start; Update restores scrollRectY when the keyboard closes, and
        /// inputGroupY is only logged.
        /// </summary>
        private float               scrollRectY;
        private float               inputGroupY;

        /// <summary>
        /// Created in Awake but not started; it is run only when a non-null request row arrives.
        /// </summary>
        private Chore                   resetTimerChore;
        private CardRequestRow          cardRequestRow;

        protected override void Awake()
        {
            base.Awake();

            
            this.etcButton.onClick.AddListener(() =>
            {
                new GuildMessage.Call_GuildEtcPopup().Dispatch();
                
                SoundModule.PlayUISound(UISound.Click, etcButton.gameObject);
            });
        
            // InputField raises onEndEdit on submit and also when the field loses focus, so both
            // can send chat.
            chatInputField.onEndEdit.AddListener(this.SendChat);

            this.requestCardButton.onClick.AddListener(() =>
            {
                new GuildMessage.Call_RequestCardListPopup().Dispatch();
                
                SoundModule.PlayUISound(UISound.Click, requestCardButton.gameObject);
            });

            this.resetTimerChore = Chore.Create(this.ResetTimerChore);
        }

        protected override void Start()
        {
            base.Start();

            // Read before the panel is hidden at the end of Start, so the values reflect the
            // layout as authored.
            scrollRectY     = this.scrollRectTF.localPosition.y;
            inputGroupY     = inputGroupTF.localPosition.y;
            Debug.Log($"Start inputGroupY: {this.inputGroupY}" + $"scrollRectY: {this.scrollRectY}");

            this.gameObject.SetActive(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Any unsent text is dropped whenever the panel is hidden.
            this.chatInputField.text = string.Empty;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.resetTimerChore.Cancel();
        }

        
        private void Update()
        {
            bool inputFlag = false;
            
            inputFlag = TouchScreenKeyboard.visible;

            if (inputFlag)
            {
                ResolutionModule.GetKeyboardHeight getKeyboardRequest = new ResolutionModule.GetKeyboardHeight();
                var check = getKeyboardRequest.Query();
                // A failed keyboard query yields a height of 0. For example, a baseline of 0, a
                // keyboard of 800, a bar of 115 and a margin of 34 put the scroll area at 651.
                float height = (check == false) ? 0 : getKeyboardRequest.Height;

                

                float marginBottom = 0f;
                // Looked up every frame; the notch margin is subtracted only while NotchSupport is
                // enabled.
                var notchSupport = GetComponentInParent<NotchSupport>();
                if (notchSupport != null && notchSupport.enabled == true)
                {
                    marginBottom = notchSupport.MarginBottom;
                }
                
                Debug.Log($"inputGroupY    : { this.inputGroupY}" +
                          $"\nscrollRectY   : { this.scrollRectY}" +
                          $"\nkeyboardHeight: { height}" +
                          $"\ninputVarHeight: { this.chatInputVarHeight}" +
                          $"\nmarginBottom  : { marginBottom}");
                
                this.scrollRectTF.localPosition =
                    (this.scrollRectTF.localPosition).OverrideY(this.scrollRectY + height - this.chatInputVarHeight - marginBottom);
            }
            else
            {
                // Resetting to the stored baseline on every frame without the keyboard keeps the
                // offset from building up.
                this.scrollRectTF.localPosition = this.scrollRectTF.localPosition.OverrideY(this.scrollRectY);
            }
            
        }

        #region Handler

        [Handler]
        private void OnHandler(Show msg)
        {
            this.gameObject.SetActive(true);

            GuildDetailData guildDetailData       = msg.DetailData;

            this.emblem        .sprite           = GuildEmblemDataTable.GetEmblem(guildDetailData.OptionData.EmblemName);
            this.guildNameText         .CheckDefaultFont().text          = guildDetailData.BasicData.GuildName;
            this.guildLevelText        .CheckDefaultFont().text          = $"LV.{guildDetailData.GuildLevel}";
            this.guildMemberCountText  .CheckDefaultFont().text          = $"{guildDetailData.MemberCount}/{guildDetailData.MaxMember}";
            this.guildWeeklySupportText.CheckDefaultFont().text          = $"{guildDetailData.WeeklySurpport}";
            this.guildNoticeText       .CheckDefaultFont().text          = guildDetailData.OptionData.Notice;
            
            // An empty notice shows a localized placeholder instead.
            if (this.guildNoticeText.text.IsNullOrEmpty())
                this.guildNoticeText.CheckDefaultFont().text  = $"{LocalizationDataRepository.TranslateText("Text/Guild/EmptyNotice")}";

            
            // The check guards the division. GuildExp 450 with MaxExp 1000 fills the bar to 0.45
            // and shows 45%, and flooring makes 999/1000 show 99%. A MaxExp of 0 or less shows a
            // full bar.
            if (guildDetailData.MaxExp > 0)
            {
                guildExpBar                    .Value = (float)guildDetailData.GuildExp / guildDetailData.MaxExp;
                this.guildExpText.CheckDefaultFont().text = $"{Mathf.FloorToInt((guildDetailData.GuildExp / (float) guildDetailData.MaxExp) * 100)}%";
            }
            else
            {
                guildExpBar                    .Value  = 1f;
                this.guildExpText.CheckDefaultFont().text  = "100%";
            }

            this.cardRequestRow = msg.CardRequestRow;
            if (this.cardRequestRow is null)
            {
                this.requestCardTimeText.SetActive(false);
                this.requestCardButton.interactable = true;
                
                this.resetTimerChore.Cancel();
            }
            else
            {
                this.requestCardTimeText.SetActive(true);
                this.requestCardButton.interactable = false;

                // Cancelling before Execute restarts the countdown against the newly stored row.
                this.resetTimerChore.Cancel();
                this.resetTimerChore.Execute();
            }

            // The red dot on the extra button follows the guild's join-request flag; the same code
            // runs again on UpdateJoinRequestReddotUI.
            this.etcButton.GetComponent<StatusSelector>().Set(GuildModule.Guild_State[(int)GuildEtcState.JoinRequest]
                ? ReddotIndicatorModule.NEW_MARK_ON
                : ReddotIndicatorModule.NEW_MARK_OFF);


            new ToyModule.CreateTapjoyPlacement() {placementID = "EnterGuildChat" }.Dispatch();
        }

        [Handler]
        private void OnHandler(Hide msg)
        {
            this.gameObject.SetActive(false);
        }

        [Handler]
        private void OnHandler(UpdateCardRequestRow msg)
        {
            this.cardRequestRow = msg.CardRequestRow;
            
            if (this.cardRequestRow is null)
            {
                this.requestCardTimeText.SetActive(false);
                this.requestCardButton.interactable = true;

                this.resetTimerChore.Cancel();
            }
            else
            {
                this.requestCardTimeText.SetActive(true);
                this.requestCardButton.interactable = false;
                
                this.resetTimerChore.Cancel();
                this.resetTimerChore.Execute();
            }
        }


        [Handler]
        private void OnHandler(GuildMessage.UpdateJoinRequestReddotUI msg)
        {
            this.etcButton.GetComponent<StatusSelector>().Set(GuildModule.Guild_State[(int)GuildEtcState.JoinRequest]
                ? ReddotIndicatorModule.NEW_MARK_ON
                : ReddotIndicatorModule.NEW_MARK_OFF);
        }
        
        #endregion Handler
        
        
        /// <summary>
        /// Waits until a row is set, then once a second recomputes the time left from the row's
        /// expiry in UTC against UtcNow. It shows only the largest nonzero unit tier: days alone,
        /// hours with minutes, minutes with seconds, or seconds alone. A value of 1h 5m 30s uses
        /// the hours format, and 42s uses the seconds format. When the time left is no longer
        /// positive, the button is enabled and the label hidden.
        /// </summary>
        private IEnumerator ResetTimerChore()
        {
            while (this.cardRequestRow is null)
                yield return WaitFor.Update();
            
            // The label prefix is looked up once per run, not on each tick.
            string reaminTimeStr = LocalizationDataRepository.TranslateText("Text/GuildScene/Root/GuildMain Canvas/GuildChatUI/Anchor/ScrollRect/ChatScrollItem_RequestCard/ContentsGroup/Text_RemainTime/Text_RemainTimeTitle/1413CA30");
            
            System.TimeSpan remainTime = (this.cardRequestRow.expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow);
            while (remainTime.Ticks > 0)
            {
                remainTime = (this.cardRequestRow.expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow);

                if (remainTime.Days > 0)
                {
                    string dayStr = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Days"), remainTime.Days);
                    
                    requestCardTimeText.CheckDefaultFont().text = $"{reaminTimeStr} {dayStr}";
                }
                else if (remainTime.Hours > 0)
                {
                    string hourStr = string.Format(LocalizationDataRepository.TranslateText("Text/Time/HoursAgo"), remainTime.Hours, remainTime.Minutes);
                    
                    requestCardTimeText.CheckDefaultFont().text = $"{reaminTimeStr} {hourStr}";
                }
                else if(remainTime.Minutes > 0)
                {
                    string minuteStr = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Miniutes"), remainTime.Minutes);
                    string timeStr   = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Seconds"), remainTime.Seconds);
                    
                    requestCardTimeText.CheckDefaultFont().text = $"{reaminTimeStr} {minuteStr:00}:{timeStr:00}";
                }
                else
                {
                    string timeStr   = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Seconds"), remainTime.Seconds);
                    
                    requestCardTimeText.CheckDefaultFont().text = $"{reaminTimeStr} {timeStr}";
                }

                // The loop condition is checked after this wait, against the value computed before
                // it.
                yield return WaitFor.Seconds(1f);
            }
            
            this.requestCardButton.interactable = true;
            this.requestCardTimeText.SetActive(false);
        }

        private void SendChat(string text)
        {
            // Only an exact empty string is ignored. The entry is marked as the player's own chat,
            // sent as a message, and the field is cleared.
            if(text == string.Empty) return;
            
            var chatData = new ChatData_Chat
            {
                ChatType = ChatType.Chat_Me,
                ChatText = text
            };
            
            new GuildMessage.SendChatData
            {
                ChatData = chatData
            }.Dispatch();

            this.chatInputField.text = string.Empty;
        }
    }
}
