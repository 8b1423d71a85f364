/*
 * A condition with no duration that carries one extra number, ProcessTurn, which Json.NET
 * serializes; Clone passes that number to the constructor so copies keep it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class ProcessTurnCondition : Condition
    {
        public ProcessTurnCondition(int sourceCardId, int conditionId, int processTurn)
            : base(sourceCardId, conditionId, null)
        {
            ProcessTurn = processTurn;
        }

        [JsonProperty]
        public int ProcessTurn { get; set; }

        //クローン作成
        public override object Clone()
        {
            return new ProcessTurnCondition(SourceCardId, ConditionId, ProcessTurn);
        }
    }
}
