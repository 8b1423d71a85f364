/*
 * Holds a cutscene request as serialized data. StringEnumConverter writes Type as its enum name,
 * Key and Json are kept as raw strings, and Parameters is kept as an array. Execute is not
 * overridden, so the duel state is not touched here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 컷신(대사 등)을 연출 순서에 맞춰 보여준다 (듀얼은 바뀌지 않는다)
    /// </summary>
    public class PlayCutscene : ExecutionBase
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly CutsceneType Type;
        [JsonProperty]
        public readonly string Key;
        [JsonProperty]
        public readonly string Json;
        [JsonProperty]
        public readonly string[] Parameters;

        [JsonConstructor]
        public PlayCutscene(CutsceneType type, string key, string json, string[] parameters)
        {
            Type = type;
            Key = key;
            Json = json;
            Parameters = parameters;
        }

        /// <summary>
        /// DialogueKey and JsonString are JsonIgnore aliases of Key and Json, so the same values
        /// are not serialized twice.
        /// </summary>
        [JsonIgnore]
        public string DialogueKey
        {
            get { return Key; }
        }

        [JsonIgnore]
        public string JsonString
        {
            get { return Json; }
        }
    }
}
