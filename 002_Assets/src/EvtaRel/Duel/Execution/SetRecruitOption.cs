/*
 * Binds a recruit option to a battlefield slot as serialized data, together with an IsCharacter
 * flag, all fixed in the JSON constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetRecruitOption : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly RecruitOption Option;

        [JsonProperty]
        public readonly bool IsCharacter;

        [JsonConstructor]
        public SetRecruitOption(SlotEnum slotEnum_, RecruitOption option_, bool isCharacter_)
        {
            SlotEnum = slotEnum_;
            Option = option_;
            IsCharacter = isCharacter_;
        }
    }
}
