/*
 * A per-turn record of integer ratios read from JSON, keyed by a Turn string. It holds three
 * groups of four indexed values: cosmic fragment ratios, turn-start gain ratios and all-field
 * fragment ratios. Newtonsoft builds it through the attributed constructor, matching each
 * parameter to a JSON property by name. Private setters leave every value fixed after
 * construction.
 */
using Newtonsoft.Json;

namespace EvtaRel.Data
{
    public class TurnByCosmicFragmentData
    {
        /// <summary>
        /// Newtonsoft fills each parameter from the JSON property of the same name, ignoring case.
        /// A property absent from the JSON arrives as 0 for the ints and null for Turn.
        /// </summary>
        [JsonConstructor]
        public TurnByCosmicFragmentData(string turn
            , int cosmicFragment0Ratio
            , int cosmicFragment1Ratio
            , int cosmicFragment2Ratio
            , int cosmicFragment3Ratio
            , int turnStartGainCosmic0Ratio
            , int turnStartGainCosmic1Ratio
            , int turnStartGainCosmic2Ratio
            , int turnStartGainCosmic3Ratio
            , int allFieldCosmicFragment0Ratio
            , int allFieldCosmicFragment1Ratio
            , int allFieldCosmicFragment2Ratio
            , int allFieldCosmicFragment3Ratio)
        {
            Turn = turn;
            CosmicFragment0Ratio = cosmicFragment0Ratio;
            CosmicFragment1Ratio = cosmicFragment1Ratio;
            CosmicFragment2Ratio = cosmicFragment2Ratio;
            CosmicFragment3Ratio = cosmicFragment3Ratio;
            TurnStartGainCosmic0Ratio = turnStartGainCosmic0Ratio;
            TurnStartGainCosmic1Ratio = turnStartGainCosmic1Ratio;
            TurnStartGainCosmic2Ratio = turnStartGainCosmic2Ratio;
            TurnStartGainCosmic3Ratio = turnStartGainCosmic3Ratio;
            AllFieldCosmicFragment0Ratio = allFieldCosmicFragment0Ratio;
            AllFieldCosmicFragment1Ratio = allFieldCosmicFragment1Ratio;
            AllFieldCosmicFragment2Ratio = allFieldCosmicFragment2Ratio;
            AllFieldCosmicFragment3Ratio = allFieldCosmicFragment3Ratio;
        }

        /// <summary>
        /// Turn is kept as a string, so callers that need a number must parse it themselves.
        /// </summary>
        [JsonProperty] public string Turn { get; private set; }
        [JsonProperty] public int CosmicFragment0Ratio { get; private set; }
        [JsonProperty] public int CosmicFragment1Ratio { get; private set; }
        [JsonProperty] public int CosmicFragment2Ratio { get; private set; }
        [JsonProperty] public int CosmicFragment3Ratio { get; private set; }
        [JsonProperty] public int TurnStartGainCosmic0Ratio { get; private set; }
        [JsonProperty] public int TurnStartGainCosmic1Ratio { get; private set; }
        [JsonProperty] public int TurnStartGainCosmic2Ratio { get; private set; }
        [JsonProperty] public int TurnStartGainCosmic3Ratio { get; private set; }
        /// <summary>
        /// Unlike its siblings this property lacks JsonProperty, but it is still filled from the
        /// constructor parameter on reading and written out by default because its getter is
        /// public.
        /// </summary>
        public int AllFieldCosmicFragment0Ratio { get; private set; }
        [JsonProperty] public int AllFieldCosmicFragment1Ratio { get; private set; }
        [JsonProperty] public int AllFieldCosmicFragment2Ratio { get; private set; }
        [JsonProperty] public int AllFieldCosmicFragment3Ratio { get; private set; }
    }
}
