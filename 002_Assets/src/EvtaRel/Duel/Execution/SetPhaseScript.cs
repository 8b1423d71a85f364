/*
 * Sets the current wave's NeedNextPhase flag to the stored value when executed.
 */
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    class SetPhaseScript : ExecutionBase
    {
        [JsonProperty]
        readonly bool needNextPhase;

        [JsonConstructor]
        public SetPhaseScript(bool needNextPhase_)
        {
            needNextPhase = needNextPhase_;
        }

        public override void Execute(Duel duel)
        {
            // This reads duel.Wave directly, so a wave must already be set.
            duel.Wave.NeedNextPhase = needNextPhase;
        }
    }
}
