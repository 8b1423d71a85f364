/*
 * Objective that yields 1 when the player's all-out attack entries matched every recorded alliance
 * card, with alliance cards taken from both this player's records and the Unoccupied side's
 * records.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class LeaderDamagedWithAlliance : LeaderDamaged
    {
        /// <summary>
        /// Required is fixed at 1, so GetProgress returns an empty string and the 0 or 1 from
        /// CalcCurrentValue maps directly to incomplete or complete.
        /// </summary>
        public LeaderDamagedWithAlliance(PlayerNo playerNo, string progressFormat) : base(playerNo, progressFormat, 1)
        {
        }

        public override string GetProgress()
        {
            if (string.IsNullOrEmpty(this.progressFormat)) return string.Empty;
            if (this.Required == 1) return string.Empty;
            return string.Format(this.Current >= this.Required ? "완료": this.progressFormat, this.Current, this.Required);
        }
        
        public override int CalcCurrentValue(Duel duel)
        {
            if (FirstTimeReset)
            {
                duel.Wave.Records[PlayerNo].Reset();
                FirstTimeReset = false;
            }
            
            int currValue = 0;

            List<string> attackWithAllInfo = new() { "AllOutAttack" };
            var attackWithAll = duel.Wave.Records[PlayerNo].GetList(attackWithAllInfo);

            List<string> allianceInfo = new() { "Alliance" };
            var alliance = duel.Wave.Records[PlayerNo].GetList(allianceInfo);
            alliance.AddRange(duel.Wave.Records[PlayerNo.Unoccupied].GetList(allianceInfo));

            // Counts attack entries that are also alliance ids; for example, alliance ids 12 and
            // 15 with attack entries 12 and 15 give 2.
            foreach (var attackAllInfo in attackWithAll)
            {
                if (alliance.Contains(attackAllInfo))
                {
                    currValue++;
                }
            }

            // Only the AllOutAttack key is cleared, so alliance entries persist while attacks are
            // judged afresh on each update.
            duel.Wave.Records[PlayerNo].Reset("AllOutAttack");

            // Returns 1 only when at least Required alliance ids exist and each one was matched;
            // with an attack entry only for 12, the count of 1 differs from 2 and gives 0.
            int returnedValue = alliance.Count < Required || alliance.Count != currValue ? 0 : 1;
            return returnedValue;
        }
    }
}
