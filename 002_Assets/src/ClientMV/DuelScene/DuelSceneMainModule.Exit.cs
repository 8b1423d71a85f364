using ClientMV.Presentation;
using EvtaRel.Duel.Action;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 나가기: 빠른 나가기 버튼(QuickExitButton)이 남은 연출을 건너뛰고 듀얼 결과로 간다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 남은 연출을 지우고 듀얼 끝 메시지를 보낸다. giveUp 이면 아직 끝나지 않은 듀얼을 내가 포기한다.
        /// </summary>
        public void ExitDuel(bool giveUp)
        {
            if (Duel == null)
            {
                return;
            }

            // 포기하면 진다 (포기 액션은 듀얼 모듈이 나중에 처리한다)
            bool isWin = IsFinished && Duel.Winner == MyPlayerNo;
            if (giveUp && !IsFinished)
            {
                duelModule.AddDuelAction(new DuelActionGiveUpDuel(MyPlayerNo));
            }

            Scheduler.Clear();

            new DuelSceneEndModule.DuelEndMessage
            {
                DuelType = Duel.DuelType,
                MyPlayerNo = MyPlayerNo,
                OpponentPlayerNo = OpponentPlayerNo,
                MyLeaderName = Duel.UserPlayer.Leader.Name,
                OpponentLeaderName = Duel.OpponentPlayer.Leader.Name,
                LastAttackerName = Duel.LastAttackerName,
                DuelSceneParameter = DuelSceneParameter,
                IsWin = isWin,
                DuelTime = Duel.DuelTime,
            }.Dispatch();
        }
    }
}
