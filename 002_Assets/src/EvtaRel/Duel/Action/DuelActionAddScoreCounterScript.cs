/*
 * Debug action that registers a score counter under a key.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Score;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class DuelActionAddScoreCounterScript : DuelActionBase
	{
		[JsonProperty]
        private readonly string scoreKey;
        [JsonProperty]
        [JsonConverter(typeof(TypeHandlingConverter<ScoreCounterBase>))]
        private readonly ScoreCounterBase scoreCounter;

        /// <summary>
        /// Json.NET builds the action through this constructor by matching parameter names to the
        /// serialized scoreKey and scoreCounter fields.
        /// </summary>
        [JsonConstructor]
        public DuelActionAddScoreCounterScript(PlayerNo playerNo, string scoreKey, ScoreCounterBase scoreCounter) : base(playerNo)
		{
            this.scoreKey = scoreKey;
            this.scoreCounter = scoreCounter;
		}

        public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			// The stored counter instance itself is handed to AddScoreCounter.
			executions.Add(new AddScoreCounter(this.scoreKey, this.scoreCounter));
			return executions;
		}
	}
}
