using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 이름이 EffectName 인 연출 효과를 숨긴다 (연출 기록)
    /// </summary>
    public class HideEffectScript : ExecutionBase
    {
        [JsonProperty]
        public readonly string EffectName;

        [JsonConstructor]
        public HideEffectScript(string effectName)
        {
            EffectName = effectName;
        }
    }
}
