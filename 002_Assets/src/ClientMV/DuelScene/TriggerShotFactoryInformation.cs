/*
 * Lists the names of the Shot-marked non-public instance methods declared on TriggerShotFactory,
 * using the same search as the factory constructor but without its parameter checks. The result
 * can include names that never enter a pool.
 */
using System.Collections.Generic;
using System.Reflection;
using Melvezo;

namespace ClientMV.DuelScene
{
	public static class TriggerShotFactoryInformation
	{
		public static List<string> GetFunctionList()
		{
			const BindingFlags BINDING_FLAGS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic;
			MethodInfo[] methodInfoArray = typeof(TriggerShotFactory).GetMethods(BINDING_FLAGS);
			var funcList = new List<string>();
			foreach (MethodInfo methodInfo in methodInfoArray) {
				ShotAttribute shotAttr = methodInfo.GetAttribute<ShotAttribute>();
				if (shotAttr == null) {
					continue;
				}
				funcList.Add(methodInfo.Name);
			}
			return funcList;
		}
	}
}
