/*
 * Groups every indicator kind into one of four bottom-menu tabs (Mission, DeckEditor, Guild,
 * Shop). It also turns unlock scene names and main-menu button types into indicator kinds, and
 * holds the per-player indicator state. The Is…Type predicates feed GetBottomMenuIndicatorType,
 * which maps any single indicator to the tab that shows it. ReddotIndicatorData keeps an on/off
 * flag per kind, plus string collections for card, card-enhance, leader and card-book entries.
 */
using System.Collections.Generic;
using Melvezo;
using ClientMV.Data;

namespace ZenviRen.Data
{
    public static class IndicatorDataExtMethod
    {
        /// <summary>
        /// Checks run in order and the first match wins. IsShopType and IsCardType are not
        /// consulted, so DonateCard goes to Guild. Any kind matched by none of the checks falls
        /// through to Shop, whether it is a shop kind or not.
        /// </summary>
        public static IndicatorData GetBottomMenuIndicatorType(this IndicatorData data)
        {
            // Tab kinds map to themselves, e.g. Guild returns Guild.
            if (data.IsBottomMenuType())
                return data;

            if (data.IsMissionType())
                return IndicatorData.Mission;

            if (data.IsDeckEditorType())
                return IndicatorData.DeckEditor;

            if (data.IsGuildType())
                return IndicatorData.Guild;

            return IndicatorData.Shop;
        }

        public static bool IsMissionType(this IndicatorData data)
        {
            switch (data)
            {
                // The enum's zero value counts as a mission kind, so an unset IndicatorData ends
                // up under the Mission tab.
                case default(IndicatorData):
                case IndicatorData.SpecialMission:
                case IndicatorData.Operation:
                case IndicatorData.OriginalComics:
                case IndicatorData.Friend:
                case IndicatorData.DailyMission:
                case IndicatorData.AttendanceCheck:
                case IndicatorData.Mail:
                case IndicatorData.AIPractice:
                case IndicatorData.SpecialMissionCollection:
                case IndicatorData.RandomPVP:
                case IndicatorData.RankPVP:
                case IndicatorData.AdvancedArena:
                case IndicatorData.Challenge:
                case IndicatorData.NewCardBook:
                case IndicatorData.Notice:
                case IndicatorData.EventQuest:
                case IndicatorData.EventStage:
                case IndicatorData.DailyStage:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDeckEditorType(this IndicatorData data)
        {
            switch (data)
            {
                case IndicatorData.NewCard:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsGuildType(this IndicatorData data)
        {
            switch (data)
            {
                case IndicatorData.GuildJoin:
                case IndicatorData.GuildJoinRequest:
                case IndicatorData.DonateCard:
                case IndicatorData.GuildChat:
                case IndicatorData.GuildCardRequestable:
                    return true;
                default:
                    return false;
            }
        }
        
        public static bool IsShopType(this IndicatorData data)
        {
            switch (data)
            {
                case IndicatorData.ShopItemUpdated:
                case IndicatorData.ShopFreeGoldAvailable:
                case IndicatorData.ShopFreeBoosterPackAvaliable:
                case IndicatorData.ShopFreeVaultKeyAvailable:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This set overlaps the other groups: NewCard is also a DeckEditor kind and DonateCard a
        /// Guild kind. GetBottomMenuIndicatorType does not use this check.
        /// </summary>
        public static bool IsCardType(this IndicatorData data)
        {
            switch (data)
            {
                case IndicatorData.NewCard:
                case IndicatorData.DonateCard:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsBottomMenuType(this IndicatorData data)
        {
            switch (data)
            {
                case IndicatorData.Mission:
                case IndicatorData.DeckEditor:
                case IndicatorData.Guild:
                case IndicatorData.Shop:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unknown names, and null, fall out of the switch to Mission. Some names map to
        /// differently named kinds: "Matching" gives RandomPVP, "Operation" gives Challenge rather
        /// than IndicatorData.Operation, and "OriginalStory" gives OriginalComics.
        /// </summary>
        public static IndicatorData ConvertUnlockFeatureToIndicatorData(this string sceneName)
        {
            switch (sceneName)
            {
                case "SpecialMission": 
                    return IndicatorData.SpecialMission;
                case "DeckEditor": 
                    return IndicatorData.DeckEditor;
                case "Guild": 
                    return IndicatorData.Guild; 
                case "Shop": 
                    return IndicatorData.Shop;
                case "DailyMission": 
                    return IndicatorData.DailyMission;
                case "Friend": 
                    return IndicatorData.Friend;
                case "Matching": 
                    return IndicatorData.RandomPVP;
                case "Operation": 
                    return IndicatorData.Challenge;
                case "OriginalStory": 
                    return IndicatorData.OriginalComics;
            }

            return IndicatorData.Mission;
        }

        /// <summary>
        /// Not an extension method. The Community button maps to Guild, and any button type other
        /// than the four listed throws ArgumentOutOfRangeException instead of picking a default.
        /// </summary>
        public static IndicatorData ConvertBottomButtonTypeToIndicatorData(ClientMV.UI.MainMenu.ButtonType type)
        {
            switch (type)
            {
                case ClientMV.UI.MainMenu.ButtonType.Mission:
                    return IndicatorData.Mission;
                case ClientMV.UI.MainMenu.ButtonType.DeckEditor:
                    return IndicatorData.DeckEditor;
                case ClientMV.UI.MainMenu.ButtonType.Community:
                    return IndicatorData.Guild;
                case ClientMV.UI.MainMenu.ButtonType.Shop:
                    return IndicatorData.Shop;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }

    public class ReddotIndicatorData
    {
        public ReddotIndicatorData()
        {
            ContentStatus = new EnumDictionary<IndicatorData, bool>();
            // 모든 표시가 꺼진 채로 시작합니다 (GetContentStatus, 하단 메뉴 갱신이 어느 표시든 읽습니다)
            foreach (IndicatorData data in System.Enum.GetValues(typeof(IndicatorData)))
                ContentStatus[data] = false;
            // The string collections start empty and are filled by other code.
            CardStatus = new HashSet<string>();
            CardEnhanceStatus = new HashSet<string>();
            LeaderStatus = new List<string>();
            CardBookStatus = new HashSet<string>();
        }
        
        /// <summary>
        /// Holds a key for every IndicatorData value after construction, but the public setter can
        /// replace it with a dictionary that lacks some keys.
        /// </summary>
        public EnumDictionary<IndicatorData, bool> ContentStatus { get; set; }
        public HashSet<string> CardStatus { get; set; }
        public HashSet<string> CardEnhanceStatus { get; set; }
        public List<string> LeaderStatus { get; set; }
        public HashSet<string> CardBookStatus { get; set; }

        /// <summary>
        /// Only pending card and leader entries light the deck editor. CardEnhanceStatus,
        /// CardBookStatus and the DeckEditor flag in ContentStatus are not read here.
        /// </summary>
        public bool HasDeckEditorIndicator() => CardStatus.Count > 0 || LeaderStatus.Count > 0;
    }
}
