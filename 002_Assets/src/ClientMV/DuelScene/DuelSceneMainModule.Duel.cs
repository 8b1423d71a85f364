using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 듀얼 쪽: 듀얼 모듈이 가진 듀얼, 듀얼 씬 파라미터, 플레이어 액션 전달.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        [Injection]
        private DuelModule duelModule = null;

        public EvtaRel.Duel.Duel Duel
        {
            get { return duelModule == null ? null : duelModule.Duel; }
        }

        public DuelSceneParameter DuelSceneParameter { get; private set; }

        /// <summary>
        /// 듀얼 씬을 내 플레이어 번호와 씬 파라미터로 시작한다: 파라미터가 가진 씬 설정 메시지(리더, 브리핑, 미션...)를 보낸다.
        /// </summary>
        public void StartDuel(PlayerNo myPlayerNo, DuelSceneParameter duelSceneParameter)
        {
            MyPlayerNo = myPlayerNo;
            DuelSceneParameter = duelSceneParameter;
            IsInputBlocked = false;

            if (duelSceneParameter != null)
            {
                duelSceneParameter.RecoverMessage();
            }
        }

        /// <summary>
        /// 저장해 둔 듀얼을 이어서 시작한다: 듀얼 모듈은 이미 그 듀얼을 가지고 있고, 스테이지의 시나리오를 함께 받는다.
        /// </summary>
        public void RecoverDuel(PlayerNo myPlayerNo, DuelSceneParameter duelSceneParameter, EvtaRel.Duel.Scenario.Scenario scenario)
        {
            Scenario = scenario;
            StartDuel(myPlayerNo, duelSceneParameter);
        }

        public EvtaRel.Duel.Scenario.Scenario Scenario { get; private set; }

        [Handler]
        void OnHandle(AddActionMessage msg)
        {
            if (msg.Action == null || duelModule == null)
            {
                return;
            }

            duelModule.AddDuelAction(msg.Action);
        }
    }
}
