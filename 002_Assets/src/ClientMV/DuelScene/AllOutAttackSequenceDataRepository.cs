/*
 * Loads one JSON asset into three lookup tables, keyed by sequence prefab type, extra key type and
 * onomatopoeic type. Each GetData overload logs a warning on a miss and returns a new default
 * object, never null, so callers can read paths and values without checking. The group cut-in
 * helpers build a path from the attacker count and side, and read the matching timeline duration.
 * The JSON classes below set default values in their parameterless constructors, so sections or
 * fields missing from the data become empty rather than null.
 */
namespace ClientMV.DuelScene
{
    using System.Collections.Generic;
    using IxmeZa;
    using Newtonsoft.Json;
    using UnityEngine;

    using Data;

    public class AllOutAttackSequenceDataRepository
    {
        #region Private Fields

        private Dictionary<AllOutAttackSequencePrefabType, AllOutAttackPrefabDataBunch> prefabDataDictionary = new Dictionary<AllOutAttackSequencePrefabType, AllOutAttackPrefabDataBunch>();
        private Dictionary<AllOutAttackExtraKeyType, AllOutAttackExtraKeyBunch> extraKeyDictionary = new Dictionary<AllOutAttackExtraKeyType, AllOutAttackExtraKeyBunch>();
        private Dictionary<AllOutAttackOnomatopoeicType, AllOutAttackOnomatopoeicData> onomatopoeicDataDictionary = new Dictionary<AllOutAttackOnomatopoeicType, AllOutAttackOnomatopoeicData>();

        private readonly string dataAssetPath = "Data/AllOutAttackSequenceData";

        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackSequenceDataRepository()
        {            
            // Loads the data as soon as the repository is created.
            LoadData(); 
        }

        #endregion Public Constructors

        #region Public Methods

        public void Reload()
        {
            // The dictionaries are not cleared first: entries are replaced by key, and keys
            // missing from the new data keep their old entries.
            LoadData();
        }

        private void LoadData()
        {
            // A null load result falls back to empty lists, which leaves the dictionaries as they
            // were.
            var dataBunches = IxmeZa.BundleResources.LoadJson<AllOutAttackSequenceDataBunches>(dataAssetPath) ?? new AllOutAttackSequenceDataBunches();
            foreach (var bunch in dataBunches.SequencePrefabDataBunches)
            {
                // When two entries share a type, the later one in the list wins.
                prefabDataDictionary[bunch.PrefabType] = bunch;
            }

            foreach (var bunch in dataBunches.ExtraKeyBunches)
            {
                extraKeyDictionary[bunch.KeyType] = bunch;
            }

            foreach (var data in dataBunches.OnomatopoeicDataList)
            {
                onomatopoeicDataDictionary[data.OnomatopoeicType] = data;
            }
        }

        public AllOutAttackPrefabDataBunch GetData(AllOutAttackSequencePrefabType prefabType)
        {
            AllOutAttackPrefabDataBunch bunch;
            if (prefabDataDictionary.TryGetValue(prefabType, out bunch))
            {
                return bunch;
            }
            else
            {
                LogWarning(prefabType.ToString());
                // Returns a new default each call: type Default, with empty ally and enemy paths.
                return new AllOutAttackPrefabDataBunch();
            }

        }           

        public AllOutAttackExtraKeyBunch GetData(AllOutAttackExtraKeyType keyType)
        {
            AllOutAttackExtraKeyBunch bunch;
            if (extraKeyDictionary.TryGetValue(keyType, out bunch))
            {
                return bunch;
            }
            else
            {
                LogWarning(keyType.ToString());
                return new AllOutAttackExtraKeyBunch();
            }            
        }

        public AllOutAttackOnomatopoeicData GetData(AllOutAttackOnomatopoeicType keyType)
        {
            AllOutAttackOnomatopoeicData data;
            if (onomatopoeicDataDictionary.TryGetValue(keyType, out data))
            {
                return data;
            }
            else
            {
                LogWarning(keyType.ToString());
                // The fallback's PrefabPath is null, unlike the prefab and extra-key fallbacks,
                // whose strings are empty.
                return new AllOutAttackOnomatopoeicData();
            }
        }

        public string GroupCutInPrefabPath(int numAttackers, bool isMyLeaders)
        {
            var path = new AllOutAttackGroupCutInPrefabPath(numAttackers, isMyLeaders);
            // Null when numAttackers is outside 1 to 12.
            return path.PrefabPath;
        }

        public float GroupCutInDuration(int numAttackers, bool isMyLeaders)
        {
            // Rebuilds the path object instead of caching it, so the extra-key prefix is read
            // again on every call.
            var path = GroupCutInPrefabPath(numAttackers, isMyLeaders);
            var duration = CommonTools.DirectorTool.GetDuration(path);
            return duration;
        }

        private void LogWarning(string cause)
        {
            UnityEngine.Debug.LogWarning(cause + " Is Abnormal Value. Please Check .json");
        }
        #endregion Public Methods
    }

    [JsonObject]
    public class AllOutAttackSequenceDataBunches
    {
        #region Public Constructors

        /// <summary>
        /// Newtonsoft calls this constructor and then assigns only the properties present in the
        /// JSON, so a missing section stays an empty list.
        /// </summary>
        public AllOutAttackSequenceDataBunches()
        {
            SequencePrefabDataBunches = new List<AllOutAttackPrefabDataBunch>();
            ExtraKeyBunches = new List<AllOutAttackExtraKeyBunch>();
            OnomatopoeicDataList = new List<AllOutAttackOnomatopoeicData>();
        }

        public AllOutAttackSequenceDataBunches(
                                                List<AllOutAttackPrefabDataBunch> sequencePrefabDataBunches,
                                                List<AllOutAttackExtraKeyBunch> extraKeyBunches,
                                                List<AllOutAttackOnomatopoeicData> onomatopoeicDataList)
        {
            SequencePrefabDataBunches = sequencePrefabDataBunches;
            ExtraKeyBunches = extraKeyBunches;
            OnomatopoeicDataList = onomatopoeicDataList;
        }

        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        public List<AllOutAttackPrefabDataBunch> SequencePrefabDataBunches { get; private set; }
        [JsonProperty]
        public List<AllOutAttackExtraKeyBunch> ExtraKeyBunches { get; private set; }
        [JsonProperty]
        public List<AllOutAttackOnomatopoeicData> OnomatopoeicDataList { get; private set; }

        #endregion Public Properties
    }


    [JsonObject]
    public class AllOutAttackPrefabDataBunch
    {
        #region Public Constructors

        /// <summary>
        /// Serves as the miss result of GetData, with Default type and empty paths on both sides.
        /// </summary>
        public AllOutAttackPrefabDataBunch()
        {
            PrefabType = AllOutAttackSequencePrefabType.Default;
            AllyPrefabData = new AllOutAttackPrefabData();
            EnemyPrefabData = new AllOutAttackPrefabData();
        }

        public AllOutAttackPrefabDataBunch(AllOutAttackSequencePrefabType prefabType, AllOutAttackPrefabData allyPrefabData, AllOutAttackPrefabData enemyPrefabData)
        {
            PrefabType = prefabType;
            AllyPrefabData = allyPrefabData;
            EnemyPrefabData = enemyPrefabData;
        }

        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AllOutAttackSequencePrefabType PrefabType { get; private set; }

        [JsonProperty]
        public AllOutAttackPrefabData AllyPrefabData { get; private set; }

        [JsonProperty]
        public AllOutAttackPrefabData EnemyPrefabData { get; private set; }
        #endregion Public Properties
    }

    [JsonObject]
    public class AllOutAttackPrefabData
    {
        #region Private Fields

        /// <summary>
        /// Not serialized; the cache belongs to each loaded instance.
        /// </summary>
        private bool hasQueriedTimelineDuration;

        private float timelineDuration;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The boolean flags stay false and Duration stays 0 unless the JSON provides them.
        /// </summary>
        public AllOutAttackPrefabData()
        {
            PrefabPath = string.Empty;
        }

        public AllOutAttackPrefabData(string prefabPath, bool isTimelinePrefab, bool useTimelineDuration, float duration)
        {
            PrefabPath = prefabPath;
            IsTimelinePrefab = isTimelinePrefab;
            UseTimelineDuration = useTimelineDuration;
            Duration = duration;
        }
        #endregion Public Constructors

        #region Public Properties

        [JsonProperty]
        public string PrefabPath { get; private set; }

        [JsonProperty]
        public bool IsTimelinePrefab { get; private set; }

        [JsonProperty]
        public bool UseTimelineDuration { get; private set; }

        [JsonProperty]
        public float Duration { get; private set; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The first call asks DirectorTool for the duration of PrefabPath; later calls return the
        /// cached value.
        /// </summary>
        public float GetTimelineDuration()
        {
            if(!hasQueriedTimelineDuration)
            {
                timelineDuration = CommonTools.DirectorTool.GetDuration(PrefabPath);
                hasQueriedTimelineDuration = true;
            }

            return timelineDuration;
        }
        #endregion Public Methods
    }    
}
