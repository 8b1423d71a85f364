/*
 * Records which action card a taunted character must use: Execute finds the source character by id
 * and stores actionCardId on its ActionCardTauntCondition. The character must be on the
 * battlefield and already hold that condition, as neither lookup result is checked for null.
 */
using Newtonsoft.Json;

using EvtaRel.Data;

using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 행동 카드를 사용할 캐릭터의 행동 카드를 지정하도록 한다.
    /// </summary>
    class ActionCardTauntExecution : ExecutionBase
    {
        [JsonProperty]
        private int sourceId;

        [JsonProperty]
        private int actionCardId;

        [JsonProperty]
        public readonly int DefenceTargetId;

        [JsonConstructor]
        public ActionCardTauntExecution(int sourceId, int actionCardId, int defenceTargetId)
        {
            this.sourceId = sourceId;
            this.actionCardId = actionCardId;
            DefenceTargetId = defenceTargetId;
        }

        public override void Execute(Duel duel)
        {
            Character character = duel.Battlefield.FindCharacter(sourceId);
            ActionCardTauntCondition condition = character.GetCondition<ActionCardTauntCondition>();

            condition.TauntAtionCardId = actionCardId;
        }
    }
}
