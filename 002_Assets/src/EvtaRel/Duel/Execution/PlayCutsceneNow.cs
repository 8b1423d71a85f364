/*
 * Holds an immediate cutscene request with the same shape as a queued one but no Key.
 * StringEnumConverter writes Type as its enum name, and Json and Parameters are stored as given.
 * With no Execute override, the duel state is not changed here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 컷신을 기다리지 않고 바로 보여준다 (듀얼은 바뀌지 않는다)
    /// </summary>
    public class PlayCutsceneNow : ExecutionBase
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly CutsceneType Type;
        [JsonProperty]
        public readonly string Json;
        [JsonProperty]
        public readonly string[] Parameters;

        [JsonConstructor]
        public PlayCutsceneNow(CutsceneType type, string json, string[] parameters)
        {
            Type = type;
            Json = json;
            Parameters = parameters;
        }

        /// <summary>
        /// A non-serialized alias of Json.
        /// </summary>
        [JsonIgnore]
        public string JsonString
        {
            get { return Json; }
        }
    }
}
