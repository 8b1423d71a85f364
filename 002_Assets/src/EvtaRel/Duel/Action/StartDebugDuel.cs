using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 디버그 듀얼 모드(Config "DebugDuelMode")로 시작하는 시나리오 듀얼의 첫 액션: 디버그 듀얼에서만 허용되고, 시작을 디버그 출력에 남긴다.
    /// </summary>
    public class StartDebugDuel : DuelActionBase
    {
        public StartDebugDuel(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            ret.Add(new EvtaRel.Duel.Execution.DebugOutScript("StartDebugDuel: " + playerNo));

            return ret;
        }
    }
}
