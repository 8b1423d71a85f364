namespace EvtaRel.Duel.Execution
{
  /// <summary>
  /// Duel을 변화시키는 실행 단위. Duel.ProcessExecution 에서 Execute 된 뒤 클래스 이름과 Json 으로 연출 쪽에 기록된다.
  /// </summary>
  public abstract class ExecutionBase : IExecution
  {
    /// <summary>
    /// 연출용 기록만 남기는 Execution 은 Duel 을 바꾸지 않는다.
    /// </summary>
    public virtual void Execute(Duel duel)
    {
    }

    public override string ToString()
    {
      return GetType().FullName;
    }
  }
}
