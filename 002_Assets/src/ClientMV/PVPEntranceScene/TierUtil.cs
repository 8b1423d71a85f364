/*
 * Shows a player's tier badge in the entrance scene through one of two child views: the Arena
 * state selector, which shows an icon and a translated name-plus-score text, or the RankPVP
 * object, which shows only a numbered rank. Each public Initialize method looks the tier up in a
 * different data table and picks a view; the rank-PVP entry points try two tables in order. Awake
 * must run first, because every method uses the two child references it finds.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using IxmeZa;
using Melvezo;
using ClientMV.UI;
using System;
using System.Linq;
using UnityEngine;

namespace ClientMV.PVPEntranceScene {
    using static ClientMV.Data.DB;
    class Tier : MVUIPartBehaviour {
        private StateSelector_V3 challengeTierSelector;
        private GameObject rankPVP;

        protected override void Awake() {
            base.Awake();
            challengeTierSelector = gameObject.FindChildByName<StateSelector_V3>("Arena");
            rankPVP = gameObject.FindChildByName("RankPVP");
        }

        public void InitializeChallenge(string tier, int score) {
            var data = AdvancedArenaDataRepository.GetTierData(tier);
            if (data == null)
                data = AdvancedArenaDataRepository.GetAllTierData().First();

            // This path activates the selector without hiding rankPVP, unlike the other selector
            // paths.
            challengeTierSelector.SetActive(true);
            challengeTierSelector.Set(data.Icon);
            var translator = challengeTierSelector.GetComponentInChildren<TextTranslator>();
            // The translated string receives the tier display name and the score as its format
            // arguments.
            translator.SetStringFormatArgs(data.DisplayName, score);
            translator.ApplyTranslate();
        }

        public void InitializeDuelRankPVP(string tier, int score) {
            // The duel PVP tier table is checked before the competitive arena table; a tier found
            // in neither leaves both views unchanged.
            if (DuelPVPTierDataRepository.Find(tier) != null)
                InitializeDuelArena(tier, score);
            else if (CompetitiveArenaDataRepository.Find(tier) != null)
                InitializeDuelRankingArena(tier, score);
        }

        private void InitializeDuelArena(string tier, int score) {
            var data = DuelPVPTierDataRepository.Find(tier) ?? DuelPVPTierDataRepository.Find(0);

            challengeTierSelector.SetActive(false);
            rankPVP.SetActive(true);
            var translator = rankPVP.GetComponentInChildren<TextTranslator>();
            // The rank text shows Index + 1, so the entry at index 0 displays as 1; the score is
            // not shown in this view.
            translator.SetStringFormatArgs(data.Index + 1);
            translator.ApplyTranslate();
        }

        private void InitializeDuelRankingArena(string tier, int score) {
            var data = CompetitiveArenaDataRepository.Find(tier) ?? CompetitiveArenaDataRepository.Find(0);

            rankPVP.SetActive(false);
            challengeTierSelector.SetActive(true);
            challengeTierSelector.Set(data.Icon);
            var translator = challengeTierSelector.GetComponentInChildren<TextTranslator>();
            translator.SetStringFormatArgs(data.DisplayName, score);
            translator.ApplyTranslate();
        }

        public void InitializeLabArena(string tier, int score) {
            // A tier not found in the lab table falls back to the entry that Find(0) returns.
            var data = PVPMainRuleLaboratoryDataRepository.Find(tier) ?? PVPMainRuleLaboratoryDataRepository.Find(0);

            rankPVP.SetActive(false);
            challengeTierSelector.SetActive(true);
            challengeTierSelector.Set(data.Icon);
            var translator = challengeTierSelector.GetComponentInChildren<TextTranslator>();
            translator.SetStringFormatArgs(data.DisplayName, score);
            translator.ApplyTranslate();
        }

        public void InitializeBlitzRankPVP(string tier, int score) {
            // Same two-table order as the duel path: blitz PVP tiers first, then blitz arena
            // tiers.
            if (BlitzPVPTierDataRepository.Find(tier) != null)
                InitializeBlitzArena(tier, score);
            else if (BlitzArenaDataRepository.Find(tier) != null)
                InitializeBlitzRankingArena(tier, score);
        }

        private void InitializeBlitzArena(string tier, int score) {
            var data = BlitzPVPTierDataRepository.Find(tier) ?? BlitzPVPTierDataRepository.Find(0);

            challengeTierSelector.SetActive(false);
            rankPVP.SetActive(true);
            var translator = rankPVP.GetComponentInChildren<TextTranslator>();
            translator.SetStringFormatArgs(data.Index + 1);
            translator.ApplyTranslate();
        }

        private void InitializeBlitzRankingArena(string tier, int score) {
            var data = BlitzArenaDataRepository.Find(tier) ?? BlitzArenaDataRepository.Find(0);

            rankPVP.SetActive(false);
            challengeTierSelector.SetActive(true);
            challengeTierSelector.Set(data.Icon);
            var translator = challengeTierSelector.GetComponentInChildren<TextTranslator>();
            translator.SetStringFormatArgs(data.DisplayName, score);
            translator.ApplyTranslate();
        }

        // 다른 버전의 이름: 아레나 (도전) 티어
        public void InitializeArena(string tier, int score) {
            InitializeChallenge(tier, score);
        }

        // 다른 버전의 이름: 랭킹 PVP 티어
        public void InitializeRank(string tier, int score) {
            InitializeDuelRankPVP(tier, score);
        }
    }
}
