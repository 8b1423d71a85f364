/*
 * Trigger shot that passes null to its base as the trigger and schedules no messages of its own.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class HelaLeaderSkillShot : TriggerShotBase
	{
		public HelaLeaderSkillShot(EvtaRel.Duel.Duel duel, List<IExecution> executions) : base(null)
		{

		}
	}
}
