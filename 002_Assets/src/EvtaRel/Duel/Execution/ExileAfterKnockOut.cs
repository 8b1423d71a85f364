using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 쓰러진 카드(CardId)가 사용 영역 대신 제외된다, ShowPresentation: 제외 연출을 할지 (연출 기록)
    /// </summary>
    public class ExileAfterKnockOut : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly bool ShowPresentation;

        [JsonConstructor]
        public ExileAfterKnockOut(int cardId, bool showPresentation)
        {
            CardId = cardId;
            ShowPresentation = showPresentation;
        }
    }
}
