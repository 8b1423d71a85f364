using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 사용한 액션 카드 정보를 대기열에 넣는다. 트리거 처리(ProcessEventCard)가 하나씩 꺼내 그 효과를 낸다.
    /// </summary>
    public class EnqueueUseEventCardInfo : ExecutionBase
    {
        [JsonProperty]
        public readonly UsedEventCardInfo UsedEventCardInfo;

        [JsonConstructor]
        public EnqueueUseEventCardInfo(UsedEventCardInfo usedEventCardInfo)
        {
            this.UsedEventCardInfo = usedEventCardInfo;
        }

        public override void Execute(Duel duel)
        {
            duel.UsedEventCardInfos.Enqueue(UsedEventCardInfo);
            duel.LastUsedEventCardInfo = UsedEventCardInfo;
        }
    }
}
