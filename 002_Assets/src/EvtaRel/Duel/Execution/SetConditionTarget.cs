/*
 * Adds a card id to, or removes it from, the effect-card list of each area condition whose
 * ConditionId matches. Both branches first check Contains, so adding never duplicates an id
 * already present, and removal only happens when the id is there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetAreaConditionEffectCharacter : ExecutionBase
    {
        [JsonProperty] public readonly int ConditionId;
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly bool IsAdd;

        [JsonConstructor]
        public SetAreaConditionEffectCharacter(int conditionId, int cardId, bool isAdd)
        {
            this.ConditionId = conditionId;
            this.CardId = cardId;
            this.IsAdd = isAdd;
        }
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            battlefield.ForeachAreaCondition(condition =>
            {
                if(condition.ConditionId == this.ConditionId)
                {
                    if(this.IsAdd)
                    {
                        // With list [4, 7], CardId 7 and IsAdd true, the list stays [4, 7].
                        if (!condition.EffectCardList.Contains(this.CardId))
                            condition.EffectCardList.Add(this.CardId);
                    }
                    else
                    {
                        if(condition.EffectCardList.Contains(this.CardId))
                            condition.EffectCardList.Remove(this.CardId);
                    }
                }
            });
        }
    }
}
