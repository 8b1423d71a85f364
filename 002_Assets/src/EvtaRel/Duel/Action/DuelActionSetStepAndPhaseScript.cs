/*
 * Action allowed only when IsDebugUsable. It emits SetStepAndPhase for the campaign step and then
 * SetPhase, both for the acting player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 캠페인 단계(step)를 바꾸고 페이즈를 phase 로 옮긴다 (시나리오용).
	/// </summary>
	public class DuelActionSetStepAndPhaseScript : DuelActionBase
	{
		[JsonProperty]
		private readonly int step;

		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		private readonly Phase phase;

		public DuelActionSetStepAndPhaseScript(PlayerNo playerNo, int step, Phase phase) : base(playerNo)
		{
			this.step = step;
			this.phase = phase;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			executions.Add(new SetStepAndPhase(this.playerNo, this.step));
			executions.Add(new SetPhase(this.playerNo, this.phase));
			return executions;
		}
	}
}
