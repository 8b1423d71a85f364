using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)의 턴 타이머를 남은 시간(TimeLeft 초)으로 다시 시작한다 (연출 기록)
    /// </summary>
    public class RestartTurnTimer : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly float TimeLeft;

        [JsonConstructor]
        public RestartTurnTimer(PlayerNo playerNo, float timeLeft)
        {
            PlayerNo = playerNo;
            TimeLeft = timeLeft;
        }
    }
}
