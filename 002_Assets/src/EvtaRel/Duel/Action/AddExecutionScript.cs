/*
 * Wraps an arbitrary ExecutionBase as a debug-only duel action and carries it through JSON in a
 * form that can be rebuilt. The object-based constructor stores the execution, its ToString() text
 * and a JSON copy with embedded type names. The JsonConstructor overload rebuilds the execution
 * from those two strings, and the nested binder checks every embedded type name against an allow
 * rule. Process hands the stored execution back unchanged, so whichever constructor ran decides
 * what gets executed.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddExecutionScript : DuelActionBase
	{
		public AddExecutionScript(PlayerNo playerNo, ExecutionBase execution)
			: base(playerNo)
		{
			this.Execution = execution;

			// Both strings are stored so that serializing this action needs only ExecutionName and
			// JsonExecutionString; Execution itself is ignored by Json.NET.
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

			// If the name does not resolve, or resolves to a type outside ExecutionBase,
			// targetType stays null and Json.NET falls back to the $type names embedded in the
			// JSON.
			var targetType = Type.GetType(executionName);
			if (targetType != null && !typeof(ExecutionBase).IsAssignableFrom(targetType))
			{
				targetType = null;
			}

			var setting = new Newtonsoft.Json.JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.All,
				SerializationBinder = new ExecutionBinder(),
			};
			// The as cast leaves Execution null when the JSON yields something that is not an
			// ExecutionBase.
			this.Execution = JsonConvert.DeserializeObject(jsonExecutionString, targetType, setting) as ExecutionBase;
		}

		private sealed class ExecutionBinder : DefaultSerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = base.BindToType(assemblyName, typeName);
				if (!IsAllowed(type))
				{
					throw new JsonSerializationException("Type not allowed: " + typeName);
				}
				return type;
			}

			/// <summary>
			/// Allows value types, string, and types from the ExecutionBase assembly; arrays are
			/// judged by element type. Closed generics need an allowed definition and allowed
			/// arguments. For example, List&lt;int&gt; passes: its definition is in
			/// System.Collections.Generic and int is a value type. Dictionary&lt;string, object&gt;
			/// fails because object is neither a value type nor in that assembly.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
				{
					return IsAllowed(type.GetElementType());
				}
				if (type.IsGenericType && !type.IsGenericTypeDefinition)
				{
					var definition = type.GetGenericTypeDefinition();
					if (!definition.IsValueType && definition.Namespace != "System.Collections.Generic" && definition.Assembly != typeof(ExecutionBase).Assembly)
					{
						return false;
					}
					foreach (var argument in type.GetGenericArguments())
					{
						if (!IsAllowed(argument))
						{
							return false;
						}
					}
					return true;
				}
				return type.IsValueType || type == typeof(string) || type.Assembly == typeof(ExecutionBase).Assembly;
			}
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
