namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// オーディンフォース の演出を記録する。デュエルは変えない (デュエル側の変化は同じトリガーの他の Execution が行う)。
    /// </summary>
    public class OdinForceExecution : ExecutionBase
    {
    }
}
