/*
 * Builds the name shown for a deck. The starter deck gets a fixed translated name. Decks whose
 * name starts with PlayerMale or PlayerFemale get the default-name pattern filled with the user's
 * name. Decks named after a completed card get that pattern filled with the card's translated
 * alias, and any other deck shows its raw name.
 */
using EvtaRel;
using EvtaRel.Data;
using static ClientMV.Data.DB;
using SELRINOR.Network;
using Melvezo;

namespace ClientMV.UI
{
    public static class DeckInfoEx
    {
        public static string GetDisplayName(this DeckInfo info)
        {
            if (info.DeckName == "StarterDeck")
                return LocalizationDataRepository.TranslateText("InitialDeckData/InitialDeck/DisplayName/A5A6F99C068C");

            if (info.DeckName.StartsWith("PlayerMale") || info.DeckName.StartsWith("PlayerFemale"))
            {
                var module = GameSystem.FindModule<ServerDataModule>();
                // Without the server data module, the name falls through to the card lookup below.
                if (module != null)
                    return string.Format(LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/DefaultDeckName"), module.UserName);
            }

            var cardData = CardDataRepository.GetCardData(info.DeckName);
            if (cardData != null && cardData.progress == Progress.Completed)
                return string.Format(LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/DefaultDeckName"), LocalizationDataRepository.TranslateText(cardData.currentAliasKey));

            return info.DeckName;
        }
    }
}
