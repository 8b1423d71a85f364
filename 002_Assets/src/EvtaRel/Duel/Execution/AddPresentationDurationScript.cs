using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 연출 시간을 duration 초 더 기다린다 (연출 기록)
    /// </summary>
    public class AddPresentationDurationScript : ExecutionBase
    {
        [JsonProperty]
        public readonly float duration;

        [JsonConstructor]
        public AddPresentationDurationScript(float duration)
        {
            this.duration = duration;
        }
    }
}
