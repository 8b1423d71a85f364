/*
 * Defines script actions that apply only in Roguelike duels. The base Validate rejects any other
 * duel type. Each subclass's Process builds its executions through TriggerAction, passing the
 * player's leader id. One action raises attack across all of the player's character slots; the
 * other sets a condition on the player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	public abstract class DuelRogueLikeActionBase : DuelScriptActionBase
	{
		public DuelRogueLikeActionBase(PlayerNo playerNo) : base(playerNo) { }

		public override bool Validate(Duel duel)
		{
			return (duel.DuelType == DuelType.Roguelike);
		}
	}

	public class RogueLikeEnhanceAttack : DuelRogueLikeActionBase
	{
		[JsonProperty]
		private readonly int enhanceAttack;

		public RogueLikeEnhanceAttack(PlayerNo playerNo, int enhanceAttack) : base(playerNo)
		{
			this.enhanceAttack = enhanceAttack;
		}

		public override bool Validate(Duel duel)
		{
			// An empty board fails before the duel-type check, so no attack boost is built without
			// targets.
			if (duel.Battlefield.GetCharacterSlots(playerNo).Count <= 0)
				return false;

			return base.Validate(duel);
		}

		public override List<IExecution> Process(Duel duel)
		{
			List<IExecution> retExecutions = new List<IExecution>();
			List<TargetInfo> targetList = TargetInfo.CreateTargetList(duel.Battlefield.GetCharacterSlots(playerNo));
			int leaderId = Duel.GetLeaderId(playerNo);

			// The amount travels as text under the ParamType.AttackEnhance name key; for example,
			// 3 becomes "3".
			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{ EvtaRel.Data.ParamType.AttackEnhance.ToString(), this.enhanceAttack.ToString() }
			};
			retExecutions.AddRange(TriggerAction.EnhanceAttack(duel, targetList, leaderId, parameters));

			return retExecutions;
		}
	}

	public class RogueLikeSetPlayerCondition : DuelRogueLikeActionBase
	{
		[JsonProperty]
		private readonly string conditionName;

		[JsonProperty]
		private readonly Dictionary<string, string> parameters;

		public RogueLikeSetPlayerCondition(PlayerNo playerNo, string conditionName, Dictionary<string, string> parameters) : base(playerNo)
		{
			this.conditionName = conditionName;
			this.parameters = parameters;
		}

		public override List<IExecution> Process(Duel duel)
		{
			List<IExecution> retExecutions = new List<IExecution>();
			List<TargetInfo> targets= new List<TargetInfo>();
			targets.Add(new TargetInfo(playerNo));
			int leaderId = Duel.GetLeaderId(playerNo);

			// This writes into the stored dictionary itself, so the condition name stays in
			// parameters after Process returns. A null dictionary throws here.
			parameters[EvtaRel.Data.ParamType.Condition.ToString()] = conditionName;
			retExecutions.AddRange(TriggerAction.PlayerCondition(duel, targets, conditionName, leaderId, parameters));

			return retExecutions;
		}
	}
}
