using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)가 무한 모드 연출을 건너뛰었다 (Time: 건너뛴 시각, 듀얼은 바뀌지 않는다)
    /// </summary>
    public class SkipInfinityScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly DateTime Time;

        [JsonConstructor]
        public SkipInfinityScript(PlayerNo playerNo, DateTime time)
        {
            PlayerNo = playerNo;
            Time = time;
        }
    }
}
