/*
 * Debug action that sets or clears the card name held in duel.checkDetailPopupCardName.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class BlockAnotherDetailPopupScript : DuelActionBase
	{
		[JsonProperty]
		private readonly string cardName;

		[JsonProperty]
		private readonly bool isBlock;

		public BlockAnotherDetailPopupScript(PlayerNo playerNo, string cardName, bool isBlock) : base(playerNo)
		{
			this.cardName = cardName;
			this.isBlock = isBlock;
		}

		public override bool Validate(Duel duel)
		{
			if (!duel.IsDebugUsable)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The duel field is written directly while Process runs, not through a queued execution,
		/// so the change takes effect before any returned executions and the list stays empty.
		/// </summary>
		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			if (this.isBlock)
			{
				duel.checkDetailPopupCardName = this.cardName;
			}
			else
			{
				// Unblocking resets the field to an empty string rather than null.
				duel.checkDetailPopupCardName = string.Empty;
			}
			return executions;
		}
	}
}
