/*
 * Stores an objective display request as serialized data: a controller type, a text key, literal
 * text and a show flag.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetObjectiveController : ExecutionBase
    {
        [JsonProperty]
        public readonly ObjectiveControllerType type;
        [JsonProperty]
        public readonly string textKey;
        [JsonProperty]
        public readonly string text;
        [JsonProperty]
        public readonly bool isShow;

        [JsonConstructor]
        public SetObjectiveController(ObjectiveControllerType type, string textKey, string text, bool isShow)
        {
            this.type = type;
            this.textKey = textKey;
            this.text = text;
            this.isShow = isShow;
        }

        public override void Execute(Duel duel)
        {
            // Only the Mission type changes the duel, by copying the literal text (not the text
            // key) into ObjectiveDesc. For every other type, Execute does nothing.
            if (type == ObjectiveControllerType.Mission)
            {
                duel.ObjectiveDesc = text;
            }
        }
    }
}
