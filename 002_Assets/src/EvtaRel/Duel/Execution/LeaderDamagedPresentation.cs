/*
 * Carries which leader was damaged and the name of the presentation to show for it; it overrides
 * no Execute, so it only travels as serialized data.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 리더(TargetPlayerNo)가 받은 피해를 연출(PresentationName)로 보여준다 (연출 기록)
    /// </summary>
    public class LeaderDamagedPresentation : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo TargetPlayerNo;

        [JsonProperty]
        public readonly string PresentationName;

        [JsonConstructor]
        public LeaderDamagedPresentation(PlayerNo targetPlayerNo, string presentationName)
        {
            TargetPlayerNo = targetPlayerNo;
            PresentationName = presentationName;
        }
    }
}
