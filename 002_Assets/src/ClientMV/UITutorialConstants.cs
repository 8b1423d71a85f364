/*
 * Holds the sentinel target-path names that UITutorialElement replaces with real scene paths, the
 * additionalData marker for the upper input block, and the two colors that ParseStringColor uses
 * for parenthesised and bracketed message text.
 */
using ClientMV.Cutscene;
using ClientMV.UI.DeckEditor;

namespace ClientMV
{
    internal static class UITutorialConstants
    {
        public static readonly string INPUT_BLOCK = "InputBlock";
        public static readonly string FIND_LATEST_CAMPAIGN_STAGE = "LatestCampaignStageSelect";
        public static readonly string FIND_IN_DECKEDITOR = "FindCardInDeckEditor";
        public static readonly string FIND_IN_DECKLIST = "FindCardInDeckList";
        public static readonly string FIND_IN_LEADER_LIST = "FindLeaderInLeaderList";
        public static readonly string SPECIAL_MISSION_SELECT = "SpecialMissionStageSelect";
        public static readonly string CAMPAIGN_SELECT = "CampaignStageSelect";
        public static readonly string DAILY_QUEST_SELECT = "DailyQuestSelect";  // Not Implemented
        public static readonly string SELECT_FIRST_DECK = "SelectFirstDeck";
        public static readonly string FIND_SHOP_ITEM = "FindShopItem";
        
        /// <summary>
        /// BUTTON_COLOR wraps [bracketed] text and CARD_COLOR wraps (parenthesised) text in the
        /// guide message.
        /// </summary>
        public static readonly string BUTTON_COLOR = "#FF1300";
        public static readonly string CARD_COLOR = "#005EE6";
    }
}
