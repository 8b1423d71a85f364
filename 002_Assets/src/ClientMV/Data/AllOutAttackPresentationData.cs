/*
 * Holds timing and motion settings for the all-out attack presentation. JSON fills each property
 * through its private setter, LineHeader attributes group the properties under captions, and the
 * Ease properties hold DOTween easing types.
 */
using Newtonsoft.Json;
using DG.Tweening;

namespace ClientMV.Data
{
public class AllOutAttackPresentationData
{
    [LineHeader("FX Delay", false, hexColor = "#B4B4B499", hexLineColor = "#ffffff20")]
    [JsonProperty] public float FinishDisappearStart { get; private set; }
    [JsonProperty] public float FinishDisappear { get; private set; }

    /// <summary>
    /// The caption reads: related to characters disappearing after the all-out attack.
    /// </summary>
    [LineHeader("총공격 이후 캐릭터 사라지기 관련", false, hexColor = "#B4B4B499", hexLineColor = "#ffffff20")]
    [JsonProperty] public float CharacterDownY { get; private set; }
    [JsonProperty] public float CharacterDownDuration { get; private set; }
    [JsonProperty] public Ease CharacterDownEase { get; private set; }
    [JsonProperty] public float Interval { get; private set; }
    [JsonProperty] public float SlotDownY { get; private set; }
    [JsonProperty] public float SlotDownDuration { get; private set; }
    [JsonProperty] public Ease SlotDownEase { get; private set; }
    [JsonProperty] public float SlotBreakDelay { get; private set; }

    [JsonProperty] public float JumpDuration { get; private set; }
    [JsonProperty] public float JumpHeight { get; private set; }
    [JsonProperty] public Ease JumpEase { get; private set; }

    [JsonProperty] public float Duration { get; private set; }

    /// <summary>
    /// The caption reads: duration of the simple all-out attack presentation at cost 0.
    /// </summary>
    [LineHeader("0코스트 간단한 총공격 연출의 지속시간", false, hexColor = "#B4B4B499", hexLineColor = "#ffffff20")]
    [JsonProperty] public float SimpleAttackDelay { get; private set; }

    /// <summary>
    /// The caption reads: wait time after the final blow.
    /// </summary>
    [LineHeader("파이널 블로우 후 대기시간", false, hexColor = "#B4B4B499", hexLineColor = "#ffffff20")]
    [JsonProperty] public float FinalBlowDuration { get; private set; }
}
}
