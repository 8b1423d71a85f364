/*
 * Holds the tunable values for the blitz mode presentation. These are gradients for stopped card
 * slots, portal position and rotation for each side, and durations, delays and easing for the
 * entry, pop, flash, recruit and portal-close steps. Every value is a JSON property with a private
 * setter, so only deserialization or the constructor fills it. Gradients and vectors go through
 * custom converters, and Ease values are read by enum member name through StringEnumConverter.
 * LineHeader attributes attach a label and two color strings to the fields they sit on.
 */
using DG.Tweening;
using IxmeZa;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace ClientMV.Data
{
    public class BlitzModePresentationData
    {
        /// <summary>
        /// Each side has its own gradient, so both must be present in the data for the two portals
        /// to differ.
        /// </summary>
        [LineHeader("내 포탈 선택된 카드 컬러", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(GradientJsonConverter))] public Gradient MyStoppedSlotGradient { get; private set; }

        [LineHeader("상대 포탈 선택된 카드 컬러", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(GradientJsonConverter))] public Gradient OppStoppedSlotGradient { get; private set; }

        /// <summary>
        /// Position and rotation for each side are plain Vector3 values read by the Melvezo
        /// converter, and they default to zero when absent.
        /// </summary>
        [LineHeader("내 포탈 포지션", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(Melvezo.Vector3JsonConverter))] public Vector3 MyPortalPosition { get; private set; }

        [LineHeader("내 포탈 로테이션", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(Melvezo.Vector3JsonConverter))] public Vector3 MyPortalRotation { get; private set; }

        [LineHeader("상대 포탈 포지션", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(Melvezo.Vector3JsonConverter))] public Vector3 OppPortalPosition { get; private set; }

        [LineHeader("상대 포탈 로테이션", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(Melvezo.Vector3JsonConverter))] public Vector3 OppPortalRotation { get; private set; }

        /// <summary>
        /// StartSequenceDelay holds only the wait before the entry sequence.
        /// </summary>
        [LineHeader("입장 연출 딜레이", false, "#B4B4B499", "#ffffff20")] // 포탈 모션 제어는 BattleLinePresentationData의 StartPortalBeforeDuration를 사용
        [JsonProperty] public float StartSequenceDelay { get; private set; }

        [LineHeader("입장 연출에서 포탈 속도", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float StartSequenceDuration { get; private set; }

        /// <summary>
        /// Has no LineHeader of its own; the JSON value is an Ease member name rather than a
        /// number.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))] public Ease StartSequenceEase { get; private set; }

        [LineHeader("입장 연출에서 포탈 열리는 딜레이", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float StartSequencePortalOpenDelay { get; private set; }

        [LineHeader("포탈로 빨려 들어가는 속도", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float PopSequenceDuration { get; private set; }

        /// <summary>
        /// Paired with PopSequenceDuration above and read the same way as StartSequenceEase.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))] public Ease PopSequenceEase { get; private set; }

        /// <summary>
        /// Stay and away durations together make up one on/off cycle of the card flash.
        /// </summary>
        [LineHeader("카드 번쩍 체류 시간", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float FlashStayDuration { get; private set; }

        [LineHeader("카드 번쩍 사이 시간", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float FlashAwayDuration { get; private set; }

        [LineHeader("소환시 포탈 대기 시간", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float RecruitPortalWaitDuration { get; private set; }

        [LineHeader("포탈 닫기 딜레이", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty] public float PortalCloseDelay { get; private set; }

        /// <summary>
        /// This header labels the group as legacy and unused; the fields under it still deserialize
        /// like the rest.
        /// </summary>
        [LineHeader("레거시 / 미사용", false, "#B4B4B499", "#ffffff20")]
        [JsonProperty, JsonConverter(typeof(GradientJsonConverter))] public Gradient MyNeighboringSlotGradient { get; private set; }
        [JsonProperty, JsonConverter(typeof(GradientJsonConverter))] public Gradient OppNeighboringSlotGradient { get; private set; }
        [JsonProperty] public float WheelShakeDuration { get; private set; }
        [JsonProperty] public float WheelShakeStrength { get; private set; }
        /// <summary>
        /// An int, unlike the other shake values, which are floats.
        /// </summary>
        [JsonProperty] public int WheelShakeVibrato { get; private set; }
        
        /// <summary>
        /// All four gradients start as empty Gradient objects, so they are non-null even when the
        /// JSON omits them. The Vector3 and float properties are value types and start at zero.
        /// </summary>
        public BlitzModePresentationData()
        {
            MyStoppedSlotGradient = new Gradient();
            MyNeighboringSlotGradient = new Gradient();
            OppStoppedSlotGradient = new Gradient();
            OppNeighboringSlotGradient = new Gradient();
        }
    }
}
