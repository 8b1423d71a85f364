/*
 * Describes cutscene presentation timing. CutsceneData only wraps a CutscenePresentationData,
 * which holds the durations, eases, scales and offsets for dimming, projectiles, ribbons, screen
 * shake, character-box states, focus moves, fades, speech bubbles, the targeting arrow, the touch
 * prompt and automatic card moves. CutsceneDataRepository loads and saves these objects as JSON.
 * Ease values are written as enum names through StringEnumConverter. Every other member is a plain
 * number or a Vector2, bound through a private setter that the JsonProperty attribute opens to
 * Newtonsoft.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.Data
{
    public class CutsceneData
    {
        /// <summary>
        /// Creates the nested object up front, so the new CutsceneData the repository makes as a
        /// fallback has a usable Presentation. If the JSON has no Presentation key, this empty
        /// instance stays.
        /// </summary>
        public CutsceneData()
        {
            this.Presentation = new CutscenePresentationData();
        }

        [JsonProperty]
        public CutscenePresentationData Presentation { get; private set; }
    }

    public class CutscenePresentationData
    {
        /// <summary>
        /// Sets nothing. Until Newtonsoft fills them, the numbers are 0 and the eases hold their
        /// enum's default value.
        /// </summary>
        public CutscenePresentationData()
        {
        }
        [LineHeaderAttribute("배경 딤 처리")]
        [JsonProperty]
        public float ShowDimDuration { get; private set; }
        [JsonProperty]
        public float HideDimDuration { get; private set; }
        [LineHeaderAttribute("투사체")]
        [JsonProperty]
        public float ProjectileDuration { get; private set; }
        /// <summary>
        /// The value is stored as its enum name, for example "OutQuad" rather than a number, so
        /// renaming an Ease member would break existing files.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease ProjectileEase { get; private set; }
        [LineHeaderAttribute("리본")]
        [JsonProperty]
        public float ShowRibbonDuration { get; private set; }
        [JsonProperty]
        public float HideRibbonDuration { get; private set; }
        [LineHeaderAttribute("화면(캐릭터 박스) 전체 진동")]
        [JsonProperty]
        public float ShakeDuration { get; private set; }
        [JsonProperty]
        public float ShakeStrength { get; private set; }
        /// <summary>
        /// An integer, unlike the other shake values, so the JSON must hold a whole number here.
        /// </summary>
        [JsonProperty]
        public int ShakeVibrato { get; private set; }
        [LineHeaderAttribute("효과음 텍스트")]
        [JsonProperty]
        public float SoundEffectDuration { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 IDLE")]
        [JsonProperty]
        public float CharacterBoxIdleScale { get; private set; }
        [JsonProperty]
        public float CharacterBoxIdleDuration { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 형태 변형")]
        [JsonProperty]
        public float CharacterBoxTransformDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CharacterBoxTransformEase { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 등장")]
        [JsonProperty]
        public float CharacterBoxAppearDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CharacterBoxAppearEase { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 사라짐")]
        [JsonProperty]
        public float CharacterBoxDisappearDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CharacterBoxDisappearEase { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 피격")]
        [JsonProperty]
        public float CharacterBoxHitDuration { get; private set; }
        [JsonProperty]
        public float CharacterBoxHitStrength { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 깜놀")]
        [JsonProperty]
        public float CharacterBoxUpscaleScale { get; private set; }
        [JsonProperty]
        public float CharacterBoxUpscaleDuration { get; private set; }
        [JsonProperty]
        public float CharacterBoxDownscaleDuration { get; private set; }
        [LineHeaderAttribute("포커스 동작")]
        [JsonProperty]
        public float OutFocusScale { get; private set; }
        [JsonProperty]
        public float FocusMoveDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease FocusMoveEase { get; private set; }
        [JsonProperty]
        public float FocusHideDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease FocusHideEase { get; private set; }
        [LineHeaderAttribute("캐릭터 박스 이미지 변경")]
        [JsonProperty]
        public float CharacterBoxChangeImageDuration { get; private set; }
        [LineHeaderAttribute("페이드 인/아웃 처리")]
        [JsonProperty]
        public float FadeOutDuration { get; private set; }
        [JsonProperty]
        public float FadeInDuration { get; private set; }
        [LineHeaderAttribute("말풍선 동작")]
        [JsonProperty]
        public float SpeechBubbleScaleDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease SpeechBubbleScaleUpEase { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease SpeechBubbleScaleDownEase { get; private set; }
        /// <summary>
        /// Uses the project's Vector2 converter, as CommonPresentationData.SpeechBubbleOffset does.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(Melvezo.Vector2JsonConverter))]
        public Vector2 LeaderSpeechBubbleDistance { get; private set; }
        [LineHeaderAttribute("화살표 동작")]
        [JsonProperty]
        public float TargetingArrowFadeInDuration { get; private set; }
        [JsonProperty]
        public float TargetingArrowFadeOutDuration { get; private set; }
        [JsonProperty]
        public float TargetingArrowStretchDuration { get; private set; }
        /// <summary>
        /// The JSON key is matched to this exact spelling, so renaming the property would stop
        /// existing data from binding to it.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease TargetingArrowStrechEase { get; private set; }
        [JsonProperty]
        public float TargetingArrowFlashDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease TargetingArrowFlashEase { get; private set; }
        [LineHeaderAttribute("터치하세요 텍스트 동작")]
        [JsonProperty]
        public float TouchToProceedFlashDelay { get; private set; }
        [JsonProperty]
        public float TouchToProceedFlashDuration { get; private set; }
        [JsonProperty]
        public float AutoContinueWaitTime { get; private set; }
        [LineHeaderAttribute("자동 진행 관련")]
        [JsonProperty]
        public float CardToSlotDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CardToSlotEase { get; private set; }
        [JsonProperty]
        public float SlotToSlotDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease SlotToSlotEase { get; private set; }
        [JsonProperty]
        public float CardSwitchDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CardSwitchEase { get; private set; }
    }
}
