using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 턴 표시 쪽: 페이즈가 바뀔 때마다 턴 마커(TurnMarkerController)에 턴 정보를 건넨다.
    /// 그래야 턴 타이머 메시지(StartTurnTimerMessage)가 그 턴의 타이머를 돌린다. 턴 종료 버튼도 그때 켜고 끈다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        [Handler]
        void OnHandle(SetPhaseMessage msg)
        {
            // 턴 종료 버튼은 내 메인 페이즈에만 누를 수 있다
            var endTurnButton = EndTurnButton;
            if (endTurnButton != null)
            {
                endTurnButton.Interactable = msg.PhaseToSet == EvtaRel.Phase.MainPhase && msg.Player == MyPlayerNo;
            }

            var turnMarker = GameSystem.FindModule<TurnMarkerController>();
            if (turnMarker == null || Duel == null)
            {
                return;
            }

            turnMarker.SetTurnData(Duel.DuelType, Duel.Turn, msg.Player == MyPlayerNo, msg.Player, msg.PhaseToSet);
        }
    }
}
