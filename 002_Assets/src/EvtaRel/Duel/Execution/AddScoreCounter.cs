/*
 * Registers a score counter under scoreKey in the duel's ScoreCounterHolder. When the holder is
 * absent, it does nothing.
 */
using EvtaRel.Duel.Score;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 듀얼에 점수 카운터를 scoreKey 로 더한다 (이미 있으면 그대로). 복제된 듀얼(시뮬레이션)은 카운터를 갖지 않는다.
    /// </summary>
    public class AddScoreCounter : ExecutionBase
    {
        [JsonProperty]
        private readonly string scoreKey;

        [JsonProperty]
        [JsonConverter(typeof(TypeHandlingConverter<ScoreCounterBase>))]
        private readonly ScoreCounterBase scoreCounter;

        [JsonConstructor]
        public AddScoreCounter(string scoreKey, ScoreCounterBase scoreCounter)
        {
            this.scoreKey = scoreKey;
            this.scoreCounter = scoreCounter;
        }

        public override void Execute(Duel duel)
        {
            // A null holder turns this into a no-op, so the same execution can run on a duel that
            // has no score tracking.
            if (duel.ScoreCounterHolder != null)
            {
                duel.ScoreCounterHolder.AddRecorder(scoreKey, scoreCounter);
            }
        }
    }
}
