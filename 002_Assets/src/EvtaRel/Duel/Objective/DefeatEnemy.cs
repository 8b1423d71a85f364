/*
 * Objective that counts defeats of a named target from one player's wave records, accumulated from
 * the first time the objective calculates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Objective
{
    public class DefeatEnemy : GreaterObjectiveBase
    {
        public DefeatEnemy(PlayerNo playerNo, string progressFormat, int required, string name) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
            RequiredName = name;
            FirstTimeReset = true;
        }

        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        [JsonProperty]
        public string RequiredName { get; private set; }
        
        [JsonProperty]
        public bool FirstTimeReset { get; private set; }
        
        public override int CalcCurrentValue(Duel duel)
        {
            // Records are cleared only on the first calculation, so defeats before this objective
            // started are ignored and later ones keep adding up.
            if (FirstTimeReset)
            {
                duel.Wave.Records[PlayerNo].Reset();
                FirstTimeReset = false;
            }
            
            // The key pairs the Defeat category with RequiredName, so only defeats recorded under
            // that name count.
            var defeatTarget = new List<string> { "Defeat", RequiredName };
            int currValue = duel.Wave.Records[PlayerNo].Get(defeatTarget);
            return currValue;
        }
    }
}
