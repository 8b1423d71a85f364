using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddExecutionScript : DuelActionBase
	{
		public AddExecutionScript(PlayerNo playerNo, ExecutionBase execution)
			: base(playerNo)
		{
			this.Execution = execution;

			this.ExecutionName = execution.ToString();
			var setting = new Newtonsoft.Json.JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.All,
			};
			this.JsonExecutionString = JsonConvert.SerializeObject(execution, setting);
		}

		[JsonConstructor]
		public AddExecutionScript(PlayerNo playerNo, string executionName, string jsonExecutionString)
			: base(playerNo)
		{
			this.ExecutionName = executionName;
			this.JsonExecutionString = jsonExecutionString;

			var targetType = Type.GetType(executionName);

			var setting = new Newtonsoft.Json.JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.All,
			};
			this.Execution = JsonConvert.DeserializeObject(jsonExecutionString, targetType, setting) as ExecutionBase;
		}

		[JsonIgnore]
		public ExecutionBase Execution { get; private set; }
		[JsonProperty]
		public string ExecutionName { get; private set; }
		[JsonProperty]
		public string JsonExecutionString { get; private set; }

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			executions.Add(this.Execution);
			return executions;
		}

	}
}
