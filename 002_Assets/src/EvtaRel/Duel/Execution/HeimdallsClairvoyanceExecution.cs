namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// ヘイムダルの千里眼 の演出を記録する。デュエルは変えない (デュエル側の変化は同じトリガーの他の Execution が行う)。
    /// </summary>
    public class HeimdallsClairvoyanceExecution : ExecutionBase
    {
    }
}
