/*
 * Scroll-list row that fills rank, name, win/lose record and tier widgets from a PVPUserData.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Localization;

namespace ClientMV.UI.PVP
{
    public class RankScrollItem : ScrollItem
    {
        [SceneObject("./UserNameText")]
        Text userNameText;
        [SceneObject("./ScoreText")]
        Text scoreText;
        [SceneObject("./RankText")]
        Text rankText;
        [SceneObject("./TierNameText")]
        Text tierNameText;
        [SceneObject("./TierIcon_Small")]
        TierIcon tierIcon;

        public override void SetData(IScrollItemData scrollData)
        {
            var data = scrollData as PVPUserData;

            // Blank padding rows have rank 0 or less and show dashes instead of a number.
            rankText.CheckDefaultFont().text = data.Rank <= 0 ? "------" : data.Rank.ToString();
            userNameText.CheckDefaultFont().text = data.UserName;
            scoreText.SetTextTranslator("Text/RankStanby/WinLose", data.Win, data.Lose);

            // When Tier is null the icon and tier name keep whatever they showed before.
            if (data.Tier != null)
            {
                tierIcon.SetTier(data.Tier.Icon);
                tierNameText.CheckDefaultFont().text = data.Tier.DisplayName;
            }
        }

    }
}
