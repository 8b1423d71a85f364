/*
 * Holds a card id, a gradient type number and an on/off switch as JSON-serialized fields. The
 * class declares no Execute override of its own, so it adds no duel-state change here.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterGradient : ExecutionBase
    {
        [JsonProperty] public readonly int GradientType;
        [JsonProperty] public readonly int CardID;
        [JsonProperty] public readonly bool IsTurnOn;

        public SetCharacterGradient(int cardId, int gradientType, bool isTurnOn)
        {
            this.CardID = cardId;
            this.GradientType = gradientType;
            this.IsTurnOn = isTurnOn;
        }
    }
}
