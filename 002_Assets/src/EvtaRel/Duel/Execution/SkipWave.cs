using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 현재 Wave의 승리 조건을 모두 스킵 처리하는 스크립트.
    /// </summary>
    public class SkipWave : ExecutionBase
    {
        public SkipWave()
        {
        }

        public override void Execute(Duel duel)
        {
            // With no active wave there are no objectives to mark.
            if (duel.Wave == null)
                return;

            foreach (var objective in duel.Wave.ObjectiveToWin)
            {
                objective.SetSkip();
            }
        }
    }
}
