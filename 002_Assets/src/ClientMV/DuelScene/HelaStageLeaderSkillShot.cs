/*
 * Builds a trigger shot from a duel and an execution list, passing no trigger presentation data to
 * the base.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    class HelaStageLeaderSkillShot : TriggerShotBase
    {
        public HelaStageLeaderSkillShot(Duel duel, List<IExecution> executions)
            : base(null)
        {
        }
    }
}
