/*
 * Record-only execution with no Execute override, so the duel stays unchanged. It only carries the
 * briefing text, the text key and the open/close flag to presentation.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 브리핑 미션 안내문을 보여준다(isStart) / 닫는다 (연출 기록)
    /// </summary>
    public class BriefingMissionInfo : ExecutionBase
    {
        [JsonProperty]
        public readonly string briefingText;

        [JsonProperty]
        public readonly string briefingTextKey;

        [JsonProperty]
        public readonly bool isStart;

        [JsonConstructor]
        public BriefingMissionInfo(string briefingText, string briefingTextKey, bool isStart)
        {
            this.briefingText = briefingText;
            this.briefingTextKey = briefingTextKey;
            this.isStart = isStart;
        }
    }
}
