/*
 * Defines the member row data and the scroll row that shows it. SetData picks one of three looks:
 * an empty slot when the character name is empty, otherwise the player's own row or another
 * member's row. Filled rows show the card image, name, level, support points and a connection
 * line. Offline members get a localized elapsed-time text since their last logout, in months,
 * days, hours or minutes. Clicking the row dispatches a request to open the member's deck detail
 * popup with name, level and deck.
 */
using System;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using ClientMV.Localization;
using EvtaRel.Data;
using Melvezo;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildMemberScrollData : IScrollItemData
    {
        public long UserID;
        public string CharacterName;
        public string CharacterImg;
        public int Level;
        public EvtaRel.DeckInfo DeckInfo;
        public Grade Grade;
        public bool IsOnline;
        public float SupportPoint;
        public Timestamp? LastLogoutTime;
        public bool IsMyData;

        /// <summary>
        /// Leaves every field at its default; the guild info panel uses such objects as blank
        /// filler rows.
        /// </summary>
        public GuildMemberScrollData()
        {
        }

        /// <summary>
        /// Assigns all ten fields from copy, so copy must not be null.
        /// </summary>
        public GuildMemberScrollData(GuildMemberScrollData copy)
        {
            this.UserID = copy.UserID;
            this.CharacterName = copy.CharacterName;
            this.CharacterImg = copy.CharacterImg;
            this.Level = copy.Level;
            this.DeckInfo = copy.DeckInfo;
            this.Grade = copy.Grade;
            this.IsOnline = copy.IsOnline;
            this.SupportPoint = copy.SupportPoint;
            this.LastLogoutTime = copy.LastLogoutTime;
            this.IsMyData = copy.IsMyData;
        }
    }
    
    public class GuildMemberScrollItem : ScrollItem
    {
        [SceneObject("./")] private UnityEngine.UI.Button button;
        [SceneObject("./")] private StateSelector_V3 selector;
        [SceneObject("./ConnectSelector")] private StatusSelector connectSelector; 
        [SceneObject("./CARD_Leader")] private CardView cardView;
        [SceneObject("./CharacterName")] private UnityEngine.UI.Text characterName;

        [SceneObject("./Text_LV")] private UnityEngine.UI.Text levelText;
        [SceneObject("./Text_Support")] private UnityEngine.UI.Text supportText;
        [SceneObject("./Text_Date")] private UnityEngine.UI.Text dateText;

        /// <summary>
        /// Set by the latest SetData; the click listener reads it when the row is tapped.
        /// </summary>
        private GuildMemberScrollData data;
        
        protected override void Awake()
        {
            base.Awake();
            this.button.onClick.AddListener(() =>
            {
                new ModalModule.OpenOpponentDeckDetailViewPopup
                {
                    UserName = this.data.CharacterName,
                    UserLevel = this.data.Level,
                    DeckInfo = this.data.DeckInfo
                }.Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.button.gameObject);
            });
        }

        public override void SetData(IScrollItemData scrollData)
        {
             data = scrollData as GuildMemberScrollData;
            // A null or empty name marks a filler row, which is shown as EmptyInfo and made
            // non-interactive.
            if (data.CharacterName.IsNullOrEmpty())
            {
                this.selector.Set("EmptyInfo");
                button.interactable = false;
            }
            else
            {
                this.selector.Set(data.IsMyData ? "MyInfo" : "OpponentInfo");
                this.button.interactable = false;
                if (!data.CharacterImg.IsNullOrEmpty())
                {
                    CardData cardData = ClientMV.Data.DB.CardDataRepository.GetCardData(data.CharacterImg);
                    if (cardData != null)
                    {
                        this.cardView.Set(cardData, 1, 0);
                    }
                }

                FontManager.CheckDefaultFont(this.characterName).text = data.CharacterName;
                FontManager.CheckDefaultFont(this.levelText).text = data.Level.ToString();
                FontManager.CheckDefaultFont(this.supportText).text = data.SupportPoint.ToString();

                // Online members show the online text. Offline members need LastLogoutTime set,
                // because its Value is read to measure the time since logout.
                if (data.IsOnline)
                {
                    this.dateText.SetTextTranslator("Text/Guild/Connect/Online");
                    connectSelector.Set("Online");
                }
                else
                {
                    TimeSpan timeSpan = DateTime.UtcNow - data.LastLogoutTime.Value.ToDateTime(Timezone.UTC);

                    // Thresholds are checked from largest to smallest on the UTC difference. 40
                    // days gives the month text, 2 days 5 hours gives days with 2, 3 hours 20
                    // minutes gives hours with 3, and 45 minutes gives minutes with 45.
                    if (timeSpan.Days >= 30)
                    {
                        this.dateText.SetTextTranslator("Text/Guild/Connect/OfflineMonth");
                    }
                    else if (timeSpan.Days >= 1)
                    {
                        this.dateText.SetTextTranslator("Text/Guild/Connect/OfflineDay", timeSpan.Days);
                    }
                    else if (timeSpan.Hours >= 1)
                    {
                        // Hours is only the hour component, but here it equals the whole hours
                        // because Days is zero.
                        this.dateText.SetTextTranslator("Text/Guild/Connect/OfflineHour", timeSpan.Hours);
                    }
                    else
                    {
                        this.dateText.SetTextTranslator("Text/Guild/Connect/OfflineMinute", timeSpan.Minutes);
                    }

                    connectSelector.Set("Offline");
                }

            }
        }
    }
}
