/*
 * Defines a serializable score counter that subclasses update from each execution through
 * HandleExecution, while IsCleared compares CurrentScore against TargetScore according to
 * ClearType. A null PlayerNo makes IsTargetPlayerNo accept every player, and Recording lets a
 * holder skip updates.
 */
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Score
{
    public abstract class ScoreCounterBase
    {
        [JsonProperty] public PlayerNo? PlayerNo;
        [JsonProperty] public ClearType ClearType;
        [JsonProperty] public int CurrentScore;
        [JsonProperty] public int TargetScore;
        [JsonProperty] public bool Recording = true;

        protected ScoreCounterBase(PlayerNo? playerNo, ClearType clearType = ClearType.None, int currentScore = 0,
                                   int targetScore = 0)
        {
            PlayerNo = playerNo;
            ClearType = clearType;
            CurrentScore = currentScore;
            TargetScore = targetScore;
        }

        public abstract void HandleExecution(Duel duel, IExecution execution);

        public bool IsCleared()
        {
            // ClearType.None and any unlisted value never clear; for example, a score of 5 against
            // a target of 5 clears under GreaterThanOrEqual but not under GreaterThan.
            switch (ClearType)
            {
                case ClearType.GreaterThan:
                    return CurrentScore > TargetScore;
                case ClearType.GreaterThanOrEqual:
                    return CurrentScore >= TargetScore;
                case ClearType.Equal:
                    return CurrentScore == TargetScore;
                case ClearType.LessThan:
                    return CurrentScore < TargetScore;
                case ClearType.LessThanOrEqual:
                    return CurrentScore <= TargetScore;
                case ClearType.None:
                default:
                    return false;
            }
        }

        protected bool IsTargetPlayerNo(PlayerNo playerNo)
        {
            // Subclasses use this to ignore executions by other players when the counter is bound
            // to one player.
            return !PlayerNo.HasValue || PlayerNo.Value == playerNo;
        }
    }
}
