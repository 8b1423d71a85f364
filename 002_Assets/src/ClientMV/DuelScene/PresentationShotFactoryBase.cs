/*
 * Builds presentation shots for duel executions by matching each execution's runtime type to a
 * subclass method marked with ShotAttribute. The constructor fills the type-to-method map once,
 * keyed by each marked method's first parameter type. Both the QueryShot handler and direct
 * CreateShot calls then look the map up and invoke the match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using JetBrains.Annotations;
using UnityEngine;

namespace ClientMV.DuelScene {
	[MeansImplicitUse]
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ShotAttribute : System.Attribute {
		public string Filter;

		public ShotAttribute(string filter = null) {
			Filter = filter;
		}
	}

	public class PresentationShotFactoryBase : Melvezo.Module {
		public class QueryShot : QueryBase {
			public readonly IExecution Execution;
			public readonly Duel Duel;
			[QueryReply]
			public PresentationShotBase Shot;

			public QueryShot(IExecution execution, Duel duel) {
				Execution = execution;
				Duel = duel;
			}
		}

		[Injection]
		protected BattlefieldModule BattlefieldModule;
		[Injection]
		protected CombatShotFactory CombatShotFactory;

		private readonly Dictionary<Type, MethodInfo> methodPool = new Dictionary<Type, MethodInfo>();

		protected PresentationShotFactoryBase() {
			// GetType() with DeclaredOnly scans only non-public instance methods declared by the
			// concrete subclass, so marked methods inherited from intermediate classes are not
			// registered.
			var methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic
				| BindingFlags.DeclaredOnly);
			foreach (var method in methods) {
				var attribute = method.GetAttribute<ShotAttribute>(false);
				if (attribute == null) {
					continue;
				}
				var parameters = method.GetParameters();
				if (parameters.Length != 2) {
					Debug.LogError(method.Name + " 함수의 파라메터에 execution과 Duel이 포함되어야 합니다");
					continue;
				}
				var executionType = parameters[0].ParameterType;
				// Add throws if two marked methods share the same first parameter type.
				methodPool.Add(executionType, method);
			}
		}

		[Handler]
		private bool OnHandle(QueryShot query) {
			var shot = CreateShot(query.Execution, query.Duel);
			query.Shot = shot;
			return shot != null;
		}

		public PresentationShotBase CreateShot(IExecution execution, Duel duel) {
			var type = execution.GetType();
			// The lookup uses the exact runtime type, so an execution deriving from a registered
			// type still yields null.
			if (methodPool.TryGetValue(type, out var method) == false) {
				return null;
			}
			var result = (PresentationShotBase)method.Invoke(this, new object[] {execution, duel});
			return result;
		}
	}
}
