/*
 * Holds the presentation settings of one trigger function: projectile and hit data, duration, and
 * timing, easing, prefab and description dictionaries, plus rules for borrowing timing, easing or
 * prefab dictionaries from another trigger. The optional-name constructor fills defaults from
 * DB.CardDataRepository's "Default" presentation and a clone of DB.PresentationDataRepository's
 * projectile data. The JsonConstructor path used by Newtonsoft.Json replaces null inputs with the
 * same kind of defaults and then runs OverrideTriggerData, which looks up named source
 * presentations through DB.CardDataRepository. Both repositories must therefore be ready before
 * either constructor runs.
 */
using System.Collections.Generic;
using DG.Tweening;
using IxmeZa;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using ClientMV.Attribute;

namespace ClientMV.Data {
    [BoxGroup(ShowLabel = false,Alignment = LabelAlignment.Center,CenterLabel = false ,CenterChildren =true , SplitLongTextLabel = false , Style = GroupStyles.Box)]
    public class TriggerPresentationData {
        /// <summary>
        /// Used for new entries and as the fallback in GetTriggerPresData. It leaves Duration at 0
        /// and both toggles false, and it does not run OverrideTriggerData, so building a fallback
        /// never starts another lookup.
        /// </summary>
        public TriggerPresentationData(string functionName = "") {
            FunctionName = functionName;

            TriggerEasing = new Dictionary<string, Ease>();
            TriggerTiming = new Dictionary<string, float>();
            TriggerDiscription = new Dictionary<string, string>();

            TriggerPrefab = new Dictionary<string, TriggerPrefab>();
            // The "Default" card presentation must exist, since its Common.Hit is read without a
            // null check.
            HitData = DB.CardDataRepository.GetCardPresentationData("Default").Common.Hit;
            ProjectileData = DB.PresentationDataRepository.Data.ProjectileData.Clone();
            TriggerDataOverride = new TriggerDataOverride();

            // Matches the JSON path, where a missing flag also means true.
            IsUsingLeaderCommonEffect = true;
        }

        [JsonConstructor]
        public TriggerPresentationData(float duration, bool isProjectile, bool isOverrideHit, ProjectileData projectileData,CharacterHitData hitData, Dictionary<string,float> triggerTiming,
            Dictionary<string, Ease> triggerEasing,Dictionary<string,TriggerPrefab> triggerPrefab,  Dictionary<string,string> triggerDiscription, TriggerDataOverride triggerDataOverride, string functionName,
            bool? isUsingLeaderCommonEffect) {

            //리더 스킬은 널로 처리함.
            FunctionName = functionName;
            Duration = duration;

            // When isOverrideHit is false, the incoming hitData is discarded below.
            IsOverrideHit = isOverrideHit;
            IsProjectile = isProjectile;

            //투사체 데이터.
            ProjectileData = projectileData ?? DB.PresentationDataRepository.Data.ProjectileData.Clone();
            
            //트리거의 투사체는 Default에서 가져옴. 정확히는 트리거 피격 연출 값을 별도로 사용하지 않는 연출.
            HitData = !isOverrideHit ? DB.CardDataRepository.GetCardPresentationData("Default").Common.Hit : hitData;

            // Must be non-null before OverrideTriggerData reads it at the end of this constructor.
            TriggerDataOverride = triggerDataOverride ?? new TriggerDataOverride();

            //트리거 타이머, 도트앤 기본 연출쪽 데이터.
            TriggerTiming = triggerTiming ?? new Dictionary<string, float>();
            // Null dictionaries from JSON become empty ones, so TryGetTriggerTiming and the
            // override pass can use them directly.
            TriggerEasing = triggerEasing ?? new Dictionary<string, Ease>();
            TriggerDiscription = triggerDiscription ?? new Dictionary<string, string>();

            TriggerPrefab = triggerPrefab ?? new Dictionary<string, TriggerPrefab>();

            // Null or absent means true; only an explicit false turns the leader common effect
            // off.
            IsUsingLeaderCommonEffect = !isUsingLeaderCommonEffect.HasValue || isUsingLeaderCommonEffect.Value;

            // Runs last, so a borrowed dictionary replaces whatever the JSON supplied for that
            // slot.
            OverrideTriggerData();
        }
        
        //이 리스트가 리졸버에서 가져와서 다른 카드에 쓰이면 복제해서 가져가야 한다.

        /// <summary>
        /// 표현이 되어야 하는 함수의 이름입니다.
        /// </summary>
        [LineHeader("사용할 함수 이름"), HideReferenceObjectPicker]
        public string FunctionName { get; private set; }


        /// <summary>
        /// 맞는 것이 투사체 처리인지 확인합니다. true일 경우만 투사체 처리.
        /// </summary>
        [LineHeader("투사체"), CustomLabel("투사체 값 덮어쓰기"),  DataDescription("이 값을 체크 안했는데 투사체인 경우 Default에서 값을 찾아오게 됩니다.", "#aaaaaa66"), ToggleGroupBegin(ToggleActive.WhenTrue)]
        public bool IsProjectile { get; private set; }

        /// <summary>
        /// 투사체 데이터 입니다.
        /// </summary>
        [CustomLabel("투사체 정보"), ToggleGroupEnd]
        public ProjectileData ProjectileData { get; private set; }

        /// <summary>
        /// 트리거 피격 연출 값을 덮어쓸 것인지 확인합니다.
        /// </summary>
        [LineHeader("트리거 피격") ,CustomLabel("트리거시 값 덮어쓰기"), ToggleGroupBegin(ToggleActive.WhenTrue)]
        public bool IsOverrideHit { get; private set; }

        /// <summary>
        /// 트리거로 피격 당했을 때 재생되는 연출 데이터.
        /// </summary>
        [CustomLabel("피격"), ToggleGroupEnd]
        public CharacterHitData HitData { get; private set; }

        /// <summary>
        /// 트리거의 기본 값을 다른 곳으로 불러오기 위한 데이터.
        /// </summary>
        [LineHeader("트리거 값 불러오기")]
        public TriggerDataOverride TriggerDataOverride { get; private set; }

        /// <summary>
        /// 리더스킬 공통 시작 이펙트 를 사용할것인지.
        /// </summary>
        [LineHeader("리더스킬 공통시작 이펙트 사용") ,CustomLabel("사용함")]
        public bool IsUsingLeaderCommonEffect { get; private set; }

        /// <summary>
        /// 트리거의 길이. trigger로 표기.
        /// </summary>
        [LineHeader("트리거 연출 지속시간")]
        public float Duration { get; private set; }

        /// <summary>
        /// 트리거의 기본 타이머 목록입니다.
        /// </summary>
        [LineHeader("트리거 타이밍") ,CollectionLimit(10)]
        public Dictionary<string, float> TriggerTiming { get; private set; }

        /// <summary>
        /// 트리거의 기본 이펙트 Easing 목록입니다.
        /// </summary>
        [LineHeader("트리거 이징")]
        public Dictionary<string, Ease> TriggerEasing { get; private set; }

        /// <summary>
        /// 트리거의 프리팹 목록입니다.
        /// </summary>
        [LineHeader("트리거 프리팹"), DataDescription("BundleResources폴더 밑에 있는 Prefab 리소스만 설정해주세요.", "#aaaaaa66")]
        [IxmeZa.ResourcePath(typeof(GameObject), ".prefab")]
        public Dictionary<string, TriggerPrefab> TriggerPrefab { get; private set; }

        /// <summary>
        /// 트리거 설명 문구입니다.
        /// </summary>
        [ShowIf("DebugMode"), Required]
        [IxmeZa.DebugModeProperty]
        public Dictionary<string, string> TriggerDiscription { get; set; }
        
        private void OverrideTriggerData() {
            TriggerDataOverride triggerDataOverride = TriggerDataOverride;

            // Each of the three slots is handled on its own: UseDefault true keeps this object's
            // dictionary, and false replaces it with the source presentation's dictionary.
            if (triggerDataOverride.TriggerTimingOverride.UseDefault == false) {
                TriggerTiming = GetTriggerPresData(triggerDataOverride.TriggerTimingOverride).TriggerTiming;
            }

            if (triggerDataOverride.TriggerEasingOverride.UseDefault == false) {
                TriggerEasing = GetTriggerPresData(triggerDataOverride.TriggerEasingOverride).TriggerEasing;
            }

            if (triggerDataOverride.TriggerPrefabOverride.UseDefault == false) {
                TriggerPrefab = GetTriggerPresData(triggerDataOverride.TriggerPrefabOverride).TriggerPrefab;
            }
        }

        /// <summary>
        /// Returns the presentation named by sourceData.SourceName when DB.CardDataRepository lists
        /// that name and gives a non-null entry for it; otherwise it returns a new empty
        /// presentation.
        /// </summary>
        private TriggerPresentationData GetTriggerPresData(TriggerDataSource sourceData) {
            string sourceName = sourceData.SourceName;

            var allTriggerPresNames = DB.CardDataRepository.GetAllTriggerPresNames();

            TriggerPresentationData result = null;

            if (allTriggerPresNames != null && allTriggerPresNames.Contains(sourceName)) {
                TriggerPresentationData sourceTriggerData = DB.CardDataRepository.GetTriggerPresentationData(sourceName);

                if (sourceTriggerData != null) {
                    result = sourceTriggerData;
                }
            }

            // With this fallback, an unknown source name leaves the overridden slot as an empty
            // dictionary instead of this object's own data. Example: TriggerEasingOverride with
            // UseDefault false and a SourceName missing from the list gives an empty
            // TriggerEasing.
            if (result == null) {
                result = new TriggerPresentationData();
            }

            return result;
        }

        public float TryGetTriggerTiming(string key, float defaultValue = 0.0f) {
            float result;
            // A missing key returns defaultValue; for example, TryGetTriggerTiming("x", 0.5f)
            // gives 0.5 when "x" is not in TriggerTiming.
            return TriggerTiming.TryGetValue(key, out result) ? result : defaultValue;
        }
    }
}
