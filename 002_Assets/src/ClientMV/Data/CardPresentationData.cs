/*
 * Holds the presentation settings read from card data: effect prefabs and where to place them, the
 * named presentation to play for each trigger type, character appear, hit and attack data, and
 * leader-only effect paths. CardPresentationData is the root. Its JSON constructor fills missing
 * sections with defaults, takes the Common block from the repository's "Default" entry, and copies
 * its Name into every Trigger. LeaderPresentationData chooses development or release effect paths
 * by comparing the FeatureMatrix config value with its own MaxLevel.
 */
namespace ClientMV.Data
{
    using System;
    using System.Collections.Generic;
    using ClientMV;
    using ClientMV.Data;
    using EvtaRel;
    using EvtaRel.Data;
    using static DB;
    using Melvezo;
    using DG.Tweening;
    using DG.Tweening.Core.Easing;
    using DG.Tweening.Plugins;
    using IxmeZa;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using UnityEngine;

    #region TriggerEffect

    /// <summary>
    /// Unknown enum names are checked with Enum.IsDefined before parsing, so they fall back to
    /// fixed values instead of reaching Enum.Parse, which would throw.
    /// </summary>
    public class TriggerPrefab
    {
        [JsonConstructor]
        public TriggerPrefab(string prefab, string effectLocation, string effectType, bool useColorVariation, string colorStatusName)
        {
            Prefab = prefab;

            // Enum.IsDefined matches member names exactly and is case-sensitive, so "Billboard"
            // parses but "billboard" becomes WorldPosition. The parameterless constructor defaults
            // to Billboard instead.
            if (Enum.IsDefined(typeof(EffectPosition), effectLocation))
                EffectLocation = (EffectPosition)Enum.Parse(typeof(EffectPosition), effectLocation);
            else
                EffectLocation = EffectPosition.WorldPosition;

            // When the IsNullOrEmpty check holds, the type becomes ParticleSystem. The early
            // return also skips the ColorSetName assignment below, so ColorSetName stays null for
            // such entries.
            if (effectType.IsNullOrEmpty())
            {
                EffectType = EffectType.ParticleSystem;
                return;
            }

            // A non-empty but unknown name maps to None, unlike the empty case above, which maps
            // to ParticleSystem.
            if (Enum.IsDefined(typeof(EffectType), effectType))
                EffectType = (EffectType)Enum.Parse(typeof(EffectType), effectType);
            else
                EffectType = EffectType.None;

            // Spaces are removed from the name, so "Fire Red" becomes "FireRed". A null name
            // becomes an empty string.
            ColorSetName = (colorStatusName == null) ? string.Empty : colorStatusName.Replace(" ", string.Empty);
        }

        public TriggerPrefab()
        {
            Prefab = string.Empty;
            EffectLocation = EffectPosition.Billboard;
            EffectType = EffectType.ParticleSystem;
            ColorSetName = string.Empty;
        }

        /// <summary>
        /// Stores already-typed values unchanged, with no fallback and no space removal on
        /// colorSetName.
        /// </summary>
        public TriggerPrefab(string prefabPath, EffectPosition location, EffectType type, string colorSetName)
        {
            this.Prefab = prefabPath;
            this.EffectLocation = location;
            this.EffectType = type;
            this.ColorSetName = colorSetName;
        }

        [JsonProperty]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        public string Prefab { get; private set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public EffectPosition EffectLocation { get; private set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public EffectType EffectType { get; private set; }

        [JsonProperty]
        [ToggleGroupEndAttribute]
        public string ColorSetName { get; private set; }
    }
    #endregion TriggerEffect

    #region Trigger
    /// <summary>
    /// Binds a trigger type to the name of the presentation to play for it, and carries the owning
    /// card's name.
    /// </summary>
    public class Trigger
    {
        public Trigger(TriggerType type)
        {
            PresentationName = string.Empty;
            TriggerType = type;
        }

        [JsonConstructor]
        public Trigger(string triggerType, string presentationName)
        {
            // Enum.Parse throws for a string that is not a TriggerType member name, so one bad
            // entry fails the whole deserialization.
            this.TriggerType = (TriggerType)Enum.Parse(typeof(TriggerType), triggerType);
            this.PresentationName = presentationName;
        }

        /// <summary>
        /// Not serialized. CardPresentationData's constructor fills it with the card's Name, and it
        /// stays null for triggers built through the other constructor.
        /// </summary>
        [JsonIgnore]
        [Visible("")]
        public string CardName;

        [LineHeader("트리거 타입")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TriggerType TriggerType { get; private set; }

        [LineHeader("연출 이름"), CustomLabelAttribute("연출 이름")]
        public string PresentationName { get; private set; }

        public string GetPresentationName()
        {
            return PresentationName;
        }
    }
    #endregion Trigger

    #region DefaultCombatMotion

    /// <summary>
    /// The parameterless constructor builds empty motions so that neither is null. The JSON
    /// constructor stores its arguments as given, nulls included.
    /// </summary>
    public class DefaultCombatMotionData
    {
        [JsonConstructor]
        public DefaultCombatMotionData(MeleeAttack meleeAttackData, RangeAttack rangeAttackData)
        {
            MeleeAttackData = meleeAttackData;
            RangeAttackData = rangeAttackData;
        }

        public DefaultCombatMotionData()
        {
            MeleeAttackData = new MeleeAttack();
            RangeAttackData = new RangeAttack();
        }

        [JsonProperty, LineHeader("케릭터 기본 근접 공격 모션")]
        public MeleeAttack MeleeAttackData { get; private set; }
        [JsonProperty, LineHeader("케릭터 기본 원거리 공격 모션")]
        public RangeAttack RangeAttackData { get; private set; }
    }
    #endregion DefaultCombatMotion

    #region CharacterCommon

    public class CharacterCommon
    {
        [JsonConstructor]
        public CharacterCommon(bool useDefault, CharacterAppear appear, CharacterHitData hit)
        {
            UseDefault = useDefault;

            // A missing Appear or Hit falls back to the same member of the "Default" card entry
            // from DB.CardDataRepository, so that entry must be loadable whenever an entry lacking
            // these fields is read. Each fallback does its own lookup.
            Appear = appear ?? this.GetDefault().Common.Appear;
            Hit = hit ?? this.GetDefault().Common.Hit;
        }

        [CustomLabel("Default값 사용")]
        [ToggleGroupBegin(ToggleActive.WhenFalse)]
        public bool UseDefault { get; private set; }

        /// <summary>
        /// RangeCommonData and MeleeData are not constructor parameters. Json.NET sets them after
        /// construction through their private setters because they carry [JsonProperty], and they
        /// stay null when absent.
        /// </summary>
        [LineHeader("원거리 공격"), JsonProperty]
        public RangeCommonData RangeCommonData { get; private set; }

        [LineHeader("캐릭터 등장")]
        public CharacterAppear Appear { get; private set; }

        [LineHeader("피격"), ToggleGroupEnd]
        public CharacterHitData Hit { get; private set; }

        [LineHeader("근거리 공격")]
        [JsonProperty]
        public MeleeData MeleeData { get; private set; }

        private CardPresentationData GetDefault()
        {
            return DB.CardDataRepository.GetCardPresentationData("Default");
        }
    }
    #endregion CharacterCommon

    #region LeaderPresentationData

    public class LeaderPresentationData
    {
        [JsonConstructor]
        public LeaderPresentationData(bool useDefault, bool isInDevelopment, MaxLevel? maxLevel, string frontEffectInDevelopment, string rearEffectInDevelopment, string frontEffect, string rearEffect,
            Dictionary<string, float> effectTiming, Dictionary<string, TriggerPrefab> effectPrefab)
        {
            UseDefault = useDefault;
            IsInDevelopment = isInDevelopment;
            // A missing maxLevel becomes MaxLevel.Dev, the same value the parameterless
            // constructor uses.
            MaxLevel = maxLevel.HasValue ? maxLevel.Value : MaxLevel.Dev;
            FrontEffectInDevelopment = frontEffectInDevelopment;
            RearEffectInDevelopment = rearEffectInDevelopment;
            FrontEffect = frontEffect;
            RearEffect = rearEffect;
            // Null dictionaries are replaced with empty ones, so TryGetEffectTiming can look up
            // keys without a null check.
            EffectTiming = effectTiming ?? new Dictionary<string, float>();
            EffectPrefab = effectPrefab ?? new Dictionary<string, TriggerPrefab>();
        }

        public LeaderPresentationData()
        {
            UseDefault = true;
            IsInDevelopment = false;
            MaxLevel = MaxLevel.Dev;
            FrontEffectInDevelopment = string.Empty;
            RearEffectInDevelopment = string.Empty;
            FrontEffect = string.Empty;
            RearEffect = string.Empty;
            EffectTiming = new Dictionary<string, float>();
            EffectPrefab = new Dictionary<string, TriggerPrefab>();
        }

        [JsonProperty]
        [CustomLabel("리더가 아닙니다")]
        [ToggleGroupBegin(ToggleActive.WhenFalse)]
        public bool UseDefault { get; private set; }

        [JsonProperty]
        [CustomLabel("추가/변경 작업중")]
        [ToggleGroupBegin(ToggleActive.WhenTrue)]
        public bool IsInDevelopment { get; private set; }

        [JsonProperty]
        [CustomLabel("동작 상한선")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MaxLevel MaxLevel { get; private set; }

        [JsonProperty]
        [CustomLabel("개발중인 전면이펙트")]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        public string FrontEffectInDevelopment { get; private set; }

        [JsonProperty]
        [CustomLabel("개발중인 후면이펙트")]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        [ToggleGroupEnd]
        public string RearEffectInDevelopment { get; private set; }

        [JsonProperty]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        public string FrontEffect { get; private set; }

        [JsonProperty]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        [ToggleGroupEnd]
        public string RearEffect { get; private set; }

        [LineHeader("이펙트 타이밍")]
        public Dictionary<string, float> EffectTiming { get; private set; }

        [LineHeader("이펙트 프리팹")]
        [ResourcePathAttribute(typeof(GameObject), ".prefab")]
        public Dictionary<string, TriggerPrefab> EffectPrefab { get; private set; }

        /// <summary>
        /// Returns the development front effect only when IsInDevelopment is set and the configured
        /// level passes the check below. Otherwise it returns the release FrontEffect, which may be
        /// empty.
        /// </summary>
        public string GetFrontEffectPath()
        {
            if (IsCurrentLevelLessThanMaxLevel() && IsInDevelopment)
            {
                return this.FrontEffectInDevelopment;
            }

            return this.FrontEffect;
        }

        /// <summary>
        /// Applies the same rule as GetFrontEffectPath to the rear effect paths.
        /// </summary>
        public string GetRearEffectPath()
        {
            if (IsCurrentLevelLessThanMaxLevel() && IsInDevelopment)
            {
                return this.RearEffectInDevelopment;
            }

            return this.RearEffect;
        }

        private bool IsCurrentLevelLessThanMaxLevel()
        {
            // Reads the FeatureMatrix config entry on every call. A missing value, or one that is
            // not an exact MaxLevel member name, makes the check false and selects the release
            // paths.
            string featureMatrix = Melvezo.GameSystem.Config.Get("FeatureMatrix");

            if (featureMatrix != null && Enum.IsDefined(typeof(MaxLevel), featureMatrix))
            {
                MaxLevel currentVersion = (MaxLevel)Enum.Parse(typeof(MaxLevel), featureMatrix);

                // Despite the method name, equality passes. The result is true when the configured
                // level is above NotUsed and at most this entry's MaxLevel, so a config naming
                // exactly MaxLevel still shows the development effects.
                return currentVersion > MaxLevel.NotUsed && currentVersion <= this.MaxLevel;
            }

            return false;
        }

        /// <summary>
        /// Returns defaultValue when the key is absent. For example, with {"Hit": 0.3}, "Hit" gives
        /// 0.3 and "End" gives 0 unless another default is passed.
        /// </summary>
        public float TryGetEffectTiming(string key, float defaultValue = 0f)
        {
            return this.EffectTiming.TryGetValue(key, out float value) ? value : defaultValue;
        }
    }
    #endregion LeaderPresentationData

    #region CardPresentationData
    public class CombatData
    {
        private const string DEFAULT_CHARACTER_COMBAT = "DefaultCharacter";
        private const string DEFAULT_LEADER_COMBAT = "DefaultLeader";

        public CombatData()
        {
            CombatCharacterPresName = DEFAULT_CHARACTER_COMBAT;
            CombatLeaderPresName = DEFAULT_LEADER_COMBAT;
        }

        [JsonConstructor]
        public CombatData(string combatCharacterPresName, string combatLeaderPresName)
        {
            // Only null falls back to the default names; an empty string from the data is kept.
            CombatCharacterPresName = combatCharacterPresName ?? DEFAULT_CHARACTER_COMBAT;
            CombatLeaderPresName = combatLeaderPresName ?? DEFAULT_LEADER_COMBAT;
        }

        [LineHeader("캐릭터 공격 연출"), CustomLabel("연출 이름")]
        public string CombatCharacterPresName { get; private set; }

        [LineHeader("리더 공격 연출"), CustomLabel("연출 이름")]
        public string CombatLeaderPresName { get; private set; }
    }

    public class CardPresentationData
    {
        [JsonConstructor]
        public CardPresentationData(string name, CharacterCommon common, CombatData combatData, List<Trigger> trigger, LeaderPresentationData leaderPresentationData)
        {
            // A missing Common block reuses the Default entry's Common. The other sections get
            // freshly constructed defaults, not the Default entry's values.
            Common = common ?? GetDefault().Common;
            CombatData = combatData ?? new CombatData();
            Trigger = trigger ?? new List<Trigger>();
            LeaderPresentationData = leaderPresentationData ?? new LeaderPresentationData();
            // Name must be set before the loop below, which copies it into each trigger's
            // CardName. Later changes to Name through its public setter do not reach the triggers.
            Name = name;

            foreach (var item in Trigger)
            {
                item.CardName = Name;
            }
        }

        [Visible(""), JsonProperty]
        public string Name { get; set; }

        [LineHeader("공통")]
        [Visible("CardType.MeleeCharacterCard")]
        [Visible("CardType.RangeCharacterCard")]
        public CharacterCommon Common { get; private set; }

        [LineHeader("공격 연출")]
        [Visible("CardType.MeleeCharacterCard")]
        [Visible("CardType.RangeCharacterCard")]
        public CombatData CombatData { get; private set; }

        [LineHeader("트리거 정보"), VisibleTrigger]
        public List<Trigger> Trigger { get; private set; }

        [LineHeader("리더 전용 정보")]
        [Visible("CardType.MeleeCharacterCard")]
        [Visible("CardType.RangeCharacterCard")]
        [JsonProperty]
        public LeaderPresentationData LeaderPresentationData { get; private set; }

        /// <summary>
        /// Filled by Json.NET after construction through its private setter; it is null when absent
        /// from the data.
        /// </summary>
        [LineHeader("리더 원거리 공격"), JsonProperty]
        public RangeData RangeData { get; private set; }

        private CardPresentationData GetDefault()
        {
            return DB.CardDataRepository.GetCardPresentationData("Default");
        }

        /// <summary>
        /// Scans the list in order and returns the first trigger of the given type, so with
        /// duplicates the first one wins. It returns null when none matches.
        /// </summary>
        public Trigger GetTriggerData(TriggerType type)
        {
            foreach (var item in Trigger)
            {
                if (item.TriggerType == type)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the appear delay and the duration; for example, delay 0.2 and duration 0.5 give
        /// 0.7. The value is read through Common.Appear, which may belong to the Default entry.
        /// </summary>
        public float GetRecruitDuration()
        {
            var delay = this.Common.Appear.Delay;
            var duration = this.Common.Appear.Duration;
            return delay + duration;
        }
    }
    #endregion CardPresentationData
}
