/*
 * Pairs a card id with a text string as read-only JSON data. The class defines no Execute of its
 * own.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class ShowCharacterText : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;

        [JsonProperty] public readonly string Text;

        [JsonConstructor]
        public ShowCharacterText(int cardId, string text)
        {
            CardId = cardId;
            Text = text;
        }
    }
}
