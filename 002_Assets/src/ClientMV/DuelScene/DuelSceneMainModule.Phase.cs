using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 페이즈 진행: 클라이언트가 돌리는 듀얼(PveModule: PvE, 스테이지, AI 연습, 로그라이크, 블리츠 PvE)에서
    /// 아무도 하지 않는 페이즈(턴 시작, 매 턴 트리거, 리더 자동 공격, 전열 공격, 드로우, 턴 끝)는 그 연출이 다 나온 뒤 스스로 끝낸다.
    /// 다음 페이즈가 저절로 시작되는 페이즈(Duel.IsAutoStartPhase)가 그렇다. 메인 페이즈(다음이 전열 공격/리더 자동 공격)는 플레이어나 AI 가 끝낸다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        void EndAutoPhase()
        {
            var duel = Duel;
            if (!(duelModule is PveModule) || !DuelStarted || duel.IsDuelEnd || !Scheduler.IsEmpty() || Scheduler.IsInterrupted()
                || !duel.IsAutoStartPhase(duel.GetNextPhase()))
            {
                return;
            }

            var action = duel.CreateEndPhaseAction();
            if (action != null && duelModule.IsValidAction(action))
            {
                duelModule.AddDuelAction(action);
            }
        }
    }
}
