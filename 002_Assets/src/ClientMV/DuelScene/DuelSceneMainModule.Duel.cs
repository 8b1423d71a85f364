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

        /// <summary> 듀얼이 시작됐는지 (듀얼의 DuelStarted 플래그) </summary>
        public bool DuelStarted
        {
            get { return Duel != null && Duel.HasFlag(EvtaRel.Duel.DuelFlag.DuelStarted); }
        }

        /// <summary> 듀얼이 끝났는지 </summary>
        public bool IsFinished
        {
            get { return Duel != null && Duel.IsDuelEnd; }
        }

        /// <summary>
        /// 듀얼 씬을 내 플레이어 번호와 씬 파라미터로 시작한다: 파라미터가 가진 씬 설정 메시지(리더, 브리핑, 미션...)를 보낸다.
        /// </summary>
        public void StartDuel(PlayerNo myPlayerNo, DuelSceneParameter duelSceneParameter)
        {
            duelModule = GameSystem.FindModule<DuelModule>(); // 장면의 모듈이 먼저 등록되고, 듀얼 모듈은 장면을 다 불러온 뒤에 등록된다
            MyPlayerNo = myPlayerNo;
            DuelSceneParameter = duelSceneParameter;
            IsInputBlocked = false;

            if (duelSceneParameter != null)
            {
                duelSceneParameter.RecoverMessage();
            }
        }

        /// <summary>
        /// 저장해 둔 듀얼을 이어서 시작한다: 듀얼 모듈은 이미 그 듀얼을 가지고 있고, 스테이지의 시나리오를 함께 받는다. 전장은 새 대전처럼 두 리더로 준비하고, 저장된 판(손패, 캐릭터, 턴)을 다시 그린다.
        /// </summary>
        public void RecoverDuel(PlayerNo myPlayerNo, DuelSceneParameter duelSceneParameter, EvtaRel.Duel.Scenario.Scenario scenario)
        {
            Scenario = scenario;
            StartDuel(myPlayerNo, duelSceneParameter);
            InitializeBattlefield();
            DuelSnapshot.ApplyJsonDuel(Duel);
        }

        public EvtaRel.Duel.Scenario.Scenario Scenario { get; private set; }

        /// <summary>
        /// 손패에서 집은 캐릭터 카드를 모집하면 전열이 완성되는 빈 슬롯들 (슬롯 -> 전열 공격 피해). UpdateRecommendSlot 이 채운다.
        /// </summary>
        public EnumDictionary<SlotEnum, int> RecommendSlots { get; private set; }

        public void UpdateRecommendSlot(int cardId)
        {
            RecommendSlots = Duel == null || EvtaRel.Duel.DuelCalculator.IsCharacterCard(Duel, cardId) == false
                ? new EnumDictionary<SlotEnum, int>()
                : duelModule.GetRecommendRecruitMatchingSlots(MyPlayerNo, cardId);
        }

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
