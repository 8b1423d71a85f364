/*
 * Stores the last used deck as JSON in PlayerPrefs under two keys: a shared recent-deck key and a
 * key named after the duel type. A deck can then be restored either for a given mode or as the
 * latest deck overall. The check methods treat an empty string, or the text "null" that
 * serializing a null deck writes, as no saved data. The load methods deserialize without that
 * check, so callers check first. The DuelParameter.DuelType overloads convert through the integer
 * value into Duel.DuelType.
 */
using UnityEngine;
using Newtonsoft.Json;
using Melvezo;

namespace ClientMV
{
    public static class RecentDeckHandler
    {
        private const string RECENT_DECK_KEY = "RecentDeck";

        public static void SaveCurrentDuel(EvtaRel.DeckInfo deckInfo, EvtaRel.Duel.DuelType duelType)
        {
            var jText = JsonConvert.SerializeObject(deckInfo);
            SaveText(RECENT_DECK_KEY, jText);

            // The per-mode key is the enum member's name, so renaming a member leaves data saved
            // under the old name unreachable.
            SaveText(duelType.ToString(), jText);
        }

        public static bool CheckLoadDataValid(EvtaRel.Duel.DuelType duelType)
        {
            var jText = string.Empty;

            jText = LoadText(duelType.ToString());

            return !(jText.IsNullOrEmpty() || jText == "null");
        }

        public static bool CheckLoadDataValid()
        {
            var jText = LoadText(RECENT_DECK_KEY);

            return !(jText.IsNullOrEmpty() || jText == "null");
        }

        public static EvtaRel.DeckInfo LoadDeck(EvtaRel.Duel.DuelType duelType)
        {
            var jText = string.Empty;

            jText = LoadText(duelType.ToString());

            // Missing data reaches the deserializer as an empty string, so call CheckLoadDataValid
            // with the same duel type first.
            return JsonConvert.DeserializeObject<EvtaRel.DeckInfo>(jText);
        }

        public static EvtaRel.DeckInfo LoadRecentDeck()
        {
            var jText = LoadText(RECENT_DECK_KEY);

            return JsonConvert.DeserializeObject<EvtaRel.DeckInfo>(jText);
        }

        // 다른 버전의 호출 (DuelParameter.DuelType): 같은 이름, 같은 순서의 값
        public static void SaveCurrentDuel(EvtaRel.DeckInfo deckInfo, EvtaRel.Duel.DuelParameter.DuelType duelType) => SaveCurrentDuel(deckInfo, (EvtaRel.Duel.DuelType)(int)duelType);

        /// <summary>
        /// The conversion goes by numeric value, not by name, so both enums must keep matching
        /// numbers.
        /// </summary>
        public static bool CheckLoadDataValid(EvtaRel.Duel.DuelParameter.DuelType duelType) => CheckLoadDataValid((EvtaRel.Duel.DuelType)(int)duelType);

        public static EvtaRel.DeckInfo LoadDeck(EvtaRel.Duel.DuelParameter.DuelType duelType) => LoadDeck((EvtaRel.Duel.DuelType)(int)duelType);

        /// <summary>
        /// The empty default makes a missing key and a stored empty string look the same to
        /// callers.
        /// </summary>
        private static string LoadText(string key) => PlayerPrefs.GetString(key, string.Empty);

        private static void SaveText(string key, string text) => PlayerPrefs.SetString(key, text);
    }
}
