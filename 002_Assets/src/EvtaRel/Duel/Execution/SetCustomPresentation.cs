/*
 * Carries a PresentationType as serialized data. Execute leaves the duel state untouched.
 */
using Newtonsoft.Json;
using UnityEngine;
using EvtaRel;

namespace EvtaRel.Duel.Execution {
    public class SetCustomPresentation : ExecutionBase {
        [JsonProperty]
        public readonly PresentationType PresentationType;

        public SetCustomPresentation(PresentationType type) {
            this.PresentationType = type;
        }
        public override void Execute(Duel duel) {}
    }
}
