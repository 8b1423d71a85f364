/*
 * Comparison kinds for a score clear, written to JSON by name, with None at zero as the default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace EvtaRel.Duel.Score
{
  [JsonConverter(typeof(StringEnumConverter))]
  public enum ClearType
  {
    None
    ,GreaterThan
    ,GreaterThanOrEqual
    ,Equal
    ,LessThan
    ,LessThanOrEqual
  }
}
