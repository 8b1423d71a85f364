using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)가 덱의 액션 카드(CardId)를 쓴다: IsResuable 다시 쓸 수 있는 카드인지, IsShowCenter 화면 가운데 보여줄지 (연출 기록)
    /// </summary>
    public class UseActionCardFromLibrary : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly bool IsResuable;

        [JsonProperty]
        public readonly bool IsShowCenter;

        [JsonConstructor]
        public UseActionCardFromLibrary(PlayerNo playerNo, int cardId, bool isResuable, bool isShowCenter)
        {
            PlayerNo = playerNo;
            CardId = cardId;
            IsResuable = isResuable;
            IsShowCenter = isShowCenter;
        }
    }
}
