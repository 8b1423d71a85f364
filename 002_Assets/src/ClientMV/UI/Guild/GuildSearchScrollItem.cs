/*
 * Shows one guild row in the guild search list and opens that guild's info popup when clicked.
 * SetData stores the row's GuildDetailData in a field, and the click listener added in Awake reads
 * that field at click time. A null detail turns the row into a disabled placeholder.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    /// <summary>
    /// Row payload passed through the scroll list; DetailData may be null to mark a blank
    /// placeholder row.
    /// </summary>
    public class GuildSearchScrollData : IScrollItemData
    {
        public GuildDetailData DetailData;
    }

    public class GuildSearchScrollItem : ScrollItem
    {
        [SceneObject("./")]
        private StatusSelector statusSelector;
        [SceneObject("./")]
        private Button button;
        [SceneObject("./Emblem")]
        private Image emblem;
        [SceneObject("./GuildNameText")]
        private Text guildNameText;
        [SceneObject("./Text_LV")]
        private Text levelText;
        [SceneObject("./Text_Member")]
        private Text memberCountText;

        /// <summary>
        /// Detail of the guild currently bound to this row; the click listener reads it when
        /// clicked, not when Awake runs.
        /// </summary>
        private GuildDetailData data;

        protected override void Awake()
        {
            base.Awake();

            button.onClick.AddListener(() =>
            {
                GuildInfoPopup.Show message = new GuildInfoPopup.Show();
                message.DetailData = this.data;
                message.Dispatch();
                SoundModule.PlayUISound(UISound.Click, button);
            });
        }

        public override void SetData(IScrollItemData scrollData)
        {
            GuildSearchScrollData data = scrollData as GuildSearchScrollData;

            this.data = data.DetailData;
            if (this.data != null)
            {
                emblem.sprite = GuildEmblemDataTable.GetEmblem(this.data.OptionData.EmblemName);
                FontManager.CheckDefaultFont(guildNameText).text = this.data.BasicData.GuildName;
                FontManager.CheckDefaultFont(levelText).text = this.data.GuildLevel.ToString();
                FontManager.CheckDefaultFont(memberCountText).text = $"{this.data.MemberCount}/{this.data.MaxMember}";
                // A full guild switches the status selector state: MemberCount 30 with MaxMember
                // 30 shows MaxMember, while 29 shows Default.
                statusSelector.Set(this.data.MemberCount != this.data.MaxMember ? "Default" : "MaxMember");
                button.interactable = true;
            }
            else
            {
                // A null detail, as in the blank recommendation rows, leaves the texts as they
                // were and disables the button, so no popup opens.
                statusSelector.Set("EmptyGuild");
                button.interactable = false;
            }
        }
    }
}
