using EvtaRel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel
{
    /// <summary>
    /// Serialized by name, so renaming a member breaks stored JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlayerNo {
        Player1,
        Player2,
        Neutral,
        //스테이지에서 Preload시 사용할 PlayerNo. 듀얼에서 쓰지 말 것.
        Unoccupied,
    }
}
