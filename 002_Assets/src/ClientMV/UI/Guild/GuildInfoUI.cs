/*
 * Shows the player's guild summary panel when a Show or Hide message arrives. Show fills the
 * emblem, name, level, member count, weekly support, notice and experience gauge from a
 * GuildDetailData, then lists the members in a scroll view padded to at least ten rows. The etc
 * button dispatches a popup request. Its new-mark state follows the Manager entry of
 * GuildModule.Guild_State, both on Show and whenever an UpdateJoinRequestReddotUI message arrives.
 * After Awake the panel is inactive, and it becomes visible only through Show.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.Guild
{
    public class GuildInfoUI : MVUIPartBehaviour
    {
        /// <summary>
        /// Opens the panel; every value the handler shows is read through DetailData.
        /// </summary>
        public class Show : MessageBase
        {
            public GuildDetailData DetailData;
        }

        public class Hide : MessageBase
        {
        }

        [SceneObject("./GuildInfo/Emblem")] private UnityEngine.UI.Image emblem;
        [SceneObject("./GuildInfo/GuildName")] private UnityEngine.UI.Text guildNameText;
        [SceneObject("./GuildInfo/Text_Lv")] private UnityEngine.UI.Text guildLevelText;
        [SceneObject("./LevelGauge")] private MVProgressBar guildExpBar;
        [SceneObject("./LevelGauge/Text_Gauge")] private UnityEngine.UI.Text guildExpText;
        [SceneObject("./GuildInfo/Text_Members")] private UnityEngine.UI.Text guildMemberCountText;
        [SceneObject("./GuildInfo/Text_WeeklySupport")] private UnityEngine.UI.Text guildWeeklySupportText;
        [SceneObject("./GuildInfo/Text_Notice")] private UnityEngine.UI.Text guildNoticeText;
        [SceneObject("./EtcButton")] private UnityEngine.UI.Button etcButton;
        [SceneObject("./ScrollRect")] private MVScrollRect scrollRect;

        protected override void Awake()
        {
            base.Awake();
            this.etcButton.onClick.AddListener(() =>
            {
                new GuildMessage.Call_GuildEtcPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.etcButton.gameObject);
            });
            // Starts hidden so the panel appears only once a Show message supplies data.
            gameObject.SetActive(false);
        }

        [Handler]
        private void OnHnadler(Show msg)
        {
            gameObject.SetActive(true);
            GuildDetailData detailData = msg.DetailData;
            emblem.sprite = ClientMV.Data.GuildEmblemDataTable.GetEmblem(detailData.OptionData.EmblemName);
            FontManager.CheckDefaultFont(guildNameText).text = detailData.BasicData.GuildName;
            FontManager.CheckDefaultFont(guildLevelText).text = $"LV.{detailData.GuildLevel}";
            FontManager.CheckDefaultFont(guildMemberCountText).text = $"{detailData.MemberCount}/{detailData.MaxMember}";
            FontManager.CheckDefaultFont(guildWeeklySupportText).text = detailData.WeeklySurpport.ToString();
            FontManager.CheckDefaultFont(guildNoticeText).text = detailData.OptionData.Notice;
            // A null or empty guild notice is replaced by the localized empty-notice text.
            if (guildNoticeText.text.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(guildNoticeText).text =
                    ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Guild/EmptyNotice");
            }
            // Checking MaxExp avoids dividing by zero, and with no threshold the gauge is drawn
            // full. Example: GuildExp 59 of MaxExp 60 gives a bar value of about 0.983 and the
            // text 98%, because the percentage is floored.
            if (detailData.MaxExp > 0)
            {
                guildExpBar.Value = (float) detailData.GuildExp / detailData.MaxExp;
                FontManager.CheckDefaultFont(guildExpText).text = $"{Mathf.FloorToInt(((float) detailData.GuildExp / detailData.MaxExp) * 100)}%";
            }
            else
            {
                guildExpBar.Value = 1;
                FontManager.CheckDefaultFont(guildExpText).text = "100%";
            }

            var itemList = new List<IScrollItemData>();

            foreach (GuildMemberScrollData memberScrollData in msg.DetailData.MemberList)
            {
                itemList.Add(memberScrollData);
            }

            // Pads the list with blank entries up to ten rows. With 3 members, 7 empty
            // GuildMemberScrollData objects are added, and the member row shows them as EmptyInfo
            // because their CharacterName is empty. Lists of ten or more are left unchanged.
            while (itemList.Count < 10)
            {
                itemList.Add(new GuildMemberScrollData());
            }

            scrollRect.SetData(itemList);
            
            // The etc button's mark is on only when the Manager slot of Guild_State is true.
            this.etcButton.GetComponent<StatusSelector>().Set(GuildModule.Guild_State[(int)GuildMemberStatus.Manager] ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);

            new Melvezo.ToyModule.CreateTapjoyPlacement { placementID = "EnterGuildinfo" }.Dispatch();
        }

        [Handler]
        private void OnHandler(Hide msg)
        {
            gameObject.SetActive(false);
        }
        
        [Handler]
        void OnHandler(GuildMessage.UpdateJoinRequestReddotUI msg)
        {
            this.etcButton.GetComponent<StatusSelector>().Set(GuildModule.Guild_State[(int)GuildMemberStatus.Manager]  ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
        }
    }
}
