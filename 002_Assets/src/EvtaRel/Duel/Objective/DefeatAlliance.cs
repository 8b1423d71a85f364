/*
 * Objective that counts allied cards, recorded under the Alliance key in this player's records and
 * the Unoccupied side's records, that can no longer be found on the battlefield.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class DefeatAlliance : GreaterObjectiveBase
    {
        public DefeatAlliance(PlayerNo playerNo, string progressFormat, int required) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
        }

        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        public override int CalcCurrentValue(Duel duel)
        {
            var deadTargetIdList = new List<string> { "Alliance" };
            var deadCardIdList = duel.Wave.Records[PlayerNo].GetList(deadTargetIdList);
            // Merging both record sets means an alliance card recorded under either side is
            // counted.
            deadCardIdList.AddRange(duel.Wave.Records[PlayerNo.Unoccupied].GetList(deadTargetIdList));

            int count = 0;

            foreach (string value in deadCardIdList)
            {
                // Record values are card ids stored as strings; a non-numeric value makes
                // Convert.ToInt32 throw.
                int cardId = Convert.ToInt32(value);
                Character character = duel.Battlefield.FindCharacter(cardId);
                // A missing character counts as defeated; for example, ids 12 and 15 recorded with
                // only 15 still present give 1.
                if (character == null)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
