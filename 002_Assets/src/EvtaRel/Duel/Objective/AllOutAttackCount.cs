/*
 * Objective that counts all-out attacks by one player, read from that player's wave records, with
 * progress text hidden for single-count goals.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class AllOutAttackCount : GreaterObjectiveBase
    {
        public AllOutAttackCount(PlayerNo playerNo, string progressFormat, int required = 1) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
            FirstTimeReset = true;
        }

        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        [JsonProperty]
        protected bool FirstTimeReset { get; set; }

        public override string GetProgress()
        {
            if (string.IsNullOrEmpty(this.progressFormat)) return string.Empty;
            // A required count of 1 shows no progress text; once Current reaches Required, the
            // fixed completion literal replaces the format, and the extra arguments are ignored.
            if (this.Required == 1) return string.Empty;
            return string.Format(this.Current >= this.Required ? "완료" : this.progressFormat, this.Current, this.Required);
        }

        public override int CalcCurrentValue(Duel duel)
        {
            // The first calculation clears records left from before this objective started, and
            // each read clears them again. So every call returns only what was recorded since the
            // previous call, and Current drops back to 0 after an update with no new attacks.
            if (FirstTimeReset)
            {
                duel.Wave.Records[PlayerNo].Reset();
                FirstTimeReset = false;
            }
            
            List<string> attackWithAllInfo = new() { "AllOutAttack" };
            var currValue = duel.Wave.Records[PlayerNo].Get(attackWithAllInfo);
            duel.Wave.Records[PlayerNo].Reset();
            return currValue;
        }
    }
}
