/*
 * Holds the tuning values for the animations that bring cards into the hands and send them back to
 * the library. Json.NET fills every value through its private setter. Ease values are read as enum
 * names through StringEnumConverter, and vectors use a custom converter. Two properties are
 * computed instead of read: a random move duration and the total length of the draw animation.
 */
using DG.Tweening;
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace ClientMV.Data
{
    /// <summary>
    /// 내 손에 카드가 들어오는 연출용 수치
    /// </summary>
    public class PlayerHandPresentationData
    {
        /// <summary>
        /// Duration and ease for a card that enters the hand without the library animation.
        /// </summary>
        [LineHeader("라이브러리 연출 없이 들어올 때", false)]
        [JsonProperty]
        public float NoLibraryDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease NoLibraryEase { get; private set; }

        /// <summary>
        /// Offset of the hand's middle card from its anchor, read as a Vector3 through
        /// Vector3JsonConverter.
        /// </summary>
        [LineHeader("핸드 중앙의 카드가 앵커에서 얼마나 떨어져있는지", false)]
        [JsonProperty, JsonConverter(typeof(Vector3JsonConverter))]
        public Vector3 CenterPosition { get; private set; }

        [LineHeader("핸드가 얼마나 기울어져 있는지", false)]
        [JsonProperty]
        public float CardAngle { get; private set; }

        [LineHeader("각 핸드 카드 사이의 간격", false)]
        [JsonProperty]
        public float CardGap { get; private set; }

        [LineHeader("손에 들어온 카드의 스케일", false)]
        [JsonProperty]
        public float CardScale { get; private set; }
        /// <summary>
        /// Scale, duration and ease that apply when a hand card is selected.
        /// </summary>
        [LineHeader("선택 된 카드 위치 관련", false)]
        [JsonProperty]
        public float SelectCardScale { get; private set; }
        [JsonProperty]
        public float SelectCardDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease SelectCardEase { get; private set; }

        [LineHeader("중앙에서 날아오는 카드 트윈 관련", false)]
        [JsonProperty]
        public float CenterPositionDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CenterPositionEase { get; private set; }

        /// <summary>
        /// The flip can start after a delay while the card is still flying to the centre, so its
        /// end time is the delay plus the duration.
        /// </summary>
        [LineHeader("카드가 뒤집히는 트윈 관련", false)]
        [JsonProperty]
        public float CenterRotationStartDelay { get; private set; }
        [JsonProperty]
        public float CenterRotationDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease CenterRotationEase { get; private set; }

        [LineHeader("화면 중앙에 멈춰있는 시간", false)]
        [JsonProperty]
        public float HoldDuration { get; private set; }

        /// <summary>
        /// Each axis has its own duration and ease, so X, Y and Z can tween on separate curves and
        /// finish at different times.
        /// </summary>
        [LineHeader("핸드로 날아올 때 트윈 관련", false)]
        [JsonProperty]
        public float HandPositionDurationX { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease HandPositionEaseX { get; private set; }
        [JsonProperty]
        public float HandPositionDurationY { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease HandPositionEaseY { get; private set; }
        [JsonProperty]
        public float HandPositionDurationZ { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease HandPositionEaseZ { get; private set; }
        [JsonProperty]
        public float HandScaleDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease HandScaleEase { get; private set; }

        [LineHeader("핸드로 날아올 때 기존 핸드 카드 트윈 관련", false)]
        [JsonProperty]
        public float OtherCardsMoveDelay { get; private set; }
        [JsonProperty]
        public float OtherCardsMoveDurationMin { get; private set; }
        [JsonProperty]
        public float OtherCardsMoveDurationMax { get; private set; }
        /// <summary>
        /// Each read draws a new value from UnityEngine.Random.Range between the minimum and
        /// maximum. Read it once into a local if several tweens must share one duration. The empty
        /// setter throws away any value assigned to it.
        /// </summary>
        [JsonIgnore]
        public float OtherCardsMoveDuration { get { return UnityEngine.Random.Range(OtherCardsMoveDurationMin, OtherCardsMoveDurationMax); } private set { } }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease OtherCardsMoveEase { get; private set; }

        [LineHeader("디테일->핸드 관련", false)]
        [JsonProperty]
        public float ChangeToHandCardEffectDuration { get; private set; }
        [JsonProperty]
        public float ChangeToHandCardDelay { get; private set; }
        /// <summary>
        /// A fraction of the whole draw animation, from 0 to 1, at which the detail card turns into
        /// a hand card.
        /// </summary>
        [LineHeader("전체 드로우 연출 진행도의 몇(0~1) 지점에서 변화할지", false)]
        [JsonProperty]
        public float ChangeToHandCardTiming { get; private set; }

        /// <summary>
        /// 카드가 등장해서, 최대한 천천히 카드를 돌려서, 핸드로 돌아오는 데까지 수 초
        /// </summary>
        [JsonIgnore]
        public float DrawMyCardDuration
        {
            // The centre phase lasts as long as the slower of the move and the delayed flip. The
            // hold follows, then the slowest hand axis, then the other cards' delay plus their
            // maximum duration. The result is an upper bound, not the random value. For example,
            // with move 0.5, delay 0.2 and flip 0.4, the centre phase is 0.6. Adding hold 0.3
            // gives 0.9. Axes 0.4/0.5/0.3 add 0.5 for 1.4. Delay 0.1 plus a maximum of 0.3 ends at
            // 1.8.
            get
            {
                var duration = 0f;
                duration += Mathf.Max(CenterPositionDuration, CenterRotationStartDelay + CenterRotationDuration);
                duration += HoldDuration;
                duration += Mathf.Max(HandPositionDurationX, HandPositionDurationY, HandPositionDurationZ);
                duration += OtherCardsMoveDelay + OtherCardsMoveDurationMax;
                return duration;
            }
            // The empty setter ignores assignments, so the value is always recomputed from the
            // fields above.
            private set { }
        }

        [LineHeader("사용 가능한 핸드 카드가 글로우하는 트윈의 지속/이징", false)]
        [JsonProperty]
        public float GlowTime { get; private set; }
        [JsonProperty]
        public Ease GlowEase { get; private set; }

        [LineHeader("내 핸드 드로우와 버리기", false)]
        [JsonProperty]
        public float AddMyHandCardDuration { get; private set; }
        [JsonProperty]
        public float DiscardMyHandCardGap { get; private set; }

        [LineHeader("적 핸드 드로우와 버리기", false)]
        [JsonProperty]
        public float AddOpponentHandCardDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease AddOpponentHandCardEase { get; private set; }
        [JsonProperty]
        public float AddOpponentHandCardGap { get; private set; }

        /// <summary>
        /// Local Y offset and its tween that lift a hand card before it flies to the library.
        /// </summary>
        [LineHeader("핸드 카드가 서고로 날아가는 동작", false)]
        [JsonProperty]
        public float LocalMoveY { get; private set; }
        [JsonProperty]
        public float LocalMoveDuration { get; private set; }
        [JsonProperty]
        public Ease LocalMoveEase { get; private set; }

        /// <summary>
        /// Move and rotate toward the library have separate durations, and scaling toward the
        /// library uses its own ease.
        /// </summary>
        [JsonProperty]
        public float ToLibraryMoveDuration { get; private set; }
        [JsonProperty]
        public float ToLibraryRotateDuration { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease ToLibraryMoveEase { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease ToLibraryRotateEase { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease ToLibraryScaleEase { get; private set; }
    }
}
