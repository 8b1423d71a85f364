using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 열(Column)의 슬롯들을 한쪽 끝에서(Reverse: 반대쪽에서) 차례로 쏘는 연출 (연출 기록)
    /// </summary>
    public class FireColumnSlots : ExecutionBase
    {
        [JsonProperty]
        public readonly int Column;

        [JsonProperty]
        public readonly bool Reverse;

        [JsonConstructor]
        public FireColumnSlots(int column, bool reverse)
        {
            Column = column;
            Reverse = reverse;
        }
    }
}
