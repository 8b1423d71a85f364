using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 무한 모드 스테이지(StageId)를 깬 보상 팝업을 연다 (듀얼은 바뀌지 않는다)
    /// </summary>
    public class OpenInfinityRewardPopup : ExecutionBase
    {
        [JsonProperty]
        public readonly int StageId;

        [JsonConstructor]
        public OpenInfinityRewardPopup(int stageId)
        {
            StageId = stageId;
        }
    }
}
