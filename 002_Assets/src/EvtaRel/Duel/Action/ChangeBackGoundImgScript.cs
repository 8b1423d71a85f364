/*
 * Debug action for the neutral side that queues a single background image change using the stored
 * name.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ChangeBackGoundImgScript : DuelActionBase
	{
		[JsonProperty]
		private readonly string bgName;

		public ChangeBackGoundImgScript(string newBgName) : base(PlayerNo.Neutral)
		{
			this.bgName = newBgName;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			executions.Add(new ChangeBackGoundImg(this.bgName));
			return executions;
		}
	}
}
