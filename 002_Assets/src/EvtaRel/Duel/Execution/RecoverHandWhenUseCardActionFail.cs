using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 규칙에 맞지 않아 거절된 카드 사용: 화면에서 내놓던 카드를 손패로 되돌린다 (듀얼은 바뀌지 않는다)
    /// </summary>
    public class RecoverHandWhenUseCardActionFail : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly int CardId;

        [JsonConstructor]
        public RecoverHandWhenUseCardActionFail(PlayerNo playerNo, int cardId)
        {
            PlayerNo = playerNo;
            CardId = cardId;
        }
    }
}
