// Stands in for the Unity engine: UnityEngine.ContextMenu, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
