/*
 * Action allowed only when IsDebugUsable. It turns one slot flag on or off for a list of slots by
 * wrapping its fields in the execution of the same name.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 시나리오에서 슬롯들의 플래그(모집 금지 등)를 켜고 끈다.
	/// </summary>
	public class SetSlotFlagScript : DuelActionBase
	{
		[JsonProperty]
		private readonly List<SlotEnum> slotEnumList;
		[JsonProperty]
		private readonly SlotFlag flag;
		[JsonProperty]
		private readonly bool value;

		public SetSlotFlagScript(PlayerNo playerNo, List<SlotEnum> slotEnumList, SlotFlag flag, bool value)
			: base(playerNo)
		{
			this.slotEnumList = slotEnumList;
			this.flag = flag;
			this.value = value;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			// Qualified as Execution.SetSlotFlagScript because this action class has the same
			// name.
			executions.Add(new Execution.SetSlotFlagScript(slotEnumList, flag, value));
			return executions;
		}
	}
}
