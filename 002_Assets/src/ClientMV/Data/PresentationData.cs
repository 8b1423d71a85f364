/*
 * Holds the presentation settings as one JSON-mapped property per section, plus a repository that
 * loads them from a bundle resource and writes them back as indented JSON. After loading, Init
 * walks every public property through reflection. It fills any property that is still null with a
 * new instance built by that type's parameterless constructor, so callers can read each section
 * without null checks. Load returns whether Init created any section. Save leaves null values out
 * and registers ColorJsonConverter on the serializer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class PresentationData
    {
        private List<PropertyInfo> properties;

        public PresentationData()
        {
            // Captured once per instance from the runtime type, so public properties of a subclass
            // are included too.
            properties = new List<PropertyInfo>(GetType().GetProperties());
        }

        [JsonProperty]
        public CharacterPresentationData Character { get; private set; }

        [JsonProperty]
        public LeaderBattlefieldPresentationData Leader { get; private set; }

        [JsonProperty]
        public PlayerHandPresentationData PlayerHand { get; private set; }

        [JsonProperty]
        public AllOutAttackPresentationData AllOutAttack { get; private set; }

        [JsonProperty]
        public GyroscopePresentationData Gyroscope { get; private set; }

        [JsonProperty]
        public RandomBoxGetPresentationData RandomBoxGet { get; private set; }

        [JsonProperty]
        public CommonPresentationData Common { get; private set; }

        [JsonProperty]
        public BattlefieldRadarPresentationData BattlefieldRadar { get; private set; }

        [JsonProperty]
        public CardGetPresentationData CardGetData { get; private set; }

        [JsonProperty]
        public ComicsPresentationData ComicsPresentationData { get; private set; }

        [JsonProperty]
        public ProjectileData ProjectileData { get; private set; }

        [JsonProperty]
        public DefaultCombatMotionData DefaultCombatMotionData { get; private set; }

        [JsonProperty]
        public BlitzModePresentationData BlitzModeData { get; private set; }

        public bool Init()
        {
            bool changed = false;
            foreach (var p in properties)
            {
                // Only null sections are replaced; sections read from JSON are kept as they are.
                var v = p.GetValue(this, null);
                if (v == null)
                {
                    var t = p.PropertyType;
                    // Each section type needs a public parameterless constructor, or Activator
                    // throws here.
                    v = Activator.CreateInstance(t);
                    p.SetValue(this, Convert.ChangeType(v, t), null);
                    changed = true;
                }
            }
            return changed;
        }
    }

    public class PresentationDataRepository
    {
        private readonly string dataResourcePath = "Data/PresentationData";
        private readonly string dataHddPath = "Assets/BundleResources/App/Data/PresentationData.json";

        public PresentationDataRepository()
        {
            Load();
        }

        public PresentationData Data { get; private set; }

        public bool Load(bool force = false)
        {
            // Returns false without touching Data when it is already loaded and force is not set.
            if (Data != null && !force)
                return false;

            Data = BundleResources.LoadJson<PresentationData>(dataResourcePath);

            // When the loader returns null, an empty instance takes its place, and Init then
            // creates every section, so Load returns true.
            if (Data == null)
                Data = new PresentationData();
            return Data.Init();
        }

        public void Save()
        {
            var jsonSetting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Formatting = Formatting.Indented,
            };
            jsonSetting.Converters.Add(new ColorJsonConverter());
            var data = JsonConvert.SerializeObject(Data, jsonSetting);
            // Writes to an asset path in the project, which is a different string from the
            // resource path Load reads.
            ResourcesEx.SaveTextFile(dataHddPath, data);
        }
    }
}
