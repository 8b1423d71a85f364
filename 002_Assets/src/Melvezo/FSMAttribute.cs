/*
 * Attribute marking methods for the state machine, each carrying a State value and a ForAllState
 * flag; one method may carry several.
 */
using System;
using JetBrains.Annotations;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class FSMAttribute: Attribute
	{
		public object State;
		public bool ForAllState = false;

		public FSMAttribute() {}
		public FSMAttribute(object state)
		{
			this.State = state;
		}
		
	}
}
