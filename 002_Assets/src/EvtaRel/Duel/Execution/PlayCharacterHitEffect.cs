using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 대상 캐릭터들이 맞는 연출 (듀얼은 바뀌지 않는다)
    /// </summary>
    public class PlayCharacterHitEffect : ExecutionBase
    {
        [JsonProperty]
        public readonly List<TargetInfo> Targets;

        [JsonConstructor]
        public PlayCharacterHitEffect(List<TargetInfo> targets)
        {
            Targets = targets;
        }
    }
}
