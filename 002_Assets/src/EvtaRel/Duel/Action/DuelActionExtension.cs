namespace EvtaRel.Duel.Action
{
  public static class DuelActionExtension
  {
    /// <summary>
    /// 서버로 보내는 액션의 이름: EvtaRel.Duel.Action 안의 타입 이름입니다 (Duel.InstantiateAction 이 이 이름으로 타입을 찾습니다).
    /// </summary>
    public static string GetActionName(this IDuelAction action)
    {
      return action.GetType().Name;
    }
  }
}
