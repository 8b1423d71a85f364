/*
 * JSON-backed configuration values. A bunch pairs a key type with one extra key for the ally side
 * and one for the enemy side. Each key stores its value as a raw string and parses it on request.
 * The properties have private setters marked JsonProperty so that Newtonsoft can fill them during
 * deserialization, and StringEnumConverter reads and writes the enums as their names.
 */
namespace ClientMV.DuelScene
{
    using Newtonsoft.Json;

    [JsonObject]
    public class AllOutAttackExtraKeyBunch
    {
        #region Public Constructors

        public AllOutAttackExtraKeyBunch(AllOutAttackExtraKeyType keyType, AllOutAttackExtraKey allyExtraKey, AllOutAttackExtraKey enemyExtraKey)
        {
            KeyType = keyType;
            AllyExtraKey = allyExtraKey;
            EnemyExtraKey = enemyExtraKey;
        }

        /// <summary>
        /// Produces a Default key type with two empty keys. The repository returns this object when
        /// a requested key type is absent from the data, so callers can still read values from it.
        /// </summary>
        public AllOutAttackExtraKeyBunch() 
        {
            KeyType = AllOutAttackExtraKeyType.Default;
            AllyExtraKey = new AllOutAttackExtraKey();
            EnemyExtraKey = new AllOutAttackExtraKey();
        }

        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AllOutAttackExtraKeyType KeyType { get; private set; }
        [JsonProperty]
        public AllOutAttackExtraKey AllyExtraKey { get; private set; }
        [JsonProperty]
        public AllOutAttackExtraKey EnemyExtraKey { get; private set; }

        #endregion Public Properties
    }

    [JsonObject]
    public class AllOutAttackExtraKey
    {
        #region Public Constructors

        public AllOutAttackExtraKey()
        {
            KeyType = AllOutAttackExtraKeyType.Default;
            Value = string.Empty;
        }

        public AllOutAttackExtraKey(AllOutAttackExtraKeyType keyType, string value)
        {
            KeyType = keyType;
            Value = value;
        }

        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AllOutAttackExtraKeyType KeyType { get; private set; }

        /// <summary>
        /// Private but marked JsonProperty, so it is still read from JSON. Callers reach it only
        /// through the typed getters.
        /// </summary>
        [JsonProperty]
        private string Value { get; set; }

        #endregion Public Properties

        #region Public Methods

        public float GetFloat()
        {
            float value;
            // Parses with the current culture's number format. An empty, null or non-numeric value
            // returns 0; for example, "2.5" gives 2.5 and "abc" gives 0.
            return float.TryParse(Value, out value) ? value : 0;
        }

        public float GetFloat(float defaultValue)
        {
            float value;
            // Same as GetFloat(), except that the caller chooses the fallback, so a real 0 in the
            // data can be told apart from a missing value.
            return float.TryParse(Value, out value) ? value : defaultValue;
        }

        public string GetString()
        {
            return Value;
        }

        public int GetInt()
        {
            int value;
            // Fractional text such as "1.5" does not parse as an int and yields 0 instead of being
            // rounded.
            return int.TryParse(Value, out value) ? value : 0;
        }

        public int GetInt(int defaultValue)
        {
            int value;
            return int.TryParse(Value, out value) ? value : defaultValue;
        }

        #endregion Public Methods
    }
}
