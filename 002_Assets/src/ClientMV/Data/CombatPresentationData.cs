/*
 * Holds the presentation settings for one combat function: melee and range motion data, projectile
 * data, hit data, a duration and keyed tables of timings, eases, prefabs and descriptions. It has
 * two constructors. The optional-argument constructor builds a fresh entry from the shared
 * defaults in DB.PresentationDataRepository and the "Default" card presentation. The JSON
 * constructor is the one Newtonsoft calls when reading saved data. Each constructor dereferences
 * those DB repositories, so they must be loaded before one runs.
 */
using System.Collections.Generic;
using ClientMV.Attribute;
using DG.Tweening;
using IxmeZa;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
    public class CombatPresentationData
    {
        /// <summary>
        /// Fresh-entry constructor. Melee and range data are assigned directly from the default
        /// motion data, while ProjectileData goes through Clone() first.
        /// </summary>
        public CombatPresentationData(string functionName = "")
        {
            // Looked up first because its Common.Hit supplies HitData at the end, even though
            // UseDefaultHitData is set to true.
            var cardPresentationData = DB.CardDataRepository.GetCardPresentationData("Default");

            FunctionName = functionName;
            UseDefaultHitData            = true;

            MeleeAttackData = DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
            RangeAttackData = DB.PresentationDataRepository.Data.DefaultCombatMotionData.RangeAttackData;
            ProjectileData = DB.PresentationDataRepository.Data.ProjectileData.Clone();
            CombatPresentationType = CombatPresentationType.None;

            // The tables start empty rather than null, so new entries can be added to them without
            // a null check.
            Easing = new Dictionary<string, Ease>();
            Duration = 0;
            Timing = new Dictionary<string, float>();
            Discription = new Dictionary<string, string>();
            Prefab = new Dictionary<string, TriggerPrefab>();

            HitData = cardPresentationData.Common.Hit;
        }
        /// <summary>
        /// Newtonsoft matches these parameters to the JSON keys by name. Only melee and range data
        /// fall back to the defaults when they are null, and the DB is read only in that case.
        /// Projectile data, hit data and the four dictionaries are stored as given. For example,
        /// JSON with no "Timing" key leaves Timing null.
        /// </summary>
        [JsonConstructor]
        public CombatPresentationData(string functionName, bool useDefaultHitData, CombatPresentationType combatPresentationType, MeleeAttack meleeAttackData, RangeAttack rangeAttackData, ProjectileData projectileData,
            CharacterHitData hitData, float duration, Dictionary<string, float> timing, Dictionary<string, Ease> easing, Dictionary<string, TriggerPrefab> prefab, Dictionary<string, string> discription)
        {
            FunctionName = functionName;
            UseDefaultHitData = useDefaultHitData;

            CombatPresentationType = combatPresentationType;
            MeleeAttackData = meleeAttackData ?? DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
            RangeAttackData = rangeAttackData ?? DB.PresentationDataRepository.Data.DefaultCombatMotionData.RangeAttackData;
            ProjectileData = projectileData;

            Easing = easing;
            Duration = duration;
            Timing = timing;
            Discription = discription;
            Prefab = prefab;

            HitData = hitData;
        }
        [LineHeaderAttribute("사용할 함수 이름")]
        public string FunctionName { get; private set; }

        [LineHeaderAttribute("피격")]
        [CustomLabel("기본값 사용")]
        [ToggleGroupBegin(ToggleActive.WhenFalse)]
        public bool UseDefaultHitData { get; private set; }

        [ToggleGroupEnd]
        public CharacterHitData HitData { get; private set; }

        [LineHeaderAttribute("공격 타입")]
        [CustomLabel("Type")]
        public CombatPresentationType CombatPresentationType { get; private set; }
        [LineHeaderAttribute("근접 공격 데이터")]
        [Visible("CombatPresentationType.Melee")]
        [Visible("CombatPresentationType.None")]
        public MeleeAttack MeleeAttackData { get; private set; }
        [LineHeaderAttribute("원거리 공격 데이터")]
        [Visible("CombatPresentationType.Range")]
        [Visible("CombatPresentationType.None")]
        public RangeAttack RangeAttackData { get; private set; }
        [LineHeaderAttribute("투사체 데이터")]
        [Visible("CombatPresentationType.Range")]
        [Visible("CombatPresentationType.None")]
        public ProjectileData ProjectileData { get; private set; }

        [LineHeaderAttribute("연출 지속시간")]
        public float Duration { get; private set; }
        [LineHeaderAttribute("타이밍")]
        [CollectionLimit(10)]
        public Dictionary<string, float> Timing { get; private set; }
        [LineHeaderAttribute("이징")]
        public Dictionary<string, Ease> Easing { get; private set; }
        [LineHeaderAttribute("프리팹")]
        [DataDescription("BundleResources폴더 밑에 있는 Prefab 리소스만 설정해주세요.", "#aaaaaa66")]
        [IxmeZa.ResourcePath(typeof(UnityEngine.GameObject), ".prefab")]
        public Dictionary<string, TriggerPrefab> Prefab { get; private set; }
        /// <summary>
        /// This is the only property with a public setter, so code outside the class can replace
        /// the description table.
        /// </summary>
        [DebugModeProperty]
        public Dictionary<string, string> Discription { get; set; }
    }
}
