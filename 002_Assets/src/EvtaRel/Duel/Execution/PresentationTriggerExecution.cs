namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 연출이 끝나기를 기다려야 하는 Execution 의 기반. 듀얼 모듈은 이것까지의 Execution 을 한 묶음으로 연출에 넘기며,
    /// 한 묶음에는 PresentationTriggerExecution 이 하나만 들어간다.
    /// </summary>
    public abstract class PresentationTriggerExecution : ExecutionBase
    {
    }
}
