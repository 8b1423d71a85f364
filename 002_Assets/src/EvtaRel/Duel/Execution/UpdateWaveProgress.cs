/*
 * Carries three wave progress strings, for turn, clear and failure progress, as serialized data
 * set once in the JSON constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class UpdateWaveProgress : ExecutionBase
{
    // '진행 / 성공 / 실패' 구조로 명확히 구분하여 관리

    [JsonProperty]
    public readonly string TurnProgress;
    [JsonProperty]
    public readonly string ClearProgress;
    [JsonProperty]
    public readonly string FailedProgress;
    [JsonConstructor]
        public UpdateWaveProgress(string turnProgress, string clearProgress, string failedProgress)
    {
        TurnProgress = turnProgress;
        ClearProgress = clearProgress;
        FailedProgress = failedProgress;
    }
}
}
