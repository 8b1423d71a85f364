/*
 * Execution that records a combat entry for the defending player. Execute always writes the entry
 * to the defender's UseCardRecords. When the duel has a Wave, it also writes the entry to that
 * wave's records for the same player. In both places, a null valueList picks the overload without
 * a list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class CombatRecord : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo defenderNo;

        [JsonProperty]
        private readonly List<string> recordKey;

        [JsonProperty]
        private readonly int value;

        [JsonProperty]
        private readonly List<string> valueList;

        [JsonConstructor]
        public CombatRecord(PlayerNo defenderNo_, List<string> recordKey_, int value_ = 1, List<string> valueList_ = null)
        {
            defenderNo = defenderNo_;
            recordKey = recordKey_;
            value = value_;
            valueList = valueList_;
        }

        public override void Execute(Duel duel)
        {
            var defender = duel.GetPlayer(defenderNo);

            // For example, CombatRecord(p, keys) records value 1 under keys for player p.
            if (valueList == null)
            {
                defender.UseCardRecords.Record(recordKey, value);
            }
            else
            {
                defender.UseCardRecords.Record(recordKey, valueList, value);
            }

            // When Wave is null, only the player's own record is written.
            if (duel.Wave != null)
            {
                if (valueList == null)
                {
                    duel.Wave.Records[defenderNo].Record(recordKey, value);
                }
                else
                {
                    duel.Wave.Records[defenderNo].Record(recordKey, valueList, value);
                }
            }
        }
    } // class
} // namespace
