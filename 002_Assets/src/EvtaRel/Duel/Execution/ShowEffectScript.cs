/*
 * Names an effect to show, as serialized data. Execute makes no change to the duel state.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    internal class ShowEffectScript : ExecutionBase
    {
        [JsonProperty]
        public readonly string EffectName;

        [JsonConstructor]
        public ShowEffectScript(string effectName)
        {
            EffectName = effectName;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
