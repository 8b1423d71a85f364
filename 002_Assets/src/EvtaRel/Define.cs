/*
 * CardInfo pairs a card name with a level, which defaults to 1. DeckInfo holds a deck name, a
 * leader card and a list of CardInfo. It is built either from full JSON or from a JSON array of
 * card names, in which case every card gets level 1.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Melvezo;

namespace EvtaRel
{
    public struct CardInfo
    {
        public string CardName;
        public int Level;

        [JsonConstructor]
        public CardInfo(string cardName, int level)
        {
            CardName = cardName;
            Level = level;
        }

        public CardInfo(string cardName)
            : this(cardName, 1)
        {
        }
    }

    public class DeckInfo
    {
        [JsonConstructor]
        public DeckInfo(string deckName, string leaderCard, List<CardInfo> cards)
        {
            DeckName = deckName;
            LeaderCard = leaderCard;
            Cards = cards;
        }

        /// <summary>
        /// This path leaves DeckName null. A string that IsNullOrEmpty reports as empty becomes
        /// "[]" and yields no cards. Input ["X","Y"] yields two CardInfo entries, X and Y, each at
        /// level 1.
        /// </summary>
        public DeckInfo(string deckStringJson, string leaderCard = null)
        {
            if (deckStringJson.IsNullOrEmpty())
            {
                deckStringJson = "[]";
            }
            var cardNames = JsonConvert.DeserializeObject<string[]>(deckStringJson);
            Cards = new List<CardInfo>();
            foreach (var cardName in cardNames)
            {
                var cardInfo = new CardInfo(cardName, 1);
                Cards.Add(cardInfo);
            }
            LeaderCard = leaderCard;
        }

        [JsonProperty] public string DeckName { get; private set; }
        [JsonProperty] public string LeaderCard { get; private set; }
        [JsonProperty] public List<CardInfo> Cards { get; private set; }
    }
}
