/*
 * JSON-serializable snapshot of a stage's deck and player HP, from which a DeckInfo can be
 * rebuilt.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class RoguelikeDuelState
    {
        [JsonProperty] public int                StageId      { set; get; }
        [JsonProperty] public string             DeckName     { set; get; }
        [JsonProperty] public string             LeaderCard   { set; get; }
        [JsonProperty] public List<CardInfo>     Cards        { set; get; }
        [JsonProperty] public int                PlayerMaxHp     { get; set; }
        [JsonProperty] public int                PlayerCurrentHp { get; set; }

        /// <summary>
        /// Properties keep default values until set: null for Cards and the strings, 0 for the
        /// numbers.
        /// </summary>
        public RoguelikeDuelState()
        {
        }

        public DeckInfo GetDeckInfo()
        {
            // Builds a new DeckInfo on each call from the current name, leader and card list.
            return new DeckInfo(DeckName, LeaderCard, Cards);
        }
    }
}
