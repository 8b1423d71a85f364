/*
 * Builds a debug-only action that returns an ordered execution list: clear the cube, clear the
 * stage, possibly a final blow, then a skip record.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using System;

namespace EvtaRel.Duel.Action
{
    public class SkipInfinityAction : DuelActionBase
    {
        public SkipInfinityAction(PlayerNo playerNo) : base(playerNo) { }

        /// <summary>
        /// アクション前の検証を行います。
        /// </summary>
        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable; // デバッグ機能が使えるか
        }

        /// <summary>
        /// Every execution is created for duel.MyPlayerNo, not the player number passed to the
        /// constructor.
        /// </summary>
        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // コスモキューブの中身を消す
            executions.AddRange(new ClearCosmicCubeScript(duel.MyPlayerNo).Process(duel));

            // インフィニティステージを消す
            executions.AddRange(new ClearInfinityStageScript(duel.MyPlayerNo).Process(duel));

            // 相手を倒す
            if (99999 > duel.OpponentPlayer.InitialHp && duel.OpponentPlayer.HP > 0)
            {
                executions.Add(new FinalBlow(duel.MyPlayerNo));
            }

            // Added last, stamped with the UTC time at processing.
            executions.Add(new SkipInfinityScript(duel.MyPlayerNo, DateTime.UtcNow));

            return executions;
        }
    }
}
