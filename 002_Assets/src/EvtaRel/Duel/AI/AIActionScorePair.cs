using EvtaRel.Duel.Action;

namespace EvtaRel.Duel.AI
{
  /// <summary>
  /// AI 가 해 볼 수 있는 행동과 그 행동 뒤 듀얼 상태의 점수
  /// </summary>
  public class AIActionScorePair
  {
    public AIActionScorePair(IDuelAction action, float score)
    {
      Action = action;
      Score = score;
    }

    public IDuelAction Action { get; private set; }

    public float Score { get; private set; }
  }
}
