using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 디버그: 플레이어(리더)의 HP 를 0 으로 만든다 (디버그를 쓸 수 있는 듀얼에서만). 남은 HP 만큼 피해로 보인다.
    /// </summary>
    public class SetPlayerHpZeroDebug : DuelActionBase
    {
        public SetPlayerHpZeroDebug(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // HP is read before the execution runs, so the third argument is the value before
            // zeroing.
            executions.Add(new SetLeaderHp(playerNo, 0, duel.GetPlayer(playerNo).HP));
            return executions;
        }
    }
}
