/*
 * Removes a condition from the battlefield character that holds CardId, found by card id rather
 * than by slot. If that character is no longer on the battlefield, the record is skipped.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 캐릭터에서 상태를 지운다.
    /// </summary>
    public class RemoveCondition : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly int ConditionId;

        [JsonConstructor]
        public RemoveCondition(int cardId, int conditionId)
        {
            CardId = cardId;
            ConditionId = conditionId;
        }

        public override void Execute(Duel duel)
        {
            var character = duel.Battlefield.FindCharacter(CardId);
            if (character != null)
            {
                character.RemoveCondition(ConditionId);
            }
        }
    }
}
