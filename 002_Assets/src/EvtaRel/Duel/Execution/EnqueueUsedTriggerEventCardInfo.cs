/*
 * Puts a clone of the trigger event card info on the duel's queue. Unlike EnqueueUseEventCardInfo,
 * it leaves any last-used value alone.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 트리거가 만든 이벤트 카드의 사용 정보를 대기열에 넣는다.
    /// </summary>
    public class EnqueueUsedTriggerEventCardInfo : ExecutionBase
    {
        [JsonProperty]
        public readonly UsedTriggerEventCardInfo UsedTriggerEventCardInfo;

        [JsonConstructor]
        public EnqueueUsedTriggerEventCardInfo(UsedTriggerEventCardInfo usedTriggerEventCardInfo)
        {
            this.UsedTriggerEventCardInfo = usedTriggerEventCardInfo;
        }

        public override void Execute(Duel duel)
        {
            // Queuing a clone means later changes to the queued info do not alter the object this
            // execution holds.
            duel.UsedTriggerEventCardInfos.Enqueue(UsedTriggerEventCardInfo.Clone() as UsedTriggerEventCardInfo);
        }
    }
}
