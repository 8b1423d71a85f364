/*
 * Debug action that queues a BlockAnotherActionScript execution with a card name, a block flag and
 * an optional dialogue key.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class DuelActionBlockAnotherActionScript : DuelActionBase
	{
		[JsonProperty]
		private readonly string cardName;

		[JsonProperty]
		private readonly bool isBlock;

		[JsonProperty]
		public string dialogueKey;

		public DuelActionBlockAnotherActionScript(PlayerNo playerNo, string cardName, bool isBlock, string dialogueKey = null) : base(playerNo)
		{
			this.cardName = cardName;
			this.isBlock = isBlock;
			this.dialogueKey = dialogueKey;
		}

		public override bool Validate(Duel duel)
		{
			if (!duel.IsDebugUsable)
			{
				return false;
			}

			return true;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			// Unlike BlockAnotherDetailPopupScript, nothing on the duel changes here; the effect
			// happens only when the queued execution runs. A null dialogueKey is passed through as
			// it is.
			executions.Add(new BlockAnotherActionScript(this.cardName, this.isBlock, this.dialogueKey));
			return executions;
		}
	}
}
