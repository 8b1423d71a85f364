/*
 * Builds the localized battle-log and synergy sentences shown during a duel. Each public method
 * looks up card or leader data by name, translates the name alias key and a message-format key
 * through LocalizationDataRepository, and then fills the format through Format with
 * KoreanFormatter.CurrentInfo as the format provider. The class is static and keeps no state, so
 * calls can come in any order. When formatting fails, the unfilled format text is logged and
 * returned rather than an exception.
 */
using System;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    static class BattleLogFactory
    {
        /// <summary>
        /// AttackTogether and AttackAlone differ only in the format key; both pass the attacker as
        /// argument 0 and the defender as argument 1.
        /// </summary>
        public static string AttackTogether(string attackerName, string defenderName)
        {
            var attackData = GetCardData(attackerName);
            var defendData = GetCardData(defenderName);
            // Interpolating the translation turns a null result into an empty string, which
            // TranslateName does not do.
            var attackerJosaName = $"{TranslateText(attackData.currentAliasKey)}";
            var defenderJosaName = $"{TranslateText(defendData.currentAliasKey)}";
			
            var format = TranslateText("Text/BattleLog/AttackTogetter");
            return Format(format, attackerJosaName, defenderJosaName);
        }

        public static string AttackAlone(string attackerName, string defenderName)
        {
            var attackData = GetCardData(attackerName);
            var defendData = GetCardData(defenderName);
            var attackerJosaName = $"{TranslateText(attackData.currentAliasKey)}";
            var defenderJosaName = $"{TranslateText(defendData.currentAliasKey)}";
			
            var format = TranslateText("Text/BattleLog/AttackAlone");
            return Format(format, attackerJosaName, defenderJosaName);
        }

        public static string KnockOut(string cardName)
		{
            var data = GetCardData(cardName);
            var cardJosaName = $"{TranslateText(data.currentAliasKey)}";

            var format = TranslateText("Text/BattleLog/KnockOut");
            return Format(format, cardJosaName);
        }

        public static string Move(string cardName, int getResourceCount)
        {
            var data = GetCardData(cardName);
            var cardJosaName = $"{TranslateText(data.currentAliasKey)}";

            // A count of 0 or below picks the plain Move key, and 2 picks MoveAndGetResource. The
            // count is passed as argument 1 either way, so the plain format can simply leave it
            // out.
            var translationKey = getResourceCount <= 0 ? "Text/BattleLog/Move" : "Text/BattleLog/MoveAndGetResource";
            var format = TranslateText(translationKey);
            return Format(format, cardJosaName, getResourceCount);
        }

        public static string SynergyBoost(string cardName)
        {
            var data = GetCardData(cardName);
            var cardJosaName = $"{TranslateText(data.currentAliasKey)}";

            var format = TranslateText("Text/Synergy/Boost");
            return Format(format, cardJosaName);
        }

        public static string SynergyBoostEnd(string cardName)
        {
            var data = GetCardData(cardName);
            var cardJosaName = $"{TranslateText(data.currentAliasKey)}";

            var format = TranslateText("Text/Synergy/BoostEnd");
            return Format(format, cardJosaName);
        }

        /// <summary>
        /// The card's own msgKey supplies the format. TranslateName then looks the card up again by
        /// data.name, so that name must also resolve in CardDataRepository.
        /// </summary>
        public static string Trigger(string cardName, List<TargetInfo> targets)
        {
            var data = GetCardData(cardName);
            var format = TranslateText(data.msgKey);
            string cardTranslateName = TranslateName(data.name);
            string targetName = TranslateTargetName(targets);
            return Format(format, cardTranslateName, targetName);
        }

        /// <summary>
        /// The message key comes from leader data, but the display name goes through TranslateName,
        /// which looks leaderName up in CardDataRepository rather than LeaderDataRepository.
        /// </summary>
        public static string LeaderSkill(string leaderName, List<TargetInfo> targets)
        {
            var data = GetLeaderData(leaderName);
            var format = TranslateText(data.MsgKey);
            string cardTranslateName = TranslateName(leaderName);
            string targetName = TranslateTargetName(targets);
            return Format(format, cardTranslateName, targetName);
        }

        public static string StageLeaderSkill(string leaderName, List<TargetInfo> targets)
        {
            var data = GetLeaderData(leaderName);
            // The empty initial value is always replaced by one of the two branches below.
            string format = string.Empty;

            // A non-empty StageMsgKey takes priority, and MsgKey is the fallback when it is null
            // or empty.
            if (!data.StageMsgKey.IsNullOrEmpty())
                format = TranslateText(data.StageMsgKey);
            else
                format = TranslateText(data.MsgKey);
            string cardTranslateName = TranslateName(leaderName);
            string targetName = TranslateTargetName(targets);
            return Format(format, cardTranslateName, targetName);
        }

        public static string Recruit(string cardName, int getResourceCount)
        {
            var data = GetCardData(cardName);

            var cardJosaName = $"{TranslateText(data.currentAliasKey)}";

            var translationKey = getResourceCount <= 0 ? "Text/BattleLog/Recruit" : "Text/BattleLog/RecruitAndGetResource";
            var format = TranslateText(translationKey);

            return Format(format, cardJosaName, getResourceCount);
        }

        /// <summary>
        /// This is the only message with no card name; the count is its sole argument 0.
        /// </summary>
        public static string GetResource(int resourceCount)
        {
            var format = TranslateText("Text/BattleLog/GetResource");
            return Format(format, resourceCount);
        }

        private static CardData GetCardData(string cardName)
        {
            return CardDataRepository.GetCardData(cardName);
        }

        private static string TranslateText(string key)
        {
            return LocalizationDataRepository.TranslateText(key);
        }

        /// <summary>
        /// This is the single formatting path for every message. Placeholders are filled by index
        /// from args, so each translated format decides which arguments it shows.
        /// </summary>
        private static string Format(string format, params object[] args)
        {
            try
            {
                // A null or empty format is returned as is, so null stays null. If string.Format
                // throws, for example when a placeholder index is past the end of args, the
                // exception is logged and the raw format is returned.
                return format.IsNullOrEmpty() ? format : string.Format(KoreanFormatter.CurrentInfo, format, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return format;
            }
        }

        static string TranslateName(string cardName)
        {
            var data = GetCardData(cardName);
            var translateText = TranslateText(data.currentAliasKey);

            return translateText;
        }

        static string TranslateTargetName(List<TargetInfo> targets)
        {
            // Only the first target is named, and only when it is a Character. An empty list or
            // any other first-target type yields an empty string.
            if (targets.Count > 0)
            {
                var target = targets[0];
                if (target.TargetType == TargetInfo.Type.Character)
                {
                    var data = CardDataRepository.GetCardData(target.TargetName);
                    string targetName = LocalizationDataRepository.TranslateText(data.currentAliasKey);
                    return targetName;
                }
            }

            return string.Empty;
        }

        static ClientMV.Data.LeaderData GetLeaderData(string leaderName)
        {
            return LeaderDataRepository.Find(leaderName);
        }
    }
}
