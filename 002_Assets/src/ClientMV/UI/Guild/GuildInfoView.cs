/*
 * Fills a guild card from a GuildDetailData when SetData is called: emblem, name, level, member
 * count as current/max, weekly support, location and open type. Unlike the panels, it handles no
 * messages and never changes its own visibility.
 */
using ClientMV.Localization;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.Guild
{
    public class GuildInfoView : MVUIPartBehaviour
    {
        [SceneObject("./Emblem")] private UnityEngine.UI.Image emblem;
        [SceneObject("./GuildName")] private UnityEngine.UI.Text guildNameText;
        [SceneObject("./Text_LV")] private UnityEngine.UI.Text guildLevelText;
        [SceneObject("./Text_Members")] private UnityEngine.UI.Text memberCountText;
        [SceneObject("./Text_WeeklySupport")] private UnityEngine.UI.Text weeklySupportText;
        [SceneObject("./Text_Location")] private UnityEngine.UI.Text locationText;
        [SceneObject("./Text_OpenType")] private UnityEngine.UI.Text openTypeText;

        public void SetData(GuildDetailData data)
        {
            // The sprite is looked up by the emblem name stored in the guild's option data.
            this.emblem.sprite = ClientMV.Data.GuildEmblemDataTable.GetEmblem(data.OptionData.EmblemName);
            FontManager.CheckDefaultFont(this.guildNameText).text = data.BasicData.GuildName;
            FontManager.CheckDefaultFont(this.guildLevelText).text = $"LV.{data.GuildLevel}";
            // Example: 12 members out of a cap of 30 show as 12/30.
            FontManager.CheckDefaultFont(this.memberCountText).text = $"{data.MemberCount}/{data.MaxMember}";
            FontManager.CheckDefaultFont(this.weeklySupportText).text = data.WeeklySurpport.ToString();
            FontManager.CheckDefaultFont(this.locationText).text = data.OptionData.Location;

            // Maps each known open type to a localization key on the text; any other OpenType
            // value leaves the text that was set last.
            switch (data.OptionData.OpenType)
            {
                case OpenType.Public:
                    this.openTypeText.SetTextTranslator("Text/Guild/OpenType/Public");
                    break;
                case OpenType.Private:
                    this.openTypeText.SetTextTranslator("Text/Guild/OpenType/Private");
                    break;
                case OpenType.InviteOnly:
                    this.openTypeText.SetTextTranslator("Text/Guild/OpenType/InviteOnly");
                    break;
            }
        }
    }
}
