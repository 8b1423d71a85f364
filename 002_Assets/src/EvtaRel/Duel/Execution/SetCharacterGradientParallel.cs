/*
 * Has the same shape as SetCharacterGradient: card id, gradient type number and on/off switch as
 * serialized fields, with no Execute override declared. The constructor takes cardId first and
 * gradientType second.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterGradientParallel : ExecutionBase
    {
        [JsonProperty] public readonly int GradientType;
        [JsonProperty] public readonly int CardID;
        [JsonProperty] public readonly bool IsTurnOn;

        public SetCharacterGradientParallel(int cardId, int gradientType, bool isTurnOn)
        {
            this.CardID = cardId;
            this.GradientType = gradientType;
            this.IsTurnOn = isTurnOn;
        }
    }
}
