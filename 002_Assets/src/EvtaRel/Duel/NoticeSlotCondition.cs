using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 모집 예고: Duration 턴 뒤에 PlayerNo 의 Card 가 이 슬롯에 모집된다는 표시 (UpdateNoticeCount 가 그동안 슬롯의 모집/이동을 막는다).
    /// 턴이 시작될 때마다 남은 턴 수를 UpdateNoticeCount 로 알리고, 0 이 되면 UpdateNoticeCount 가 조건을 거두고 예고한 슬롯을 웨이브에 남긴다.
    /// </summary>
    public class NoticeSlotCondition : SlotCondition {
        [JsonProperty]
        public readonly CardDesc Card;

        [JsonProperty]
        public readonly RecruitOption Option;

        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonConstructor]
        public NoticeSlotCondition(int sourceId, int conditionId, int? duration, CardDesc card, RecruitOption option, PlayerNo playerNo)
            : base(sourceId, conditionId, duration, ConditionType.EveryTurn) {
            Card = card;
            Option = option;
            PlayerNo = playerNo;
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, SlotEnum slotEnum) {
            var remain = Math.Max(0, (Duration ?? 0) - (ElapsedTurn + 1));
            return new List<IExecution> { new UpdateNoticeCount(PlayerNo, slotEnum, ConditionId, remain, Card, Option) };
        }

        public override object Clone() {
            return new NoticeSlotCondition(SourceId, ConditionId, Duration, Card, Option, PlayerNo) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
