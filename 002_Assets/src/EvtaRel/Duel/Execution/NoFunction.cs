namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 트리거가 발동했지만 아무 효과도 없었음을 연출에 알린다. 듀얼은 바꾸지 않는다.
    /// </summary>
    public class NoFunction : ExecutionBase
    {
    }
}
