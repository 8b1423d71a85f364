/*
 * A JSON record that ties an onomatopoeic type to an effect prefab type and a prefab path. The
 * repository indexes these records by OnomatopoeicType.
 */
namespace ClientMV.DuelScene
{
    using IxmeZa;
    using Newtonsoft.Json;
    using UnityEngine;

    public class AllOutAttackOnomatopoeicData
    {
        #region Public Constructors
        /// <summary>
        /// Leaves both enums at 0 and PrefabPath null. The repository returns this object when a
        /// type is missing from the data.
        /// </summary>
        public AllOutAttackOnomatopoeicData()
        {
        }

        public AllOutAttackOnomatopoeicData(AllOutAttackOnomatopoeicType onomatopoeicType, AllOutAttackOnomatopoeicPrefabType effectPrefabType, string prefabPath)
        {
            OnomatopoeicType = onomatopoeicType;
            EffectPrefabType = effectPrefabType;
            PrefabPath = prefabPath;
        }
        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AllOutAttackOnomatopoeicType OnomatopoeicType { get; private set; }

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AllOutAttackOnomatopoeicPrefabType EffectPrefabType { get; private set; }

        [JsonProperty]
        [ResourcePath(typeof(GameObject), ".prefab")]
        public string PrefabPath { get; private set; }

        #endregion Public Properties
    }        
}
