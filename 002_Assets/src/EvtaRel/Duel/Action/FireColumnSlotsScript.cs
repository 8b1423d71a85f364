/*
 * Debug action that emits one FireColumnSlots execution with a column index and a direction flag.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class FireColumnSlotsScript : DuelActionBase
    {
        /// <summary>
        /// Public and mutable, unlike most serialized fields here. Process reads both fields when
        /// it runs, so edits after construction take effect; Reverse defaults to false.
        /// </summary>
        [JsonProperty] public int Column;
        [JsonProperty] public bool Reverse;

        public FireColumnSlotsScript(PlayerNo playerNo, int column, bool reverse = false) : base(playerNo)
        {
            this.Column = column;
            this.Reverse = reverse;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            ret.Add(new FireColumnSlots(this.Column, this.Reverse));

            return ret;
        }
    }
}
