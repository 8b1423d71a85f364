/*
 * Holds shared presentation timings and offsets: the centered-card show and crack sequence, the
 * crack of the player's own card, the delay between multiple summons, a music-related battlefield
 * value, the speech-bubble offset, stage-start speech delays and the card exile sequence. Values
 * are filled only by Newtonsoft through the JsonProperty private setters. Any key missing from the
 * JSON stays 0, or Vector2.zero for the offset.
 */
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data
{
    public class CommonPresentationData
    {
        /// <summary>
        /// Empty on purpose. Newtonsoft calls it and then assigns each JsonProperty member.
        /// </summary>
        public CommonPresentationData()
        {
        }

        [LineHeaderAttribute("카드 중앙에 보이기")]
        [JsonProperty]
        [CustomLabel("카드 페이드인 시간")]
        public float ShowCenterCardFadeInDuration { get; private set; }
        [JsonProperty]
        [CustomLabel("카드 사라지기 전 대기시간")]
        public float ShowCenterCardWaitDuration { get; private set; }
        [JsonProperty]
        [CustomLabel("카드 깨지는데 걸리는 시간")]
        public float ShowCenterCardCrackDuration { get; private set; }
        [JsonProperty]
        [CustomLabel("카드 페이드아웃 시간")]
        public float ShowCenterCardFadeOutDuration { get; private set; }
        [LineHeaderAttribute("내 카드 사용 시 깨짐 연출")]
        [JsonProperty]
        [CustomLabel("카드 깨지는데 걸리는 시간")]
        public float MyCardCardCrackDuration { get; private set; }
        [LineHeaderAttribute("초기 세팅 관련")]
        [JsonProperty]
        public float MultipleCharacterSummonDelay { get; private set; }
        [LineHeaderAttribute("음악 관련")]
        [JsonProperty]
        public float BattlefieldWinningPoint { get; private set; }
        [LineHeaderAttribute("캐릭터 대화 상자")]
        [JsonProperty]
        [JsonConverter(typeof(Melvezo.Vector2JsonConverter))]
        public Vector2 SpeechBubbleOffset { get; private set; }
        [LineHeaderAttribute("스테이지 시작 창 말풍선")]
        [JsonProperty]
        public float TrialSpeechDelay { get; private set; }
        [JsonProperty]
        public float CampaignMySpeechDelay { get; private set; }
        [JsonProperty]
        public float CampaignOpponentSpeechDelay { get; private set; }
        [JsonProperty]
        public float CampaignSpeechGap { get; private set; }

        /// <summary>
        /// The five exile values are separate durations. Nothing in this class orders them or adds
        /// them together.
        /// </summary>
        [LineHeaderAttribute("카드 추방 연출")]
        [CustomLabel("캐릭터 파괴 후 대기시간")]
        [JsonProperty]
        public float ExileAfterRemoveDelay { get; private set; }
        [CustomLabel("카드 페이드인 시간")]
        [JsonProperty]
        public float ExileCardAppearDuration { get; private set; }
        [CustomLabel("카드 보여주는 시간")]
        [JsonProperty]
        public float ExileCardHoldDuration { get; private set; }
        [CustomLabel("카드 깨지는데 걸리는 시간")]
        [JsonProperty]
        public float ExileCardCrackDuration { get; private set; }
        [CustomLabel("카드 페이드아웃 시간")]
        [JsonProperty]
        public float ExileCardFadeOutDuration { get; private set; }

    }
}
