/*
 * Row data and view for one supporting user in the supported-card list. SetData writes the name,
 * level, leader card and count, and picks a selector state from the level.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class SupportedUserScrollData : IScrollItemData
    {
        public string UserName;
        public int UserLevel;
        public string LeaderCardName;
        public int SupportedCardCount;
    }

    public class SupportedUserScrollItem : ScrollItem
    {
        [SceneObject("./")] private StateSelector_V3 selector;
        [SceneObject("./CharacterName")] private Text userNameText;
        [SceneObject("./Text_LV")] private Text levelText;
        [SceneObject("./CARD_Leader")] private CardView cardView;
        [SceneObject("./Text_Support")] private Text supportedCardCountText;

        public override void SetData(IScrollItemData scrollData)
        {
            SupportedUserScrollData data = scrollData as SupportedUserScrollData;

            userNameText.CheckDefaultFont().text = data.UserName;
            levelText.text = data.UserLevel.ToString();
            cardView.Set(CardDataRepository.GetCardData(data.LeaderCardName), 1);
            supportedCardCountText.text = data.SupportedCardCount.ToString();

            // A user level of 0 is treated as a missing user and gets the "NotFindUser" state.
            bool isValidUser = data.UserLevel != 0;
            selector.Set(isValidUser ? "Default" : "NotFindUser");
        }
    }
}
