using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 웨이브(WaveNumber)가 끝났다, IsWinner: 그 웨이브를 이겼는지 (연출 기록)
    /// </summary>
    public class EndWave : ExecutionBase
    {
        [JsonProperty]
        public readonly Wave.Number WaveNumber;

        [JsonProperty]
        public readonly bool IsWinner;

        [JsonConstructor]
        public EndWave(Wave.Number waveNumber, bool isWinner)
        {
            WaveNumber = waveNumber;
            IsWinner = isWinner;
        }
    }
}
