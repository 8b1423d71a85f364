/*
 * Debug action that copies six serialized settings unchanged into one CustomizeBattleLineAttack
 * execution. It reads nothing from the duel beyond the IsDebugUsable gate.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class CustomizeBattleLineAttackScript : DuelActionBase
    {
        [JsonProperty] private readonly bool useLeaderPopup;
        [JsonProperty] private readonly bool useGroupPanel;
        [JsonProperty] private readonly bool useSideCutIn;
        [JsonProperty] private readonly bool useLastCutIn;
        /// <summary>
        /// Null by default and passed through as-is, so an unset value reaches the execution as
        /// null.
        /// </summary>
        [JsonProperty] private readonly string overrideLastAttacker;
        /// <summary>
        /// Defaults to true in the constructor and is serialized with the flags, so a saved script
        /// keeps its value.
        /// </summary>
        [JsonProperty] private readonly bool active;

        public CustomizeBattleLineAttackScript(PlayerNo playerNo, bool useLeaderPopup, bool useGroupPanel, bool useSideCutIn, bool useLastCutIn, string overrideLastAttacker = null, bool active = true) : base(playerNo)
        {
            this.useLeaderPopup = useLeaderPopup;
            this.useGroupPanel = useGroupPanel;
            this.useSideCutIn = useSideCutIn;
            this.useLastCutIn = useLastCutIn;
            this.overrideLastAttacker = overrideLastAttacker;
            this.active = active;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // The argument order must match the execution's constructor; the four bools share a
            // type, so swapping two of them would still compile.
            ret.Add(new CustomizeBattleLineAttack(useLeaderPopup, useGroupPanel, useSideCutIn, useLastCutIn, overrideLastAttacker, active));

            return ret;
        }
    }
}
